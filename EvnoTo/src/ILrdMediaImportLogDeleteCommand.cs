/*
 * Drives a native command that deletes an import log. The target log is chosen with
 * SetImportLogID, and CanExecute, Execute and Cancel act on the native command. Nothing on the
 * managed side checks the order of these calls, and each one rethrows any exception the native
 * side left pending.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaImportLogDeleteCommand : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaImportLogDeleteCommand(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaImportLogDeleteCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaImportLogDeleteCommand() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaImportLogDeleteCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool CanExecute() {
    bool ret = DaysCorePINVOKE.ILrdMediaImportLogDeleteCommand_CanExecute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdMediaImportLogDeleteCommand_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// Only the native handles of db and id are passed, and a null argument becomes a zero handle
  /// through getCPtr.
  /// </summary>
  public virtual void SetImportLogID(ILrdContentDB db, LrdImportLogID id) {
    DaysCorePINVOKE.ILrdMediaImportLogDeleteCommand_SetImportLogID(swigCPtr, ILrdContentDB.getCPtr(db), LrdImportLogID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The listener is passed as a handle only, and null sends a zero handle. The bool result comes
  /// straight from native code.
  /// </summary>
  public virtual bool Execute(ILrdMediaCommandProgressListener listener) {
    bool ret = DaysCorePINVOKE.ILrdMediaImportLogDeleteCommand_Execute(swigCPtr, ILrdMediaCommandProgressListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
