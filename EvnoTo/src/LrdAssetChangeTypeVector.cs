/*
 * Wraps a native vector of ILrdMediaControllerChangeListener.AssetChangeType values. Values pass
 * to and from the native side as ints: Add casts to int and getitem casts back. Count and the
 * indexer are native calls, and the nested enumerator uses them, stopping when the size no longer
 * matches its starting snapshot. The native vector is deleted in Dispose only when this wrapper
 * owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class LrdAssetChangeTypeVector : IDisposable, IEnumerable, IEnumerable<ILrdMediaControllerChangeListener.AssetChangeType> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set when this wrapper owns the native vector. It is cleared before the delete so disposal
  /// frees it once.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdAssetChangeTypeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetChangeTypeVector obj) {
    // Null maps to a zero handle so native calls can be made without a wrapper.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetChangeTypeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    // Disposal runs under a lock on this instance. The zeroed handle makes later calls skip the
    // native delete, while GC.SuppressFinalize runs every time.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetChangeTypeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The parameterless constructor creates the native vector before items are appended one by one.
  /// An item that cannot be unboxed to AssetChangeType throws after the earlier items were already
  /// added.
  /// </summary>
  public LrdAssetChangeTypeVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdMediaControllerChangeListener.AssetChangeType element in c) {
      this.Add(element);
    }
  }

  public ILrdMediaControllerChangeListener.AssetChangeType this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaControllerChangeListener.AssetChangeType> IEnumerable<ILrdMediaControllerChangeListener.AssetChangeType>.GetEnumerator() {
    return new LrdAssetChangeTypeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdAssetChangeTypeVectorEnumerator(this);
  }

  public LrdAssetChangeTypeVectorEnumerator GetEnumerator() {
    return new LrdAssetChangeTypeVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class LrdAssetChangeTypeVectorEnumerator : IEnumerator, IEnumerator<ILrdMediaControllerChangeListener.AssetChangeType> {
    private LrdAssetChangeTypeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public LrdAssetChangeTypeVectorEnumerator(LrdAssetChangeTypeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The size is captured once here. Any later difference makes MoveNext return false.
      currentSize = collectionRef.Count;
    }

    public ILrdMediaControllerChangeListener.AssetChangeType Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // Enum values stored as object are never null, so this branch is reached only once
        // MoveNext has failed and cleared currentObject.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaControllerChangeListener.AssetChangeType)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: with one element, the first call tests 0 < 1 and fetches index 0. The second call
      // tests 1 < 1, which is false, and returns false. If the vector grew to 2 during the loop,
      // the size comparison fails instead.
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
      // Clearing comes first, so a throw here still leaves the enumerator reset.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(ILrdMediaControllerChangeListener.AssetChangeType x) {
    // Only the numeric value of the enum reaches the native side.
    DaysCorePINVOKE.LrdAssetChangeTypeVector_Add(swigCPtr, (int)x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.LrdAssetChangeTypeVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public LrdAssetChangeTypeVector() : this(DaysCorePINVOKE.new_LrdAssetChangeTypeVector(), true) {
  }

  private ILrdMediaControllerChangeListener.AssetChangeType getitem(int index) {
    // Any int the native side returns is accepted by the cast, including values with no named
    // member.
    ILrdMediaControllerChangeListener.AssetChangeType ret = (ILrdMediaControllerChangeListener.AssetChangeType)DaysCorePINVOKE.LrdAssetChangeTypeVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
