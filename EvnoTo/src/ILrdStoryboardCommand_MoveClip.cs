/*
 * Wraps a native move-clip command reached through a pointer and reads its move positions through
 * DaysCorePINVOKE. Dispose, or the finalizer, deletes the native object only when this wrapper
 * owns it. GetMove passes whatever handle is current, which is zero after Dispose.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_MoveClip : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; Dispose clears it so the delete
  /// happens once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_MoveClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_MoveClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_MoveClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_MoveClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdClipMovePositionVector GetMove() {
    // The vector wrapper is created as owner, so disposing it frees the native vector
    // independently of this command.
    LrdClipMovePositionVector ret = new LrdClipMovePositionVector(DaysCorePINVOKE.ILrdStoryboardCommand_MoveClip_GetMove(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
