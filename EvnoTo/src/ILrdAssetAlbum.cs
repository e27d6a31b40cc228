/*
 * Wraps a native album that can gain or lose assets by ID. AddAssets and RemoveAssets each pass
 * the caller's ID vector by handle and return a separate vector that the caller owns. Disposal
 * deletes the native album only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetAlbum : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetAlbum(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetAlbum obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetAlbum() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetAlbum(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A null assetIDs becomes a zero handle through getCPtr. A zero result pointer is returned as
  /// null; anything else is an owned vector.
  /// </summary>
  public virtual ILrdAssetIDVector AddAssets(ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetAlbum_AddAssets(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAssetAlbum_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ILrdAssetIDVector RemoveAssets(ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetAlbum_RemoveAssets(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
