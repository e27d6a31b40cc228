/*
 * Wraps a native builder object and forwards each open call to DaysCorePINVOKE. Any method
 * returning a pointer turns zero into null and otherwise hands back a new wrapper that owns the
 * native result. Lifetime follows the owned-handle pattern of the controller wrapper: under a
 * lock, Dispose deletes the native builder at most once and zeroes the handle.
 */
namespace DaysCoreDotNet;

using System;
using System.Runtime.InteropServices;

/// <summary>
/// First stage of a builder chain. Opening a content database yields
/// IGarsavelMediaControllerBuilder1, which in turn yields the controller.
/// </summary>
public class IGarsavelMediaControllerBuilder0 : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelMediaControllerBuilder0(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelMediaControllerBuilder0 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelMediaControllerBuilder0() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelMediaControllerBuilder0(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// localpath is passed through as a string. Returns null when the native call returns a zero
  /// pointer, so check before continuing the chain; a native error is rethrown instead.
  /// </summary>
  public virtual IGarsavelMediaControllerBuilder1 OpenContentDBLegacy(string localpath) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaControllerBuilder0_OpenContentDBLegacy(swigCPtr, localpath);
    IGarsavelMediaControllerBuilder1 ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaControllerBuilder1(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an info wrapper rather than the next builder stage, so it does not advance the chain.
  /// </summary>
  public virtual IGarsavelContentDBInfo OpenContentDBInfo(string localpath) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaControllerBuilder0_OpenContentDBInfo(swigCPtr, localpath);
    IGarsavelContentDBInfo ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelContentDBInfo(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// treatAsInMemory is forwarded unchanged. The parameterless overload below calls a separate
  /// entry point and leaves that choice to the native side.
  /// </summary>
  public virtual IGarsavelMediaControllerBuilder1 OpenInMemoryContentDB(bool treatAsInMemory) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaControllerBuilder0_OpenInMemoryContentDB__SWIG_0(swigCPtr, treatAsInMemory);
    IGarsavelMediaControllerBuilder1 ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaControllerBuilder1(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelMediaControllerBuilder1 OpenInMemoryContentDB() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaControllerBuilder0_OpenInMemoryContentDB__SWIG_1(swigCPtr);
    IGarsavelMediaControllerBuilder1 ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaControllerBuilder1(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
