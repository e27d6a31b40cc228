/*
 * Holds a native vector only by pointer, with no C# access to its items. getCPtr hands the pointer
 * to native calls. Dispose frees it once, only when owned, and then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

public class SIZEVector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal SIZEVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SIZEVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~SIZEVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_SIZEVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
