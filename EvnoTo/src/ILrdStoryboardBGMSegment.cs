/*
 * Wraps a native background-music segment and reads its duration, segment type, clip and asset
 * IDs, timeline in-point and audio level keyframes through DaysCorePINVOKE. After each call it
 * rethrows any exception left pending. Dispose frees the native object only when this wrapper owns
 * it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardBGMSegment : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdStoryboardBGMSegment(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardBGMSegment obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardBGMSegment() {
    Dispose();
  }

  /// <summary>
  /// The lock makes Dispose calls from user code and from the finalizer run one at a time. The flag
  /// and handle are cleared, so only the first run deletes.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdStoryboardBGMSegment(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual int GetDuration() {
    int ret = DaysCorePINVOKE.ILrdStoryboardBGMSegment_GetDuration(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual LrdStoryboardBGMSegmentType GetSegmentType() {
    // Cast from the native int without checking, so a value with no named member passes through as
    // a bare enum value.
    LrdStoryboardBGMSegmentType ret = (LrdStoryboardBGMSegmentType)DaysCorePINVOKE.ILrdStoryboardBGMSegment_GetSegmentType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual LrdBGMClipID GetBGMClipID() {
    // A new owning LrdBGMClipID is built on each call, with no zero check; GetAssetID and
    // GetAudioLevelKeyframes work the same way.
    LrdBGMClipID ret = new LrdBGMClipID(DaysCorePINVOKE.ILrdStoryboardBGMSegment_GetBGMClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual LrdAssetID GetAssetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdStoryboardBGMSegment_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual int GetTimelineIn() {
    // Returned as the raw native int; this wrapper does no unit conversion.
    int ret = DaysCorePINVOKE.ILrdStoryboardBGMSegment_GetTimelineIn(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

  public virtual LrdKeyframeVector GetAudioLevelKeyframes() {
    LrdKeyframeVector ret = new LrdKeyframeVector(DaysCorePINVOKE.ILrdStoryboardBGMSegment_GetAudioLevelKeyframes(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending){
    	throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    }
    return ret;
  }

}
