using System;
using System.Runtime.InteropServices;

public class CtsProcessTargetField : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsProcessTargetField(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsProcessTargetField obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsProcessTargetField() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is dropped before the delete call. A repeated Dispose then only zeroes the
          // handle and never frees the object twice.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsProcessTargetField(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
