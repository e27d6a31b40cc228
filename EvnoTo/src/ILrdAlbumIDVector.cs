/*
 * Presents a native vector of album IDs as a .NET enumerable. Reads go through the private size
 * and getitem calls and return element wrappers that do not own their items. Add appends through
 * the native side. After every native call, the code checks whether the native layer left an
 * exception pending and rethrows it. The nested enumerator records Count when it is created and
 * stops once the live count differs. Disposal deletes the native vector only when this wrapper
 * owns it, then clears the handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdAlbumIDVector : IDisposable, IEnumerable, IEnumerable<LrdAlbumID> {
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the length of each native call that is handed the
  /// pointer.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAlbumIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so native calls receive a null pointer instead of a
  /// NullReferenceException being thrown here.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAlbumIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAlbumIDVector() {
    Dispose();
  }

  /// <summary>
  /// The ownership flag is cleared before the native delete, and the handle is zeroed afterwards.
  /// Together these turn a second Dispose, including the one from the finalizer, into a no-op. The
  /// lock stops two threads from deleting the same pointer.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAlbumIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates an owned, empty native vector first, then appends the elements in source order. Each
  /// element is cast to LrdAlbumID, so a sequence holding any other type throws
  /// InvalidCastException partway through.
  /// </summary>
  public ILrdAlbumIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdAlbumID element in c) {
      this.Add(element);
    }
  }

  public LrdAlbumID this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// The native uint size is cast to int, so it only reads correctly up to int.MaxValue.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdAlbumID> IEnumerable<LrdAlbumID>.GetEnumerator() {
    return new ILrdAlbumIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAlbumIDVectorEnumerator(this);
  }

  public ILrdAlbumIDVectorEnumerator GetEnumerator() {
    return new ILrdAlbumIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdAlbumIDVectorEnumerator : IEnumerator, IEnumerator<LrdAlbumID> {
    private ILrdAlbumIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    /// <summary>
    /// The size is recorded once here; MoveNext and Reset compare the live Count against it.
    /// </summary>
    public ILrdAlbumIDVectorEnumerator(ILrdAlbumIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdAlbumID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdAlbumID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// Reads Count again on every step. At the end, or when the count no longer matches the
    /// recorded size, it returns false and clears the current element. For example, a foreach over
    /// a vector that grows from 3 to 4 items simply stops.
    /// </summary>
    public bool MoveNext() {
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    /// <summary>
    /// Rewinds before checking, so the position is reset even when the throw follows.
    /// </summary>
    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(LrdAlbumID x) {
    DaysCorePINVOKE.ILrdAlbumIDVector_Add(swigCPtr, LrdAlbumID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAlbumIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdAlbumIDVector() : this(DaysCorePINVOKE.new_ILrdAlbumIDVector(), true) {
  }

  /// <summary>
  /// The element is wrapped without ownership, so disposing it never deletes the native item, which
  /// stays with the vector.
  /// </summary>
  private LrdAlbumID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAlbumIDVector_getitem(swigCPtr, index);
    LrdAlbumID ret = (cPtr == IntPtr.Zero) ? null : new LrdAlbumID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
