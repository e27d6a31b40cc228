/*
 * Wraps a native BGM move command whose only query returns a vector of BGM move positions. The
 * vector is read over DaysCorePINVOKE, and native errors are rethrown as managed exceptions.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_MoveBGMClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_MoveBGMClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_MoveBGMClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_MoveBGMClip() {
    Dispose();
  }

  /// <summary>
  /// Virtual so a subclass can extend cleanup. Both the finalizer and callers reach it, and the
  /// flag and handle resets make repeat calls skip the native delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_MoveBGMClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdBGMClipMovePositionVector GetBGMMove() {
    LrdBGMClipMovePositionVector ret = new LrdBGMClipMovePositionVector(DaysCorePINVOKE.ILrdStoryboardCommand_MoveBGMClip_GetBGMMove(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
