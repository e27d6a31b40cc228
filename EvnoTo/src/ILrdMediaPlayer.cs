/*
 * Wraps a native media player behind a managed class. Each public method other than Dispose
 * forwards to DaysCorePINVOKE with the stored native handle. The class holds one native pointer
 * plus a flag saying whether this wrapper must delete it; Dispose or the finalizer releases it
 * once and then zeroes the handle. After each native call the wrapper checks for an exception the
 * native side left pending and rethrows it before returning any value. Methods that return other
 * native objects wrap the pointer in a new managed wrapper, and GetCurrentPix turns the current
 * frame into a WPF BitmapSource.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaPlayer : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper. HandleRef keeps the wrapper reachable until a
  /// platform invoke call using it returns, so the finalizer cannot run in the middle of a call. It
  /// becomes a zero handle once disposed.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object on dispose, false for a pointer it only
  /// borrows. It is cleared before the delete call, so the delete happens at most once.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Internal, so only code in this assembly can wrap a raw pointer. cMemoryOwn decides whether
  /// Dispose deletes the native object or only detaches from it.
  /// </summary>
  internal ILrdMediaPlayer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns the handle to pass into native calls. A null wrapper becomes a zero handle instead of
  /// throwing, so native code receives a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(ILrdMediaPlayer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path: releases an owned native object when the caller never called Dispose.
  /// </summary>
  ~ILrdMediaPlayer() {
    Dispose();
  }

  /// <summary>
  /// Runs under the instance lock. The zero-handle check makes repeated calls no-ops: the first
  /// call deletes the object if owned and zeroes the handle, and later calls skip straight to
  /// SuppressFinalize.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaPlayer(swigCPtr);
        }
        // Reset even when the object is not owned, so a borrowed pointer is detached without being
        // deleted.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called on every pass, so after disposal the finalizer is not queued again.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each Open overload pairs a source kind with flags. Overloads with pos also pass a start
  /// position, and each overload calls its own native entry point. The source's handle comes from
  /// its getCPtr, so a null source reaches native code as a zero pointer.
  /// </summary>
  public virtual void Open(ILrdMedia pMedia, uint flags, int pos) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_0(swigCPtr, ILrdMedia.getCPtr(pMedia), flags, pos);
// The native side records a failure instead of throwing across the boundary, and this check
// rethrows it here as a managed exception. Every method below repeats the same check right after
// its native call and before returning a result.
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMedia pMedia, uint flags) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_1(swigCPtr, ILrdMedia.getCPtr(pMedia), flags);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMediaSource pMediaSource, uint flags, int pos) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_2(swigCPtr, ILrdMediaSource.getCPtr(pMediaSource), flags, pos);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMediaSource pMediaSource, uint flags) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_3(swigCPtr, ILrdMediaSource.getCPtr(pMediaSource), flags);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMediaAsset pMediaAsset, uint flags, int pos) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_4(swigCPtr, ILrdMediaAsset.getCPtr(pMediaAsset), flags, pos);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdMediaAsset pMediaAsset, uint flags) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_5(swigCPtr, ILrdMediaAsset.getCPtr(pMediaAsset), flags);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdStoryboard pStoryboard, uint flags, int pos) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_6(swigCPtr, ILrdStoryboard.getCPtr(pStoryboard), flags, pos);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(ILrdStoryboard pStoryboard, uint flags) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_7(swigCPtr, ILrdStoryboard.getCPtr(pStoryboard), flags);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The asset id string goes straight to the platform invoke declaration for marshalling; nothing
  /// here checks or converts it.
  /// </summary>
  public virtual void Open(string assetStoreAssetId, uint flags, int pos) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_8(swigCPtr, assetStoreAssetId, flags, pos);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Open(string assetStoreAssetId, uint flags) {
    DaysCorePINVOKE.ILrdMediaPlayer_Open__SWIG_9(swigCPtr, assetStoreAssetId, flags);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The transport methods forward directly, and this wrapper keeps no playback state of its own.
  /// GetState, GetPlayRate and IsLoopPlay therefore query the native player every time.
  /// </summary>
  public virtual void Close() {
    DaysCorePINVOKE.ILrdMediaPlayer_Close(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Play() {
    DaysCorePINVOKE.ILrdMediaPlayer_Play(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The rate is passed unchanged, and the wrapper does no range check.
  /// </summary>
  public virtual void Shuttle(float rate) {
    DaysCorePINVOKE.ILrdMediaPlayer_Shuttle(swigCPtr, rate);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Pause() {
    DaysCorePINVOKE.ILrdMediaPlayer_Pause(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Stop() {
    DaysCorePINVOKE.ILrdMediaPlayer_Stop(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Position comes first and flags second here, the reverse of Open, which takes flags before pos.
  /// </summary>
  public virtual void Seek(int pos, uint flags) {
    DaysCorePINVOKE.ILrdMediaPlayer_Seek(swigCPtr, pos, flags);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void LoopPlay() {
    DaysCorePINVOKE.ILrdMediaPlayer_LoopPlay(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ILrdMedia GetMedia() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayer_GetMedia(swigCPtr);
    // A zero pointer becomes null. Otherwise the new wrapper gets ownership flag true, marking it
    // responsible for the native object it receives.
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdMediaSource GetMediaSource() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayer_GetMediaSource(swigCPtr);
    ILrdMediaSource ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetDuration() {
    int ret = DaysCorePINVOKE.ILrdMediaPlayer_GetDuration(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetFrameRate() {
    // Unlike the pointer getters, there is no zero check here: the returned pointer is always
    // wrapped, with ownership flag true.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ILrdMediaPlayer_GetFrameRate(swigCPtr), true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZE GetFrameSize() {
    SIZE ret = new SIZE(DaysCorePINVOKE.ILrdMediaPlayer_GetFrameSize(swigCPtr), true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetPixelAspect() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ILrdMediaPlayer_GetPixelAspect(swigCPtr), true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetQuantizationBit() {
    uint ret = DaysCorePINVOKE.ILrdMediaPlayer_GetQuantizationBit(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetAudioChannels() {
    int ret = DaysCorePINVOKE.ILrdMediaPlayer_GetAudioChannels(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdMediaPlayerState GetState() {
    // The native int is cast to the enum, and a value with no matching member still casts without
    // error. Callers switching on the result need a default case.
    LrdMediaPlayerState ret = (LrdMediaPlayerState)DaysCorePINVOKE.ILrdMediaPlayer_GetState(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetPlayRate() {
    float ret = DaysCorePINVOKE.ILrdMediaPlayer_GetPlayRate(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetCurrentFrame() {
    int ret = DaysCorePINVOKE.ILrdMediaPlayer_GetCurrentFrame(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// bDefaultDF is passed through to the native formatter, and the returned string is marshalled by
  /// the declaration.
  /// </summary>
  public virtual string GetCurrentTimeString(bool bDefaultDF) {
    string ret = DaysCorePINVOKE.ILrdMediaPlayer_GetCurrentTimeString(swigCPtr, bDefaultDF);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDurationTimeString(bool bDefaultDF) {
    string ret = DaysCorePINVOKE.ILrdMediaPlayer_GetDurationTimeString(swigCPtr, bDefaultDF);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdMediaPlayerVideoQuality GetVideoQuality() {
    LrdMediaPlayerVideoQuality ret = (LrdMediaPlayerVideoQuality)DaysCorePINVOKE.ILrdMediaPlayer_GetVideoQuality(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetVideoQuality(LrdMediaPlayerVideoQuality quality) {
    // The enum is sent as its underlying int, and GetVideoQuality casts it back the same way.
    DaysCorePINVOKE.ILrdMediaPlayer_SetVideoQuality(swigCPtr, (int)quality);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual ICtsVideoInfo GetSourceVideoInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayer_GetSourceVideoInfo(swigCPtr);
    // Same null-or-owned wrapping as GetMedia.
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsAudioInfo GetSourceAudioInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayer_GetSourceAudioInfo(swigCPtr);
    ICtsAudioInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsAudioInfo(cPtr, true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetAudioVolume() {
    float ret = DaysCorePINVOKE.ILrdMediaPlayer_GetAudioVolume(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetAudioVolume(float volume) {
    DaysCorePINVOKE.ILrdMediaPlayer_SetAudioVolume(swigCPtr, volume);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool IsAudioMute() {
    bool ret = DaysCorePINVOKE.ILrdMediaPlayer_IsAudioMute(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Mute and volume are separate native calls; nothing here ties one to the other.
  /// </summary>
  public virtual void SetAudioMute(bool mute) {
    DaysCorePINVOKE.ILrdMediaPlayer_SetAudioMute(swigCPtr, mute);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual int GetAudioMonitoringCh() {
    int ret = DaysCorePINVOKE.ILrdMediaPlayer_GetAudioMonitoringCh(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetAudioMonitoringCh(int ch) {
    DaysCorePINVOKE.ILrdMediaPlayer_SetAudioMonitoringCh(swigCPtr, ch);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only the listener's native handle is passed, and this class stores no reference to pListener.
  /// The caller controls the managed listener's lifetime while it is registered.
  /// UnregisterEventListener passes the listener's handle the same way.
  /// </summary>
  public virtual void RegisterEventListener(ILrdMediaPlayerEventListener pListener) {
    DaysCorePINVOKE.ILrdMediaPlayer_RegisterEventListener(swigCPtr, ILrdMediaPlayerEventListener.getCPtr(pListener));
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void UnregisterEventListener(ILrdMediaPlayerEventListener pListener) {
    DaysCorePINVOKE.ILrdMediaPlayer_UnregisterEventListener(swigCPtr, ILrdMediaPlayerEventListener.getCPtr(pListener));
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// All eight values pass through in this order with no validation, so callers must match the
  /// native parameter order.
  /// </summary>
  public virtual void SetOSDParameter(bool show, uint osd, uint option, bool dType, uint outputTimeCodeMode, bool showCC, uint capType, uint capStream) {
    DaysCorePINVOKE.ILrdMediaPlayer_SetOSDParameter(swigCPtr, show, osd, option, dType, outputTimeCodeMode, showCC, capType, capStream);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void RedrawCurrentFrame() {
    DaysCorePINVOKE.ILrdMediaPlayer_RedrawCurrentFrame(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual CtsFraction GetPlaybackBufferStatus() {
    // Like GetFrameRate, the result is wrapped with ownership true and without a zero check.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ILrdMediaPlayer_GetPlaybackBufferStatus(swigCPtr), true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetBufferFlowControl(bool flowcontrol) {
    DaysCorePINVOKE.ILrdMediaPlayer_SetBufferFlowControl(swigCPtr, flowcontrol);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Fetches the current frame as a native pix object, picks a WPF pixel format from its
  /// compression code, and builds a BitmapSource from its image buffer.
  /// </summary>
  public virtual System.Windows.Media.Imaging.BitmapSource GetCurrentPix(uint flags) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayer_GetCurrentPix(swigCPtr, flags);
// The pending exception is checked before the zero test, so a native failure surfaces as an
// exception rather than a null return.
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    if (cPtr == IntPtr.Zero) {
        return null;
    }

    // The using block disposes pix on every exit, including the unsupported-format throw and after
    // Create returns.
    using (ICtsPix pix = new ICtsPix(cPtr, true)) {
        uint width = pix.GetWidth();
        int height = (int)pix.GetHeight();
        uint compression = pix.GetCompression();
        System.Windows.Media.PixelFormat format;
        // Only three compression codes are accepted: RGB maps to Bgr24, RGBA32 to Bgr32 and
        // RGBA32_PR to Bgra32. Any other code throws InvalidOperationException.
        if (compression == (uint)CtsFOURCC.CTS_VIDEOCODEC_RGB) {
            format = System.Windows.Media.PixelFormats.Bgr24;
        } else if (compression == (uint)CtsFOURCC.CTS_VIDEOCODEC_RGBA32) {
            format = System.Windows.Media.PixelFormats.Bgr32;
        } else if (compression == (uint)CtsFOURCC.CTS_VIDEOCODEC_RGBA32_PR) {
            format = System.Windows.Media.PixelFormats.Bgra32;
        } else {
            throw new InvalidOperationException("Unsupported pix fourcc.");
        }

        // Buffer size and stride come from pix rather than being computed from the width, so
        // padded rows are handled. For example, a Bgr24 image 100 pixels wide needs 300 bytes per
        // row; with a stride of 304, Create steps 304 bytes per row and skips the 4 padding bytes.
        IntPtr imageBuffer = pix.GetImageBuffer();
        int bufferSize = (int)pix.GetImageBufferSize();
        int stride = (int)pix.GetImageStride();
        // Create reads imageBuffer while pix is still alive inside the using block. It passes 96
        // DPI on both axes and a null palette, since none of the three formats is indexed.
        return System.Windows.Media.Imaging.BitmapSource.Create(
            (int)width,
            height,
            96.0,
            96.0,
            format,
            null,
            imageBuffer,
            bufferSize,
            stride);
    }
  }

  public virtual void SetPreviewColorSpace(LrdOutputColorSpace color_space) {
    // The color space is sent as its int value, and GetPreviewColorSpace casts it back.
    DaysCorePINVOKE.ILrdMediaPlayer_SetPreviewColorSpace(swigCPtr, (int)color_space);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual LrdOutputColorSpace GetPreviewColorSpace() {
    LrdOutputColorSpace ret = (LrdOutputColorSpace)DaysCorePINVOKE.ILrdMediaPlayer_GetPreviewColorSpace(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The int result is returned unchanged, and no code here interprets it.
  /// </summary>
  public virtual int RebuildRenderTree() {
    int ret = DaysCorePINVOKE.ILrdMediaPlayer_RebuildRenderTree(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same as RebuildRenderTree: the native int comes back as-is.
  /// </summary>
  public virtual int RebuildPlugInContexts() {
    int ret = DaysCorePINVOKE.ILrdMediaPlayer_RebuildPlugInContexts(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdPlayerSegments GetSegments() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayer_GetSegments(swigCPtr);
    // Same null-or-owned wrapping as GetMedia.
    ILrdPlayerSegments ret = (cPtr == IntPtr.Zero) ? null : new ILrdPlayerSegments(cPtr, true);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The loop flag is read from the native player on each call; nothing here caches what LoopPlay
  /// set.
  /// </summary>
  public virtual bool IsLoopPlay() {
    bool ret = DaysCorePINVOKE.ILrdMediaPlayer_IsLoopPlay(swigCPtr);
if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
