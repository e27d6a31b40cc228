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
  /// <summary>
  /// The nodes directly below this one (folders of a drive, drives of the computer node). The
  /// items do not own their native nodes and are valid only while the vector lives.
  /// </summary>
  public virtual ILrdMediaDeviceNodeVector GetChildNodes() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNode_GetChildNodes(swigCPtr);
    ILrdMediaDeviceNodeVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceNodeVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Returns null for a null native pointer. Otherwise a new wrapper that owns the device the
  /// node belongs to, so the caller should dispose it.
  /// </summary>
  public virtual ILrdMediaDevice GetDevice() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaDeviceNode_GetDevice(swigCPtr);
    ILrdMediaDevice ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaDevice(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetDisplayName() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetDisplayName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The format of the media the node is on (card/disc format name shown with imports).
  /// </summary>
  public virtual string GetFormatName() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceNode_GetFormatName(swigCPtr);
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
