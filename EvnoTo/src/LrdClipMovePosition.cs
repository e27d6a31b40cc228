/*
 * Wraps a native clip move-position record with read-only getters, and frees the record on Dispose
 * only when it owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// One entry of a clip move or restore: the clip that moved (target) and the clip it now stands
/// before (to).
/// </summary>
public class LrdClipMovePosition : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdClipMovePosition(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdClipMovePosition obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdClipMovePosition() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdClipMovePosition(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public LrdClipID target {
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdClipMovePosition_target_get(swigCPtr);
      // The returned wrapper does not own its pointer, so disposing it frees nothing, and it stays
      // valid only while this record's native memory lives; zero gives null. Each read builds a
      // new wrapper, so compare with == rather than by reference.
      LrdClipID ret = (cPtr == IntPtr.Zero) ? null : new LrdClipID(cPtr, false);
      return ret;
    }
  }

  public LrdClipID to {
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdClipMovePosition_to_get(swigCPtr);
      LrdClipID ret = (cPtr == IntPtr.Zero) ? null : new LrdClipID(cPtr, false);
      return ret;
    }
  }

}
