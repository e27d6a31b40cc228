/*
 * Holds a native GarsavelAssetTypeVector pointer. Dispose, which the finalizer also calls, hands
 * an owned pointer to DaysCorePINVOKE.delete_GarsavelAssetTypeVector and then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

public class GarsavelAssetTypeVector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GarsavelAssetTypeVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GarsavelAssetTypeVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GarsavelAssetTypeVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing ownership before the delete call, and zeroing the handle after it, keep a
          // second Dispose from deleting again.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_GarsavelAssetTypeVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
