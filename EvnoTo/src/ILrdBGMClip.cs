/*
 * Read-only proxy for a native background-music clip. It returns the clip's own ID, the ID of its
 * asset, and a duration that native code has already formatted as text. Each ID comes back as a
 * new owning wrapper, so every call yields an independent object the caller should dispose.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdBGMClip : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdBGMClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdBGMClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdBGMClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdBGMClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdBGMClipID GetClipID() {
    // Ownership true means this wrapper deletes the native ID when it is disposed or finalized. It
    // is built before the pending-error check, so if an error is thrown the wrapper is left for
    // the finalizer.
    LrdBGMClipID ret = new LrdBGMClipID(DaysCorePINVOKE.ILrdBGMClip_GetClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdAssetID GetAssetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdBGMClip_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDurationString() {
    // The text is produced natively; no formatting happens on the managed side.
    string ret = DaysCorePINVOKE.ILrdBGMClip_GetDurationString(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
