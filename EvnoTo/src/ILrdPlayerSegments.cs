/*
 * Wraps a native segment list. GetNumberOfSegment gives the count and GetDuration reads one
 * segment's duration by index. Each call rethrows any pending native exception.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Owns its native list when built with cMemoryOwn set, and then Dispose or the finalizer deletes
/// the list.
/// </summary>
public class ILrdPlayerSegments : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdPlayerSegments(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdPlayerSegments obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdPlayerSegments() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdPlayerSegments(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetNumberOfSegment() {
    uint ret = DaysCorePINVOKE.ILrdPlayerSegments_GetNumberOfSegment(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetDuration(uint index) {
    // The index is passed straight to native code, with no managed range check.
    int ret = DaysCorePINVOKE.ILrdPlayerSegments_GetDuration(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
