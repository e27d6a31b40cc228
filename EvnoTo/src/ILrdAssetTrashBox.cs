/*
 * Proxy for a native trash box. Each of its two methods passes a whole vector of asset or tag IDs
 * to the native core in one call and rethrows any error the core left pending. The native object
 * itself is deleted once, by Dispose or the finalizer, and only if this proxy owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetTrashBox : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetTrashBox(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetTrashBox obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetTrashBox() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetTrashBox(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Deletes the given assets for good (they leave the trash box and the database).
  /// </summary>
  public virtual void DeleteAsset(ILrdAssetIDVector assetIDs) {
    // getCPtr turns a null vector into a zero pointer, so null is passed on to native code rather
    // than rejected here. The caller's vector proxy keeps its own ownership flag and must still be
    // disposed by the caller.
    DaysCorePINVOKE.ILrdAssetTrashBox_DeleteAsset(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DeleteTag(ILrdTagIDVector tagIDs) {
    // Follows the same path as DeleteAsset but takes a tag ID vector, which is also passed by
    // pointer.
    DaysCorePINVOKE.ILrdAssetTrashBox_DeleteTag(swigCPtr, ILrdTagIDVector.getCPtr(tagIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
