/*
 * Holds a native ICtsBackgroundJob pointer and passes it to
 * DaysCorePINVOKE.delete_ICtsBackgroundJob on Dispose or finalization, but only if this wrapper
 * was created as its owner.
 */
using System;
using System.Runtime.InteropServices;

public class ICtsBackgroundJob : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ICtsBackgroundJob(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ICtsBackgroundJob obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ICtsBackgroundJob() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ICtsBackgroundJob(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Suppressing finalization after an explicit Dispose stops the finalizer from running
      // Dispose a second time.
      GC.SuppressFinalize(this);
    }
  }

}
