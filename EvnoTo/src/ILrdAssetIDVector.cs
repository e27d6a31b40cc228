/*
 * Exposes a native vector of asset IDs as a .NET enumerable. Albums and tags take it as input and
 * return new vectors of the same type. Add, Count and the indexer map to native calls, and any
 * exception the native layer left pending is rethrown. The nested enumerator records the size and
 * ends once the live count differs. Elements are borrowed wrappers, and the vector is deleted only
 * if this wrapper owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdAssetIDVector : IDisposable, IEnumerable, IEnumerable<LrdAssetID> {
  /// <summary>
  /// Wrapping the pointer in HandleRef keeps this object alive for the duration of any native call
  /// that uses it.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null maps to a zero handle. AddAssets and RemoveAssets rely on this when handed a null vector.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAssetIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDVector() {
    Dispose();
  }

  /// <summary>
  /// The flag is reset before the delete and the handle zeroed after it, so a later Dispose or the
  /// finalizer skips the delete. The lock orders concurrent callers.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// this() allocates an owned, empty native vector. The IDs are then appended in enumeration
  /// order. Each item is cast to LrdAssetID, so a mismatched item throws InvalidCastException.
  /// </summary>
  public ILrdAssetIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdAssetID element in c) {
      this.Add(element);
    }
  }

  public LrdAssetID this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// The native size is unsigned and cast to int, so it is only accurate up to int.MaxValue.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdAssetID> IEnumerable<LrdAssetID>.GetEnumerator() {
    return new ILrdAssetIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetIDVectorEnumerator(this);
  }

  public ILrdAssetIDVectorEnumerator GetEnumerator() {
    return new ILrdAssetIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdAssetIDVectorEnumerator : IEnumerator, IEnumerator<LrdAssetID> {
    private ILrdAssetIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    /// <summary>
    /// Records Count once; each later step compares against this snapshot.
    /// </summary>
    public ILrdAssetIDVectorEnumerator(ILrdAssetIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdAssetID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdAssetID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// Returns false either at the end or when Count differs from the snapshot, and in both cases
    /// clears currentObject. For example, if one ID is added mid-loop, 4 != 3 and the loop ends
    /// without an exception.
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
    /// The reset happens first, and the throw then reports only a size change since creation.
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

  public void Add(LrdAssetID x) {
    DaysCorePINVOKE.ILrdAssetIDVector_Add(swigCPtr, LrdAssetID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdAssetIDVector() : this(DaysCorePINVOKE.new_ILrdAssetIDVector(), true) {
  }

  /// <summary>
  /// Returns a non-owning LrdAssetID that is valid only while this vector holds the item; a zero
  /// pointer gives null.
  /// </summary>
  private LrdAssetID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDVector_getitem(swigCPtr, index);
    LrdAssetID ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
