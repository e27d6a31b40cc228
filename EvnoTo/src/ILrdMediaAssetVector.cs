/*
 * Exposes a native vector of media assets as an enumerable .NET collection with indexed reads and
 * Add. Count and the indexer each make a native call, and items come back as non-owning wrappers.
 * The nested enumerator snapshots the count when it is created and stops as soon as the native
 * size differs, so an Add during a foreach ends the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdMediaAssetVector : IDisposable, IEnumerable, IEnumerable<ILrdMediaAsset> {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native vector. The parameterless constructor sets it; pointers
  /// passed to the internal constructor may come without ownership.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdMediaAssetVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaAssetVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaAssetVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaAssetVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Starts from an empty native vector via this(), then adds every element in order. An element
  /// that is not an ILrdMediaAsset makes the foreach cast throw InvalidCastException.
  /// </summary>
  public ILrdMediaAssetVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdMediaAsset element in c) {
      this.Add(element);
    }
  }

  public ILrdMediaAsset this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Converted from the native unsigned size on each read, so repeated reads in a loop each cross
  /// into native code.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaAsset> IEnumerable<ILrdMediaAsset>.GetEnumerator() {
    return new ILrdMediaAssetVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdMediaAssetVectorEnumerator(this);
  }

  public ILrdMediaAssetVectorEnumerator GetEnumerator() {
    return new ILrdMediaAssetVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdMediaAssetVectorEnumerator : IEnumerator, IEnumerator<ILrdMediaAsset> {
    private ILrdMediaAssetVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Size seen at construction; MoveNext refuses to advance once the live Count differs. Example:
    /// with 3 items, an Add after the first MoveNext makes Count 4, so the next MoveNext returns
    /// false and Current then throws "Collection modified."
    /// </summary>
    private int currentSize;

    public ILrdMediaAssetVectorEnumerator(ILrdMediaAssetVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public ILrdMediaAsset Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaAsset)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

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

    /// <summary>
    /// Rewinds to before the first item but keeps the old snapshot, so if the size changed it
    /// throws rather than re-arming the enumerator.
    /// </summary>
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

  public void Add(ILrdMediaAsset x) {
    DaysCorePINVOKE.ILrdMediaAssetVector_Add(swigCPtr, ILrdMediaAsset.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdMediaAssetVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdMediaAssetVector() : this(DaysCorePINVOKE.new_ILrdMediaAssetVector(), true) {
  }

  /// <summary>
  /// Passes false for ownership, so disposing or finalizing the returned wrapper never calls the
  /// native delete for the element.
  /// </summary>
  private ILrdMediaAsset getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaAssetVector_getitem(swigCPtr, index);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
