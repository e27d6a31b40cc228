/*
 * Wraps a native vector of ILrdMedia objects held by handle, so managed code can build it, read
 * its size and items, and enumerate it with foreach. Every native call goes through
 * DaysCorePINVOKE and then rethrows any exception the native side left pending. Items read back
 * are wrappers that do not own their native element. The vector frees its own native storage on
 * Dispose or finalization, but only when it was created as owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdMediaVector : IDisposable, IEnumerable, IEnumerable<ILrdMedia> {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native vector. Dispose clears it before deleting,
  /// so the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdMediaVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives native calls the raw handle, and passes a zero handle for a null vector instead of
  /// throwing.
  /// </summary>
  internal static HandleRef getCPtr(ILrdMediaVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaVector() {
    Dispose();
  }

  /// <summary>
  /// Locks so that a finalizer run and an explicit call cannot both delete. After the first pass
  /// the handle is zero, so later calls only suppress finalization.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Starts from an empty owned vector via this() and adds each element in order. An element that
  /// is not an ILrdMedia makes the foreach cast throw InvalidCastException.
  /// </summary>
  public ILrdMediaVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdMedia element in c) {
      this.Add(element);
    }
  }

  public ILrdMedia this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Asks the native side on every read, so the value reflects any Add made since the last read.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdMedia> IEnumerable<ILrdMedia>.GetEnumerator() {
    return new ILrdMediaVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdMediaVectorEnumerator(this);
  }

  public ILrdMediaVectorEnumerator GetEnumerator() {
    return new ILrdMediaVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdMediaVectorEnumerator : IEnumerator, IEnumerator<ILrdMedia> {
    private ILrdMediaVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdMediaVectorEnumerator(ILrdMediaVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdMedia Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMedia)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// With 2 items, the first two calls move to index 0 and 1 and return true. The third finds 1+1
    /// not below 2, returns false and leaves the index at 1.
    /// </summary>
    public bool MoveNext() {
      int size = collectionRef.Count;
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
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(ILrdMedia x) {
    DaysCorePINVOKE.ILrdMediaVector_Add(swigCPtr, ILrdMedia.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdMediaVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdMediaVector() : this(DaysCorePINVOKE.new_ILrdMediaVector(), true) {
  }

  private ILrdMedia getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaVector_getitem(swigCPtr, index);
    // A zero pointer gives null. Otherwise the wrapper is made non-owning, so disposing the
    // returned item frees nothing native.
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
