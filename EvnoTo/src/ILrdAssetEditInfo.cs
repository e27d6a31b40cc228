/*
 * Wraps a native asset-edit-info object with a setter and a getter for orientation, both
 * converting LrdAssetOrientation to and from int at the native boundary. Dispose deletes the
 * native object only if this wrapper owns it, then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetEditInfo : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdAssetEditInfo(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ILrdAssetEditInfo obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetEditInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAssetEditInfo(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The enum is sent as its int value, so the managed numbering must match the native one.
  /// </summary>
  public virtual void SetOrientation(LrdAssetOrientation orientation) {
    DaysCorePINVOKE.ILrdAssetEditInfo_SetOrientation(swigCPtr, (int)orientation);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The cast back is unchecked: an int with no matching LrdAssetOrientation member still becomes
  /// an enum value, and Enum.IsDefined would report false for it.
  /// </summary>
  public virtual LrdAssetOrientation GetOrientation() {
    int ret = DaysCorePINVOKE.ILrdAssetEditInfo_GetOrientation(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (LrdAssetOrientation)ret;
  }

}
