/*
 * Wraps a native storyboard command behind a managed IDisposable handle, and forwards each call
 * through DaysCorePINVOKE. Each method passes the stored native pointer across. It then checks
 * DaysCorePINVOKE.SWIGPendingException and rethrows any exception the native side recorded before
 * the result is returned. GetUndoCommand returns a wrapper that owns its native object, while the
 * many typed accessors return wrappers that do not. Only an owning wrapper deletes native memory
 * when Dispose runs, whether called directly or by the finalizer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Instances can only be created inside the assembly, through the internal constructor, from a
/// pointer the native layer supplied. Every public member is virtual.
/// </summary>
public class ILrdStoryboardCommand : IDisposable {
  /// <summary>
  /// Pairs the native pointer with this wrapper. HandleRef keeps the wrapper reachable for the
  /// length of each P/Invoke call that receives it, so the finalizer cannot run and delete the
  /// native object partway through a call. It holds a zero handle once disposed.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper is responsible for deleting the native object.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// cMemoryOwn sets ownership. GetUndoCommand passes true, so that wrapper deletes the native
  /// command. The typed accessors pass false, so their wrappers never delete anything.
  /// </summary>
  internal ILrdStoryboardCommand(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Used when a command is handed to native code, as in Merge. A null wrapper becomes a zero
  /// handle, so native code receives a null pointer instead of a NullReferenceException being
  /// thrown here.
  /// </summary>
  internal static HandleRef getCPtr(ILrdStoryboardCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs Dispose on the finalizer thread for wrappers that were never disposed, so owned native
  /// objects are still deleted, only later.
  /// </summary>
  ~ILrdStoryboardCommand() {
    Dispose();
  }

  /// <summary>
  /// Can be called more than once. The lock serialises concurrent calls, and after the first call
  /// the handle is zero, so later calls go straight to SuppressFinalize. For example, an owned
  /// wrapper disposed twice deletes its native object once, while a non-owned wrapper only drops
  /// its pointer.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // The flag is cleared before the native delete. If the delete throws, a later Dispose or
          // the finalizer sees false and does not delete the same pointer a second time.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand(swigCPtr);
        }
        // The handle is zeroed whether or not the object was owned, so any later call on this
        // wrapper passes a null pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every Dispose, so a wrapper that was disposed explicitly is not queued for
      // finalization again.
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdStoryboardCommandType GetCommandType() {
    int ret = DaysCorePINVOKE.ILrdStoryboardCommand_GetCommandType(swigCPtr);
    // The return value does not report native failures. Instead the native layer stores a pending
    // exception, and this check turns it into a managed throw before the value is used.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // The int is cast without a range check, so a native value that matches no named member still
    // comes through as that number typed as LrdStoryboardCommandType.
    return (LrdStoryboardCommandType)ret;
  }

  public virtual bool Merge(ILrdStoryboardCommand pCommand) {
    // pCommand goes through getCPtr, so passing null is allowed at this level and arrives as a
    // null pointer. The meaning of the bool result is set by the native implementation.
    bool ret = DaysCorePINVOKE.ILrdStoryboardCommand_Merge(swigCPtr, ILrdStoryboardCommand.getCPtr(pCommand));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand GetUndoCommand() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_GetUndoCommand(swigCPtr);
    // A zero pointer gives null. Otherwise the wrapper owns the native undo command, so the caller
    // should Dispose it, or leave it to the finalizer, to free that command.
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    // The owning wrapper already exists when this check runs. If an exception is thrown here, that
    // wrapper is left unreferenced and its finalizer later deletes the native object.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each accessor from here down calls its own native entry point with this command's pointer. It
  /// wraps the result in the declared return type, or returns null when native code gives back a
  /// zero pointer.
  /// </summary>
  public virtual IGarsavelStoryboardCommand_SetIn SetIn() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetIn(swigCPtr);
    // Ownership is false, so disposing the returned wrapper only clears its pointer and never
    // deletes the native object. The lifetime of that object is not controlled by either managed
    // wrapper.
    IGarsavelStoryboardCommand_SetIn ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetIn(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetOut SetOut() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetOut(swigCPtr);
    IGarsavelStoryboardCommand_SetOut ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetOut(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_RollingTrim RollingTrim() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_RollingTrim(swigCPtr);
    ILrdStoryboardCommand_RollingTrim ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_RollingTrim(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_MoveClip MoveClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_MoveClip(swigCPtr);
    ILrdStoryboardCommand_MoveClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_MoveClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The pending-exception check runs after the wrapper is built. Because that wrapper does not own
  /// the native object, dropping it on a throw frees nothing.
  /// </summary>
  public virtual ILrdStoryboardCommand_DeleteClip DeleteClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_DeleteClip(swigCPtr);
    ILrdStoryboardCommand_DeleteClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_DeleteClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_RestoreClip RestoreClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_RestoreClip(swigCPtr);
    ILrdStoryboardCommand_RestoreClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_RestoreClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_DuplicateClip DuplicateClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_DuplicateClip(swigCPtr);
    ILrdStoryboardCommand_DuplicateClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_DuplicateClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_AddClip AddClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_AddClip(swigCPtr);
    ILrdStoryboardCommand_AddClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_AddClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_InsertClips InsertClips() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_InsertClips(swigCPtr);
    ILrdStoryboardCommand_InsertClips ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_InsertClips(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_InsertAssets InsertAssets() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_InsertAssets(swigCPtr);
    ILrdStoryboardCommand_InsertAssets ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_InsertAssets(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The return type here has a different prefix from some of its neighbours, but the pattern is
  /// the same: non-owning wrapper or null, then the pending-exception check.
  /// </summary>
  public virtual IGarsavelStoryboardCommand_SetClipVolume SetClipVolume() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetClipVolume(swigCPtr);
    IGarsavelStoryboardCommand_SetClipVolume ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetClipVolume(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetMasterVolume SetMasterVolume() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetMasterVolume(swigCPtr);
    IGarsavelStoryboardCommand_SetMasterVolume ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetMasterVolume(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetMasterVolumeMute SetMasterVolumeMute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetMasterVolumeMute(swigCPtr);
    IGarsavelStoryboardCommand_SetMasterVolumeMute ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetMasterVolumeMute(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetVideoTrackVolume SetVideoTrackVolume() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetVideoTrackVolume(swigCPtr);
    IGarsavelStoryboardCommand_SetVideoTrackVolume ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetVideoTrackVolume(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetVideoTrackVolumeMute SetVideoTrackVolumeMute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetVideoTrackVolumeMute(swigCPtr);
    IGarsavelStoryboardCommand_SetVideoTrackVolumeMute ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetVideoTrackVolumeMute(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetSequenceSetting SetSequenceSetting() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetSequenceSetting(swigCPtr);
    IGarsavelStoryboardCommand_SetSequenceSetting ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetSequenceSetting(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetTCMode SetTCMode() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetTCMode(swigCPtr);
    IGarsavelStoryboardCommand_SetTCMode ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetTCMode(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_SetClipsIn SetClipsIn() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetClipsIn(swigCPtr);
    ILrdStoryboardCommand_SetClipsIn ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_SetClipsIn(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetClipsOut SetClipsOut() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetClipsOut(swigCPtr);
    IGarsavelStoryboardCommand_SetClipsOut ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetClipsOut(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Every call builds a new wrapper, so two calls never return the same managed instance, even
  /// when native code returns the same pointer. Do not rely on reference equality between results.
  /// </summary>
  public virtual ILrdStoryboardCommand_MoveBGMClip MoveBGMClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_MoveBGMClip(swigCPtr);
    ILrdStoryboardCommand_MoveBGMClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_MoveBGMClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_DeleteBGMClip DeleteBGMClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_DeleteBGMClip(swigCPtr);
    ILrdStoryboardCommand_DeleteBGMClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_DeleteBGMClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_RestoreBGMClip RestoreBGMClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_RestoreBGMClip(swigCPtr);
    ILrdStoryboardCommand_RestoreBGMClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_RestoreBGMClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_InsertBGMClips InsertBGMClips() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_InsertBGMClips(swigCPtr);
    ILrdStoryboardCommand_InsertBGMClips ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_InsertBGMClips(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_SetBGMVolume SetBGMVolume() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMVolume(swigCPtr);
    ILrdStoryboardCommand_SetBGMVolume ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_SetBGMVolume(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_SetBGMVolumeMute SetBGMVolumeMute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMVolumeMute(swigCPtr);
    ILrdStoryboardCommand_SetBGMVolumeMute ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_SetBGMVolumeMute(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_SetBGMOffsetSec SetBGMOffsetSec() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMOffsetSec(swigCPtr);
    ILrdStoryboardCommand_SetBGMOffsetSec ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_SetBGMOffsetSec(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero pointer from native code becomes null rather than an exception, so callers must check
  /// the result before using any of its members.
  /// </summary>
  public virtual IGarsavelStoryboardCommand_SetFadeInSec SetFadeInSec() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetFadeInSec(swigCPtr);
    IGarsavelStoryboardCommand_SetFadeInSec ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetFadeInSec(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SetFadeOutSec SetFadeOutSec() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetFadeOutSec(swigCPtr);
    IGarsavelStoryboardCommand_SetFadeOutSec ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetFadeOutSec(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_SetBGMRepeat SetBGMRepeat() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMRepeat(swigCPtr);
    ILrdStoryboardCommand_SetBGMRepeat ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_SetBGMRepeat(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_SetBGMIntervalSec SetBGMIntervalSec() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMIntervalSec(swigCPtr);
    ILrdStoryboardCommand_SetBGMIntervalSec ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_SetBGMIntervalSec(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_DeleteMultiTypeClip DeleteMultiTypeClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_DeleteMultiTypeClip(swigCPtr);
    ILrdStoryboardCommand_DeleteMultiTypeClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_DeleteMultiTypeClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_RestoreMultiTypeClip RestoreMultiTypeClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_RestoreMultiTypeClip(swigCPtr);
    ILrdStoryboardCommand_RestoreMultiTypeClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_RestoreMultiTypeClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCommand_SplitClip SplitClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SplitClip(swigCPtr);
    IGarsavelStoryboardCommand_SplitClip ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SplitClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboardCommand_JoinClip JoinClip() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_JoinClip(swigCPtr);
    ILrdStoryboardCommand_JoinClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand_JoinClip(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This last accessor behaves like the others: a new non-owning wrapper or null, and a throw if
  /// native code left a pending exception.
  /// </summary>
  public virtual IGarsavelStoryboardCommand_SetSubClipInOut SetSubClipInOut() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardCommand_SetSubClipInOut(swigCPtr);
    IGarsavelStoryboardCommand_SetSubClipInOut ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand_SetSubClipInOut(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
