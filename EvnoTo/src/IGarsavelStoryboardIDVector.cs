/*
 * Wraps a native vector of GarsavelStoryboardID items with add, indexed read and count, each
 * forwarded to a DaysCorePINVOKE call that is followed by a pending-exception check. Enumeration
 * goes through a nested enumerator that reads items by index and stops once the count differs from
 * the count taken when it was created. Dispose, which the finalizer also calls, deletes the native
 * vector only when this wrapper owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class IGarsavelStoryboardIDVector : IDisposable, IEnumerable, IEnumerable<GarsavelStoryboardID> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal IGarsavelStoryboardIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelStoryboardIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelStoryboardIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_IGarsavelStoryboardIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public void Add(GarsavelStoryboardID x) {
    // The item is passed as its handle, so a null item reaches the native side as a zero pointer.
    DaysCorePINVOKE.IGarsavelStoryboardIDVector_Add(swigCPtr, GarsavelStoryboardID.getCPtr(x));
    // Raises in managed code any exception the native call left pending.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates a new native vector and takes ownership of it, so Dispose deletes it.
  /// </summary>
  public IGarsavelStoryboardIDVector() : this(DaysCorePINVOKE.new_IGarsavelStoryboardIDVector(), true) {
  }

  public GarsavelStoryboardID this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      // Reads the native size on every access; the enumerator relies on this to detect changes.
      return (int)size();
    }
  }

  IEnumerator<GarsavelStoryboardID> IEnumerable<GarsavelStoryboardID>.GetEnumerator() {
    return new IGarsavelStoryboardIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new IGarsavelStoryboardIDVectorEnumerator(this);
  }

  public IGarsavelStoryboardIDVectorEnumerator GetEnumerator() {
    return new IGarsavelStoryboardIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class IGarsavelStoryboardIDVectorEnumerator : IEnumerator, IEnumerator<GarsavelStoryboardID> {
    private IGarsavelStoryboardIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public IGarsavelStoryboardIDVectorEnumerator(IGarsavelStoryboardIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The count is captured here; MoveNext and Reset compare against it to detect a change in
      // size.
      currentSize = collectionRef.Count;
    }

    public GarsavelStoryboardID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (GarsavelStoryboardID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // For example, with 3 items, successive calls move the index from -1 to 0, 1 and 2; the
      // fourth call finds 3 < 3 false and returns false. An Add partway through makes the size 4,
      // which differs from 3 and also ends the enumeration.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        // Clearing the current item makes Current throw after any failed move.
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The index is reset before this check, so the enumerator is still back at its start if the
      // check throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.IGarsavelStoryboardIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private GarsavelStoryboardID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelStoryboardIDVector_getitem(swigCPtr, index);
    // A zero pointer yields null; otherwise the item is wrapped with false as its ownership flag.
    GarsavelStoryboardID ret = (cPtr == IntPtr.Zero) ? null : new GarsavelStoryboardID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
