/*
 * Holds a native IGarsavelContentDBInfo pointer and, when it owns it, passes it once to
 * DaysCorePINVOKE.delete_IGarsavelContentDBInfo from Dispose or from the finalizer.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelContentDBInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal IGarsavelContentDBInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelContentDBInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelContentDBInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A zero handle means the pointer was already disposed or never set, so nothing is deleted;
      // a pointer this wrapper does not own is just dropped.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_IGarsavelContentDBInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
