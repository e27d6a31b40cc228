/*
 * Wraps a native pairing of an asset with a time. GetID returns the asset's ID as a new owning
 * wrapper. Disposal deletes the native entry only when this wrapper owns it, as is not the case
 * for entries borrowed from ILrdAssetIDTimeVector.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetIDTime : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDTime obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDTime() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The id of the asset this entry stands for.
  /// </summary>
  public virtual LrdAssetID GetID() {
    // No zero check is made; the native result is always wrapped, and the caller owns the new
    // LrdAssetID.
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdAssetIDTime_GetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
