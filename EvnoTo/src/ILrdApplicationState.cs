/*
 * Holds a native application-state object by handle. Disposal, explicit or through the finalizer,
 * deletes it once and only when this wrapper owns the pointer.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdApplicationState : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdApplicationState(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdApplicationState obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdApplicationState() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdApplicationState(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
