/*
 * Wraps a native record that describes a background job manager event, so managed code can read
 * and write its fields. Each property forwards straight to a DaysCorePINVOKE accessor on the held
 * native pointer, so nothing is cached on the managed side. Enum fields cross the boundary as int
 * and are cast back to their enum type on read. An instance made with the public constructor owns
 * its native memory and frees it in Dispose or the finalizer, while one built around an existing
 * pointer with cMemoryOwn false only borrows it. After Dispose the pointer is zero, and any later
 * property call passes that zero handle to native code.
 */
using System;
using System.Runtime.InteropServices;

public class CtsBackgroundJobManagerCallbackParam : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper, so the garbage collector keeps the wrapper alive
  /// while a native call is using it; Dispose resets it to zero.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object. Dispose clears it before deleting,
  /// so a second Dispose cannot delete the object again.
  /// </summary>
  protected bool swigCMemOwn;

  internal CtsBackgroundJobManagerCallbackParam(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so callers can pass null to native code as a null
  /// pointer.
  /// </summary>
  internal static HandleRef getCPtr(CtsBackgroundJobManagerCallbackParam obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs the same release logic for a wrapper that was never disposed explicitly.
  /// </summary>
  ~CtsBackgroundJobManagerCallbackParam() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on the wrapper serializes concurrent Dispose calls, for example an explicit call
    // racing the finalizer.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsBackgroundJobManagerCallbackParam(swigCPtr);
        }
        // The handle is zeroed whether or not the memory was owned, so a borrowed pointer is
        // simply forgotten and never freed here.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Finalization is suppressed even when the handle was already zero, so repeated Dispose
      // calls are harmless no-ops.
      GC.SuppressFinalize(this);
    }
  }

  public CtsBackgroundJobManagerCallbackType nCallbackType {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nCallbackType_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsBackgroundJobManagerCallbackType)DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nCallbackType_get(swigCPtr);
    } 
  }

  public CtsBackgroundJobType nJobType {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nJobType_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsBackgroundJobType)DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nJobType_get(swigCPtr);
    } 
  }

  public CtsBackgroundJobManagerState nPrevState {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nPrevState_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsBackgroundJobManagerState)DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nPrevState_get(swigCPtr);
    } 
  }

  public CtsBackgroundJobManagerState nCurrentState {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nCurrentState_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsBackgroundJobManagerState)DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nCurrentState_get(swigCPtr);
    } 
  }

  public uint nJobCount {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nJobCount_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nJobCount_get(swigCPtr);
    } 
  }

  public uint nWaitingCount {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nWaitingCount_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nWaitingCount_get(swigCPtr);
    } 
  }

  public uint nExecutingCount {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nExecutingCount_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nExecutingCount_get(swigCPtr);
    } 
  }

  public uint nReqDiscCount {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nReqDiscCount_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nReqDiscCount_get(swigCPtr);
    } 
  }

  public uint nStopCount {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nStopCount_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nStopCount_get(swigCPtr);
    } 
  }

  public uint nErrorCount {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nErrorCount_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nErrorCount_get(swigCPtr);
    } 
  }

  public uint nPosition {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nPosition_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nPosition_get(swigCPtr);
    } 
  }

  public CtsBackgroundJobState nJobState {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nJobState_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsBackgroundJobState)DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_nJobState_get(swigCPtr);
    } 
  }

  /// <summary>
  /// The getter wraps the returned pointer with ownership false, so disposing that fraction never
  /// frees memory held by this record, and a zero pointer gives null. The setter passes the
  /// fraction's handle, which is zero when value is null.
  /// </summary>
  public CtsFraction frJobProgress {
    set {
      DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_frJobProgress_set(swigCPtr, CtsFraction.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.CtsBackgroundJobManagerCallbackParam_frJobProgress_get(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new CtsFraction(cPtr, false);
    } 
  }

  /// <summary>
  /// Allocates a fresh native record and takes ownership of it.
  /// </summary>
  public CtsBackgroundJobManagerCallbackParam() : this(DaysCorePINVOKE.new_CtsBackgroundJobManagerCallbackParam(), true) {
  }

}
