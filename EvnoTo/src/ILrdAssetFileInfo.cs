/*
 * Wraps a native asset-file-info object and exposes its path, a start and an end value as longs,
 * and an audio flag through read-only calls. Each getter calls DaysCorePINVOKE with this wrapper's
 * handle and throws any pending native exception before returning. Dispose deletes the native
 * object only when owned and zeroes the handle, so later Dispose calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetFileInfo : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdAssetFileInfo(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ILrdAssetFileInfo obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetFileInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAssetFileInfo(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The path is marshalled from native memory on each call; nothing is cached in the wrapper.
  /// </summary>
  public virtual string GetPath() {
    string ret = DaysCorePINVOKE.ILrdAssetFileInfo_GetPath(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Start and end come back as raw longs; the managed side does not convert units or check that
  /// the start is at most the end.
  /// </summary>
  public virtual long GetStart() {
    long ret = DaysCorePINVOKE.ILrdAssetFileInfo_GetStart(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual long GetEnd() {
    long ret = DaysCorePINVOKE.ILrdAssetFileInfo_GetEnd(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native flag as is, with no caching.
  /// </summary>
  public virtual bool IsAudio() {
    bool ret = DaysCorePINVOKE.ILrdAssetFileInfo_IsAudio(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
