/*
 * Wraps a native BGM repeat command whose single getter returns the repeat setting as a bool via
 * DaysCorePINVOKE, and throws if the native call recorded an error.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_SetBGMRepeat : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Ownership and pointer are both supplied by internal callers that already hold a native
  /// pointer.
  /// </summary>
  internal ILrdStoryboardCommand_SetBGMRepeat(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_SetBGMRepeat obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_SetBGMRepeat() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on this keeps the finalizer thread and a caller from freeing the native object at
    // the same time.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_SetBGMRepeat(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool GetBGMRepeat() {
    bool ret = DaysCorePINVOKE.ILrdStoryboardCommand_SetBGMRepeat_GetBGMRepeat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
