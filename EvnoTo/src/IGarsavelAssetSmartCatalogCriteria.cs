/*
 * Holds a native IGarsavelAssetSmartCatalogCriteria pointer. The finalizer and Dispose share one
 * path, which deletes the pointer through DaysCorePINVOKE only when it is owned and then resets
 * the handle to zero.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelAssetSmartCatalogCriteria : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal IGarsavelAssetSmartCatalogCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    // HandleRef keeps this wrapper reachable while a native call that takes the handle is running.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelAssetSmartCatalogCriteria obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelAssetSmartCatalogCriteria() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_IGarsavelAssetSmartCatalogCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
