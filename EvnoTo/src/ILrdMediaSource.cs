/*
 * Wraps a native media source and exposes its names, metadata, stream information, asset details
 * and frame pictures. Every method forwards to native code and rethrows any exception the native
 * side left pending. Returned native objects are wrapped as owning, and GetPix copies a native
 * picture into a WPF bitmap, then releases the picture.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaSource : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaSource(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaSource() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaSource(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdMediaSource_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetSourceName() {
    string ret = DaysCorePINVOKE.ILrdMediaSource_GetSourceName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDisplaySourceName() {
    string ret = DaysCorePINVOKE.ILrdMediaSource_GetDisplaySourceName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Always returns a wrapper, with no zero-pointer check, unlike the getters below that return
  /// null for a zero pointer.
  /// </summary>
  public virtual CtsMetaDataIdVector GetMetadataIdList() {
    CtsMetaDataIdVector ret = new CtsMetaDataIdVector(DaysCorePINVOKE.ILrdMediaSource_GetMetadataIdList(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsMetaData GetMetadata(CtsMetaDataId id) {
    // The enum goes over as its int value, so its values must equal the native identifiers.
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaSource_GetMetadata(swigCPtr, (int)id);
    CtsMetaData ret = (cPtr == IntPtr.Zero) ? null : new CtsMetaData(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsVideoInfo GetVideoInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaSource_GetVideoInfo(swigCPtr);
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ICtsAudioInfo GetAudioInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaSource_GetAudioInfo(swigCPtr);
    ICtsAudioInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsAudioInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Requests a picture of the given frame, size and flags and builds a 96-dpi BitmapSource from
  /// it; returns null when native code returns no picture.
  /// </summary>
  public virtual System.Windows.Media.Imaging.BitmapSource GetPix(int frame, int width, int height, uint flags) {
    IntPtr nativePtr = DaysCorePINVOKE.ILrdMediaSource_GetPix(swigCPtr, frame, width, height, flags);
    // This check runs before the null test, so a native failure surfaces as an exception, not a
    // null result.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();

    if (nativePtr == IntPtr.Zero) {
      return null;
    }

    // The owning ICtsPix wrapper is disposed when the block ends, after BitmapSource.Create has
    // been handed the buffer.
    using (var pix = new ICtsPix(nativePtr, true)) {
      uint  w      = pix.GetWidth();
      int   h      = (int)pix.GetHeight();
      uint  fcc    = pix.GetCompression();
      // Only three compression codes are accepted, each mapped to a BGR pixel format; any other
      // value throws InvalidOperationException before a bitmap is built.
      var   format = fcc switch {
          0x33524742u => System.Windows.Media.PixelFormats.Bgr24,   // 'BGR3'
          0x58524742u => System.Windows.Media.PixelFormats.Bgr32,   // 'BGRX'
          0x41524742u => System.Windows.Media.PixelFormats.Bgra32,  // 'BGRA'
          _           => throw new System.InvalidOperationException("Unsupported pix fourcc."),
      };

      IntPtr nativeData = pix.GetImageBuffer();
      // Size, stride and width are narrowed from unsigned to int for BitmapSource.Create. Stride
      // comes from the picture, not from width times bytes per pixel, so row padding is respected:
      // a 100-pixel Bgr24 row needs at least 300 bytes, and the reported stride may be larger.
      int    dataSize   = (int)pix.GetImageBufferSize();
      int    stride     = (int)pix.GetImageStride();
      int    w_signed   = (int)w;

      return System.Windows.Media.Imaging.BitmapSource.Create(w_signed, h, 96, 96, format, null, nativeData, dataSize, stride);
    }
  }

  public virtual LrdAssetType GetAssetType() {
    // The native int is cast without validation, so an unknown value arrives as an undefined
    // LrdAssetType.
    LrdAssetType ret = (LrdAssetType)DaysCorePINVOKE.ILrdMediaSource_GetAssetType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetDataSize() {
    ulong ret = DaysCorePINVOKE.ILrdMediaSource_GetDataSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsSingleFile() {
    bool ret = DaysCorePINVOKE.ILrdMediaSource_IsSingleFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetFileInfoVector GetAssetFileInfo() {
    // Like GetMetadataIdList, always wraps the returned pointer as owning, with no null check.
    ILrdAssetFileInfoVector ret = new ILrdAssetFileInfoVector(DaysCorePINVOKE.ILrdMediaSource_GetAssetFileInfo(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsEditionSupportFormat() {
    bool ret = DaysCorePINVOKE.ILrdMediaSource_IsEditionSupportFormat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetMatchName() {
    string ret = DaysCorePINVOKE.ILrdMediaSource_GetMatchName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the raw unsigned value from native code; its parts are not split here.
  /// </summary>
  public virtual uint GetPlugInVersion() {
    uint ret = DaysCorePINVOKE.ILrdMediaSource_GetPlugInVersion(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
