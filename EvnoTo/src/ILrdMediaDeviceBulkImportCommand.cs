/*
 * Wraps a native bulk import command, a register command that can also return its bulk copy file
 * and switch verification on or off. It keeps two handles. The base class holds an upcast pointer
 * that it always owns, and this class holds the derived pointer with the caller's ownership flag.
 * Dispose clears the derived handle first, then lets the base release its own.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceBulkImportCommand : ILrdMediaDeviceRegisterCommand {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The upcast is computed before the base constructor runs, so the base class addresses the same
  /// native object through its own type.
  /// </summary>
  internal ILrdMediaDeviceBulkImportCommand(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdMediaDeviceBulkImportCommand_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceBulkImportCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceBulkImportCommand() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceBulkImportCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // Base disposal runs after the derived handle is cleared, which releases the upcast pointer
      // as well.
      base.Dispose();
    }
  }

  public virtual ILrdBulkCopyFile GetBulkCopyFile() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceBulkImportCommand_GetBulkCopyFile(swigCPtr);
    // A zero pointer yields null; a non-zero one is wrapped as owned by the returned object.
    ILrdBulkCopyFile ret = (cPtr == IntPtr.Zero) ? null : new ILrdBulkCopyFile(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetVerification(bool bEnalbe) {
    DaysCorePINVOKE.ILrdMediaDeviceBulkImportCommand_SetVerification(swigCPtr, bEnalbe);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
