/*
 * Wraps a native media device and exposes its type, root node and URI. Each call forwards the
 * handle to native code and rethrows any exception left pending there. Dispose frees the native
 * object only when the wrapper owns it, and the finalizer runs the same path.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDevice : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDevice(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDevice obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDevice() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDevice(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdMediaDeviceType GetMediaDeviceType() {
    int ret = DaysCorePINVOKE.ILrdMediaDevice_GetMediaDeviceType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // The native int is cast directly, so a value outside the enum passes through unchanged.
    return (LrdMediaDeviceType)ret;
  }

  public virtual ILrdMediaDeviceNode GetRootNode() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDevice_GetRootNode(swigCPtr);
    // A zero pointer becomes null; otherwise the node is wrapped as owned, so disposing it frees
    // the native node.
    ILrdMediaDeviceNode ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNode(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdMediaDevice_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
