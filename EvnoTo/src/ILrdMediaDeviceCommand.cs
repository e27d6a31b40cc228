/*
 * Wraps a native media-device command. Callers can read its ID, source and target type, and set
 * its targets either as media assets or as device nodes. They can check CanExecute, run Execute
 * with a progress listener, call Cancel, and read GetErrorMsg. Every method passes the wrapped
 * handle to native code and rethrows any exception pending after the call, and the enum getters
 * cast the returned int without range checks.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceCommand : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceCommand(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceCommand obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceCommand() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceCommand(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual LrdMediaDeviceCommandID GetCommandID() {
    int ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_GetCommandID(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (LrdMediaDeviceCommandID)ret;
  }

  public virtual LrdMediaDeviceCommandSource GetSource() {
    int ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_GetSource(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (LrdMediaDeviceCommandSource)ret;
  }

  public virtual LrdMediaDeviceCommandTargetType GetTargetType() {
    int ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_GetTargetType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (LrdMediaDeviceCommandTargetType)ret;
  }

  /// <summary>
  /// The two overloads reach different native entry points according to the vector type; getCPtr
  /// sends a null vector as a zero pointer.
  /// </summary>
  public virtual void SetTarget(ILrdMediaAssetVector targets) {
    DaysCorePINVOKE.ILrdMediaDeviceCommand_SetTarget__SWIG_0(swigCPtr, ILrdMediaAssetVector.getCPtr(targets));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetTarget(ILrdMediaDeviceNodeVector targets) {
    DaysCorePINVOKE.ILrdMediaDeviceCommand_SetTarget__SWIG_1(swigCPtr, ILrdMediaDeviceNodeVector.getCPtr(targets));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool CanExecute() {
    // The answer comes from native code; nothing here stops Execute from being called when this
    // returns false.
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_CanExecute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool Execute(ILrdMediaDeviceCommandProgressListener listener) {
    // A null listener is sent as a zero pointer, and the caller keeps ownership of the listener
    // wrapper.
    bool ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_Execute(swigCPtr, ILrdMediaDeviceCommandProgressListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdMediaDeviceCommand_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual string GetErrorMsg() {
    string ret = DaysCorePINVOKE.ILrdMediaDeviceCommand_GetErrorMsg(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
