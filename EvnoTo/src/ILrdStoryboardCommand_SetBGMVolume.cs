/*
 * Wraps a native BGM volume command and reads its volume as a float through DaysCorePINVOKE. The
 * value is returned as-is, with no range check on the managed side.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_SetBGMVolume : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_SetBGMVolume(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_SetBGMVolume obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Fallback release for wrappers that are never disposed explicitly.
  /// </summary>
  ~ILrdStoryboardCommand_SetBGMVolume() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_SetBGMVolume(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual float GetBGMVolume() {
    // If the native side set a pending exception, it is thrown here instead of returning the
    // float.
    float ret = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMVolume_GetBGMVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
