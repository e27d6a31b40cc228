/*
 * Forwards telemetry events to a native client through a handle. TrackEvent passes one
 * LrdTelemetryEventType and then throws any pending native exception. Dispose deletes the native
 * client only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdTelemetryClient : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdTelemetryClient(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdTelemetryClient obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdTelemetryClient() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdTelemetryClient(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void TrackEvent(ILrdTelemetryClient.LrdTelemetryEventType type) {
    DaysCorePINVOKE.ILrdTelemetryClient_TrackEvent(swigCPtr, type);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// The members carry the default values 0 to 3 in declaration order, and those are the numbers
  /// the native call receives. Inserting or reordering members changes what the native side sees.
  /// </summary>
  public enum LrdTelemetryEventType {
    SystemPlugInUploaderGv_AmazonS3,
    SystemPlugInUploaderGv_Framelight,
    SystemPlugInUploaderGv_Vimeo,
    SystemPlugInUploaderGv_YouTube
  }

}
