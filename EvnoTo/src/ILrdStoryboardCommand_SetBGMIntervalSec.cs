/*
 * Wraps a native command object and reads its BGM interval through DaysCorePINVOKE, as a float
 * whose name gives seconds as the unit. Dispose releases the native object when this wrapper owns
 * it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_SetBGMIntervalSec : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_SetBGMIntervalSec(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_SetBGMIntervalSec obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_SetBGMIntervalSec() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_SetBGMIntervalSec(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called even when the handle was already zero, so any explicit Dispose removes the object
      // from finalization.
      GC.SuppressFinalize(this);
    }
  }

  public virtual float GetBGMIntervalSec() {
    float ret = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMIntervalSec_GetBGMIntervalSec(swigCPtr);
    // A pending native error takes priority over the returned float.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
