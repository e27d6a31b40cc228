/*
 * Presents a native vector of asset file-info entries as a .NET enumerable. Indexing and
 * enumeration read through the private size and getitem calls. Elements come back as non-owning
 * wrappers tied to this vector's lifetime. Add pushes entries into native storage. After each
 * native call, any exception left pending by the native layer is rethrown. The nested enumerator
 * compares the live Count with the value recorded at its creation and stops when they differ.
 * Disposal frees native storage only when owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdAssetFileInfoVector : IDisposable, IEnumerable, IEnumerable<ILrdAssetFileInfo> {
  /// <summary>
  /// Tying the pointer to this wrapper through HandleRef stops the wrapper from being collected
  /// while a native call is still using the pointer.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetFileInfoVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Maps a null wrapper to a zero handle for native calls.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAssetFileInfoVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetFileInfoVector() {
    Dispose();
  }

  /// <summary>
  /// Ownership is dropped before the native delete, and the handle is zeroed after it, so repeated
  /// or concurrent calls delete nothing a second time. GC.SuppressFinalize runs on every call,
  /// whether or not anything was freed.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetFileInfoVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Starts from an owned, empty native vector and adds each element in order. A null source throws
  /// ArgumentNullException, and an element of another type fails the ILrdAssetFileInfo cast.
  /// </summary>
  public ILrdAssetFileInfoVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdAssetFileInfo element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// The index goes straight to native getitem without a bounds check here; any native error is
  /// raised by the pending-exception check.
  /// </summary>
  public ILrdAssetFileInfo this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Converts the native unsigned size to int; the value is only exact up to int.MaxValue.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdAssetFileInfo> IEnumerable<ILrdAssetFileInfo>.GetEnumerator() {
    return new ILrdAssetFileInfoVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdAssetFileInfoVectorEnumerator(this);
  }

  public ILrdAssetFileInfoVectorEnumerator GetEnumerator() {
    return new ILrdAssetFileInfoVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdAssetFileInfoVectorEnumerator : IEnumerator, IEnumerator<ILrdAssetFileInfo> {
    private ILrdAssetFileInfoVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdAssetFileInfoVectorEnumerator(ILrdAssetFileInfoVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // The recorded size is the reference for detecting size changes in MoveNext and Reset.
      currentSize = collectionRef.Count;
    }

    /// <summary>
    /// The three checks run in order: not started (index -1), past the recorded end, then no
    /// current element.
    /// </summary>
    public ILrdAssetFileInfo Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdAssetFileInfo)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// On success the index advances and the element is fetched immediately. On failure
    /// currentObject is set to null, so Current throws afterwards. For example, with 2 items the
    /// third call finds 2 &lt; 2 false and returns false.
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

    /// <summary>
    /// State is cleared first; the throw only reports that Count has drifted from the recorded
    /// size.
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

  public void Add(ILrdAssetFileInfo x) {
    DaysCorePINVOKE.ILrdAssetFileInfoVector_Add(swigCPtr, ILrdAssetFileInfo.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetFileInfoVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdAssetFileInfoVector() : this(DaysCorePINVOKE.new_ILrdAssetFileInfoVector(), true) {
  }

  /// <summary>
  /// The element wrapper is built with ownership false, so it borrows the vector's item and must
  /// not outlive the vector.
  /// </summary>
  private ILrdAssetFileInfo getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetFileInfoVector_getitem(swigCPtr, index);
    ILrdAssetFileInfo ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetFileInfo(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
