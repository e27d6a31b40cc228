/*
 * Read-only proxy for a native timeline clip. Clip positions and durations come in two forms:
 * integers from the numeric getters and text from the matching String getters, both computed by
 * native code. IDs return as new owning wrappers, and the picture provider as an owning wrapper or
 * null. Every getter forwards the handle and rethrows any error the native call left pending, and
 * the proxy frees its native object once, through Dispose or the finalizer, when it owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// All String getters return text produced natively, so their format cannot be changed in managed
  /// code.
  /// </summary>
  public virtual string GetAssetDurationString() {
    string ret = DaysCorePINVOKE.ILrdClip_GetAssetDurationString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetDurationString() {
    string ret = DaysCorePINVOKE.ILrdClip_GetDurationString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetSubClipDurationString() {
    string ret = DaysCorePINVOKE.ILrdClip_GetSubClipDurationString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetClipActualInString() {
    string ret = DaysCorePINVOKE.ILrdClip_GetClipActualInString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetClipActualOutString() {
    string ret = DaysCorePINVOKE.ILrdClip_GetClipActualOutString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each call returns a new owning ID wrapper, so repeated calls produce distinct objects that
  /// each need disposing.
  /// </summary>
  public virtual LrdAssetID GetAssetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdClip_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The wrapper is built before the pending-error check, so if an error is thrown it is left for
  /// the finalizer.
  /// </summary>
  public virtual LrdClipID GetClipID() {
    LrdClipID ret = new LrdClipID(DaysCorePINVOKE.ILrdClip_GetClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdPixProvider GetPixProvider() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdClip_GetPixProvider(swigCPtr);
    // When the native call returns a zero pointer the result is null, so callers must check for
    // it. Otherwise the wrapper owns the native provider and deletes it when disposed.
    ILrdPixProvider ret = (cPtr == IntPtr.Zero) ? null : new ILrdPixProvider(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The clip's in and out points as applied, in frames (the range its trim slider shows).
  /// </summary>
  public virtual int GetClipActualIn() {
    int ret = DaysCorePINVOKE.ILrdClip_GetClipActualIn(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Companion to GetClipActualIn. The proxy does not check that the in point precedes the out
  /// point.
  /// </summary>
  public virtual int GetClipActualOut() {
    int ret = DaysCorePINVOKE.ILrdClip_GetClipActualOut(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The subclip's in and out points in frames; in is int.MinValue when the clip has no subclip.
  /// </summary>
  public virtual int GetSubClipIn() {
    int ret = DaysCorePINVOKE.ILrdClip_GetSubClipIn(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returned exactly as the native call gives it; any special value comes from native code, not
  /// from this proxy.
  /// </summary>
  public virtual int GetSubClipOut() {
    int ret = DaysCorePINVOKE.ILrdClip_GetSubClipOut(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetAssetDuration() {
    int ret = DaysCorePINVOKE.ILrdClip_GetAssetDuration(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Volume is a plain int, and the proxy enforces no range on it.
  /// </summary>
  public virtual int GetClipVolume() {
    int ret = DaysCorePINVOKE.ILrdClip_GetClipVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The timeline position (frames) of the given position inside the clip.
  /// </summary>
  public virtual int GetTimelinePosFromClipPos(int clipPos) {
    // The conversion happens entirely in native code; clipPos is passed through without
    // validation.
    int ret = DaysCorePINVOKE.ILrdClip_GetTimelinePosFromClipPos(swigCPtr, clipPos);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
