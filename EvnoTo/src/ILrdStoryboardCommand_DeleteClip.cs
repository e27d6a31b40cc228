/*
 * Managed handle to a native object, created as a non-owner by ILrdStoryboardCommand.DeleteClip.
 * Its one query returns the affected clip IDs as a newly wrapped vector. Dispose deletes the
 * native object only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_DeleteClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_DeleteClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_DeleteClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_DeleteClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_DeleteClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetDeleteClips() {
    // Passes true as the vector's ownership flag, so each returned vector is the caller's to
    // dispose, separately from this wrapper.
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_DeleteClip_GetDeleteClips(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
