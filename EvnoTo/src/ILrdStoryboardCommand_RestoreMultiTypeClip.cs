/*
 * Wraps a native restore command covering both ordinary and BGM clips. GetPosition returns the
 * clip positions and GetBGMPosition returns the BGM positions, each through its own native call.
 * Each call builds a new vector wrapper that owns what it holds. The command's own native object
 * is deleted by Dispose or the finalizer only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_RestoreMultiTypeClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_RestoreMultiTypeClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_RestoreMultiTypeClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_RestoreMultiTypeClip() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on the wrapper serialises Dispose, so two callers cannot both reach the native
    // delete.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_RestoreMultiTypeClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdClipMovePositionVector GetPosition() {
    LrdClipMovePositionVector ret = new LrdClipMovePositionVector(DaysCorePINVOKE.ILrdStoryboardCommand_RestoreMultiTypeClip_GetPosition(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each call yields another owning wrapper, so callers should dispose every result they get, not
  /// just the first.
  /// </summary>
  public virtual LrdBGMClipMovePositionVector GetBGMPosition() {
    LrdBGMClipMovePositionVector ret = new LrdBGMClipMovePositionVector(DaysCorePINVOKE.ILrdStoryboardCommand_RestoreMultiTypeClip_GetBGMPosition(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
