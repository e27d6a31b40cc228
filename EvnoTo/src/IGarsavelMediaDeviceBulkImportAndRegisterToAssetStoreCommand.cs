/*
 * Wraps a native bulk-import command object, keeping its own native handle next to the upcast
 * handle held by the base wrapper. Each method passes that handle to a native call, then rethrows
 * any exception the native side left pending. Dispose frees the native object only when it is
 * owned, then disposes the base.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand : IGarsavelMediaDeviceRegisterToAssetStoreCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base always owns the upcast pointer it is given (true), while cMemoryOwn decides only
  /// whether this wrapper deletes its own pointer.
  /// </summary>
  internal IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of a
    // NullReferenceException being thrown.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared before the delete, and the handle is zeroed after it, so a second
        // Dispose, such as the finalizer after an explicit call, never deletes twice.
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // This runs even when the handle was already zero, so the base still releases its own upcast
      // pointer.
      base.Dispose();
    }
  }

  public virtual ILrdBulkCopyFile GetBulkCopyFile() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_GetBulkCopyFile(swigCPtr);
    // A zero pointer yields null; otherwise the new wrapper owns the returned native object and
    // deletes it on its own Dispose.
    ILrdBulkCopyFile ret = (cPtr == IntPtr.Zero) ? null : new ILrdBulkCopyFile(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetVerification(bool bEnalbe) {
    DaysCorePINVOKE.IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_SetVerification(swigCPtr, bEnalbe);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
