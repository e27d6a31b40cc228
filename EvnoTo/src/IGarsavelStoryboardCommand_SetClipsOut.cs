/*
 * Gives managed code access to a native command object's clip IDs and out frames through a handle.
 * Each getter calls DaysCorePINVOKE, wraps the returned pointer in a vector that owns it, then
 * rethrows any pending native exception. Dispose frees the native object only if this wrapper owns
 * it.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelStoryboardCommand_SetClipsOut : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal IGarsavelStoryboardCommand_SetClipsOut(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelStoryboardCommand_SetClipsOut obj) {
    // A null wrapper becomes a zero handle, so native calls receive a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelStoryboardCommand_SetClipsOut() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before deleting, so a later Dispose or finalizer run skips the
          // delete.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetClipsOut(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetClipIDs() {
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.IGarsavelStoryboardCommand_SetClipsOut_GetClipIDs(swigCPtr), true);
    // On a native error this throws, and ret is not returned.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdCtsFrameVector GetOuts() {
    ILrdCtsFrameVector ret = new ILrdCtsFrameVector(DaysCorePINVOKE.IGarsavelStoryboardCommand_SetClipsOut_GetOuts(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
