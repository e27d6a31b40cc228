/*
 * Presents a native vector of fractions as a list-like .NET collection. Indexing, counting, range
 * edits and capacity all call into DaysCorePINVOKE. Most calls check SWIGPendingException
 * afterwards, so an error raised on the native side is rethrown as a managed exception from the
 * calling method. The indexer hands out non-owning views of stored elements, while CopyTo fills
 * arrays with owning copies. The nested enumerator walks the vector by index through the indexer
 * and notices changes only through the element count. Whether the native vector is freed follows
 * the ownership flag given at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class CtsFractionVector : IDisposable, IEnumerable, IEnumerable<CtsFraction> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsFractionVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsFractionVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsFractionVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsFractionVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }


    /// <summary>
    /// Builds an empty owning vector, then appends each item in order. Every item of c must be a
    /// CtsFraction, or the foreach cast throws InvalidCastException partway through.
    /// </summary>
    public CtsFractionVector(System.Collections.ICollection c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (CtsFraction element in c) {
        this.Add(element);
      }
    }

    public bool IsFixedSize {
      get {
        return false;
      }
    }

    public bool IsReadOnly {
      get {
        return false;
      }
    }

    /// <summary>
    /// Reads return a wrapper built with ownership false, so disposing it never frees the element,
    /// which stays owned by the vector. Writes hand the value's handle to native code.
    /// </summary>
    public CtsFraction this[int index]  {
      get {
        return getitem(index);
      }
      set {
        setitem(index, value);
      }
    }

    public int Capacity {
      get {
        return (int)capacity();
      }
      // Values below the current count are rejected. For example, with 5 elements, setting 3
      // throws ArgumentOutOfRangeException and reserve is never called.
      set {
        if (value < size())
          throw new ArgumentOutOfRangeException("Capacity");
        reserve((uint)value);
      }
    }

    public int Count {
      get {
        // The native count arrives as an unsigned value and is cast to int here.
        return (int)size();
      }
    }

    public bool IsSynchronized {
      get {
        return false;
      }
    }

    public void CopyTo(CtsFraction[] array)
    {
      // Copies the whole vector into the start of array.
      CopyTo(0, array, 0, this.Count);
    }

    public void CopyTo(CtsFraction[] array, int arrayIndex)
    {
      CopyTo(0, array, arrayIndex, this.Count);
    }

    /// <summary>
    /// Every argument check runs before any element is read, so a rejected call leaves array
    /// untouched. For example, with Count 4, index 2 and count 3, the sum 5 exceeds 4 and the call
    /// throws.
    /// </summary>
    public void CopyTo(int index, CtsFraction[] array, int arrayIndex, int count)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (index < 0)
        throw new ArgumentOutOfRangeException("index", "Value is less than zero");
      if (arrayIndex < 0)
        throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
      if (count < 0)
        throw new ArgumentOutOfRangeException("count", "Value is less than zero");
      if (array.Rank > 1)
        throw new ArgumentException("Multi dimensional array.", "array");
      if (index+count > this.Count || arrayIndex+count > array.Length)
        throw new ArgumentException("Number of elements to copy is too large.");
      // Each slot receives an owning wrapper from getitemcopy rather than the indexer's borrowed
      // view, so each array entry frees its own native object when disposed.
      for (int i=0; i<count; i++)
        array.SetValue(getitemcopy(index+i), arrayIndex+i);
    }

    IEnumerator<CtsFraction> System.Collections.Generic.IEnumerable<CtsFraction>.GetEnumerator() {
      return new CtsFractionVectorEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return new CtsFractionVectorEnumerator(this);
    }

    /// <summary>
    /// The public typed overload lets foreach bind to the concrete enumerator; both interface
    /// versions return the same enumerator type.
    /// </summary>
    public CtsFractionVectorEnumerator GetEnumerator() {
      return new CtsFractionVectorEnumerator(this);
    }

    // Type-safe enumerator
    /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
    /// whenever the collection is modified. This has been done for changes in the size of the
    /// collection but not when one of the elements of the collection is modified as it is a bit
    /// tricky to detect unmanaged code that modifies the collection under our feet.
    public sealed class CtsFractionVectorEnumerator : IEnumerator, IEnumerator<CtsFraction>
    {
      /// <summary>
      /// Vector being walked; every MoveNext re-reads its Count.
      /// </summary>
      private CtsFractionVector collectionRef;
      /// <summary>
      /// A value of -1 means the enumerator sits before the first element.
      /// </summary>
      private int currentIndex;
      /// <summary>
      /// Element fetched by the last successful MoveNext. Null marks three states: not started,
      /// after a failed move, or after Reset.
      /// </summary>
      private object currentObject;
      /// <summary>
      /// Count captured at construction; any later difference in Count is treated as a
      /// modification.
      /// </summary>
      private int currentSize;

      public CtsFractionVectorEnumerator(CtsFractionVector collection) {
        collectionRef = collection;
        currentIndex = -1;
        currentObject = null;
        currentSize = collectionRef.Count;
      }

      // Type-safe iterator Current
      public CtsFraction Current {
        get {
          // Checks run in order: not started, past the end, then no cached element. For example,
          // with 3 elements, after MoveNext returns false currentIndex stays at 2, so the second
          // check passes and Current throws the "Collection modified." message.
          if (currentIndex == -1)
            throw new InvalidOperationException("Enumeration not started.");
          if (currentIndex > currentSize - 1)
            throw new InvalidOperationException("Enumeration finished.");
          if (currentObject == null)
            throw new InvalidOperationException("Collection modified.");
          return (CtsFraction)currentObject;
        }
      }

      // Type-unsafe IEnumerator.Current
      object IEnumerator.Current {
        get {
          return Current;
        }
      }

      public bool MoveNext() {
        int size = collectionRef.Count;
        // A move succeeds only when another element exists and Count still equals the snapshot.
        // For example, with a snapshot of 3 and a current count of 4, the move fails even at the
        // first element.
        bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
        if (moveOkay) {
          currentIndex++;
          // Fetches through the indexer, so each enumerated element is a non-owning view.
          currentObject = collectionRef[currentIndex];
        } else {
          currentObject = null;
        }
        return moveOkay;
      }

      /// <summary>
      /// Index and cached element are cleared before the size check, so even when Reset throws, the
      /// enumerator is back at its start position.
      /// </summary>
      public void Reset() {
        currentIndex = -1;
        currentObject = null;
        if (collectionRef.Count != currentSize) {
          throw new InvalidOperationException("Collection modified.");
        }
      }

      /// <summary>
      /// Releases nothing native; it only rewinds the index and drops the cached element.
      /// </summary>
      public void Dispose() {
          currentIndex = -1;
          currentObject = null;
      }
    }

  /// <summary>
  /// Creates an empty owning native vector; the ICollection constructor builds on this one.
  /// </summary>
  public CtsFractionVector() : this(DaysCorePINVOKE.new_CtsFractionVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Copies other on the native side, with a null other passed as a zero handle. Any native error
  /// is rethrown after the wrapper has been built.
  /// </summary>
  public CtsFractionVector(CtsFractionVector other) : this(DaysCorePINVOKE.new_CtsFractionVector__SWIG_1(CtsFractionVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// capacity is passed to native code unchanged, and any native rejection comes back through the
  /// pending-exception check.
  /// </summary>
  public CtsFractionVector(int capacity) : this(DaysCorePINVOKE.new_CtsFractionVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Wraps the returned element with ownership true, so the caller's wrapper frees that copy.
  /// </summary>
  private CtsFraction getitemcopy(int index) {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.CtsFractionVector_getitemcopy(swigCPtr, index), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Ownership false means the returned wrapper never deletes an element still held by the vector.
  /// </summary>
  private CtsFraction getitem(int index) {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.CtsFractionVector_getitem(swigCPtr, index), false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, CtsFraction val) {
    DaysCorePINVOKE.CtsFractionVector_setitem(swigCPtr, index, CtsFraction.getCPtr(val));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddRange(CtsFractionVector values) {
    DaysCorePINVOKE.CtsFractionVector_AddRange(swigCPtr, CtsFractionVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public CtsFractionVector GetRange(int index, int count) {
    IntPtr cPtr = DaysCorePINVOKE.CtsFractionVector_GetRange(swigCPtr, index, count);
    // A zero pointer yields null; otherwise the returned vector owns its native object.
    CtsFractionVector ret = (cPtr == IntPtr.Zero) ? null : new CtsFractionVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Insert(int index, CtsFraction x) {
    DaysCorePINVOKE.CtsFractionVector_Insert(swigCPtr, index, CtsFraction.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, CtsFractionVector values) {
    DaysCorePINVOKE.CtsFractionVector_InsertRange(swigCPtr, index, CtsFractionVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.CtsFractionVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    DaysCorePINVOKE.CtsFractionVector_RemoveRange(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Static factory: a zero pointer from native code yields null, and otherwise the result is a new
  /// owning vector.
  /// </summary>
  public static CtsFractionVector Repeat(CtsFraction value, int count) {
    IntPtr cPtr = DaysCorePINVOKE.CtsFractionVector_Repeat(CtsFraction.getCPtr(value), count);
    CtsFractionVector ret = (cPtr == IntPtr.Zero) ? null : new CtsFractionVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike the ranged overload, reversing the whole vector does not check for a pending exception,
  /// and Clear does not either.
  /// </summary>
  public void Reverse() {
    DaysCorePINVOKE.CtsFractionVector_Reverse__SWIG_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    DaysCorePINVOKE.CtsFractionVector_Reverse__SWIG_1(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetRange(int index, CtsFractionVector values) {
    DaysCorePINVOKE.CtsFractionVector_SetRange(swigCPtr, index, CtsFractionVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Clear() {
    DaysCorePINVOKE.CtsFractionVector_Clear(swigCPtr);
  }

  public void Add(CtsFraction x) {
    DaysCorePINVOKE.CtsFractionVector_Add(swigCPtr, CtsFraction.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// size, capacity and reserve are raw unsigned native calls with no pending-exception check;
  /// Count and Capacity are built on them.
  /// </summary>
  private uint size() {
    uint ret = DaysCorePINVOKE.CtsFractionVector_size(swigCPtr);
    return ret;
  }

  private uint capacity() {
    uint ret = DaysCorePINVOKE.CtsFractionVector_capacity(swigCPtr);
    return ret;
  }

  private void reserve(uint n) {
    DaysCorePINVOKE.CtsFractionVector_reserve(swigCPtr, n);
  }

}
