/*
 * Wraps a native clip-insertion command and exposes the new clip IDs and the insert clip ID it
 * reports. Every call goes through the HandleRef field, which also keeps this wrapper reachable
 * until the native call returns.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_InsertClips : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_InsertClips(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_InsertClips obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was not called first, because Dispose suppresses finalization, and it
  /// reuses the same release path.
  /// </summary>
  ~ILrdStoryboardCommand_InsertClips() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A zero handle means the object is already released or was never set, so there is nothing
      // to free.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_InsertClips(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetNewClipIDs() {
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_InsertClips_GetNewClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdClipID GetInsertClipID() {
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdStoryboardCommand_InsertClips_GetInsertClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
