/*
 * Exposes one native asset through a handle. Each accessor makes one native call, rethrows any
 * exception the native layer left pending, and converts the result. Results returned as new
 * objects (the file-info vector, the ID, the shoot date) are wrapped with ownership, so the caller
 * must dispose them. The GPS setters change the native asset directly. Disposal deletes the native
 * asset only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAsset : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAsset(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAsset obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAsset() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAsset(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The returned vector owns its native storage and deletes it when disposed. A zero pointer from
  /// the native side yields null.
  /// </summary>
  public virtual ILrdAssetFileInfoVector GetAssetFileInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetAssetFileInfo(swigCPtr);
    ILrdAssetFileInfoVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetFileInfoVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The native integer is cast straight to LrdAssetType without a range check.
  /// </summary>
  public virtual LrdAssetType GetAssetType() {
    LrdAssetType ret = (LrdAssetType)DaysCorePINVOKE.ILrdAsset_GetAssetType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Size of the asset's data in bytes.
  /// </summary>
  public virtual ulong GetDataSize() {
    ulong ret = DaysCorePINVOKE.ILrdAsset_GetDataSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Unlike the pointer-returning accessors, the result is wrapped without a zero check, so this
  /// always returns a new owning LrdAssetID.
  /// </summary>
  public virtual LrdAssetID GetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdAsset_GetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAsset_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The URI the asset was first registered from (empty when the core keeps none).
  /// </summary>
  public virtual string GetOriginalURI() {
    string ret = DaysCorePINVOKE.ILrdAsset_GetOriginalURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Null when the native side returns no time. Otherwise the caller owns the returned
  /// ILrdAssetTime.
  /// </summary>
  public virtual ILrdAssetTime GetShootDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAsset_GetShootDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdAsset_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual bool HaveGpxLocation() {
    bool ret = DaysCorePINVOKE.ILrdAsset_HaveGpxLocation(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Latitude and longitude are passed through unchanged as doubles; any validation happens on the
  /// native side and surfaces through the pending-exception check.
  /// </summary>
  public virtual void SetGpxCoordinate(double latitude, double longitude) {
    DaysCorePINVOKE.ILrdAsset_SetGpxCoordinate(swigCPtr, latitude, longitude);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  public virtual void DeleteGpxLocation() {
    DaysCorePINVOKE.ILrdAsset_DeleteGpxLocation(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
