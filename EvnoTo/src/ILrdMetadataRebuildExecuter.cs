/*
 * Wraps a native metadata rebuild executer held through a HandleRef. Each method passes that
 * handle to a DaysCorePINVOKE entry point and then rethrows any exception the native side left
 * pending. Dispose deletes the native object only when this wrapper owns it, then zeroes the
 * handle so a later Dispose or the finalizer does nothing more. SetProgressUpdater also keeps the
 * managed notifier in a field, so it stays reachable while this wrapper lives.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMetadataRebuildExecuter : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;
  /// <summary>
  /// Set by SetProgressUpdater; keeps the notifier and its callback delegate from being collected
  /// while this executer is alive.
  /// </summary>
  private ILrdMetadataRebuildNotifier progressUpdaterReference;

  internal ILrdMetadataRebuildExecuter(IntPtr cPtr, bool cMemoryOwn) {
    // When cMemoryOwn is true, Dispose deletes the native object.
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMetadataRebuildExecuter obj) {
    // A null wrapper becomes a zero handle, so native calls receive a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMetadataRebuildExecuter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // The flag is cleared before deleting, and the handle is zeroed after, so a second
          // Dispose skips the native delete.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMetadataRebuildExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdMetadataRebuildExecuter_Execute(swigCPtr);
    // Native errors are recorded as pending and are rethrown here only after the call returns.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdMetadataRebuildExecuter_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual string GetCurrentRebuildFileName() {
    string ret = DaysCorePINVOKE.ILrdMetadataRebuildExecuter_GetCurrentRebuildFileName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.ILrdMetadataRebuildExecuter_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfProcessedFile() {
    ulong ret = DaysCorePINVOKE.ILrdMetadataRebuildExecuter_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetProgressUpdater(ILrdMetadataRebuildNotifier pILrdMetadataRebuildNotifier) {
    // The reference is stored before the native call, so it is kept even if that call throws.
    progressUpdaterReference = pILrdMetadataRebuildNotifier;
    DaysCorePINVOKE.ILrdMetadataRebuildExecuter_SetProgressUpdater(swigCPtr, ILrdMetadataRebuildNotifier.getCPtr(pILrdMetadataRebuildNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
