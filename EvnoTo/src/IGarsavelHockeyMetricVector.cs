/*
 * Wraps a native metric vector and appends typed numeric values to it through native calls,
 * rethrowing any exception left pending after a call. Disposal frees the native vector only when
 * this wrapper owns it, as it does for vectors returned by the client's CreateHockeyMetricVector.
 */
using System;
using System.Runtime.InteropServices;

public class IGarsavelHockeyMetricVector : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelHockeyMetricVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelHockeyMetricVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelHockeyMetricVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelHockeyMetricVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void AddMetric(IGarsavelHockeyClient.GarsavelHockeyMetricType metricType, double value) {
    // The metric type goes across as its integer value; for example, Catalog is sent as 3.
    DaysCorePINVOKE.IGarsavelHockeyMetricVector_AddMetric(swigCPtr, (int)metricType, value);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
