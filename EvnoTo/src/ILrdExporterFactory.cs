/*
 * Holds a handle to a native exporter factory and offers only disposal. Under a lock, Dispose
 * deletes the native object if this wrapper owns it, clears ownership and zeroes the handle, so
 * repeated calls or the finalizer do nothing more.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdExporterFactory : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// The field is protected, so a derived wrapper can take or release ownership.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdExporterFactory(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdExporterFactory obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdExporterFactory() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdExporterFactory(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
