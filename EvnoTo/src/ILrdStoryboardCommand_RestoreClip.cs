/*
 * Wraps a native restore-clip command and returns its clip positions as an owning vector. Dispose
 * and the finalizer share one path, which deletes the native object when owned and then clears the
 * handle.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_RestoreClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_RestoreClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_RestoreClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_RestoreClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // A non-owning wrapper leaves the native object to its owner and only drops its own
        // handle.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_RestoreClip(swigCPtr);
        }
        // With the handle zeroed, any later Dispose call skips the whole release block.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // After an explicit Dispose the finalizer has nothing left to free, so it is suppressed.
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdClipMovePositionVector GetPosition() {
    LrdClipMovePositionVector ret = new LrdClipMovePositionVector(DaysCorePINVOKE.ILrdStoryboardCommand_RestoreClip_GetPosition(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
