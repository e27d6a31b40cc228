/*
 * Wraps a native application-settings object whose poster frame position is read and written
 * through DaysCorePINVOKE calls. Each call passes the stored native handle and then rethrows any
 * exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaApplicationSettings : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaApplicationSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null maps to a zero handle, so native calls receive a null pointer instead of the wrapper
  /// throwing a NullReferenceException.
  /// </summary>
  internal static HandleRef getCPtr(ILrdMediaApplicationSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaApplicationSettings() {
    Dispose();
  }

  /// <summary>
  /// Can run more than once without harm: the ownership flag is cleared before the native delete
  /// and the handle is zeroed afterwards, so a second Dispose or the finalizer does nothing more.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaApplicationSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The frame used as a movie's poster frame; ulong.MaxValue when no poster frame is set.
  /// </summary>
  public virtual ulong GetPosterFramePosition() {
    ulong ret = DaysCorePINVOKE.ILrdMediaApplicationSettings_GetPosterFramePosition(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No range check is made here; the value goes to native code unchanged.
  /// </summary>
  public virtual void SetPosterFramePosition(ulong position) {
    DaysCorePINVOKE.ILrdMediaApplicationSettings_SetPosterFramePosition(swigCPtr, position);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
