/*
 * Wraps a native restore-BGM-clip command and exposes its BGM positions through one native getter.
 * Disposing it releases the native object only if this wrapper was constructed as owner.
 * Afterwards the handle is zero.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_RestoreBGMClip : IDisposable {
  /// <summary>
  /// HandleRef pairs the native pointer with this wrapper, keeping the wrapper reachable while a
  /// native call uses the pointer.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_RestoreBGMClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_RestoreBGMClip obj) {
    // A null wrapper maps to a zero handle, so callers can pass null straight to native calls.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_RestoreBGMClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_RestoreBGMClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdBGMClipMovePositionVector GetBGMPosition() {
    LrdBGMClipMovePositionVector ret = new LrdBGMClipMovePositionVector(DaysCorePINVOKE.ILrdStoryboardCommand_RestoreBGMClip_GetBGMPosition(swigCPtr), true);
    // Native errors are recorded, not thrown across the boundary; this check rethrows them in
    // managed code once the call returns.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
