/*
 * Wraps a native result object behind a HandleRef and forwards each query to DaysCorePINVOKE.
 * After every native call it checks for an exception the native side left pending and rethrows it.
 * Dispose deletes the native object only when this wrapper owns it, then zeroes the handle so
 * later calls pass a zero pointer. Each asset-ID query returns a new ILrdStringVector built with
 * ownership set, so every call yields a separate vector for the caller to dispose.
 */
namespace  EvnoTo {
 using System;
 using System.Runtime.InteropServices;

public class ILrdRegisterToAssetStoreExecuteResult : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Cleared before the native delete, so a second Dispose, or the finalizer after an explicit
  /// Dispose, cannot delete the object twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdRegisterToAssetStoreExecuteResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterToAssetStoreExecuteResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterToAssetStoreExecuteResult() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on this serializes concurrent Dispose calls, and once the handle is zeroed any
    // repeat call only suppresses finalization.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterToAssetStoreExecuteResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ulong GetNumberOfRegisteredFiles() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreExecuteResult_GetNumberOfRegisteredFiles(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The enum is sent as its int value, so reordering its members changes the number the native
  /// call receives.
  /// </summary>
  public virtual ILrdStringVector GetAssetIDs(ILrdRegisterToAssetStoreExecuteResult.LrdRegisterExecuteResultInfo info) {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdRegisterToAssetStoreExecuteResult_GetAssetIDs__SWIG_0(swigCPtr, (int)info), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStringVector GetAssetIDs() {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdRegisterToAssetStoreExecuteResult_GetAssetIDs__SWIG_1(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum LrdRegisterExecuteResultInfo {
    LrdRegisterExecuteResultInfo_All,
    LrdRegisterExecuteResultInfo_NewAsset,
    LrdRegisterExecuteResultInfo_AlreadyExist
  }

}

}
