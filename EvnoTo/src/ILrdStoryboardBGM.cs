/*
 * Wraps a native background-music track and reads its clips, volume, mute state, offset, repeat
 * flag, interval and duration text through DaysCorePINVOKE, rethrowing any exception left pending
 * after each call. It has no setters, so every value reflects native state at the moment of the
 * call. Dispose deletes the native object only when this wrapper owns it, and the finalizer calls
 * the same Dispose.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardBGM : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdStoryboardBGM(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardBGM obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardBGM() {
    Dispose();
  }

  /// <summary>
  /// Zeroing swigCPtr after the delete means later calls on a disposed wrapper pass a zero handle
  /// to the native side rather than a freed pointer.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdStoryboardBGM(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdBGMClipIDVector GetClipIDs() {
    // The ID vector is wrapped with ownership and no zero check, whereas GetClip below maps a zero
    // pointer to null.
    ILrdBGMClipIDVector ret = new ILrdBGMClipIDVector(DaysCorePINVOKE.ILrdStoryboardBGM_GetClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual uint GetNumberOfClips() {
    uint ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetNumberOfClips(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// A null clipID becomes a zero handle via LrdBGMClipID.getCPtr.
  /// </summary>
  public virtual ILrdBGMClip GetClip(LrdBGMClipID clipID) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardBGM_GetClip(swigCPtr, LrdBGMClipID.getCPtr(clipID));
    ILrdBGMClip ret = (cPtr == IntPtr.Zero) ? null : new ILrdBGMClip(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// GetVolume, GetVolumeMute and GetActualVolume are three separate native reads; no value is
  /// combined or cached on this side.
  /// </summary>
  public virtual float GetVolume() {
    float ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual bool GetVolumeMute() {
    bool ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetVolumeMute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual float GetActualVolume() {
    float ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetActualVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual float GetOffset() {
    float ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetOffset(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual bool GetRepeat() {
    bool ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetRepeat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  /// <summary>
  /// The float comes back from the native side as is; this wrapper does no unit conversion.
  /// </summary>
  public virtual float GetIntervalSec() {
    float ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetIntervalSec(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual string GetDurationString() {
    string ret = DaysCorePINVOKE.ILrdStoryboardBGM_GetDurationString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

}
