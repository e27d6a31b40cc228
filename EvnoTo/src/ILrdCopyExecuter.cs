/*
 * Drives a native file-copy job. Execute runs the copy and returns an owning
 * ILrdCopyExecuteResult, or null when native code returns a zero pointer. Cancel and the progress
 * getters act on the same native job: copied size against total size, processed files against
 * total files, the current file name, and an estimated remaining time. A notifier given to
 * SetProgressUpdater can be reached by native code through the director delegates it registered
 * when it was constructed.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdCopyExecuter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCopyExecuter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCopyExecuter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCopyExecuter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCopyExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Like every member here, this only forwards to native code; the proxy keeps no state of its own
  /// about whether a copy is running.
  /// </summary>
  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdCopyExecuter_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// Copied size and GetFileSize are both ulong values from native code, and the proxy computes no
  /// ratio between them.
  /// </summary>
  public virtual ulong GetCopiedFileSize() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuter_GetCopiedFileSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetCurrentCopiedFileName() {
    string ret = DaysCorePINVOKE.ILrdCopyExecuter_GetCurrentCopiedFileName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ulong GetFileSize() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuter_GetFileSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual uint GetNumberOfFile() {
    uint ret = DaysCorePINVOKE.ILrdCopyExecuter_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual uint GetNumberOfProcessedFile() {
    uint ret = DaysCorePINVOKE.ILrdCopyExecuter_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdCopyExecuteResult Execute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdCopyExecuter_Execute(swigCPtr);
    // Ownership true means the caller must dispose the result or leave it to the finalizer. The
    // result is built before the pending-error check, so if an error is thrown it too is left for
    // the finalizer.
    ILrdCopyExecuteResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdCopyExecuteResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual void SetProgressUpdater(ILrdCopyNotifier notifier) {
    // Only the notifier's native pointer is passed, and a null notifier becomes a zero pointer.
    // The Update and CopyFinished overrides on a derived notifier are what native code can call
    // back into.
    DaysCorePINVOKE.ILrdCopyExecuter_SetProgressUpdater(swigCPtr, ILrdCopyNotifier.getCPtr(notifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  public virtual uint GetEstimatedRemainingTime() {
    // Returned unchanged as the native uint; the proxy applies no unit conversion.
    uint ret = DaysCorePINVOKE.ILrdCopyExecuter_GetEstimatedRemainingTime(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
