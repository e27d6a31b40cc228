/*
 * Wraps a native still-sequence object and forwards each call through DaysCorePINVOKE. Paths and
 * asset IDs come back as owning vector wrappers, the still count comes back as a uint, and a frame
 * rate goes in. After every call, any exception the native side left pending is rethrown on the
 * managed side. Dispose frees the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStillSequcenceOperation : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdStillSequcenceOperation(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStillSequcenceOperation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStillSequcenceOperation() {
    Dispose();
  }

  /// <summary>
  /// Clearing the flag before the delete and zeroing the handle after it keep a second Dispose,
  /// such as the finalizer's, from deleting twice.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdStillSequcenceOperation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdStringVector GetPaths() {
    // No zero-pointer check comes before the wrapper, so a non-null ILrdStringVector is returned
    // on every call that does not throw.
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdStillSequcenceOperation_GetPaths(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual uint GetCountOfStillAsset() {
    uint ret = DaysCorePINVOKE.ILrdStillSequcenceOperation_GetCountOfStillAsset(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual ILrdAssetIDVector GetStillAssetIDs() {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdStillSequcenceOperation_GetStillAssetIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual void SetFrameRate(CtsFraction frac) {
    // A null frac is sent as a zero handle through CtsFraction.getCPtr.
    DaysCorePINVOKE.ILrdStillSequcenceOperation_SetFrameRate(swigCPtr, CtsFraction.getCPtr(frac));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

}
