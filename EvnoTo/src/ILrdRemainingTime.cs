/*
 * Wraps a native remaining-time estimator through the DaysCorePINVOKE bindings. Each method passes
 * the stored handle to a matching native function and then rethrows any exception the native side
 * left pending. Dispose deletes the native object only when this wrapper owns it, then zeroes the
 * handle. The finalizer also runs Dispose, so an undisposed wrapper is still cleaned up.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdRemainingTime : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Marks whether this wrapper must delete the native object. Dispose clears it before deleting,
  /// so a second Dispose or a later finalizer run cannot delete the object twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdRemainingTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRemainingTime obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of a
    // dereference of null.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRemainingTime() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRemainingTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Start() {
    DaysCorePINVOKE.ILrdRemainingTime_Start(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual uint GetEstimatedRemainingTime(ulong current, ulong total) {
    uint ret = DaysCorePINVOKE.ILrdRemainingTime_GetEstimatedRemainingTime(swigCPtr, current, total);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetSkipTime(uint skipTime) {
    DaysCorePINVOKE.ILrdRemainingTime_SetSkipTime(swigCPtr, skipTime);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
