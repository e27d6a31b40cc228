/*
 * Wraps one native registration result and reads three things from it through DaysCorePINVOKE: an
 * int code, a status enum and an asset ID string. Any exception the native call left pending is
 * rethrown. Dispose deletes the native object only when this wrapper owns it.
 */
namespace  EvnoTo {
 using System;
 using System.Runtime.InteropServices;

public class ILrdRegisterToAssetStoreResult : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Cleared before the native delete, so a later finalizer run finds nothing left to free.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdRegisterToAssetStoreResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterToAssetStoreResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterToAssetStoreResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterToAssetStoreResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual int GetResult() {
    int ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreResult_GetResult(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus GetResultStatus() {
    // The native int is cast to the enum with no range check, so a number outside 0..3 becomes an
    // unnamed enum value instead of an exception.
    ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus ret = (ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus)DaysCorePINVOKE.ILrdRegisterToAssetStoreResult_GetResultStatus(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetAssetID() {
    string ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreResult_GetAssetID(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Member order fixes the numbers GetResultStatus maps from: Error=0, CreateNewAsset=1,
  /// AlreadyExist=2, Update=3.
  /// </summary>
  public enum LrdRegisterResultStatus {
    LrdRegisterResultStatus_Error,
    LrdRegisterResultStatus_CreateNewAsset,
    LrdRegisterResultStatus_AlreadyExist,
    /// <summary>
    /// The asset already existed and was updated (its tags, for example).
    /// </summary>
    LrdRegisterResultStatus_Update
  }

}

}
