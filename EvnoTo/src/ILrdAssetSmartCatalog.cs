/*
 * Wraps a native smart catalog, exposing its name and its asset criteria. The criteria come back
 * as a separate owning wrapper that the caller must dispose. Disposing this catalog deletes its
 * native object only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetSmartCatalog : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetSmartCatalog(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetSmartCatalog obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetSmartCatalog() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetSmartCatalog(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Returns null for a zero pointer. Otherwise the wrapper is created with ownership true, so
  /// disposing it deletes that native criteria object. To keep an independent duplicate, use
  /// CreateCopy on the result.
  /// </summary>
  public virtual ILrdAssetCriteria GetAssetCriteria() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetSmartCatalog_GetAssetCriteria(swigCPtr);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAssetSmartCatalog_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
