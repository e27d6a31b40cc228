/*
 * Wraps a native BGM offset command with one getter, which reads a float offset in seconds (going
 * by its name) and rethrows native errors. The usual owned-handle disposal applies.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_SetBGMOffsetSec : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_SetBGMOffsetSec(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Used when passing this wrapper into other native calls; null yields IntPtr.Zero instead of an
  /// exception.
  /// </summary>
  internal static HandleRef getCPtr(ILrdStoryboardCommand_SetBGMOffsetSec obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_SetBGMOffsetSec() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deleted only when this wrapper owns the object; otherwise the handle is just dropped.
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_SetBGMOffsetSec(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual float GetBGMOffsetSec() {
    float ret = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMOffsetSec_GetBGMOffsetSec(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
