/*
 * Wraps a native command that sets clips' in values. GetClipIDs returns a clip-ID vector and
 * GetIns returns a frame vector, each from its own native call and each as a new owning wrapper.
 * Native errors raised during either call are rethrown as managed exceptions. Dispose releases the
 * native command when owned.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_SetClipsIn : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_SetClipsIn(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets native-call code obtain the raw handle of another wrapper, or a zero handle for null.
  /// </summary>
  internal static HandleRef getCPtr(ILrdStoryboardCommand_SetClipsIn obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer routes through Dispose so an owned native command is still deleted when callers
  /// never dispose it.
  /// </summary>
  ~ILrdStoryboardCommand_SetClipsIn() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_SetClipsIn(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetClipIDs() {
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_SetClipsIn_GetClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdCtsFrameVector GetIns() {
    // The frame vector is a separate wrapper from the ID vector and must be disposed on its own.
    ILrdCtsFrameVector ret = new ILrdCtsFrameVector(DaysCorePINVOKE.ILrdStoryboardCommand_SetClipsIn_GetIns(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
