/*
 * Pushes user settings to a native settings object. Each setter forwards one value through
 * DaysCorePINVOKE and then throws any exception the native side left pending. There are no
 * getters, so this wrapper can only write settings. The native object is deleted in Dispose when
 * this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdUserSetting : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdUserSetting(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdUserSetting obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdUserSetting() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdUserSetting(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The mode value goes to the native side unchanged. No range is checked on this side.
  /// </summary>
  public virtual void SetREDGPUModeFlagDecoder(int mode) {
    DaysCorePINVOKE.ILrdUserSetting_SetREDGPUModeFlagDecoder(swigCPtr, mode);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// The folder string is forwarded as given. A null or empty folder is not rejected here.
  /// </summary>
  public virtual void SetTransferTargetFolder(string folder) {
    DaysCorePINVOKE.ILrdUserSetting_SetTransferTargetFolder(swigCPtr, folder);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// This bool setter and the ones below share one pattern. A native failure only surfaces as a C#
  /// exception after the call returns, through the pending check.
  /// </summary>
  public virtual void SetUseFFmpegImporter(bool enable) {
    DaysCorePINVOKE.ILrdUserSetting_SetUseFFmpegImporter(swigCPtr, enable);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  public virtual void SetUseQSVHwDecoder(bool enable) {
    DaysCorePINVOKE.ILrdUserSetting_SetUseQSVHwDecoder(swigCPtr, enable);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  public virtual void SetUseQuickTimeImporter(bool enable) {
    DaysCorePINVOKE.ILrdUserSetting_SetUseQuickTimeImporter(swigCPtr, enable);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  public virtual void SetUseVideoRawHwDecoder(bool enable) {
    DaysCorePINVOKE.ILrdUserSetting_SetUseVideoRawHwDecoder(swigCPtr, enable);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
