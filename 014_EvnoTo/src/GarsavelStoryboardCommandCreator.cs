using System;
using System.Runtime.InteropServices;

/// <summary>
/// Factory for undoable storyboard commands. Every static method hands back a new wrapper that owns
/// its native command, so the caller must dispose it. A zero pointer from the native call comes
/// back as null, so callers must check before use.
/// </summary>
public class GarsavelStoryboardCommandCreator : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// When cMemoryOwn is true, Dispose deletes the native object. When it is false, the native
  /// memory belongs to someone else and is never freed here.
  /// </summary>
  internal GarsavelStoryboardCommandCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls receive a null pointer instead of
  /// throwing here.
  /// </summary>
  internal static HandleRef getCPtr(GarsavelStoryboardCommandCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Native memory is still released if the caller never disposes, but only when the collector
  /// finalizes, on the finalizer thread.
  /// </summary>
  ~GarsavelStoryboardCommandCreator() {
    Dispose();
  }

  /// <summary>
  /// Safe to call more than once. The lock keeps an explicit call and the finalizer from racing.
  /// After the first pass the handle is zero, so later calls skip deletion.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete, so even if the delete throws, no later call
          // can free the same memory twice.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_GarsavelStoryboardCommandCreator(swigCPtr);
        }
        // The handle is zeroed even when the memory is not owned, so this wrapper stops referring
        // to memory it no longer tracks.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Every factory below follows this pattern: call native, wrap a non-zero result with ownership,
  /// then rethrow any native error. arg1 goes through unchanged; this layer does not check its
  /// range.
  /// </summary>
  public static IGarsavelStoryboardCommand SetIn(GarsavelClipID clipID, int arg1) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetIn(GarsavelClipID.getCPtr(clipID), arg1);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    // The pending check runs after wrapping. If it throws, the command built on the line above is
    // never returned and is freed only by its finalizer.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetOut(GarsavelClipID clipID, int arg1) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetOut(GarsavelClipID.getCPtr(clipID), arg1);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand RollingTrim(GarsavelClipID clipID, int arg1) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_RollingTrim(GarsavelClipID.getCPtr(clipID), arg1);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Null vectors or a null insertPoint reach native as zero pointers rather than failing here.
  /// </summary>
  public static IGarsavelStoryboardCommand MoveClip(IGarsavelClipIDVector clipIDs, GarsavelClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_MoveClip(IGarsavelClipIDVector.getCPtr(clipIDs), GarsavelClipID.getCPtr(insertPoint));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand DeleteClip(IGarsavelClipIDVector clipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_DeleteClip(IGarsavelClipIDVector.getCPtr(clipIDs));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand DuplicateClip(IGarsavelClipIDVector clipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_DuplicateClip(IGarsavelClipIDVector.getCPtr(clipIDs));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand AddClip(IGarsavelAssetIDVector assetID) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_AddClip(IGarsavelAssetIDVector.getCPtr(assetID));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand InsertClips(IGarsavelClipIDVector clipIDs, GarsavelClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_InsertClips(IGarsavelClipIDVector.getCPtr(clipIDs), GarsavelClipID.getCPtr(insertPoint));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand InsertAssets(IGarsavelAssetIDVector assetIDs, GarsavelClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_InsertAssets(IGarsavelAssetIDVector.getCPtr(assetIDs), GarsavelClipID.getCPtr(insertPoint));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Clip, master and video-track volumes are ints, while BGM volume at SetBGMVolume is a float.
  /// Each goes through unconverted.
  /// </summary>
  public static IGarsavelStoryboardCommand SetClipVolume(GarsavelClipID clipID, int volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetClipVolume(GarsavelClipID.getCPtr(clipID), volume);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetMasterVolume(int volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetMasterVolume(volume);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetMasterVolumeMute(bool mute) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetMasterVolumeMute(mute);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetVideoTrackVolume(int volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetVideoTrackVolume(volume);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetVideoTrackVolumeMute(bool mute) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetVideoTrackVolumeMute(mute);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A null pSetting is passed as a zero pointer. The drop flag travels separately from the
  /// setting.
  /// </summary>
  public static IGarsavelStoryboardCommand SetSequenceSetting(IGarsavelStoryboardSequenceSetting pSetting, bool drop) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetSequenceSetting(IGarsavelStoryboardSequenceSetting.getCPtr(pSetting), drop);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetTCMode(bool drop) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetTCMode(drop);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// clipIDs and Ins are separate vectors. Nothing here checks that their lengths match, so any
  /// mismatch is left to native.
  /// </summary>
  public static IGarsavelStoryboardCommand SetClipsIn(IGarsavelClipIDVector clipIDs, IGarsavelCtsFrameVector Ins) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetClipsIn(IGarsavelClipIDVector.getCPtr(clipIDs), IGarsavelCtsFrameVector.getCPtr(Ins));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetClipsOut(IGarsavelClipIDVector clipIDs, IGarsavelCtsFrameVector Outs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetClipsOut(IGarsavelClipIDVector.getCPtr(clipIDs), IGarsavelCtsFrameVector.getCPtr(Outs));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// BGM clips use their own ID and vector types, so video clip IDs cannot be passed here.
  /// </summary>
  public static IGarsavelStoryboardCommand MoveBGMClip(IGarsavelBGMClipIDVector bgmClipIDs, GarsavelBGMClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_MoveBGMClip(IGarsavelBGMClipIDVector.getCPtr(bgmClipIDs), GarsavelBGMClipID.getCPtr(insertPoint));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand DeleteBGMClip(IGarsavelBGMClipIDVector bgmClipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_DeleteBGMClip(IGarsavelBGMClipIDVector.getCPtr(bgmClipIDs));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand InsertBGMClips(IGarsavelBGMClipIDVector clipIDs, GarsavelBGMClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_InsertBGMClips(IGarsavelBGMClipIDVector.getCPtr(clipIDs), GarsavelBGMClipID.getCPtr(insertPoint));
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetBGMVolume(float volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMVolume(volume);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetBGMVolumeMute(bool mute) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMVolumeMute(mute);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// All second-based BGM values are floats passed without rounding or range checks. Zero and
  /// negative values are not rejected here.
  /// </summary>
  public static IGarsavelStoryboardCommand SetBGMOffsetSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMOffsetSec(sec);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetFadeInSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetFadeInSec(sec);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetFadeOutSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetFadeOutSec(sec);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetBGMRepeat(bool repeat) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMRepeat(repeat);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static IGarsavelStoryboardCommand SetBGMIntervalSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMIntervalSec(sec);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// splitPoint is not checked against the clip's bounds at this layer.
  /// </summary>
  public static IGarsavelStoryboardCommand SplitClip(GarsavelClipID clipID, int splitPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SplitClip(GarsavelClipID.getCPtr(clipID), splitPoint);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// subClipIn and subClipOut go through as given. This layer never checks that in precedes out.
  /// </summary>
  public static IGarsavelStoryboardCommand SetSubClipInOut(GarsavelClipID clipID, int subClipIn, int subClipOut) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetSubClipInOut(GarsavelClipID.getCPtr(clipID), subClipIn, subClipOut);
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Even a no-op yields an owned native command, which must be disposed like any other.
  /// </summary>
  public static IGarsavelStoryboardCommand Nop() {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_Nop();
    IGarsavelStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The public constructor owns a native instance, although none of the factories above uses it.
  /// </summary>
  public GarsavelStoryboardCommandCreator() : this(DaysCorePINVOKE.new_GarsavelStoryboardCommandCreator(), true) {
  }

}
