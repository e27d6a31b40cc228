/*
 * Read-only view of one native sequence preset: its video format, item name, TC-mode flag and
 * sequence setting.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardSequencePreset : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Presets taken from an ILrdStoryboardSequencePresetVector are created with this set to false,
  /// so their Dispose frees nothing native.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardSequencePreset(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardSequencePreset obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardSequencePreset() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardSequencePreset(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each getter asks native code on every call; nothing is cached in this object.
  /// </summary>
  public virtual string GetVideoFormat() {
    string ret = DaysCorePINVOKE.ILrdStoryboardSequencePreset_GetVideoFormat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetItemName() {
    string ret = DaysCorePINVOKE.ILrdStoryboardSequencePreset_GetItemName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native flag as is, after rethrowing any pending native exception.
  /// </summary>
  public virtual bool IsEnableTCMode() {
    bool ret = DaysCorePINVOKE.ILrdStoryboardSequencePreset_IsEnableTCMode(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The setting wrapper is created as owner, so disposing or finalizing it deletes the native
  /// setting. A zero pointer gives null.
  /// </summary>
  public virtual IGarsavelStoryboardSequenceSetting GetSequenceSetting() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardSequencePreset_GetSequenceSetting(swigCPtr);
    IGarsavelStoryboardSequenceSetting ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardSequenceSetting(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
