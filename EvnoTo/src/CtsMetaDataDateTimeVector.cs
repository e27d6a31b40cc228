/*
 * Managed handle to a native date-time vector reached through DaysCorePINVOKE; it holds the native
 * pointer and a flag saying whether this object must delete it. Dispose, which the finalizer also
 * runs, deletes owned memory once and then clears the pointer, so repeated calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

public class CtsMetaDataDateTimeVector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsMetaDataDateTimeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsMetaDataDateTimeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsMetaDataDateTimeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsMetaDataDateTimeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
