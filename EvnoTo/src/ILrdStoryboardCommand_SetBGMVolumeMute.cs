/*
 * Wraps a native BGM mute command and reads its mute state as a bool through DaysCorePINVOKE,
 * rethrowing any pending native exception. Owned native memory is freed by Dispose or the
 * finalizer.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_SetBGMVolumeMute : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_SetBGMVolumeMute(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_SetBGMVolumeMute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_SetBGMVolumeMute() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The owner flag was cleared on the line above, so if this delete throws, a later
          // Dispose will not try to delete again.
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_SetBGMVolumeMute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool GetBGMVolumeMute() {
    bool ret = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMVolumeMute_GetBGMVolumeMute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
