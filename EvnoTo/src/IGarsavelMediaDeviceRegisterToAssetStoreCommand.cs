/*
 * Wraps a native register-to-asset-store command in a managed class, sending each operation
 * through DaysCorePINVOKE with the stored pointer. The base class gets an upcast pointer and the
 * ownership flag true, while this class keeps the raw pointer and deletes the native object only
 * if it was given ownership. After each native call, a pending native exception is rethrown before
 * the result is returned.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelMediaDeviceRegisterToAssetStoreCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  internal IGarsavelMediaDeviceRegisterToAssetStoreCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.IGarsavelMediaDeviceRegisterToAssetStoreCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelMediaDeviceRegisterToAssetStoreCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelMediaDeviceRegisterToAssetStoreCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared before the delete, so a second Dispose, for example from the
        // finalizer, skips the native delete.
        if(swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_IGarsavelMediaDeviceRegisterToAssetStoreCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter GetRegisterInfoSetter() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaDeviceRegisterToAssetStoreCommand_GetRegisterInfoSetter(swigCPtr);
    // A zero pointer gives null; otherwise the setter wrapper owns its native object (true).
    IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRegisterToAssetStoreResultsMap GetRegisterResult() {
    // Created with ownership false, so disposing the map never deletes the native map; the pointer
    // is not checked for zero.
    ILrdRegisterToAssetStoreResultsMap ret = new ILrdRegisterToAssetStoreResultsMap(DaysCorePINVOKE.IGarsavelMediaDeviceRegisterToAssetStoreCommand_GetRegisterResult(swigCPtr), false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
