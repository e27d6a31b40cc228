/*
 * Wraps a native client object through a handle and forwards event tracking and metric submission
 * to native functions in DaysCorePINVOKE, rethrowing any exception the native side left pending
 * after each call. Metric vectors come from CreateHockeyMetricVector, are filled with AddMetric
 * and are then passed to TrackMetrics. Dispose, called directly or from the finalizer, frees the
 * native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelHockeyClient : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelHockeyClient(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelHockeyClient obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of a
    // .NET null reference.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelHockeyClient() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The ownership flag is cleared before the delete and the handle is zeroed afterwards, so
        // a later Dispose skips the native delete.
        if(swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelHockeyClient(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void TrackEvent(GarsavelHockeyEventType eventType, bool bAsync) {
    // The enum goes across as its integer value; for example, LicenseFailed is sent as 1.
    DaysCorePINVOKE.IGarsavelHockeyClient_TrackEvent__SWIG_0(swigCPtr, (int)eventType, bAsync);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void TrackEvent(GarsavelHockeyEventType eventType) {
    DaysCorePINVOKE.IGarsavelHockeyClient_TrackEvent__SWIG_1(swigCPtr, (int)eventType);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void TrackMetrics(IGarsavelHockeyMetricVector metrics) {
    DaysCorePINVOKE.IGarsavelHockeyClient_TrackMetrics(swigCPtr, IGarsavelHockeyMetricVector.getCPtr(metrics));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual IGarsavelHockeyMetricVector CreateHockeyMetricVector() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelHockeyClient_CreateHockeyMetricVector(swigCPtr);
    // The wrapper is created as owner, so disposing it deletes the native vector. A zero pointer
    // yields null.
    IGarsavelHockeyMetricVector ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelHockeyMetricVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum GarsavelHockeyEventType {
    Started = 0,
    LicenseFailed = 1
  }

  public enum GarsavelHockeyMetricType {
    Video = 0,
    Audio = 1,
    Still = 2,
    Catalog = 3,
    SmartCatalog = 4,
    Storyboard = 5,
    Tag = 6
  }

}
