/*
 * Typed view of a native open-player device command, whose GetResult yields a media asset wrapper.
 * Two native pointers are kept: the ILrdMediaDeviceCommand base receives an upcast pointer it
 * always owns, and this class keeps the original one with the caller's ownership flag.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceOpenPlayerCommand : ILrdMediaDeviceCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  internal ILrdMediaDeviceOpenPlayerCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceOpenPlayerCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceOpenPlayerCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceOpenPlayerCommand() {
    Dispose();
  }

  /// <summary>
  /// Frees the derived pointer first, then lets base.Dispose release the upcast one. base.Dispose
  /// is called while this object's lock is held.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceOpenPlayerCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual ILrdMediaAsset GetResult() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceOpenPlayerCommand_GetResult(swigCPtr);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
