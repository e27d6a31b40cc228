/*
 * Holds a handle to a native duplicate-search object and forwards each call to DaysCorePINVOKE. A
 * caller sets the search type and field mask, the asset criteria and a notifier, then calls
 * Execute; Cancel and GetProgress are forwarded in the same way. After every native call, an
 * exception left pending by the native side is rethrown in .NET. Dispose deletes the native object
 * only if this wrapper owns it, and the finalizer runs the same Dispose.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Runs a duplicate search over a content DB (DaysCore.GetDuplicateSearchExecutor): the search type and the fields compared, the assets searched, and a progress listener.
/// </summary>
public class ILrdDuplicateSearchExecutor : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the native object. Dispose clears it before the delete, so
  /// a second Dispose or the finalizer never frees the object twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdDuplicateSearchExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdDuplicateSearchExecutor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdDuplicateSearchExecutor() {
    Dispose();
  }

  /// <summary>
  /// Runs under a lock on this object. The handle is zeroed even when the wrapper does not own the
  /// object, so later native calls get a zero handle.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdDuplicateSearchExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The enum is sent as its int value (Match 0, Library 1). searchBy goes to the native side
  /// unchanged.
  /// </summary>
  public virtual void SetSearchType(SearchType type, uint searchBy) {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_SetSearchType(swigCPtr, (int)type, searchBy);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetSearchTarget(ILrdAssetCriteria criteria) {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_SetSearchTarget(swigCPtr, ILrdAssetCriteria.getCPtr(criteria));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetProgressUpdater(ILrdDuplicateSearchNotifier notifier) {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_SetProgressUpdater(swigCPtr, ILrdDuplicateSearchNotifier.getCPtr(notifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdDuplicateSearchProgress GetProgress() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdDuplicateSearchExecutor_GetProgress(swigCPtr);
    // The new wrapper owns the native progress object, so disposing it deletes that object. A zero
    // pointer gives null.
    ILrdDuplicateSearchProgress ret = (cPtr == IntPtr.Zero) ? null : new ILrdDuplicateSearchProgress(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdDuplicateSearchExecutor_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public enum SearchType {
    Match,
    Library
  }
}
