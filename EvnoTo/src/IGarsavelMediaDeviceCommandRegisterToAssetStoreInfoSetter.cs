/*
 * Wraps a native setter object that sets the recursive-search option and the asset metadata for a
 * register-to-asset-store command. Each setter passes the held handle to a native call and then
 * rethrows any exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object; when it is false, the wrapper
  /// only borrows the pointer.
  /// </summary>
  internal IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter obj) {
    // A null wrapper becomes a zero handle, so native code receives a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Clearing the flag before the delete, and zeroing the handle afterwards, makes repeated
        // Dispose calls harmless.
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // After an explicit Dispose, the finalizer no longer needs to run.
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetNodeOption(bool bRecursiveSearch) {
    DaysCorePINVOKE.IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter_SetNodeOption(swigCPtr, bRecursiveSearch);
    // The check follows the native call, so an error raised inside it surfaces here as a managed
    // exception.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetAssetMetadata(LrdAssetRegistrarMetadataForAssetStore pMetadata) {
    DaysCorePINVOKE.IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter_SetAssetMetadata(swigCPtr, LrdAssetRegistrarMetadataForAssetStore.getCPtr(pMetadata));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
