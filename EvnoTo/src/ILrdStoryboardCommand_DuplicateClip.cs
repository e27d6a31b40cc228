/*
 * Managed handle to a native object, created as a non-owner by
 * ILrdStoryboardCommand.DuplicateClip. It exposes a vector of new clip IDs and a single clip ID,
 * both wrapped on each call. Disposal deletes the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_DuplicateClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_DuplicateClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_DuplicateClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_DuplicateClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_DuplicateClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetNewClipIDs() {
    // Wraps the native vector with ownership true, giving a new vector on every call.
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_DuplicateClip_GetNewClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdClipID GetClipID() {
    // Returns one ID rather than a vector. It is also constructed with true, so each call hands
    // the caller a separate object to dispose.
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdStoryboardCommand_DuplicateClip_GetClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
