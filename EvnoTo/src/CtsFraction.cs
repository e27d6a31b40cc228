/*
 * Holds a native numerator and denominator pair behind a handle, and each property reads or writes
 * the native field directly. Ownership follows the constructor flag: only an owning instance
 * deletes the native object, and it does so once, in Dispose or the finalizer.
 */
using System;
using System.Runtime.InteropServices;

public class CtsFraction : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsFraction(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsFraction obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsFraction() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsFraction(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int nNumerator {
    set {
      DaysCorePINVOKE.CtsFraction_nNumerator_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsFraction_nNumerator_get(swigCPtr);
    } 
  }

  public int nDenominator {
    set {
      DaysCorePINVOKE.CtsFraction_nDenominator_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsFraction_nDenominator_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Creates and owns a new native fraction; the initial field values come from native code.
  /// </summary>
  public CtsFraction() : this(DaysCorePINVOKE.new_CtsFraction(), true) {
  }

}
