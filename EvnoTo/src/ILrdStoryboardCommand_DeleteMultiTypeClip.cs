/*
 * Managed handle to a native object, created as a non-owner by
 * ILrdStoryboardCommand.DeleteMultiTypeClip. It reports two separate lists, clip IDs and BGM clip
 * IDs, each fetched by its own native call and wrapped in a new vector.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_DeleteMultiTypeClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_DeleteMultiTypeClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_DeleteMultiTypeClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_DeleteMultiTypeClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_DeleteMultiTypeClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetDeleteClips() {
    // Returns only the clip IDs. A caller that needs both lists makes two calls and ends up with
    // two owned vectors to dispose.
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_DeleteMultiTypeClip_GetDeleteClips(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdBGMClipIDVector GetDeleteBGMClips() {
    // Uses a different native entry point from GetDeleteClips and returns the BGM ID vector type.
    // The ownership flag is true here as well.
    ILrdBGMClipIDVector ret = new ILrdBGMClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_DeleteMultiTypeClip_GetDeleteBGMClips(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
