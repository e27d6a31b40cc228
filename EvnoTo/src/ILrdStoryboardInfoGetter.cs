/*
 * Handle wrapper for a native storyboard info object that exposes no calls, only lifetime
 * management: Dispose deletes the native object once when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardInfoGetter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardInfoGetter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardInfoGetter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardInfoGetter() {
    Dispose();
  }

  /// <summary>
  /// The lock and the zeroed handle mean repeat calls free nothing more.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardInfoGetter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}
