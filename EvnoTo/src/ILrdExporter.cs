/*
 * Holds a handle to a native exporter object and offers only disposal. Dispose deletes the native
 * object when swigCMemOwn is set, clears that flag first so the object is never deleted twice, and
 * zeroes the handle under a lock.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdExporter : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// The field is protected, so derived wrappers can read or change ownership.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdExporter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdExporter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdExporter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdExporter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
