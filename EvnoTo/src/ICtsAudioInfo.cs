/*
 * Wraps a native audio-info object held through a handle, and forwards each getter to a matching
 * native entry point on DaysCorePINVOKE. After each native call, any exception the native side
 * left pending is thrown here before the result is returned. Dispose runs explicitly or from the
 * finalizer, and it deletes the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ICtsAudioInfo : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object; pass false when the pointer is
  /// owned elsewhere.
  /// </summary>
  internal ICtsAudioInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ICtsAudioInfo obj) {
    // A null wrapper yields a zero handle, so native code receives a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ICtsAudioInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Clearing the owner flag and zeroing the handle make a repeated Dispose do nothing further.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ICtsAudioInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual string GetAudioFormat() {
    // The returned pointer is read as a null-terminated UTF-16 string.
    string ret = Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsAudioInfo_GetAudioFormat(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetChannels() {
    int ret = DaysCorePINVOKE.ICtsAudioInfo_GetChannels(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetSamplesPerSec() {
    int ret = DaysCorePINVOKE.ICtsAudioInfo_GetSamplesPerSec(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetBitsPerSample() {
    int ret = DaysCorePINVOKE.ICtsAudioInfo_GetBitsPerSample(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual long GetTotalSamples() {
    long ret = DaysCorePINVOKE.ICtsAudioInfo_GetTotalSamples(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int CopyFrom(ICtsAudioInfo pAI) {
    // A null pAI is passed on as a zero handle via getCPtr.
    int ret = DaysCorePINVOKE.ICtsAudioInfo_CopyFrom(swigCPtr, ICtsAudioInfo.getCPtr(pAI));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
