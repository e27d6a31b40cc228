using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceNode : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaDeviceNode(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceNode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceNode() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceNode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdMediaDeviceCommand GetCommand(LrdMediaDeviceCommandID id, LrdMediaDeviceCommandSource source) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNode_GetCommand(swigCPtr, (int)id, (int)source);
    ILrdMediaDeviceCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetDisplayName() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetDisplayName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual IntPtr GetIcon() {
    IntPtr ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetIcon(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
