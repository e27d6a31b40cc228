/*
 * Managed wrapper over a native vector of CtsMetaDataId values. Every native call made through
 * DaysCorePINVOKE is followed by a check that rethrows any pending native exception. The vector
 * can be filled from any IEnumerable through Add, read by index and Count, and enumerated by a
 * nested enumerator that records the size when it is created. Dispose, which the finalizer also
 * runs, deletes the native vector once if this instance owns it and clears the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class CtsMetaDataIdVector : IDisposable, IEnumerable, IEnumerable<CtsMetaDataId> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsMetaDataIdVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsMetaDataIdVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsMetaDataIdVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsMetaDataIdVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates a new owned native vector first and then adds each element. An element that is not a
  /// CtsMetaDataId makes the foreach cast throw InvalidCastException.
  /// </summary>
  public CtsMetaDataIdVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (CtsMetaDataId element in c) {
      this.Add(element);
    }
  }

  public CtsMetaDataId this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Every read of Count calls into native code and casts the unsigned native size to int.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<CtsMetaDataId> IEnumerable<CtsMetaDataId>.GetEnumerator() {
    return new CtsMetaDataIdVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new CtsMetaDataIdVectorEnumerator(this);
  }

  public CtsMetaDataIdVectorEnumerator GetEnumerator() {
    return new CtsMetaDataIdVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class CtsMetaDataIdVectorEnumerator : IEnumerator, IEnumerator<CtsMetaDataId> {
    private CtsMetaDataIdVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public CtsMetaDataIdVectorEnumerator(CtsMetaDataIdVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public CtsMetaDataId Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // MoveNext sets currentObject to null whenever it returns false, so reading Current after
        // any failed move ends here.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (CtsMetaDataId)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // A move succeeds only while another element exists and Count still equals the recorded
      // size. With a recorded size of 3, the move after index 2, or any move after an Add raises
      // Count to 4, returns false instead of throwing.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Each element is fetched from native code at the moment of the move, not copied up front.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // Reset rewinds first and then throws if the size has changed since the enumerator was
      // created.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(CtsMetaDataId x) {
    DaysCorePINVOKE.CtsMetaDataIdVector_Add(swigCPtr, (int)x);
    // A native-side error is left pending and is rethrown here as a managed exception.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.CtsMetaDataIdVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This instance owns the new native vector, so Dispose deletes it.
  /// </summary>
  public CtsMetaDataIdVector() : this(DaysCorePINVOKE.new_CtsMetaDataIdVector(), true) {
  }

  private CtsMetaDataId getitem(int index) {
    CtsMetaDataId ret = (CtsMetaDataId)DaysCorePINVOKE.CtsMetaDataIdVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
