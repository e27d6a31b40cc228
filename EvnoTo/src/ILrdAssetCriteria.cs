/*
 * Wraps a native asset search criteria object. CreateCopy asks the native side for a duplicate and
 * hands back an independent owning wrapper. Dispose deletes this instance's native object only if
 * it is owned.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetCriteria : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetCriteria obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetCriteria() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The copy has its own ownership flag, so it must be disposed separately; disposing either
  /// object leaves the other intact. A zero pointer from the native side returns null.
  /// </summary>
  public virtual ILrdAssetCriteria CreateCopy() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteria_CreateCopy(swigCPtr);
    ILrdAssetCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
