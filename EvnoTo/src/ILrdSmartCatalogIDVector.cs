/*
 * Managed wrapper over a native vector of LrdSmartCatalogID values. Callers can create an empty
 * vector or fill one from any IEnumerable, add items, read Count and the indexer, and use foreach.
 * Every native call is followed by a check that rethrows an exception left pending by the native
 * side. The vector deletes its native storage on Dispose or finalization only when it owns it, and
 * items read from it never own theirs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdSmartCatalogIDVector : IDisposable, IEnumerable, IEnumerable<LrdSmartCatalogID> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Ownership flag set by the constructor; only the public constructors create an owner.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdSmartCatalogIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdSmartCatalogIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdSmartCatalogIDVector() {
    Dispose();
  }

  /// <summary>
  /// Runs under a lock. Zeroing the handle makes a second call skip the native delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdSmartCatalogIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each element is cast inside the foreach, so a non-LrdSmartCatalogID element throws
  /// InvalidCastException after the earlier ones have already been added.
  /// </summary>
  public ILrdSmartCatalogIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdSmartCatalogID element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// Read-only; the index goes to native getitem unchanged, negative values included.
  /// </summary>
  public LrdSmartCatalogID this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Unchecked cast: a native size above int.MaxValue would turn negative.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdSmartCatalogID> IEnumerable<LrdSmartCatalogID>.GetEnumerator() {
    return new ILrdSmartCatalogIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdSmartCatalogIDVectorEnumerator(this);
  }

  public ILrdSmartCatalogIDVectorEnumerator GetEnumerator() {
    return new ILrdSmartCatalogIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdSmartCatalogIDVectorEnumerator : IEnumerator, IEnumerator<LrdSmartCatalogID> {
    private ILrdSmartCatalogIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    /// <summary>
    /// MoveNext compares against the Count snapshot taken here. The index starts at -1, so Current
    /// throws until the first MoveNext.
    /// </summary>
    public ILrdSmartCatalogIDVectorEnumerator(ILrdSmartCatalogIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdSmartCatalogID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdSmartCatalogID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// Reads the live Count on every step. If an Add made it 5 while the snapshot is 4, the call
    /// returns false and clears currentObject, so Current then throws.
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
    /// Rewinds to -1 before checking the size, so the enumerator is rewound even when the check
    /// throws.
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

  public void Add(LrdSmartCatalogID x) {
    DaysCorePINVOKE.ILrdSmartCatalogIDVector_Add(swigCPtr, LrdSmartCatalogID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdSmartCatalogIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdSmartCatalogIDVector() : this(DaysCorePINVOKE.new_ILrdSmartCatalogIDVector(), true) {
  }

  private LrdSmartCatalogID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdSmartCatalogIDVector_getitem(swigCPtr, index);
    // Non-owning wrapper, or null for a zero pointer.
    LrdSmartCatalogID ret = (cPtr == IntPtr.Zero) ? null : new LrdSmartCatalogID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
