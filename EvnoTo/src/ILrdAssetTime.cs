/*
 * Wraps a native date-time object in a managed IDisposable proxy. Each getter passes the stored
 * handle to a DaysCorePINVOKE entry point and returns the int it gets back, unless that call left
 * an error pending, in which case the error is rethrown instead. The native object is freed at
 * most once, by Dispose or by the finalizer, and only when this proxy was constructed as its
 * owner.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetTime : IDisposable {
  /// <summary>
  /// HandleRef pairs the native pointer with this proxy, which keeps the proxy reachable for the
  /// length of each P/Invoke call that receives it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this proxy must delete the native object. It is cleared before the delete
  /// call, so a repeated Dispose cannot delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdAssetTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Other proxies use this to pass the object to native calls. A null proxy becomes a zero pointer
  /// rather than throwing.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAssetTime obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetTime() {
    Dispose();
  }

  public virtual void Dispose() {
    // After the first Dispose the handle is zero, so later calls, including the finalizer's, only
    // suppress finalization.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual int GetYear() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetYear(swigCPtr);
    // If the native call left an error pending, it is rethrown here and ret is discarded.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual int GetMonth() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetMonth(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual int GetDay() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetDay(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual int GetHour() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetHour(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual int GetMinute() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetMinute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual int GetSecond() {
    int ret = DaysCorePINVOKE.ILrdAssetTime_GetSecond(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
