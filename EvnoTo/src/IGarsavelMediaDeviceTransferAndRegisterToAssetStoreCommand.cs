/*
 * Gives managed access to a native transfer-and-register command through DaysCorePINVOKE calls
 * keyed by the held pointer. Construction upcasts the pointer for the base class, which owns that
 * view, and records separately whether this wrapper must delete the native command. Dispose
 * releases this level and then calls base.Dispose under the same lock. Each accessor checks for a
 * pending native exception after its call and throws it.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  internal IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // A zeroed handle makes repeat Dispose calls skip straight to base.Dispose.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter GetRegisterInfoSetter() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_GetRegisterInfoSetter(swigCPtr);
    // When the native call returns zero, callers get null rather than a wrapper.
    IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRegisterToAssetStoreResultsMap GetRegisterResult() {
    // Ownership false: the native command keeps the result map, so the map's Dispose never frees
    // it.
    ILrdRegisterToAssetStoreResultsMap ret = new ILrdRegisterToAssetStoreResultsMap(DaysCorePINVOKE.IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_GetRegisterResult(swigCPtr), false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
