using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native background-job manager in a managed object. Each public method passes the stored
/// native pointer and its arguments to a DaysCorePINVOKE entry point, rethrows any exception the
/// native side left pending, and otherwise returns the raw native result.
/// </summary>
public class ICtsBackgroundJobManager : IDisposable {
  /// <summary>
  /// This is the native pointer tied to this object. HandleRef keeps the wrapper reachable until a
  /// P/Invoke call that uses it returns. Dispose resets it to a zero handle.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// This flag is true only when this wrapper must delete the native object. Dispose clears it
  /// before the delete call, so a repeated Dispose cannot delete the same object twice.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// cMemoryOwn decides whether Dispose frees the native object. Pass false when something else is
  /// responsible for that memory.
  /// </summary>
  internal ICtsBackgroundJobManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Converts a wrapper to a handle for use as an argument, with no null check needed by the
  /// caller. A null wrapper becomes a zero pointer instead of throwing NullReferenceException.
  /// MoveJob depends on this for its pManager argument.
  /// </summary>
  internal static HandleRef getCPtr(ICtsBackgroundJobManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs as a fallback only when Dispose was never called. Dispose suppresses finalization, so
  /// cleanup happens once.
  /// </summary>
  ~ICtsBackgroundJobManager() {
    Dispose();
  }

  /// <summary>
  /// Locking on the instance keeps the handle consistent when Dispose is called from several
  /// threads, or from the finalizer as well as explicitly. A second call finds a zero handle and
  /// only suppresses finalization again.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ICtsBackgroundJobManager(swigCPtr);
        }
        // The handle is zeroed even when this wrapper did not own the native object, so it no
        // longer refers to that memory.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetUserJobCount() {
    uint ret = DaysCorePINVOKE.ICtsBackgroundJobManager_GetUserJobCount(swigCPtr);
    // Native errors are not thrown across the boundary; they are recorded as a pending exception.
    // Checking right after the call turns one into a managed exception before ret is used. Every
    // method in this class follows this pattern.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The job crosses the boundary only as its native pointer from ICtsBackgroundJob.getCPtr, so a
  /// null job arrives as a zero pointer.
  /// </summary>
  public virtual int AddUserJob(ICtsBackgroundJob pBackgroundJob) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_AddUserJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetSystemJobCount() {
    uint ret = DaysCorePINVOKE.ICtsBackgroundJobManager_GetSystemJobCount(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int AddSystemJob(ICtsBackgroundJob pBackgroundJob) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_AddSystemJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// dwTimeout is forwarded unchanged. Its unit and any special values are interpreted on the
  /// native side.
  /// </summary>
  public virtual int WaitForJobCompleted(ICtsBackgroundJob pBackgroundJob, uint dwTimeout) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_WaitForJobCompleted(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob), dwTimeout);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int StopJob(ICtsBackgroundJob pBackgroundJob) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_StopJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The enum is cast to int for the call, so its member values must match the native enumeration
  /// one for one.
  /// </summary>
  public virtual int StopAllJobs(CtsBackgroundJobType JobType) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_StopAllJobs(swigCPtr, (int)JobType);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int RestartJob(ICtsBackgroundJob pBackgroundJob) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_RestartJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int RestartAllRequestDiscJobs() {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_RestartAllRequestDiscJobs(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The target manager is converted with this class's own getCPtr, so a null pManager reaches
  /// native code as a zero pointer.
  /// </summary>
  public virtual int MoveJob(ICtsBackgroundJob pBackgroundJob, ICtsBackgroundJobManager pManager) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_MoveJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob), ICtsBackgroundJobManager.getCPtr(pManager));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int RemoveJob(ICtsBackgroundJob pBackgroundJob) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_RemoveJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int RemoveAllJobs() {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_RemoveAllJobs(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int UpdateJob(ICtsBackgroundJob pBackgroundJob) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_UpdateJob(swigCPtr, ICtsBackgroundJob.getCPtr(pBackgroundJob));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int IsPaused() {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_IsPaused(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Flag-like parameters here are plain ints, as in SetSuspend and EanbleErrorDialog, and are
  /// passed as given with no conversion to bool.
  /// </summary>
  public virtual int SetPause(int bPause) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_SetPause(swigCPtr, bPause);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int IsSuspended() {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_IsSuspended(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The two SetSuspend overloads call separate native entry points (_SWIG_0 and _SWIG_1). The
  /// one-argument form sends no bKeepExecution value at all.
  /// </summary>
  public virtual int SetSuspend(int bSuspend, int bKeepExecution) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_SetSuspend__SWIG_0(swigCPtr, bSuspend, bKeepExecution);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int SetSuspend(int bSuspend) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_SetSuspend__SWIG_1(swigCPtr, bSuspend);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The native int is cast directly to the enum. A number with no matching member still produces
  /// that numeric enum value, without an error.
  /// </summary>
  public virtual CtsBackgroundJobManagerState GetState() {
    CtsBackgroundJobManagerState ret = (CtsBackgroundJobManagerState)DaysCorePINVOKE.ICtsBackgroundJobManager_GetState(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// hWnd and uMessage pass through untouched, and the returned IntPtr comes back as-is without
  /// being wrapped.
  /// </summary>
  public virtual IntPtr RegisterCallbackMessage(IntPtr hWnd, uint uMessage) {
    IntPtr ret = DaysCorePINVOKE.ICtsBackgroundJobManager_RegisterCallbackMessage(swigCPtr, hWnd, uMessage);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int EanbleErrorDialog(int bEnable) {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_EanbleErrorDialog(swigCPtr, bEnable);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int IsShowErrorMessage() {
    int ret = DaysCorePINVOKE.ICtsBackgroundJobManager_IsShowErrorMessage(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
