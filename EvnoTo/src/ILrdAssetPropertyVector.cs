/*
 * Wraps a vector of ILrdAssetProperty items held behind a raw pointer and presents it as a
 * list-like .NET collection. Each read or write passes the stored HandleRef to a static
 * DaysCorePINVOKE function. Most of them then check SWIGPendingException and rethrow any exception
 * the call left pending. The ownership flag decides whether Dispose deletes the underlying vector,
 * so a wrapper built over a borrowed pointer leaves it alone. Enumeration goes through the nested
 * enumerator, which reads by index and stops once Count differs from the value it saw at the
 * start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdAssetPropertyVector : IDisposable, IEnumerable, IEnumerable<ILrdAssetProperty> {
  /// <summary>
  /// Pointer to the underlying vector. It is reset to IntPtr.Zero by Dispose, so a second Dispose
  /// finds nothing to free.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the vector. It is cleared before the delete call, so the
  /// delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps an existing pointer. Passing cMemoryOwn as true hands ownership to this object, as
  /// GetRange and Repeat do with the pointers they receive.
  /// </summary>
  internal ILrdAssetPropertyVector(IntPtr cPtr, bool cMemoryOwn)
  {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers pass a vector to DaysCorePINVOKE. A null wrapper becomes a zero handle
  /// instead of throwing NullReferenceException.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAssetPropertyVector obj)
  {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was never called, since Dispose suppresses finalization. It frees an
  /// owned vector through the same path.
  /// </summary>
  ~ILrdAssetPropertyVector()
  {
    Dispose();
  }

  public virtual void Dispose()
  {
    // The lock serializes concurrent Dispose calls, so only the first one sees a nonzero handle
    // and deletes.
    lock (this)
    {
      if (swigCPtr.Handle != IntPtr.Zero)
      {
        if (swigCMemOwn)
        {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetPropertyVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs whether or not anything was freed, so the finalizer never follows an explicit
      // Dispose.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Starts from an empty owned vector via the parameterless constructor and appends the elements
  /// in order. An element that is not an ILrdAssetProperty makes the foreach cast throw
  /// InvalidCastException partway through.
  /// </summary>
  public ILrdAssetPropertyVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdAssetProperty element in c) {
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
  /// Reads return a non-owning wrapper from getitem, so disposing it never deletes the element.
  /// Writes go through setitem, which rethrows any pending exception.
  /// </summary>
  public ILrdAssetProperty this[int index]  {
    get {
      return getitem(index);
    }
    set {
      setitem(index, value);
    }
  }

  /// <summary>
  /// A value below Count throws, and anything else is passed to reserve. For example, with Count 3,
  /// setting Capacity = 10 reserves 10, while Capacity = 2 throws ArgumentOutOfRangeException.
  /// </summary>
  public int Capacity {
    get {
      return (int)capacity();
    }
    set {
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

  /// <summary>
  /// Copies every element, starting at source index 0, to the start of array.
  /// </summary>
  public void CopyTo(ILrdAssetProperty[] array)
  {
    CopyTo(0, array, 0, this.Count);
  }

  public void CopyTo(ILrdAssetProperty[] array, int arrayIndex)
  {
    CopyTo(0, array, arrayIndex, this.Count);
  }

  /// <summary>
  /// All arguments are checked before any element is written, so a rejected call leaves array
  /// untouched. For example, with Count 5, index 3 and count 3 fail because 3+3 &gt; 5. Each copied
  /// element is an owning wrapper from getitemcopy.
  /// </summary>
  public void CopyTo(int index, ILrdAssetProperty[] array, int arrayIndex, int count)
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
    for (int i=0; i<count; i++)
      array.SetValue(getitemcopy(index+i), arrayIndex+i);
  }

  System.Collections.Generic.IEnumerator<ILrdAssetProperty> System.Collections.Generic.IEnumerable<ILrdAssetProperty>.GetEnumerator() {
    return new ILrdAssetPropertyVectorEnumerator(this);
  }

  IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return new ILrdAssetPropertyVectorEnumerator(this);
  }

  /// <summary>
  /// All three GetEnumerator forms return the same enumerator type. This public one lets foreach
  /// bind to the concrete type directly.
  /// </summary>
  public ILrdAssetPropertyVectorEnumerator GetEnumerator() {
    return new ILrdAssetPropertyVectorEnumerator(this);
  }

  /// <summary>
  /// Steps through the vector by index and stops as soon as the vector's Count no longer matches
  /// the size it captured at construction.
  /// </summary>
  public sealed class ILrdAssetPropertyVectorEnumerator : System.Collections.IEnumerator, System.Collections.Generic.IEnumerator<ILrdAssetProperty>, System.IDisposable {
    private ILrdAssetPropertyVector collectionRef;
    private int currentIndex;
    /// <summary>
    /// Element of the current step. It is null after a failed MoveNext, Reset or Dispose, and
    /// Current then reports a modified collection.
    /// </summary>
    private object currentObject;
    /// <summary>
    /// Count captured at construction. MoveNext and Reset compare the live Count against it to
    /// detect added or removed items.
    /// </summary>
    private int currentSize;

    public ILrdAssetPropertyVectorEnumerator(ILrdAssetPropertyVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    // Type-safe iterator Current
    public ILrdAssetProperty Current {
      get {
        // The checks run in this order: not started, then past the end, then no element held.
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetProperty)currentObject;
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
      // Advances only if another index exists and the size is unchanged. For example, with 2 items
      // the third call computes 2 < 2 as false and returns false. A changed Count also returns
      // false rather than throwing.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Goes through the indexer, so each step holds a non-owning wrapper.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    /// <summary>
    /// The position is rewound before the size check, so even when Reset throws, the enumerator is
    /// already back before the first item.
    /// </summary>
    public void Reset()  {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Only resets the position. The vector itself is neither disposed nor changed.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdAssetPropertyVector_Clear(swigCPtr);
  }

  /// <summary>
  /// A null element is sent as a zero handle by getCPtr. Whatever the call does with it, a pending
  /// exception is rethrown here.
  /// </summary>
  public void Add(ILrdAssetProperty x) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_Add(swigCPtr, ILrdAssetProperty.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native count is unsigned. The Count and Capacity properties cast it to int.
  /// </summary>
  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetPropertyVector_size(swigCPtr);
    return ret;
  }

  private uint capacity() {
    uint ret = DaysCorePINVOKE.ILrdAssetPropertyVector_capacity(swigCPtr);
    return ret;
  }

  private void reserve(uint n) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_reserve(swigCPtr, n);
  }

  public ILrdAssetPropertyVector() : this(DaysCorePINVOKE.new_ILrdAssetPropertyVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds a new owned vector from other's pointer. A null other is passed as a zero handle, and
  /// any resulting pending exception is rethrown.
  /// </summary>
  public ILrdAssetPropertyVector(ILrdAssetPropertyVector other) : this(DaysCorePINVOKE.new_ILrdAssetPropertyVector__SWIG_1(ILrdAssetPropertyVector.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdAssetPropertyVector(int capacity) : this(DaysCorePINVOKE.new_ILrdAssetPropertyVector__SWIG_2(capacity), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned pointer is wrapped as owned, so the caller's object frees it when disposed. A
  /// zero pointer yields null.
  /// </summary>
  private ILrdAssetProperty getitemcopy(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetPropertyVector_getitemcopy(swigCPtr, index);
    ILrdAssetProperty ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetProperty(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The returned pointer is wrapped as not owned, so disposing the result never deletes the
  /// element. A zero pointer yields null.
  /// </summary>
  private ILrdAssetProperty getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetPropertyVector_getitem(swigCPtr, index);
    ILrdAssetProperty ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetProperty(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, ILrdAssetProperty val) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_setitem(swigCPtr, index, ILrdAssetProperty.getCPtr(val));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddRange(ILrdAssetPropertyVector values) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_AddRange(swigCPtr, ILrdAssetPropertyVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a new owned vector, or null when the call hands back a zero pointer.
  /// </summary>
  public ILrdAssetPropertyVector GetRange(int index, int count) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetPropertyVector_GetRange(swigCPtr, index, count);
    ILrdAssetPropertyVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetPropertyVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Insert(int index, ILrdAssetProperty x) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_Insert(swigCPtr, index, ILrdAssetProperty.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, ILrdAssetPropertyVector values) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_InsertRange(swigCPtr, index, ILrdAssetPropertyVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_RemoveAt(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_RemoveRange(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Static: builds a new owned vector from value's pointer and count. A zero result pointer yields
  /// null.
  /// </summary>
  public static ILrdAssetPropertyVector Repeat(ILrdAssetProperty value, int count) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetPropertyVector_Repeat(ILrdAssetProperty.getCPtr(value), count);
    ILrdAssetPropertyVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetPropertyVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Reverse() {
    DaysCorePINVOKE.ILrdAssetPropertyVector_Reverse__SWIG_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_Reverse__SWIG_1(swigCPtr, index, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Writes values' elements over this vector starting at index. A null values is passed as a zero
  /// handle.
  /// </summary>
  public void SetRange(int index, ILrdAssetPropertyVector values) {
    DaysCorePINVOKE.ILrdAssetPropertyVector_SetRange(swigCPtr, index, ILrdAssetPropertyVector.getCPtr(values));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
