/*
 * Thin front for a native device manager that looks up device nodes by URI, triggers a device
 * refresh and maintains favorite-node registrations. Each operation is one native call followed by
 * a check for a pending native exception.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceManager : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The node wrapper owns its native object, so the caller should dispose it. Whenever native code
  /// returns a zero pointer, the result is null.
  /// </summary>
  public virtual ILrdMediaDeviceNode GetDeviceNode(string uri) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceManager_GetDeviceNode(swigCPtr, uri);
    ILrdMediaDeviceNode ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNode(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual void RefreshDevices() {
    DaysCorePINVOKE.ILrdMediaDeviceManager_RefreshDevices(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// Returns the native call's result unchanged. No managed check is made on uri, so a null string
  /// is marshalled to native code as a null pointer.
  /// </summary>
  public virtual bool RegisterFavoriteNode(string uri) {
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceManager_RegisterFavoriteNode(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual void UnregisterFavoriteNode(string uri) {
    DaysCorePINVOKE.ILrdMediaDeviceManager_UnregisterFavoriteNode(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
