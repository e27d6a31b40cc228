/*
 * Read-only view of a native vector of asset-time entries. It offers only Count and an indexer,
 * both resolved through private native size and getitem calls. Neither call changes the vector.
 * Disposal deletes the native vector only when owned.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetIDTimeVector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDTimeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDTimeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDTimeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDTimeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The entry at index; it belongs to the vector and is valid while the vector is.
  /// </summary>
  public ILrdAssetIDTime this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// The native uint is cast to int, so sizes above int.MaxValue would come out negative.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdAssetIDTimeVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero pointer from the native side yields null. Otherwise the entry is wrapped with ownership
  /// false, so disposing it leaves the native entry alone.
  /// </summary>
  private ILrdAssetIDTime getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDTimeVector_getitem(swigCPtr, index);
    ILrdAssetIDTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTime(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
