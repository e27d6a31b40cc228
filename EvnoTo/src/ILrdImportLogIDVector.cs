/*
 * Presents a native list of LrdImportLogID as a .NET collection with indexer, Count, Add and
 * enumeration. Every read goes to the native list. The enumerator records the size when it is
 * created and stops when the size changes. Elements are returned as non-owning wrappers, so
 * disposing one never deletes it from the list. The list itself is deleted on Dispose only if this
 * wrapper owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdImportLogIDVector : IDisposable, IEnumerable, IEnumerable<LrdImportLogID> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdImportLogIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// This chains to the parameterless constructor, which creates an owned native list, and then
  /// adds the elements in order. Every element must be an LrdImportLogID, or the foreach cast
  /// throws.
  /// </summary>
  public ILrdImportLogIDVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (LrdImportLogID element in c) {
      this.Add(element);
    }
  }

  /// <summary>
  /// The index goes straight to the native getitem, with no range check here.
  /// </summary>
  public LrdImportLogID this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      // The native size is unsigned and is cast to int. A size above int.MaxValue would come out
      // negative.
      return (int)size();
    }
  }

  IEnumerator<LrdImportLogID> IEnumerable<LrdImportLogID>.GetEnumerator() {
    return new ILrdImportLogIDVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdImportLogIDVectorEnumerator(this);
  }

  public ILrdImportLogIDVectorEnumerator GetEnumerator() {
    return new ILrdImportLogIDVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdImportLogIDVectorEnumerator : IEnumerator, IEnumerator<LrdImportLogID> {
    private ILrdImportLogIDVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    /// <summary>
    /// The size is captured once here. MoveNext compares it with the current Count on each step.
    /// </summary>
    public ILrdImportLogIDVectorEnumerator(ILrdImportLogIDVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdImportLogID Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // After MoveNext returns false, currentObject is null, so Current throws here.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdImportLogID)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// For a list of 3, the first three calls move the index to 0, 1 and 2 and return true. The
    /// fourth call fails the test 3 &lt; 3 and returns false. An Add made between calls changes the
    /// size and ends the enumeration early.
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
    /// The index is reset before the size check, so even if the check throws, the enumerator is
    /// back at its start.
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

  /// <summary>
  /// A null id is sent as a zero handle.
  /// </summary>
  public void Add(LrdImportLogID x) {
    DaysCorePINVOKE.ILrdImportLogIDVector_Add(swigCPtr, LrdImportLogID.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdImportLogIDVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdImportLogIDVector() : this(DaysCorePINVOKE.new_ILrdImportLogIDVector(), true) {
  }

  private LrdImportLogID getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogIDVector_getitem(swigCPtr, index);
    // The element is wrapped with ownership false, so its native object stays owned by the list.
    LrdImportLogID ret = (cPtr == IntPtr.Zero) ? null : new LrdImportLogID(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
