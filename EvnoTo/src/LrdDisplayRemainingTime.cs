/*
 * Wraps a native object holding three integer fields, hour, minite and second, and reads or writes
 * each field through a DaysCorePINVOKE call on a stored native pointer. The public constructor
 * asks the native side for a new instance and takes ownership of it, so Dispose or the finalizer
 * deletes it. The internal constructor can instead wrap a pointer whose memory is owned elsewhere.
 * Every property access checks whether the native call queued an exception and rethrows it in
 * managed code.
 */
using System;
using System.Runtime.InteropServices;

public class LrdDisplayRemainingTime : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must delete the native object; Dispose clears it before deleting,
  /// so a second call cannot delete twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal LrdDisplayRemainingTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdDisplayRemainingTime obj) {
    // A null wrapper maps to a zero pointer, so native calls receive a null handle instead of a
    // NullReferenceException.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdDisplayRemainingTime() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A zero handle means already disposed, so repeat calls from user code and the finalizer do
      // nothing native.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_LrdDisplayRemainingTime(swigCPtr);
        }
        // The handle is zeroed even when not owned, so later property access passes a null pointer
        // rather than a stale one.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int hour {
    set {
      DaysCorePINVOKE.LrdDisplayRemainingTime_hour_set(swigCPtr, value);
      // Setting is checked too, so an error raised by the native setter surfaces here instead of
      // on a later, unrelated call.
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = DaysCorePINVOKE.LrdDisplayRemainingTime_hour_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public int minite {
    set {
      DaysCorePINVOKE.LrdDisplayRemainingTime_minite_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = DaysCorePINVOKE.LrdDisplayRemainingTime_minite_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public int second {
    set {
      DaysCorePINVOKE.LrdDisplayRemainingTime_second_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = DaysCorePINVOKE.LrdDisplayRemainingTime_second_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The native constructor result is wrapped with ownership set to true.
  /// </summary>
  public LrdDisplayRemainingTime() : this(DaysCorePINVOKE.new_LrdDisplayRemainingTime(), true) {
  }

}
