/*
 * Managed view of a native vector of background-music clip IDs, supporting Add, indexed read,
 * Count and foreach. Count and the indexer call native code on every access. The enumerator reads
 * through the indexer and compares the live Count against the size captured when it was created.
 * Elements read back are non-owning wrappers, whereas the vector itself is owned when created
 * through either public constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdBGMClipIDVector : IDisposable, IEnumerable, IEnumerable<LrdBGMClipID> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdBGMClipIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdBGMClipIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdBGMClipIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdBGMClipIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates an empty owned native vector first, then appends each element in order. An element
  /// that is not an LrdBGMClipID fails the foreach cast with InvalidCastException, and any elements
  /// added before it stay in the vector.
  /// </summary>
  public ILrdBGMClipIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdBGMClipID element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// There is no setter, so the contents change only through Add. A zero pointer from native code
  /// comes back as null.
  /// </summary>
  public LrdBGMClipID this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Native size is queried on every read; nothing is cached on the managed side.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdBGMClipID> IEnumerable<LrdBGMClipID>.GetEnumerator() {
    return new ILrdBGMClipIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdBGMClipIDVectorEnumerator(this);
  }

  /// <summary>
  /// This public overload lets foreach use the concrete enumerator type directly. All three
  /// GetEnumerator methods return a fresh enumerator positioned before the first element.
  /// </summary>
  public ILrdBGMClipIDVectorEnumerator GetEnumerator() {
    return new ILrdBGMClipIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdBGMClipIDVectorEnumerator : IEnumerator, IEnumerator<LrdBGMClipID> {
    private ILrdBGMClipIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Captured at construction. MoveNext stops as soon as the live Count differs from it.
    /// </summary>
    private int currentSize;

    public ILrdBGMClipIDVectorEnumerator(ILrdBGMClipIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdBGMClipID Current {
      get {
        // The checks run in this order: not yet started, past the captured end, then a null
        // currentObject, which MoveNext sets whenever it refuses to advance.
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdBGMClipID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example with 3 elements: starting from index -1, three calls advance to 0, 1 and 2. At
      // index 2 the test 3 < 3 fails and false is returned. If an Add happens mid-loop, size 4 no
      // longer equals currentSize 3, so enumeration stops early.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Each step fetches the element from native code at that moment, not from a copy made at
        // the start.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The position is rewound before the size comparison, so after a size change Reset still
      // rewinds and then throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Only the position is cleared. The enumerator holds no native resource, so the vector is
    /// unaffected.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(LrdBGMClipID x) {
    // The element is passed by its native pointer, and a null ID becomes a zero pointer via
    // getCPtr.
    DaysCorePINVOKE.ILrdBGMClipIDVector_Add(swigCPtr, LrdBGMClipID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdBGMClipIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This proxy owns the new native vector, so disposing or finalizing it deletes the vector.
  /// </summary>
  public ILrdBGMClipIDVector() : this(DaysCorePINVOKE.new_ILrdBGMClipIDVector(), true) {
  }

  private LrdBGMClipID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdBGMClipIDVector_getitem(swigCPtr, index);
    // The wrapper is created with ownership false, so disposing or finalizing it never deletes the
    // native element.
    LrdBGMClipID ret = (cPtr == IntPtr.Zero) ? null : new LrdBGMClipID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
