/*
 * Wraps a native asset-duration object whose one exposed operation returns the duration as text.
 * It follows the same ownership rules as the other wrappers: Dispose deletes the native object
 * only when owned, then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetDuration : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdAssetDuration(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ILrdAssetDuration obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetDuration() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAssetDuration(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// bDefaultDF is forwarded unchanged. The string is marshalled back from native code, and a
  /// pending native exception is thrown before the string is returned.
  /// </summary>
  public virtual string GetDurationString(bool bDefaultDF) {
    string ret = DaysCorePINVOKE.ILrdAssetDuration_GetDurationString(swigCPtr, bDefaultDF);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
