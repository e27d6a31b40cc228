/*
 * Device command wrapper that hands out a register-info setter. It pairs an upcast pointer, owned
 * by the ILrdMediaDeviceCommand base, with its own pointer whose ownership the creator chooses.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceRegisterCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The upcast runs before this constructor's body, so the base is built from it even when
  /// cMemoryOwn is false.
  /// </summary>
  internal ILrdMediaDeviceRegisterCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceRegisterCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceRegisterCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceRegisterCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceRegisterCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// The setter wrapper owns its native object and should be disposed by the caller; a zero pointer
  /// becomes null.
  /// </summary>
  public virtual ILrdMediaDeviceCommandRegisterInfoSetter GetRegisterInfoSetter() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceRegisterCommand_GetRegisterInfoSetter(swigCPtr);
    ILrdMediaDeviceCommandRegisterInfoSetter ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceCommandRegisterInfoSetter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
