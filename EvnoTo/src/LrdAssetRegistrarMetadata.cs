/*
 * Wraps a native object by pointer and has no members of its own. getCPtr passes the pointer to
 * native calls, with a zero handle for null. Dispose or the finalizer frees the object only when
 * this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class LrdAssetRegistrarMetadata : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdAssetRegistrarMetadata(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetRegistrarMetadata obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetRegistrarMetadata() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetRegistrarMetadata(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
