/*
 * Wraps a native migration executor that is reached through a pointer held in a HandleRef, and
 * forwards each call to the matching DaysCorePINVOKE entry point. After every native call the code
 * checks whether the native side left an exception pending, and if so rethrows it as a C#
 * exception. Disposal deletes the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelLansadexDBtoAssetStoreMigrationExecutor : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose must delete the native object; when false, the pointer is borrowed and is
  /// only cleared.
  /// </summary>
  private bool swigCMemOwnBase;

  internal IGarsavelLansadexDBtoAssetStoreMigrationExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelLansadexDBtoAssetStoreMigrationExecutor obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer rather than a
    // .NET exception being raised here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelLansadexDBtoAssetStoreMigrationExecutor() {
    Dispose();
  }

  public virtual void Dispose() {
    // The ownership flag is cleared before the delete and the handle is zeroed afterwards, so a
    // second Dispose (for example, the finalizer after an explicit call) does nothing instead of
    // deleting twice.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelLansadexDBtoAssetStoreMigrationExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationExecutor_Cancel(swigCPtr);
    // This check must run right after each native call, or a native error would pass silently and
    // surface later on an unrelated call.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetProgressUpdater(ILrdRegisterNotifier pIGarsavelRegisterNotifier) {
    DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationExecutor_SetProgressUpdater(swigCPtr, ILrdRegisterNotifier.getCPtr(pIGarsavelRegisterNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationExecutor_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfProcessedFile() {
    ulong ret = DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationExecutor_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Execute() {
    DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationExecutor_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
