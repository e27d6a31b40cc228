/*
 * Reads the state of a running duplicate search through a native handle: the current count and
 * whether the search is preparing or confirming. Each getter rethrows any exception the native
 * side left pending. Dispose deletes the native object only when this wrapper owns it, which holds
 * for instances returned by ILrdDuplicateSearchExecutor.GetProgress.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Progress of a duplicate search: the current count and the phase.
/// </summary>
public class ILrdDuplicateSearchProgress : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdDuplicateSearchProgress(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdDuplicateSearchProgress obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdDuplicateSearchProgress() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdDuplicateSearchProgress(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The count comes back as an unsigned value with no total shown here. It is read from the native
  /// object on every call.
  /// </summary>
  public virtual uint GetCurrent() {
    uint ret = DaysCorePINVOKE.ILrdDuplicateSearchProgress_GetCurrent(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdDuplicateSearchProgress.DuplicateSearchProgressType GetProgressType() {
    // The native int is cast straight to the enum: 0 is Preparation and 1 is Confirmation. Any
    // other value is kept as an unnamed enum value.
    ILrdDuplicateSearchProgress.DuplicateSearchProgressType ret = (ILrdDuplicateSearchProgress.DuplicateSearchProgressType)DaysCorePINVOKE.ILrdDuplicateSearchProgress_GetProgressType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum DuplicateSearchProgressType {
    Preparation,
    Confirmation
  }
}
