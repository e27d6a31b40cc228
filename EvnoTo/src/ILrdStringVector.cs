/*
 * Wraps a native vector of strings reached through a handle. It offers append, indexed read, a
 * count and enumeration. Each operation calls into DaysCorePINVOKE and then throws any exception
 * the native side left pending. Count and the indexer drive the nested enumerator, which reads the
 * size once when created and checks it again on every step. Dispose deletes the native vector only
 * when this wrapper owns it, and the finalizer routes to the same Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdStringVector : IDisposable, IEnumerable, IEnumerable<string> {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must free the native vector. Dispose clears it before the delete call,
  /// so the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStringVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStringVector obj) {
    // A null wrapper becomes a zero handle, so the native call receives a null pointer instead of
    // this method throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStringVector() {
    Dispose();
  }

  public virtual void Dispose() {
    // The handle is zeroed after the optional delete, so a second call finds a zero handle and
    // skips the native call. GC.SuppressFinalize still runs on every call.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStringVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The native vector is created by the parameterless constructor first. foreach then casts each
  /// item to string and appends it. An item of another type throws InvalidCastException partway
  /// through, and the items added before it stay in the vector.
  /// </summary>
  public ILrdStringVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (string element in c) {
      this.Add(element);
    }
  }

  public string this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<string> IEnumerable<string>.GetEnumerator() {
    return new ILrdStringVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdStringVectorEnumerator(this);
  }

  public ILrdStringVectorEnumerator GetEnumerator() {
    return new ILrdStringVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdStringVectorEnumerator : IEnumerator, IEnumerator<string> {
    private ILrdStringVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdStringVectorEnumerator(ILrdStringVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // This snapshot of the size is what MoveNext compares against on each step.
      currentSize = collectionRef.Count;
    }

    public string Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // After MoveNext returns false, currentObject is null, so reading Current at that point
        // throws InvalidOperationException.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (string)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example: a vector of three with currentSize 3. The first three calls move currentIndex to
      // 0, 1 and 2. The fourth call tests 3 < 3, which is false, and returns false. If an Add grew
      // the size to 4 midway, size == currentSize fails and MoveNext returns false at once.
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
      // The position is cleared before the size check, so even when this throws the enumerator
      // sits before the first element.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(string x) {
    DaysCorePINVOKE.ILrdStringVector_Add(swigCPtr, x);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdStringVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdStringVector() : this(DaysCorePINVOKE.new_ILrdStringVector(), true) {
  }

  private string getitem(int index) {
    string ret = DaysCorePINVOKE.ILrdStringVector_getitem(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
