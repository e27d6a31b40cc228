/*
 * Wraps a native restore-information object behind a handle and forwards each query to a
 * DaysCorePINVOKE entry point. After each native call, any pending native-side exception is
 * rethrown before the result is returned. Dispose or the finalizer deletes the native object at
 * most once, and only when the wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Restore target and state of one asset. An instance from GetRestoreOfflineInfo owns its native
/// object.
/// </summary>
public class ILrdRestoreOfflineInfo : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object; with false, Dispose only clears
  /// the handle.
  /// </summary>
  internal ILrdRestoreOfflineInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRestoreOfflineInfo obj) {
    // A null wrapper maps to a zero handle, so native calls get a null pointer rather than a
    // NullReferenceException here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRestoreOfflineInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // Clearing the owner flag here and zeroing the handle below make any later Dispose,
          // including the finalizer's, do nothing.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRestoreOfflineInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetRestoreToFilePath() {
    string ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_GetRestoreToFilePath(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual AssetState GetAssetState() {
    // The cast does not check the range, so a native value with no named AssetState member passes
    // through unchanged.
    AssetState ret = (AssetState)DaysCorePINVOKE.ILrdRestoreOfflineInfo_GetAssetState(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsAlreadyExist() {
    bool ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_IsAlreadyExist(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual bool IsNotCompleteryEqual() {
    bool ret = DaysCorePINVOKE.ILrdRestoreOfflineInfo_IsNotCompleteryEqual(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
