/*
 * Drives a native FCP XML export through a handle. A caller can register a notifier, runs Execute,
 * reads its int result, and can call GetErrorMessage for the reason. GetProgress and Cancel are
 * forwarded to the same native object. Each call rethrows any exception the native side left
 * pending.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Writes a storyboard as an FCP XML file (IGarsavelMediaController.GetFcpXmlExportExecuter). Execute returns 0 on success; GetErrorMessage tells why it failed.
/// </summary>
public class ILrdFcpXmlExportExecuter : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdFcpXmlExportExecuter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdFcpXmlExportExecuter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdFcpXmlExportExecuter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdFcpXmlExportExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A null notifier is sent as a zero handle.
  /// </summary>
  public virtual void SetProgressUpdater(ILrdFcpXmlExportNotifier notifier) {
    DaysCorePINVOKE.ILrdFcpXmlExportExecuter_SetProgressUpdater(swigCPtr, ILrdFcpXmlExportNotifier.getCPtr(notifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native result code is returned as is. The pending-exception check runs first, so a native
  /// exception takes priority over the code.
  /// </summary>
  public virtual int Execute() {
    int ret = DaysCorePINVOKE.ILrdFcpXmlExportExecuter_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetErrorMessage() {
    string ret = DaysCorePINVOKE.ILrdFcpXmlExportExecuter_GetErrorMessage(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdFcpXmlExportProgress GetProgress() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdFcpXmlExportExecuter_GetProgress(swigCPtr);
    // The caller gets an owning wrapper, and disposing it deletes that progress object. A zero
    // pointer gives null.
    ILrdFcpXmlExportProgress ret = (cPtr == IntPtr.Zero) ? null : new ILrdFcpXmlExportProgress(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdFcpXmlExportExecuter_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
