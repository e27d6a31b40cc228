/*
 * Wraps a native colour-space description by pointer and has no members of its own. getCPtr passes
 * the pointer to native calls, with zero for null. Dispose or the finalizer frees it only when
 * this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class LrdColorSpaceDescription : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdColorSpaceDescription(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdColorSpaceDescription obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdColorSpaceDescription() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdColorSpaceDescription(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
