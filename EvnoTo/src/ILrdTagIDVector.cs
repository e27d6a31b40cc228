/*
 * Wraps a native vector of GarsavelTagID elements reached through a handle. Add passes each
 * element's handle through GarsavelTagID.getCPtr. The indexer returns a new non-owning
 * GarsavelTagID around the pointer the native side gives back. Count and the indexer feed the
 * nested enumerator, which ends early if the size changes. Every native call is followed by a
 * check that rethrows a pending native exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdTagIDVector : IDisposable, IEnumerable, IEnumerable<GarsavelTagID> {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native vector. It is cleared first so the delete can happen
  /// only once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdTagIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdTagIDVector obj) {
    // Maps a null wrapper to a zero handle for native calls.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdTagIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    // Serialises disposal on this instance. The handle is zeroed afterwards so repeated calls do
    // nothing native.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdTagIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Starts from an empty native vector and appends each item. An item that is not a GarsavelTagID
  /// throws InvalidCastException from the foreach cast after the earlier items were added.
  /// </summary>
  public ILrdTagIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (GarsavelTagID element in c) {
      this.Add(element);
    }
  }

  public GarsavelTagID this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<GarsavelTagID> IEnumerable<GarsavelTagID>.GetEnumerator() {
    return new ILrdTagIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdTagIDVectorEnumerator(this);
  }

  public ILrdTagIDVectorEnumerator GetEnumerator() {
    return new ILrdTagIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdTagIDVectorEnumerator : IEnumerator, IEnumerator<GarsavelTagID> {
    private ILrdTagIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdTagIDVectorEnumerator(ILrdTagIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The size read here is fixed for the enumerator's lifetime and compared on each MoveNext.
      currentSize = collectionRef.Count;
    }

    public GarsavelTagID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        // The element is stored as object by MoveNext and cast back here.
        return (GarsavelTagID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: an empty vector gives currentSize 0, so the first call tests 0 < 0 and returns
      // false without fetching anything.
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
      // The size is compared only after the position is cleared, so a throw here still leaves the
      // enumerator reset.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(GarsavelTagID x) {
    // A null x reaches the native call as a zero handle.
    DaysCorePINVOKE.ILrdTagIDVector_Add(swigCPtr, GarsavelTagID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdTagIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdTagIDVector() : this(DaysCorePINVOKE.new_ILrdTagIDVector(), true) {
  }

  private GarsavelTagID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagIDVector_getitem(swigCPtr, index);
    // Because cMemoryOwn is false, disposing or finalizing the returned object never deletes the
    // element, and freeing it is left to the native side. Each read creates a fresh wrapper
    // object.
    GarsavelTagID ret = (cPtr == IntPtr.Zero) ? null : new GarsavelTagID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
