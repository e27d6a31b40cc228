/*
 * Wraps a native move-position record with read-only getters, and frees the record on Dispose only
 * when it owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// One entry of a BGM clip move or restore: the clip that moved (target) and the clip it now
/// stands before (to).
/// </summary>
public class LrdBGMClipMovePosition : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdBGMClipMovePosition(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdBGMClipMovePosition obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdBGMClipMovePosition() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdBGMClipMovePosition(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public LrdBGMClipID target {
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdBGMClipMovePosition_target_get(swigCPtr);
      // The result does not own its pointer, so disposing it frees nothing, and it is usable only
      // while this record's native memory lives; a zero pointer gives null. Every read builds a
      // new wrapper, so compare results with == (by id), not by reference.
      LrdBGMClipID ret = (cPtr == IntPtr.Zero) ? null : new LrdBGMClipID(cPtr, false);
      return ret;
    }
  }

  public LrdBGMClipID to {
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdBGMClipMovePosition_to_get(swigCPtr);
      LrdBGMClipID ret = (cPtr == IntPtr.Zero) ? null : new LrdBGMClipID(cPtr, false);
      return ret;
    }
  }

}
