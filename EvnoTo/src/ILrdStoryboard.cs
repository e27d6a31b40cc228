/*
 * Wraps a native storyboard whose contents, undo and redo history, callbacks and read lock all
 * live on the native side. This class only forwards its handle to DaysCorePINVOKE and rethrows any
 * exception left pending after each call. The object is held through two pointers: an upcast one
 * passed to the ILrdStoryboardInfoGetter base and its own one kept here. Dispose releases its own
 * pointer before handing on to the base.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboard : ILrdStoryboardInfoGetter {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base is handed the upcast pointer with ownership true, whatever cMemoryOwn says;
  /// cMemoryOwn only governs swigCPtr, through swigCMemOwnDerived.
  /// </summary>
  internal ILrdStoryboard(IntPtr cPtr, bool cMemoryOwn) : base(DaysCorePINVOKE.ILrdStoryboard_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    // HandleRef ties this wrapper to the pointer, so the object stays reachable and its finalizer
    // cannot run while a native call using swigCPtr is in progress.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboard obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboard() {
    Dispose();
  }

  /// <summary>
  /// Releases the derived pointer first, then calls base.Dispose while still holding the lock on
  /// this. C# monitors are re-entrant, so a nested lock on the same object from the same thread
  /// does not block. Clearing swigCMemOwnDerived before the delete keeps a later finalizer run from
  /// deleting again.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          DaysCorePINVOKE.delete_ILrdStoryboard(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual void SetName(string name) {
    DaysCorePINVOKE.ILrdStoryboard_SetName(swigCPtr, name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Open and Close forward only the handle; any failure shows up as the pending exception rethrown
  /// below.
  /// </summary>
  public virtual void Open() {
    DaysCorePINVOKE.ILrdStoryboard_Open(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  public virtual void Close() {
    DaysCorePINVOKE.ILrdStoryboard_Close(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// A zero pointer gives null, so a missing date reaches the caller as null; a non-zero result is
  /// an owning ILrdAssetTime.
  /// </summary>
  public virtual ILrdAssetTime GetLastWriteDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetLastWriteDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual ILrdAssetTime GetCreateDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetCreateDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual void SetComment(string comment) {
    DaysCorePINVOKE.ILrdStoryboard_SetComment(swigCPtr, comment);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  public virtual void SetGUID(GUID guid) {
    DaysCorePINVOKE.ILrdStoryboard_SetGUID(swigCPtr, GUID.getCPtr(guid));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// A null pCommand is sent as a zero handle via getCPtr. The wrapper keeps no history of its own,
  /// so Undo, Redo and their Can and CommandType queries all read native state.
  /// </summary>
  public virtual void Execute(ILrdStoryboardCommand pCommand) {
    DaysCorePINVOKE.ILrdStoryboard_Execute(swigCPtr, ILrdStoryboardCommand.getCPtr(pCommand));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  public virtual bool Undo() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_Undo(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual bool CanUndo() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_CanUndo(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual bool Redo() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_Redo(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual bool CanRedo() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_CanRedo(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual LrdStoryboardCommandType GetUndoCommandType() {
    // The native int is cast straight to LrdStoryboardCommandType; a value with no named member
    // still casts without error.
    LrdStoryboardCommandType ret = (LrdStoryboardCommandType)DaysCorePINVOKE.ILrdStoryboard_GetUndoCommandType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual LrdStoryboardCommandType GetRedoCommandType() {
    LrdStoryboardCommandType ret = (LrdStoryboardCommandType)DaysCorePINVOKE.ILrdStoryboard_GetRedoCommandType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// Only the callback's native handle is passed, and nothing here keeps the managed pCallback
  /// referenced once the call returns. UnregisterCallback passes the handle the same way.
  /// </summary>
  public virtual void RegisterCallback(ILrdStoryboardCallbacks pCallback) {
    DaysCorePINVOKE.ILrdStoryboard_RegisterCallback(swigCPtr, ILrdStoryboardCallbacks.getCPtr(pCallback));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  public virtual void UnregisterCallback(ILrdStoryboardCallbacks pCallback) {
    DaysCorePINVOKE.ILrdStoryboard_UnregisterCallback(swigCPtr, ILrdStoryboardCallbacks.getCPtr(pCallback));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  public virtual void UpdateAsset(ILrdAssetIDVector assetIDs) {
    DaysCorePINVOKE.ILrdStoryboard_UpdateAsset(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// clipID and deleteClipIDs go over as handles, with null giving a zero handle. The result is an
  /// owning ILrdClip, or null when the native side returns zero.
  /// </summary>
  public virtual ILrdClip GetDeleteNextCursorClips(LrdClipID clipID, ILrdClipIDVector deleteClipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetDeleteNextCursorClips(swigCPtr, LrdClipID.getCPtr(clipID), ILrdClipIDVector.getCPtr(deleteClipIDs));
    ILrdClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdClip(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual void SetExportSetting(LrdExportSetting setting) {
    DaysCorePINVOKE.ILrdStoryboard_SetExportSetting(swigCPtr, LrdExportSetting.getCPtr(setting));
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

  public virtual ICtsVideoInfo CreateExportVideoInfo(LrdOutputColorSpace color_space) {
    // color_space crosses as a plain int. A zero result becomes null; otherwise the new
    // ICtsVideoInfo owns the native object.
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_CreateExportVideoInfo(swigCPtr, (int)color_space);
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// The snapshot comes back as a separate owning ILrdStoryboardInfoGetter, distinct from this
  /// object's own base wrapper.
  /// </summary>
  public virtual ILrdStoryboardInfoGetter GetSnapshot() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetSnapshot(swigCPtr);
    ILrdStoryboardInfoGetter ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardInfoGetter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// The native bool is returned unchanged. This wrapper counts no locks, so pairing each
  /// successful AcquireReadLock with ReleaseReadLock rests with the caller.
  /// </summary>
  public virtual bool AcquireReadLock() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_AcquireReadLock(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual bool ReleaseReadLock() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_ReleaseReadLock(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// Read once from the native side when the type is initialized, so it keeps that single value for
  /// the rest of the process.
  /// </summary>
  public readonly static uint MAXCLIPCOUNT = DaysCorePINVOKE.ILrdStoryboard_MAXCLIPCOUNT_get();

  /// <summary>
  /// The storyboard's background music track (its clips, volume, offset, repeat and interval).
  /// </summary>
  public virtual ILrdStoryboardBGM GetBGM() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetBGM(swigCPtr);
    ILrdStoryboardBGM ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardBGM(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each call builds a new owning ILrdClip, so two calls for the same clipID give two wrappers; a
  /// zero pointer gives null.
  /// </summary>
  public virtual ILrdClip GetClip(LrdClipID clipID) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetClip(swigCPtr, LrdClipID.getCPtr(clipID));
    ILrdClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdClip(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ILrdClipIDVector GetClipIDs() {
    // Unlike GetID below, a zero pointer here gives null rather than a wrapper.
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetClipIDs(swigCPtr);
    ILrdClipIDVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdClipIDVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetComment() {
    string ret = DaysCorePINVOKE.ILrdStoryboard_GetComment(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetDurationString() {
    string ret = DaysCorePINVOKE.ILrdStoryboard_GetDurationString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual bool GetIsDropFrame() {
    bool ret = DaysCorePINVOKE.ILrdStoryboard_GetIsDropFrame(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdStoryboard_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ICtsVideoInfo GetVideoInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboard_GetVideoInfo(swigCPtr);
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual GarsavelStoryboardID GetID() {
    // There is no zero check: a GarsavelStoryboardID wrapper with ownership true is built from
    // whatever the native call returns.
    GarsavelStoryboardID ret = new GarsavelStoryboardID(DaysCorePINVOKE.ILrdStoryboard_GetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
