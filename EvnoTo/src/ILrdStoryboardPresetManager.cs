/*
 * Wraps a native storyboard preset manager that reports the current storyboard index and returns
 * the presets for a given storyboard.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardPresetManager : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Dispose deletes the native manager only when this flag was true, and clears it first.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardPresetManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardPresetManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardPresetManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardPresetManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetCurrentStoryboardIndex() {
    uint ret = DaysCorePINVOKE.ILrdStoryboardPresetManager_GetCurrentStoryboardIndex(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike vector items, the returned ILrdStoryboardSequencePresetVector owns its native vector,
  /// so disposing or finalizing it deletes that vector. A zero pointer gives null, and a null
  /// storyboard is sent as a zero handle.
  /// </summary>
  public virtual ILrdStoryboardSequencePresetVector GetPresets(ILrdStoryboard storyboard) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardPresetManager_GetPresets(swigCPtr, ILrdStoryboard.getCPtr(storyboard));
    ILrdStoryboardSequencePresetVector ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardSequencePresetVector(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
