/*
 * Reads the counters of a running FCP XML export through a native handle: the current and total
 * counts and the remaining-time figure. Every getter asks the native object again and rethrows any
 * pending native exception. Dispose deletes the object only if this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Progress of an FCP XML export: done and total counts and the estimated remaining time.
/// </summary>
public class ILrdFcpXmlExportProgress : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdFcpXmlExportProgress(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdFcpXmlExportProgress obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdFcpXmlExportProgress() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdFcpXmlExportProgress(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// For a percentage, divide by GetProgressTotal. For example, 30 of 120 is 25 percent. Check the
  /// total for zero before dividing.
  /// </summary>
  public virtual uint GetProgressCurrent() {
    uint ret = DaysCorePINVOKE.ILrdFcpXmlExportProgress_GetProgressCurrent(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetProgressTotal() {
    uint ret = DaysCorePINVOKE.ILrdFcpXmlExportProgress_GetProgressTotal(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The unit of this value is not defined here; it is passed on as the native unsigned int.
  /// </summary>
  public virtual uint GetProgressRemainingTime() {
    uint ret = DaysCorePINVOKE.ILrdFcpXmlExportProgress_GetProgressRemainingTime(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
