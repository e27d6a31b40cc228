/*
 * Builds native tag criteria objects. Each method hands its arguments to DaysCorePINVOKE, wraps a
 * non-zero returned pointer in an owning ILrdTagCriteria, and then throws any pending native
 * exception. Name, AssetIDs and RepresentType produce single criteria. And joins two existing
 * criteria into a new one, so compound criteria are built by nesting calls.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdTagCriteriaCreator : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdTagCriteriaCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdTagCriteriaCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdTagCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdTagCriteriaCreator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }


  public virtual ILrdTagCriteria Name(string name) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_Name(swigCPtr, name);
    // A zero pointer yields null. The owning wrapper is built before the pending-exception check,
    // so when that check throws, the wrapper is left for its finalizer to free.
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria AssetIDs(ILrdAssetIDVector assetIDs, LrdArrayOperatorType type) {
    // The enum is passed as its int value. A null assetIDs reaches the native call as a zero
    // handle through getCPtr.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_AssetIDs(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs), (int)type);
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria RepresentType(ILrdAssetTag.LrdAssetTagRepresentTypeID type) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_RepresentType(swigCPtr, (int)type);
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdTagCriteria And(ILrdTagCriteria pLrdTagCriteria1, ILrdTagCriteria pLrdTagCriteria2) {
    // Only the inputs' handles are passed, and their wrappers keep their own ownership flags. The
    // caller still disposes both inputs separately from the returned criteria.
    IntPtr cPtr = DaysCorePINVOKE.ILrdTagCriteriaCreator_And(swigCPtr, ILrdTagCriteria.getCPtr(pLrdTagCriteria1), ILrdTagCriteria.getCPtr(pLrdTagCriteria2));
    ILrdTagCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdTagCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
