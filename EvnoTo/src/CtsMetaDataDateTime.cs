/*
 * Wraps a native date/time pair made of two unsigned fields, _date and _time. Each field is read
 * and written straight through DaysCorePINVOKE, with no conversion to DateTime. Only an instance
 * that holds ownership, through the public constructor or a true flag, frees the native object,
 * and it does so once, on Dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;

public class CtsMetaDataDateTime : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsMetaDataDateTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsMetaDataDateTime obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsMetaDataDateTime() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsMetaDataDateTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public uint _date {
    set {
      DaysCorePINVOKE.CtsMetaDataDateTime__date_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsMetaDataDateTime__date_get(swigCPtr);
    } 
  }

  public uint _time {
    set {
      DaysCorePINVOKE.CtsMetaDataDateTime__time_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsMetaDataDateTime__time_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Allocates and owns a new native pair.
  /// </summary>
  public CtsMetaDataDateTime() : this(DaysCorePINVOKE.new_CtsMetaDataDateTime(), true) {
  }

}
