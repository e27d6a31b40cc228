/*
 * Reads one native media item through a handle: frame rate, media source, metadata by id and the
 * list of metadata ids, video info, and a thumbnail. Most getters wrap the returned native pointer
 * in an owning wrapper, or return null for a zero pointer, after rethrowing any pending native
 * exception. GetThumbnailPix also turns the native picture into a WPF BitmapSource by mapping its
 * FOURCC to a pixel format.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMedia : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMedia(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMedia obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMedia() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMedia(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual CtsFraction GetFrameRate() {
    // Unlike the other getters, this one wraps the result without a zero check. The returned
    // fraction owns its native value.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ILrdMedia_GetFrameRate(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ILrdMediaSource GetMediaSource() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetMediaSource(swigCPtr);
    ILrdMediaSource ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The id is sent as its int value. null means the native side has no metadata for that id.
  /// </summary>
  public virtual CtsMetaData GetMetadata(CtsMetaDataId id) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetMetadata(swigCPtr, (int)id);
    CtsMetaData ret = (cPtr == IntPtr.Zero) ? null : new CtsMetaData(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual CtsMetaDataIdVector GetMetadataIdList() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetMetadataIdList(swigCPtr);
    CtsMetaDataIdVector ret = (cPtr == IntPtr.Zero) ? null : new CtsMetaDataIdVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual System.Windows.Media.Imaging.BitmapSource GetThumbnailPix(int frame, int width, int height, uint flags) {
    // The pending-exception check comes before the null test, so a native exception is raised even
    // when no picture was returned.
    IntPtr nativePtr = DaysCorePINVOKE.ILrdMedia_GetThumbnailPix(swigCPtr, frame, width, height, flags);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();

    if (nativePtr == IntPtr.Zero) {
      return null;
    }

    // The using block disposes the picture, and deletes the native picture, on return or on the
    // throw for an unsupported format.
    using (var pix = new ICtsPix(nativePtr, true)) {
      // Three codecs are mapped: RGB to Bgr24, RGBA32 to Bgr32, and premultiplied RGBA32 to
      // Bgra32. Any other FOURCC throws InvalidOperationException.
      var   format = (CtsFOURCC)pix.GetCompression() switch {
          CtsFOURCC.CTS_VIDEOCODEC_RGB       => System.Windows.Media.PixelFormats.Bgr24,
          CtsFOURCC.CTS_VIDEOCODEC_RGBA32    => System.Windows.Media.PixelFormats.Bgr32,
          CtsFOURCC.CTS_VIDEOCODEC_RGBA32_PR => System.Windows.Media.PixelFormats.Bgra32,
          _                                  => throw new System.InvalidOperationException("Unsupported pix fourcc."),
      };
      // Size, buffer, buffer length and stride all come from the native picture, and the
      // resolution is fixed at 96 by 96 DPI with no palette.
      return System.Windows.Media.Imaging.BitmapSource.Create((int)pix.GetWidth(), (int)pix.GetHeight(), 96, 96, format, null, pix.GetImageBuffer(), (int)pix.GetImageBufferSize(), (int)pix.GetImageStride());
    }
  }

  public virtual ICtsVideoInfo GetVideoInfo() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMedia_GetVideoInfo(swigCPtr);
    ICtsVideoInfo ret = (cPtr == IntPtr.Zero) ? null : new ICtsVideoInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
