/*
 * Presents a native vector of device-node pointers as an enumerable .NET collection with indexed
 * reads and Add. Every Count read and index lookup is a native call, and each item arrives as a
 * wrapper that does not own its native node. Iteration goes through the nested enumerator, which
 * remembers the size at creation and ends the loop early if the native size changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceNodeVector : IDisposable, IEnumerable, IEnumerable<ILrdMediaDeviceNode> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set for vectors this wrapper must free. GetChildNodes in ILrdMediaDeviceNode creates them with
  /// true, so its callers should dispose the returned vector.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceNodeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceNodeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceNodeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceNodeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// An empty native vector is built first via this(), and then each element is appended in
  /// enumeration order. A null argument throws ArgumentNullException before anything is added,
  /// though the empty native vector already exists by then.
  /// </summary>
  public ILrdMediaDeviceNodeVector(System.Collections.IEnumerable c) : this() {
    if (c == null)
      throw new ArgumentNullException("c");
    foreach (ILrdMediaDeviceNode element in c) {
      this.Add(element);
    }
  }

  public ILrdMediaDeviceNode this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdMediaDeviceNode> IEnumerable<ILrdMediaDeviceNode>.GetEnumerator() {
    return new ILrdMediaDeviceNodeVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdMediaDeviceNodeVectorEnumerator(this);
  }

  public ILrdMediaDeviceNodeVectorEnumerator GetEnumerator() {
    return new ILrdMediaDeviceNodeVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdMediaDeviceNodeVectorEnumerator : IEnumerator, IEnumerator<ILrdMediaDeviceNode> {
    private ILrdMediaDeviceNodeVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Worked case: created over 2 nodes, currentSize is 2. MoveNext reaches index 0 and then 1,
    /// after which 2 &lt; 2 fails and it returns false. If a node is added after index 0 instead,
    /// size 3 differs from 2 and it returns false at once.
    /// </summary>
    private int currentSize;

    public ILrdMediaDeviceNodeVectorEnumerator(ILrdMediaDeviceNodeVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    /// <summary>
    /// Throws if MoveNext was never called or if its last call returned false, since currentObject
    /// is cleared in that case.
    /// </summary>
    public ILrdMediaDeviceNode Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdMediaDeviceNode)currentObject;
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

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Only rewinds the local state; the vector and its native storage are untouched.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Add(ILrdMediaDeviceNode x) {
    DaysCorePINVOKE.ILrdMediaDeviceNodeVector_Add(swigCPtr, ILrdMediaDeviceNode.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdMediaDeviceNodeVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ILrdMediaDeviceNodeVector() : this(DaysCorePINVOKE.new_ILrdMediaDeviceNodeVector(), true) {
  }

  /// <summary>
  /// Non-owning wrapper: its Dispose clears the handle without calling the native delete.
  /// </summary>
  private ILrdMediaDeviceNode getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNodeVector_getitem(swigCPtr, index);
    ILrdMediaDeviceNode ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNode(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
