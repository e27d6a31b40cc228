/*
 * Calls into a native offline-search object: SetProgressUpdater hands it a listener and Execute
 * runs the search. Both rethrow any exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Looks for offline assets among the given ones (DaysCore.GetOfflineSearchExecuter) and reports each to its listener.
/// </summary>
public class ILrdOfflineSearchExecuter : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native executer once and clears the flag first. A non-owning
  /// wrapper only drops its handle.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdOfflineSearchExecuter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdOfflineSearchExecuter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdOfflineSearchExecuter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdOfflineSearchExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A null notifier is passed on as a zero handle rather than rejected here.
  /// </summary>
  public virtual void SetProgressUpdater(ILrdOfflineSearchNotifier notifier) {
    DaysCorePINVOKE.ILrdOfflineSearchExecuter_SetProgressUpdater(swigCPtr, ILrdOfflineSearchNotifier.getCPtr(notifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Execute() {
    DaysCorePINVOKE.ILrdOfflineSearchExecuter_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
