/*
 * Wraps a native export configuration made of a codec, a quality level, an output color space and
 * a hardware encoder flag. Enum values cross to the native side as int and are cast back on read,
 * so the enum types here must keep the same numbering as the native ones. Four of the five
 * constructors drop one trailing argument each and call a separate native overload, so the omitted
 * settings take whatever defaults that overload applies. CreateDefaultExportSetting wraps a
 * natively built instance with ownership. These accessors do not check SWIGPendingException after
 * their native calls.
 */
using System;
using System.Runtime.InteropServices;

public class LrdExportSetting : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Protected so derived wrappers can see whether this object deletes the native memory.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdExportSetting(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdExportSetting obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdExportSetting() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Ownership is cleared before the delete call, so a reentrant Dispose from the finalizer
          // cannot delete again.
          DaysCorePINVOKE.delete_LrdExportSetting(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called on every path, including an already-zero handle, so the finalizer never runs after
      // an explicit Dispose.
      GC.SuppressFinalize(this);
    }
  }

  public LrdExporterCodec codec {
    set {
      // The enum is sent as its underlying int; reading back casts whatever int the native side
      // stores.
      DaysCorePINVOKE.LrdExportSetting_codec_set(swigCPtr, (int)value);
    } 
    get {
      return (LrdExporterCodec)DaysCorePINVOKE.LrdExportSetting_codec_get(swigCPtr);
    } 
  }

  public LrdExporterQuality quality {
    set {
      DaysCorePINVOKE.LrdExportSetting_quality_set(swigCPtr, (int)value);
    } 
    get {
      return (LrdExporterQuality)DaysCorePINVOKE.LrdExportSetting_quality_get(swigCPtr);
    } 
  }

  public LrdOutputColorSpace color_space {
    set {
      DaysCorePINVOKE.LrdExportSetting_color_space_set(swigCPtr, (int)value);
    } 
    get {
      return (LrdOutputColorSpace)DaysCorePINVOKE.LrdExportSetting_color_space_get(swigCPtr);
    } 
  }

  public bool bUseHardwareEncoder {
    set {
      DaysCorePINVOKE.LrdExportSetting_bUseHardwareEncoder_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.LrdExportSetting_bUseHardwareEncoder_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Full constructor; for example new LrdExportSetting(c, q) reaches new_LrdExportSetting__SWIG_2
  /// with only the codec and quality.
  /// </summary>
  public LrdExportSetting(LrdExporterCodec _codec, LrdExporterQuality _quality, LrdOutputColorSpace _color_space, bool bHardwareEncoder) : this(DaysCorePINVOKE.new_LrdExportSetting__SWIG_0((int)_codec, (int)_quality, (int)_color_space, bHardwareEncoder), true) {
  }

  public LrdExportSetting(LrdExporterCodec _codec, LrdExporterQuality _quality, LrdOutputColorSpace _color_space) : this(DaysCorePINVOKE.new_LrdExportSetting__SWIG_1((int)_codec, (int)_quality, (int)_color_space), true) {
  }

  public LrdExportSetting(LrdExporterCodec _codec, LrdExporterQuality _quality) : this(DaysCorePINVOKE.new_LrdExportSetting__SWIG_2((int)_codec, (int)_quality), true) {
  }

  public LrdExportSetting(LrdExporterCodec _codec) : this(DaysCorePINVOKE.new_LrdExportSetting__SWIG_3((int)_codec), true) {
  }

  public LrdExportSetting() : this(DaysCorePINVOKE.new_LrdExportSetting__SWIG_4(), true) {
  }

  public static LrdExportSetting CreateDefaultExportSetting() {
    // Passing true makes this wrapper responsible for deleting the instance the native factory
    // returned.
    LrdExportSetting ret = new LrdExportSetting(DaysCorePINVOKE.LrdExportSetting_CreateDefaultExportSetting(), true);
    return ret;
  }

}
