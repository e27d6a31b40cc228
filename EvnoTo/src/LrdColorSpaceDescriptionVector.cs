/*
 * Holds a native vector of colour-space descriptions only as a pointer, with no C# access to its
 * items. getCPtr passes the pointer to native calls, with a zero handle for null. Dispose frees
 * the vector once, and only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class LrdColorSpaceDescriptionVector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdColorSpaceDescriptionVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdColorSpaceDescriptionVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdColorSpaceDescriptionVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdColorSpaceDescriptionVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
