/*
 * Wraps a native object for the step before the migration, whose main output is a new executor
 * wrapper. It uses the same ownership-based disposal and the same pending-exception check after
 * each native call as the executor wrapper.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor() {
    Dispose();
  }

  /// <summary>
  /// The executor handed out by this object has its own ownership flag, so disposing this wrapper
  /// does not dispose that executor.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual IGarsavelLansadexDBtoAssetStoreMigrationExecutor GetLansadexDBtoAssetStoreMigrationExecutor() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor_GetLansadexDBtoAssetStoreMigrationExecutor(swigCPtr);
    // The executor is wrapped as owned, so its Dispose or finalizer deletes the native executor,
    // and a zero pointer yields null. The wrapper is built before the exception check; if the
    // check throws, the wrapper is dropped and its finalizer frees the native executor.
    IGarsavelLansadexDBtoAssetStoreMigrationExecutor ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelLansadexDBtoAssetStoreMigrationExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
