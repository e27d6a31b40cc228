/*
 * Managed handle for a native media asset. Open asks native code for a media source and wraps it,
 * and disposal uses the same lock-guarded, run-once pattern as the other wrappers.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaAsset : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaAsset(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaAsset obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaAsset() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaAsset(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The returned source owns its native object, so the caller should dispose it. A zero native
  /// pointer becomes null, and a pending native exception is thrown instead of returning the
  /// wrapper.
  /// </summary>
  public virtual ILrdMediaSource Open() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaAsset_Open(swigCPtr);
    ILrdMediaSource ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
