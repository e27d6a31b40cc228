/*
 * Managed view of a native vector of clip IDs, supporting Add, indexed read, Count and foreach.
 * Count and the indexer go to native code on each access. Enumeration walks the indexer and stops
 * once the live Count differs from a size taken when the enumerator was created. Elements read
 * back are non-owning wrappers, while the vector built by either public constructor is owned and
 * deleted on dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdClipIDVector : IDisposable, IEnumerable, IEnumerable<LrdClipID> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdClipIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdClipIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdClipIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdClipIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Starts from an empty owned native vector and appends elements in source order. A non-LrdClipID
  /// element throws InvalidCastException from the foreach cast, and earlier elements remain added.
  /// </summary>
  public ILrdClipIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdClipID element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// Read-only indexer; a zero native pointer is returned as null.
  /// </summary>
  public LrdClipID this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Each read calls native size, so a Count taken in one loop can differ from the next if the
  /// vector is changed in between.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdClipID> IEnumerable<LrdClipID>.GetEnumerator() {
    return new ILrdClipIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdClipIDVectorEnumerator(this);
  }

  /// <summary>
  /// Every overload creates a new enumerator that starts before the first element.
  /// </summary>
  public ILrdClipIDVectorEnumerator GetEnumerator() {
    return new ILrdClipIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdClipIDVectorEnumerator : IEnumerator, IEnumerator<LrdClipID> {
    private ILrdClipIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Size captured once at construction. It serves as the end bound for Current and as the change
    /// check in MoveNext and Reset.
    /// </summary>
    private int currentSize;

    public ILrdClipIDVectorEnumerator(ILrdClipIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdClipID Current {
      get {
        // Order of checks: MoveNext never called, index beyond the captured size, then the cleared
        // currentObject that MoveNext leaves when it returns false.
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdClipID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Both conditions must hold. For a 2-element vector, index -1 moves to 0, then 1, and at
      // index 1 the test 2 < 2 ends the loop. A changed size ends it at once.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // The element is fetched from native code at each step.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // Rewinds first and then compares sizes, so a changed vector leaves the enumerator rewound
      // but throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Clears the position only; the enumerator owns nothing native.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(LrdClipID x) {
    // A null ID reaches native code as a zero pointer via getCPtr.
    DaysCorePINVOKE.ILrdClipIDVector_Add(swigCPtr, LrdClipID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdClipIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The proxy owns the new vector, so Dispose or the finalizer deletes it.
  /// </summary>
  public ILrdClipIDVector() : this(DaysCorePINVOKE.new_ILrdClipIDVector(), true) {
  }

  private LrdClipID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdClipIDVector_getitem(swigCPtr, index);
    // Ownership false means disposing this wrapper never deletes the element held by the native
    // vector.
    LrdClipID ret = (cPtr == IntPtr.Zero) ? null : new LrdClipID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
