/*
 * Wraps a native vector of ILrdMediaControllerChangeListener.AlbumChangeType values. Elements
 * cross the native boundary as ints: Add casts each enum to int, and getitem casts the returned
 * value back, so no per-element wrapper objects exist. Count and the indexer feed the nested
 * enumerator, which stops once the size differs from the one read at its creation. Dispose deletes
 * the native vector once when this wrapper owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class LrdAlbumChangeTypeVector : IDisposable, IEnumerable, IEnumerable<ILrdMediaControllerChangeListener.AlbumChangeType> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native vector. It is reset before the delete so a repeat
  /// call cannot delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAlbumChangeTypeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAlbumChangeTypeVector obj) {
    // A null wrapper becomes a zero handle for native calls.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAlbumChangeTypeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock on this instance guards the flag and handle updates. A zero handle makes later
    // calls skip the native delete.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAlbumChangeTypeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// An empty native vector is created first, then each item is unboxed to AlbumChangeType and
  /// appended. A mismatched item throws partway, and the items added before it remain.
  /// </summary>
  public LrdAlbumChangeTypeVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdMediaControllerChangeListener.AlbumChangeType element in c) {
      this.Add(element);
    }
  }

  public ILrdMediaControllerChangeListener.AlbumChangeType this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaControllerChangeListener.AlbumChangeType> IEnumerable<ILrdMediaControllerChangeListener.AlbumChangeType>.GetEnumerator() {
    return new LrdAlbumChangeTypeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdAlbumChangeTypeVectorEnumerator(this);
  }

  public LrdAlbumChangeTypeVectorEnumerator GetEnumerator() {
    return new LrdAlbumChangeTypeVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class LrdAlbumChangeTypeVectorEnumerator : IEnumerator, IEnumerator<ILrdMediaControllerChangeListener.AlbumChangeType> {
    private LrdAlbumChangeTypeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public LrdAlbumChangeTypeVectorEnumerator(LrdAlbumChangeTypeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // Each Count read is a native call, so every MoveNext makes one size call plus one element
      // fetch.
      currentSize = collectionRef.Count;
    }

    public ILrdMediaControllerChangeListener.AlbumChangeType Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // A boxed enum is never null, so this check fires only after MoveNext cleared
        // currentObject, which happens when it returned false.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaControllerChangeListener.AlbumChangeType)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: with two elements, calls one and two yield indexes 0 and 1. The third call tests
      // 2 < 2, which is false. A native append during the loop makes size 3 differ from
      // currentSize 2, and MoveNext stops early.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The index and cached value are cleared before the check, so the enumerator is reset even
      // when this throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(ILrdMediaControllerChangeListener.AlbumChangeType x) {
    // The enum travels as its int value, so the native side sees the enum's numeric values.
    DaysCorePINVOKE.LrdAlbumChangeTypeVector_Add(swigCPtr, (int)x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.LrdAlbumChangeTypeVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public LrdAlbumChangeTypeVector() : this(DaysCorePINVOKE.new_LrdAlbumChangeTypeVector(), true) {
  }

  private ILrdMediaControllerChangeListener.AlbumChangeType getitem(int index) {
    // The cast accepts any int, so a value with no named member still comes back typed as
    // AlbumChangeType.
    ILrdMediaControllerChangeListener.AlbumChangeType ret = (ILrdMediaControllerChangeListener.AlbumChangeType)DaysCorePINVOKE.LrdAlbumChangeTypeVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
