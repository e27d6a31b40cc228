/*
 * Wraps a native storyboard command so managed code can read the clip IDs it holds. The native
 * object's handle lives in a HandleRef, and each getter passes it to DaysCorePINVOKE and rethrows
 * any exception the native call left pending. Dispose, or the finalizer, frees the native object
 * at most once, and only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_InsertAssets : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_InsertAssets(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_InsertAssets obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_InsertAssets() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the native delete, so a second Dispose, from code or the
          // finalizer, cannot delete again.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_InsertAssets(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetNewClipIDs() {
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_InsertAssets_GetNewClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdClipID GetInsertClipID() {
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdStoryboardCommand_InsertAssets_GetInsertClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
