/*
 * Wraps a native asset tag. It reads the category, ID and value, renames the tag, and attaches it
 * to or detaches it from batches of assets. Batch calls take an ID vector by handle and return a
 * new vector that the caller owns. Every native call is followed by a check that rethrows any
 * exception the native layer left pending. Disposal deletes the native tag only when this wrapper
 * owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetTag : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetTag(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetTag obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetTag() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetTag(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetCategoryName() {
    string ret = DaysCorePINVOKE.ILrdAssetTag_GetCategoryName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The native result is wrapped with no zero check, so a new owning GarsavelTagID is always
  /// returned.
  /// </summary>
  public virtual GarsavelTagID GetID() {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdAssetTag_GetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetValue() {
    string ret = DaysCorePINVOKE.ILrdAssetTag_GetValue(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Normal is the only member, so its underlying value is 0.
  /// </summary>
  public enum LrdAssetTagRepresentTypeID {
    Normal
  }

  /// <summary>
  /// Returns the IDs of the assets that the tag was actually added to (the caller owns the vector).
  /// </summary>
  public virtual ILrdAssetIDVector AddAssets(ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetTag_AddAssets(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The same pattern as AddAssets: null input becomes a zero handle, and a zero result pointer
  /// becomes null. Otherwise the caller owns the returned vector.
  /// </summary>
  public virtual ILrdAssetIDVector RemoveAssets(ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetTag_RemoveAssets(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdAssetIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Renames the tag; false when the core refuses the new value.
  /// </summary>
  public virtual bool SetValue(string value) {
    // The string passes straight to the native setter; the bool result is returned unchanged once
    // the pending-exception check passes.
    bool ret = DaysCorePINVOKE.ILrdAssetTag_SetValue(swigCPtr, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
