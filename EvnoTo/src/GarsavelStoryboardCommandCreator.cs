/*
 * Builds storyboard edit commands by sending each request to native code through DaysCorePINVOKE
 * and wrapping the returned pointer as an ILrdStoryboardCommand. Every factory method is static
 * and follows the same path. It turns each wrapper argument into a native handle with the matching
 * getCPtr, makes the native call, wraps a non-zero result, then rethrows any exception the native
 * side left pending. Instances hold only a handle and an ownership flag, and the factories use
 * neither. Dispose deletes the native object only while this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class GarsavelStoryboardCommandCreator : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper. HandleRef keeps the wrapper reachable while a
  /// P/Invoke call that receives it is running, so the finalizer cannot run mid-call. Dispose
  /// resets it to a zero handle.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the native object. Dispose clears it before deleting, so
  /// the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps an existing native pointer, and cMemoryOwn decides whether Dispose deletes it. Being
  /// internal, only code in the same assembly can hand over raw pointers this way.
  /// </summary>
  internal GarsavelStoryboardCommandCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero pointer. Callers can therefore pass null arguments straight
  /// through, and native code receives a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(GarsavelStoryboardCommandCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Covers wrappers that are never disposed explicitly by reusing Dispose, which then suppresses
  /// any further finalization.
  /// </summary>
  ~GarsavelStoryboardCommandCreator() {
    Dispose();
  }

  /// <summary>
  /// Can be called more than once: after the first call the handle is zero and the deleting block
  /// is skipped. The lock stops two concurrent calls from both seeing a non-zero handle and
  /// deleting twice.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete, so no later call can delete the same native
          // object again.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_GarsavelStoryboardCommandCreator(swigCPtr);
        }
        // The handle is zeroed whether or not this wrapper owned the object, so a non-owning
        // wrapper also stops pointing at memory it never controlled.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every call, even when the handle was already zero, so the runtime will not call
      // the finalizer afterwards.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// clipID goes through getCPtr, so null reaches native code as a null pointer; arg1 is passed
  /// unchanged with no range check here.
  /// </summary>
  public static ILrdStoryboardCommand SetIn(LrdClipID clipID, int arg1) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetIn(LrdClipID.getCPtr(clipID), arg1);
    // A zero pointer from native code becomes null, so callers of every factory in this class must
    // handle a null command. A non-zero pointer is wrapped with true as the second argument, the
    // same flag this class's public constructor passes when it takes ownership of a new native
    // object.
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    // An exception raised in native code is only recorded during the call. This check rethrows it
    // on the managed side in place of the return value, and every factory below repeats it after
    // its native call.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same argument types and flow as SetIn, sent to the native SetOut entry point.
  /// </summary>
  public static ILrdStoryboardCommand SetOut(LrdClipID clipID, int arg1) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetOut(LrdClipID.getCPtr(clipID), arg1);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same argument types and flow as SetIn and SetOut, sent to the native RollingTrim entry point.
  /// </summary>
  public static ILrdStoryboardCommand RollingTrim(LrdClipID clipID, int arg1) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_RollingTrim(LrdClipID.getCPtr(clipID), arg1);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a vector of clip IDs and one insertion clip ID and turns both into handles. The managed
  /// side checks neither that the vector is non-empty nor that insertPoint is non-null.
  /// </summary>
  public static ILrdStoryboardCommand MoveClip(ILrdClipIDVector clipIDs, LrdClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_MoveClip(ILrdClipIDVector.getCPtr(clipIDs), LrdClipID.getCPtr(insertPoint));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes only a vector; DuplicateClip below has the same shape and differs only in the native
  /// entry point.
  /// </summary>
  public static ILrdStoryboardCommand DeleteClip(ILrdClipIDVector clipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_DeleteClip(ILrdClipIDVector.getCPtr(clipIDs));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand DuplicateClip(ILrdClipIDVector clipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_DuplicateClip(ILrdClipIDVector.getCPtr(clipIDs));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes asset IDs, not clip IDs, so the compiler rejects a clip ID vector here.
  /// </summary>
  public static ILrdStoryboardCommand AddClip(ILrdAssetIDVector assetID) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_AddClip(ILrdAssetIDVector.getCPtr(assetID));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// InsertClips and InsertAssets below differ only in the vector type, clips versus assets; both
  /// take a clip ID as the insertion point.
  /// </summary>
  public static ILrdStoryboardCommand InsertClips(ILrdClipIDVector clipIDs, LrdClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_InsertClips(ILrdClipIDVector.getCPtr(clipIDs), LrdClipID.getCPtr(insertPoint));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand InsertAssets(ILrdAssetIDVector assetIDs, LrdClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_InsertAssets(ILrdAssetIDVector.getCPtr(assetIDs), LrdClipID.getCPtr(insertPoint));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// volume is an int passed unchanged with no managed-side range check; SetBGMVolume takes a float
  /// instead.
  /// </summary>
  public static ILrdStoryboardCommand SetClipVolume(LrdClipID clipID, int volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetClipVolume(LrdClipID.getCPtr(clipID), volume);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Needs no clip argument; only the int volume is passed to native code.
  /// </summary>
  public static ILrdStoryboardCommand SetMasterVolume(int volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetMasterVolume(volume);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The mute flag is passed as a plain bool; muting and the volume level are set by separate
  /// commands.
  /// </summary>
  public static ILrdStoryboardCommand SetMasterVolumeMute(bool mute) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetMasterVolumeMute(mute);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same int volume and no clip argument as SetMasterVolume, but sent to the video-track entry
  /// point.
  /// </summary>
  public static ILrdStoryboardCommand SetVideoTrackVolume(int volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetVideoTrackVolume(volume);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand SetVideoTrackVolumeMute(bool mute) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetVideoTrackVolumeMute(mute);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// pSetting goes through getCPtr, so null becomes a null pointer; drop is passed beside it
  /// unchanged.
  /// </summary>
  public static ILrdStoryboardCommand SetSequenceSetting(IGarsavelStoryboardSequenceSetting pSetting, bool drop) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetSequenceSetting(IGarsavelStoryboardSequenceSetting.getCPtr(pSetting), drop);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes only the drop flag, which SetSequenceSetting also passes together with a settings
  /// object.
  /// </summary>
  public static ILrdStoryboardCommand SetTCMode(bool drop) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetTCMode(drop);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// clipIDs and Ins are separate vectors passed together; any pairing or length match between them
  /// is left to native code.
  /// </summary>
  public static ILrdStoryboardCommand SetClipsIn(ILrdClipIDVector clipIDs, ILrdCtsFrameVector Ins) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetClipsIn(ILrdClipIDVector.getCPtr(clipIDs), ILrdCtsFrameVector.getCPtr(Ins));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pairing of a clip ID vector with a frame vector as SetClipsIn, here for out points.
  /// </summary>
  public static ILrdStoryboardCommand SetClipsOut(ILrdClipIDVector clipIDs, ILrdCtsFrameVector Outs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetClipsOut(ILrdClipIDVector.getCPtr(clipIDs), ILrdCtsFrameVector.getCPtr(Outs));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// BGM clips have their own ID and vector types, so the compiler keeps ordinary clip IDs out of
  /// this and the two BGM factories below.
  /// </summary>
  public static ILrdStoryboardCommand MoveBGMClip(ILrdBGMClipIDVector bgmClipIDs, LrdBGMClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_MoveBGMClip(ILrdBGMClipIDVector.getCPtr(bgmClipIDs), LrdBGMClipID.getCPtr(insertPoint));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand DeleteBGMClip(ILrdBGMClipIDVector bgmClipIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_DeleteBGMClip(ILrdBGMClipIDVector.getCPtr(bgmClipIDs));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand InsertBGMClips(ILrdBGMClipIDVector clipIDs, LrdBGMClipID insertPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_InsertBGMClips(ILrdBGMClipIDVector.getCPtr(clipIDs), LrdBGMClipID.getCPtr(insertPoint));
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike the int clip, master and video-track volumes, the BGM volume is a float.
  /// </summary>
  public static ILrdStoryboardCommand SetBGMVolume(float volume) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMVolume(volume);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand SetBGMVolumeMute(bool mute) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMVolumeMute(mute);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The offset, fade and interval factories that follow each pass a single float in seconds
  /// unchanged, with no sign or range check here.
  /// </summary>
  public static ILrdStoryboardCommand SetBGMOffsetSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMOffsetSec(sec);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand SetFadeInSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetFadeInSec(sec);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand SetFadeOutSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetFadeOutSec(sec);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The repeat flag is passed as a plain bool alongside the float-based BGM settings.
  /// </summary>
  public static ILrdStoryboardCommand SetBGMRepeat(bool repeat) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMRepeat(repeat);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdStoryboardCommand SetBGMIntervalSec(float sec) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetBGMIntervalSec(sec);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// splitPoint is an int passed unchanged; whether it falls inside the clip is not checked here.
  /// </summary>
  public static ILrdStoryboardCommand SplitClip(LrdClipID clipID, int splitPoint) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SplitClip(LrdClipID.getCPtr(clipID), splitPoint);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// subClipIn and subClipOut are passed as two ints; no ordering between them is checked here.
  /// </summary>
  public static ILrdStoryboardCommand SetSubClipInOut(LrdClipID clipID, int subClipIn, int subClipOut) {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_SetSubClipInOut(LrdClipID.getCPtr(clipID), subClipIn, subClipOut);
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no input, yet still gets the null-result and pending-exception handling shared by every
  /// other factory.
  /// </summary>
  public static ILrdStoryboardCommand Nop() {
    IntPtr cPtr = DaysCorePINVOKE.GarsavelStoryboardCommandCreator_Nop();
    ILrdStoryboardCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Creates a new native instance and takes ownership of it, so Dispose or the finalizer deletes
  /// it.
  /// </summary>
  public GarsavelStoryboardCommandCreator() : this(DaysCorePINVOKE.new_GarsavelStoryboardCommandCreator(), true) {
  }

}
