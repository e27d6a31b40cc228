/*
 * Exposes a native rolling-trim command to managed code. The clip ID and two int values named In
 * and Out are read across DaysCorePINVOKE one call at a time, and each call is followed by a
 * pending-exception check.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_RollingTrim : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_RollingTrim(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    // The HandleRef pairs the pointer with this wrapper, so the garbage collector cannot finalize
    // it in the middle of a native call.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_RollingTrim obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_RollingTrim() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_RollingTrim(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdClipID GetClipID() {
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdStoryboardCommand_RollingTrim_GetClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetIn() {
    // The int comes back by value, so unlike GetClipID no wrapper object is created.
    int ret = DaysCorePINVOKE.ILrdStoryboardCommand_RollingTrim_GetIn(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetOut() {
    int ret = DaysCorePINVOKE.ILrdStoryboardCommand_RollingTrim_GetOut(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
