/*
 * Wraps a native frame provider. Decode takes either a frame count or a vector of frame positions,
 * and GetPix and GetThumbnailPix each fetch a native image and turn it into a WPF BitmapSource.
 * The conversion reads the image's fourcc, size, buffer and stride through an ICtsPix wrapper,
 * maps the fourcc to one of three pixel formats, and copies the pixels into the bitmap before the
 * native image is released. Cancel forwards to the native provider.
 */
using global::System;
using global::System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;


public class ILrdPixProvider : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdPixProvider(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdPixProvider obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdPixProvider() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdPixProvider(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Decode(uint count) {
    DaysCorePINVOKE.ILrdPixProvider_Decode__SWIG_0(swigCPtr, count);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Decode(ILrdCtsFrameVector importPositions) {
    DaysCorePINVOKE.ILrdPixProvider_Decode__SWIG_1(swigCPtr, ILrdCtsFrameVector.getCPtr(importPositions));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// In case hr is failed, return null else return bitmapsource
  /// </summary>
  public virtual BitmapSource GetPix(uint i) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdPixProvider_GetPix(swigCPtr, i);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    if (cPtr == IntPtr.Zero) {
      return null;
    }
    // The ICtsPix wrapper owns the native image, so leaving the using block frees it, including
    // when the unsupported-format exception is thrown.
    using( ICtsPix pix = new ICtsPix(cPtr, true) )
    {
      uint width = pix.GetWidth();
      // Height is cast to int here and width at the Create call, because BitmapSource.Create takes
      // int dimensions.
      int height = (int)pix.GetHeight();
      uint fourcc = pix.GetCompression();

      PixelFormat pixelFormat;
      const uint fourccBgr24 = 0x33524742U;  // "BGR3"
      const uint fourccBgr32 = 0x58524742U;  // "BGRX"
      const uint fourccBgra32 = 0x41524742U; // "BGRA"
      if (fourcc == fourccBgr24) {
        pixelFormat = PixelFormats.Bgr24;
      }
      else if (fourcc == fourccBgr32) {
        pixelFormat = PixelFormats.Bgr32;
      }
      else if (fourcc == fourccBgra32) {
        pixelFormat = PixelFormats.Bgra32;
      }
      else {
        // Any fourcc other than the three above throws, rather than guessing a pixel layout.
        throw new InvalidOperationException("Unsupported pix fourcc.");
      }

      IntPtr buffer = pix.GetImageBuffer();
      int bufferSize = (int)pix.GetImageBufferSize();
      int stride = (int)pix.GetImageStride();
      // BitmapSource.Create copies the pixels, so the bitmap stays valid after pix is freed. At 96
      // dpi one device-independent unit equals one pixel. The stride is bytes per row: Bgr32 at
      // width 100 needs at least 400, and height 50 then needs bufferSize of at least 20000. The
      // palette is null because none of these formats is indexed.
      return BitmapSource.Create((int)width, height, 96.0, 96.0, pixelFormat, null, buffer, bufferSize, stride);
    }
    
  }

  /// <summary>
  /// Same conversion as GetPix, but for the provider's single thumbnail image, so no index is
  /// taken.
  /// </summary>
  public virtual BitmapSource GetThumbnailPix() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdPixProvider_GetThumbnailPix(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    if (cPtr == IntPtr.Zero) {
      return null;
    }
    using( ICtsPix pix = new ICtsPix(cPtr, true) )
    {
      uint width = pix.GetWidth();
      int height = (int)pix.GetHeight();
      uint fourcc = pix.GetCompression();

      PixelFormat pixelFormat;
      const uint fourccBgr24 = 0x33524742U;  // "BGR3"
      const uint fourccBgr32 = 0x58524742U;  // "BGRX"
      const uint fourccBgra32 = 0x41524742U; // "BGRA"
      if (fourcc == fourccBgr24) {
        pixelFormat = PixelFormats.Bgr24;
      }
      else if (fourcc == fourccBgr32) {
        pixelFormat = PixelFormats.Bgr32;
      }
      else if (fourcc == fourccBgra32) {
        pixelFormat = PixelFormats.Bgra32;
      }
      else {
        throw new InvalidOperationException("Unsupported pix fourcc.");
      }

      IntPtr buffer = pix.GetImageBuffer();
      int bufferSize = (int)pix.GetImageBufferSize();
      int stride = (int)pix.GetImageStride();
      return BitmapSource.Create((int)width, height, 96.0, 96.0, pixelFormat, null, buffer, bufferSize, stride);
    }
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdPixProvider_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
