/*
 * Wraps a native executor object, sending its handle through DaysCorePINVOKE and rethrowing any
 * exception the native call left pending. Callers can attach a progress notifier, read the total
 * and processed file counts, run Execute, or Cancel. Execute turns the returned native pointer
 * into an ILrdRegisterToAssetStoreExecuteResult that owns it, or into null when the pointer is
 * zero. Dispose deletes the native executor only when this wrapper owns it, then zeroes the
 * handle.
 */
namespace  EvnoTo {
 using System;
 using System.Runtime.InteropServices;

public class ILrdRegisterToAssetStoreExecutor : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Cleared before the native delete so that the finalizer calling Dispose again cannot delete
  /// twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdRegisterToAssetStoreExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterToAssetStoreExecutor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterToAssetStoreExecutor() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterToAssetStoreExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdRegisterToAssetStoreExecutor_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetProgressUpdater(ILrdRegisterNotifier pILrdRegisterNotifier) {
    // getCPtr maps a null notifier to a zero handle instead of throwing, so null is sent to the
    // native side as a zero pointer.
    DaysCorePINVOKE.ILrdRegisterToAssetStoreExecutor_SetProgressUpdater(swigCPtr, ILrdRegisterNotifier.getCPtr(pILrdRegisterNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreExecutor_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfProcessedFile() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreExecutor_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRegisterToAssetStoreExecuteResult Execute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterToAssetStoreExecutor_Execute(swigCPtr);
    // Built with ownership true, so disposing the result deletes the native object; a zero pointer
    // gives null rather than a wrapper around nothing.
    ILrdRegisterToAssetStoreExecuteResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterToAssetStoreExecuteResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
