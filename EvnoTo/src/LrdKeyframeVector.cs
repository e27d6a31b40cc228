/*
 * Presents a native vector of keyframes as a list: each member forwards to a DaysCorePINVOKE call
 * on the stored pointer and rethrows any exception the native side queued. Element reads differ in
 * ownership, since the indexer returns a non-owning wrapper through getitem while CopyTo fills
 * arrays with owned copies through getitemcopy. Enumeration snapshots Count when the enumerator is
 * created and stops or throws once the count differs, but it cannot see elements replaced in
 * place. Native sizes are uint and are cast to int for Count and Capacity.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

public class LrdKeyframeVector : IDisposable, IEnumerable
    , IEnumerable<LrdKeyframe>
 {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdKeyframeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdKeyframeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdKeyframeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdKeyframeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

    /// <summary>
    /// Starts from an empty native vector and appends in order; the foreach cast throws
    /// InvalidCastException for any element that is not an LrdKeyframe.
    /// </summary>
    public LrdKeyframeVector(System.Collections.IEnumerable c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (LrdKeyframe element in c) {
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
  /// The getter wraps the native element without ownership, so the result must not be relied on to
  /// free anything; setitem passes the given keyframe's pointer to the native side.
  /// </summary>
  public LrdKeyframe this[int index]  {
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
      set {
        // Capacity may not drop below the element count: with 4 elements, setting 3 throws and
        // setting 10 reserves room for 10.
        if (value < size())
          throw new ArgumentOutOfRangeException("Capacity");
        reserve((uint)value);
      }
    }

    public int Count {
      get {
        return (int)size();
      }
    }

    public bool IsSynchronized {
      get {
        return false;
      }
    }

    public void CopyTo(LrdKeyframe[] array)
    {
      // Copies every element into the array starting at slot 0.
      CopyTo(0, array, 0, this.Count);
    }

    public void CopyTo(LrdKeyframe[] array, int arrayIndex)
    {
      CopyTo(0, array, arrayIndex, this.Count);
    }

    public void CopyTo(int index, LrdKeyframe[] array, int arrayIndex, int count)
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
      // With Count 5, index 3 and count 3 give 6, which is more than 5 and throws; arrayIndex plus
      // count must also fit in array.Length.
      if (index+count > this.Count || arrayIndex+count > array.Length)
        throw new ArgumentException("Number of elements to copy is too large.");
      for (int i=0; i<count; i++)
        array.SetValue(getitemcopy(index+i), arrayIndex+i);
    }

    IEnumerator<LrdKeyframe> IEnumerable<LrdKeyframe>.GetEnumerator() {
      return new LrdKeyframeVectorEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return new LrdKeyframeVectorEnumerator(this);
    }

    /// <summary>
    /// This public typed overload lets foreach use the sealed enumerator directly instead of the
    /// interface versions.
    /// </summary>
    public LrdKeyframeVectorEnumerator GetEnumerator() {
      return new LrdKeyframeVectorEnumerator(this);
    }

    // Type-safe enumerator
    /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
    /// whenever the collection is modified. This has been done for changes in the size of the
    /// collection but not when one of the elements of the collection is modified as it is a bit
    /// tricky to detect unmanaged code that modifies the collection under our feet.
    public sealed class LrdKeyframeVectorEnumerator : System.Collections.IEnumerator
        , System.Collections.Generic.IEnumerator<LrdKeyframe>
     {
      private LrdKeyframeVector collectionRef;
      /// <summary>
      /// -1 means MoveNext has not yet been called or the enumerator was reset.
      /// </summary>
      private int currentIndex;
      /// <summary>
      /// Null after a failed MoveNext, which makes Current throw.
      /// </summary>
      private object currentObject;
      /// <summary>
      /// Count at creation; MoveNext and Reset compare against it to detect size changes.
      /// </summary>
      private int currentSize;

      public LrdKeyframeVectorEnumerator(LrdKeyframeVector collection) {
        collectionRef = collection;
        currentIndex = -1;
        currentObject = null;
        currentSize = collectionRef.Count;
      }

      // Type-safe iterator Current
      public LrdKeyframe Current {
        get {
          if (currentIndex == -1)
            throw new InvalidOperationException("Enumeration not started.");
          // Past the last element, for example currentIndex 3 with a snapshot of 3 elements.
          if (currentIndex > currentSize - 1)
            throw new InvalidOperationException("Enumeration finished.");
          // Reached when MoveNext refused to move because the size changed.
          if (currentObject == null)
            throw new InvalidOperationException("Collection modified.");
          return (LrdKeyframe)currentObject;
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
        // Advances only while the next index is in range and the size is unchanged: with a
        // snapshot of 3, an Add that makes the size 4 makes MoveNext return false instead of
        // throwing.
        bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
        if (moveOkay) {
          currentIndex++;
          // Stores the indexer result, a non-owning wrapper over the native element.
          currentObject = collectionRef[currentIndex];
        } else {
          currentObject = null;
        }
        return moveOkay;
      }

      public void Reset() {
        currentIndex = -1;
        currentObject = null;
        // The rewind happens before the check and the snapshot is not refreshed, so once the count
        // changes every later Reset throws.
        if (collectionRef.Count != currentSize) {
          throw new InvalidOperationException("Collection modified.");
        }
      }
      /// <summary>
      /// Only rewinds; the enumerator holds no native resource of its own.
      /// </summary>
      public void Dispose() {
          currentIndex = -1;
          currentObject = null;
      }
    }

  public void Clear() {
    DaysCorePINVOKE.LrdKeyframeVector_Clear(swigCPtr);
  }

  public void Add(LrdKeyframe x) {
    DaysCorePINVOKE.LrdKeyframeVector_Add(swigCPtr, LrdKeyframe.getCPtr(x));
    // The keyframe is passed by pointer; a null keyframe becomes a zero pointer through getCPtr.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native size is uint; Count casts it to int.
  /// </summary>
  private uint size() {
    uint ret = DaysCorePINVOKE.LrdKeyframeVector_size(swigCPtr);
    return ret;
  }

  private uint capacity() {
    uint ret = DaysCorePINVOKE.LrdKeyframeVector_capacity(swigCPtr);
    return ret;
  }

  private void reserve(uint n) {
    DaysCorePINVOKE.LrdKeyframeVector_reserve(swigCPtr, n);
  }

  public LrdKeyframeVector() : this(DaysCorePINVOKE.new_LrdKeyframeVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds a new owned native vector from other; any failure the native side reports for other is
  /// rethrown after construction.
  /// </summary>
  public LrdKeyframeVector(LrdKeyframeVector other) : this(DaysCorePINVOKE.new_LrdKeyframeVector__SWIG_1(LrdKeyframeVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The int is passed straight to the native side, which reports invalid values through the
  /// pending exception check below.
  /// </summary>
  public LrdKeyframeVector(int capacity) : this(DaysCorePINVOKE.new_LrdKeyframeVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private LrdKeyframe getitemcopy(int index) {
    // Owned copy, deleted when this wrapper is disposed; used by CopyTo.
    LrdKeyframe ret = new LrdKeyframe(DaysCorePINVOKE.LrdKeyframeVector_getitemcopy(swigCPtr, index), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private LrdKeyframe getitem(int index) {
    // Non-owning view of the element, used by the indexer and the enumerator.
    LrdKeyframe ret = new LrdKeyframe(DaysCorePINVOKE.LrdKeyframeVector_getitem(swigCPtr, index), false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, LrdKeyframe val) {
    DaysCorePINVOKE.LrdKeyframeVector_setitem(swigCPtr, index, LrdKeyframe.getCPtr(val));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddRange(LrdKeyframeVector values) {
    DaysCorePINVOKE.LrdKeyframeVector_AddRange(swigCPtr, LrdKeyframeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public LrdKeyframeVector GetRange(int index, int count) {
    IntPtr cPtr = DaysCorePINVOKE.LrdKeyframeVector_GetRange(swigCPtr, index, count);
    // A zero pointer gives null rather than a wrapper over nothing; otherwise the caller owns the
    // new vector.
    LrdKeyframeVector ret = (cPtr == IntPtr.Zero) ? null : new LrdKeyframeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Insert(int index, LrdKeyframe x) {
    DaysCorePINVOKE.LrdKeyframeVector_Insert(swigCPtr, index, LrdKeyframe.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, LrdKeyframeVector values) {
    DaysCorePINVOKE.LrdKeyframeVector_InsertRange(swigCPtr, index, LrdKeyframeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.LrdKeyframeVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    DaysCorePINVOKE.LrdKeyframeVector_RemoveRange(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static LrdKeyframeVector Repeat(LrdKeyframe value, int count) {
    // Static, so it builds a new vector of count entries from value instead of changing an
    // existing one.
    IntPtr cPtr = DaysCorePINVOKE.LrdKeyframeVector_Repeat(LrdKeyframe.getCPtr(value), count);
    LrdKeyframeVector ret = (cPtr == IntPtr.Zero) ? null : new LrdKeyframeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Reverse() {
    // This whole-vector overload makes no pending-exception check, unlike the ranged overload
    // below.
    DaysCorePINVOKE.LrdKeyframeVector_Reverse__SWIG_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    DaysCorePINVOKE.LrdKeyframeVector_Reverse__SWIG_1(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetRange(int index, LrdKeyframeVector values) {
    DaysCorePINVOKE.LrdKeyframeVector_SetRange(swigCPtr, index, LrdKeyframeVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
