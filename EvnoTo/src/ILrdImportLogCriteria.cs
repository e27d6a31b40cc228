/*
 * Holds a handle to a native import-log filter that ILrdImportLogCriteriaCreator produces and
 * combines. It offers only disposal: under a lock, Dispose deletes the native filter if this
 * wrapper owns it, clears ownership first and zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdImportLogCriteria : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Wrappers returned by the creator's methods are built with ownership set to true.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdImportLogCriteria(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogCriteria obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogCriteria() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogCriteria(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
