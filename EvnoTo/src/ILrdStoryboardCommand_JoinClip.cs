/*
 * Holds a native join-clip command and reads two clip IDs from it through DaysCorePINVOKE, one of
 * them named as the clip to delete. The ownership flag decides whether Dispose frees the native
 * side.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_JoinClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// When cMemoryOwn is false, another owner frees the native object and this wrapper only drops
  /// its handle.
  /// </summary>
  internal ILrdStoryboardCommand_JoinClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_JoinClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_JoinClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_JoinClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdClipID GetClipID() {
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdStoryboardCommand_JoinClip_GetClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Handles errors the same way as GetClipID: if a native exception is pending, it is thrown in
  /// place of the return value.
  /// </summary>
  public virtual LrdClipID GetDeleteClipID() {
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdStoryboardCommand_JoinClip_GetDeleteClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
