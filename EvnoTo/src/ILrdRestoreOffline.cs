/*
 * Wraps a native offline-restore operation through the DaysCorePINVOKE bindings. Callers attach a
 * progress notifier, choose a restore folder or a per-asset restore file, and run or cancel the
 * operation. They can also read the target count and per-asset restore information. Each method
 * forwards the stored handle and rethrows any exception the native side left pending. Dispose
 * follows the same ownership rule as the other wrappers and zeroes the handle afterward.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdRestoreOffline : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native object. Non-owning wrappers only drop the handle.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdRestoreOffline(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRestoreOffline obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRestoreOffline() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRestoreOffline(swigCPtr);
        }
        // The handle is zeroed even when not owned, so later Dispose calls skip all native work.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetProgressUpdater(ILrdRestoreOfflineNotifier pILrdRestoreOfflineNotifier) {
    // Passing a null notifier sends a zero pointer through getCPtr.
    DaysCorePINVOKE.ILrdRestoreOffline_SetProgressUpdater(swigCPtr, ILrdRestoreOfflineNotifier.getCPtr(pILrdRestoreOfflineNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdRestoreOffline_Execute(swigCPtr);
    // The pending-exception check after each native call turns a native error into a managed
    // exception in the caller.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual uint GetCountOfExecuteTarget() {
    uint ret = DaysCorePINVOKE.ILrdRestoreOffline_GetCountOfExecuteTarget(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRestoreOfflineInfo GetRestoreOfflineInfo(string assetID) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRestoreOffline_GetRestoreOfflineInfo(swigCPtr, assetID);
    // A zero pointer yields null. Otherwise the info wrapper is created as owner (true), so
    // disposing it deletes the native object it points to.
    ILrdRestoreOfflineInfo ret = (cPtr == IntPtr.Zero) ? null : new ILrdRestoreOfflineInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetRestoreFile(string assetID, string path) {
    DaysCorePINVOKE.ILrdRestoreOffline_SetRestoreFile(swigCPtr, assetID, path);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetRestoreFolder(string path) {
    DaysCorePINVOKE.ILrdRestoreOffline_SetRestoreFolder(swigCPtr, path);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdRestoreOffline_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
