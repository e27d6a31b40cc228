/*
 * Same managed shape as the delete command, but for verifying an import log, with an extra
 * GetVerifyImportLogResult that wraps the outcome. SetImportLogID picks the log, CanExecute and
 * Execute query and run the command with a progress listener, and Cancel stops it. Each is a
 * single native call followed by a pending-exception check.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaImportLogVerifyCommand : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaImportLogVerifyCommand(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaImportLogVerifyCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaImportLogVerifyCommand() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaImportLogVerifyCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool CanExecute() {
    bool ret = DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_CanExecute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// This wrapper stores neither argument; only their native handles are forwarded, with a zero
  /// handle for null.
  /// </summary>
  public virtual void SetImportLogID(ILrdContentDB db, LrdImportLogID id) {
    DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_SetImportLogID(swigCPtr, ILrdContentDB.getCPtr(db), LrdImportLogID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns native code's bool unchanged; if an exception is pending, it is thrown instead of
  /// returning the result.
  /// </summary>
  public virtual bool Execute(ILrdMediaCommandProgressListener listener) {
    bool ret = DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_Execute(swigCPtr, ILrdMediaCommandProgressListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Each call creates a new owning wrapper, so every returned result needs its own Dispose. A zero
  /// pointer gives null.
  /// </summary>
  public virtual ILrdImportLogVerifyResult GetVerifyImportLogResult() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaImportLogVerifyCommand_GetVerifyImportLogResult(swigCPtr);
    ILrdImportLogVerifyResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogVerifyResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
