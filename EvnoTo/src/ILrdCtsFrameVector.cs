/*
 * Managed view of a native vector of ints, supporting Add, indexed read, Count and foreach. Values
 * cross the boundary as plain ints, so unlike the ID vectors no element wrappers or ownership are
 * involved. The enumerator reads through the indexer and boxes each value, stopping once the live
 * Count differs from the size captured when it was created. The vector itself is owned when built
 * by either public constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdCtsFrameVector : IDisposable, IEnumerable, IEnumerable<int> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCtsFrameVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCtsFrameVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCtsFrameVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCtsFrameVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdCtsFrameVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    // foreach unboxes each element to int. A non-int element throws InvalidCastException and a
    // null element throws NullReferenceException, and in both cases earlier elements have already
    // been added.
    foreach (int element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// Read-only; each access asks native code for the value at that index.
  /// </summary>
  public int this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Native size is fetched on every read; nothing is cached here.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<int> IEnumerable<int>.GetEnumerator() {
    return new ILrdCtsFrameVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdCtsFrameVectorEnumerator(this);
  }

  public ILrdCtsFrameVectorEnumerator GetEnumerator() {
    return new ILrdCtsFrameVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdCtsFrameVectorEnumerator : IEnumerator, IEnumerator<int> {
    private ILrdCtsFrameVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Snapshot of Count taken at construction, used as the end bound and as the change check.
    /// </summary>
    private int currentSize;

    public ILrdCtsFrameVectorEnumerator(ILrdCtsFrameVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public int Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // currentObject holds a boxed int, so this test separates a stored value, including 0,
        // from the cleared state.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (int)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // For 3 values, index -1 advances through 0, 1 and 2, and at index 2 the test 3 < 3 returns
      // false. Any size change since construction also returns false.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // The indexer's int is boxed into currentObject, which Current then unboxes.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // Rewinds before comparing, so after a size change the enumerator is reset but still throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(int x) {
    // The value is copied into native storage, so later changes to x do not affect the vector.
    DaysCorePINVOKE.ILrdCtsFrameVector_Add(swigCPtr, x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdCtsFrameVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Owns the native vector, so Dispose or the finalizer deletes it.
  /// </summary>
  public ILrdCtsFrameVector() : this(DaysCorePINVOKE.new_ILrdCtsFrameVector(), true) {
  }

  private int getitem(int index) {
    // The value is returned by copy, so there is no wrapper or lifetime to manage.
    int ret = DaysCorePINVOKE.ILrdCtsFrameVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
