/*
 * Wraps a native export pre-check. Execute runs it and returns its state, and Cancel forwards a
 * cancel request; both rethrow any exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardPreCheckExecuter : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Owner flag; the native pre-check object is deleted in Dispose only while it is true.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardPreCheckExecuter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardPreCheckExecuter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardPreCheckExecuter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardPreCheckExecuter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdStoryboardPreCheckExecuter_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
  /// <summary>
  /// The native int result is cast straight to LrdExportPreCheckState. For example, 0 is NotInited
  /// and 4 is IncludesHDRNotHDRSetting, while a number outside 0 to 4 still comes back as an
  /// unnamed value.
  /// </summary>
  public virtual ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState Execute() {
    ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState ret = (ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState)DaysCorePINVOKE.ILrdStoryboardPreCheckExecuter_Execute(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public enum LrdExportPreCheckState {
    NotInited,
    Executing,
    NotHasRender,
    NotHasHDRSetting,
    IncludesHDRNotHDRSetting
  }

}
