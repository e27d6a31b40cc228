/*
 * Wraps a native storyboard sequence setting by handle and frees it at most once. Dispose, or the
 * finalizer if Dispose was never called, deletes the native object only when this wrapper owns it.
 * It then zeroes the handle, so any later call does nothing.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelStoryboardSequenceSetting : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal IGarsavelStoryboardSequenceSetting(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelStoryboardSequenceSetting obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelStoryboardSequenceSetting() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_IGarsavelStoryboardSequenceSetting(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
