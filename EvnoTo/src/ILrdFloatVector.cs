/*
 * Holds a handle to a native float vector and offers only disposal, with no element access.
 * Dispose deletes the vector if this wrapper owns it, clears ownership before the delete and
 * zeroes the handle under a lock.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdFloatVector : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// The field is protected, so derived wrappers can change whether the native vector is deleted.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdFloatVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdFloatVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdFloatVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdFloatVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
