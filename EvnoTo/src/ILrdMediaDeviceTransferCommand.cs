/*
 * Carries a native transfer command with no members beyond the shared command base. Its only work
 * is pairing its own pointer with the upcast pointer held by the ILrdMediaDeviceCommand base and
 * releasing both.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceTransferCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  internal ILrdMediaDeviceTransferCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceTransferCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceTransferCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceTransferCommand() {
    Dispose();
  }

  /// <summary>
  /// Disposal order is the derived pointer first, if owned, and then base.Dispose for the upcast
  /// pointer.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceTransferCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

}
