/*
 * Holds a native GUID pointer and releases it once: Dispose, which the finalizer also calls, calls
 * DaysCorePINVOKE.delete_GUID only when this wrapper owns the pointer.
 */
using System;
using System.Runtime.InteropServices;

public class GUID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GUID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GUID obj) {
    // A null wrapper maps to a zero handle, so native calls can take null.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GUID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_GUID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
