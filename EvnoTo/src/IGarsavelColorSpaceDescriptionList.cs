/// <summary>
/// Wraps a native color space description list held through a handle. Each instance method passes
/// that handle to a DaysCorePINVOKE entry point, then rethrows any exception the native call left
/// pending before returning its result. Dispose deletes the native object only when this wrapper
/// owns it, and the finalizer calls Dispose as well.
/// </summary>
public class IGarsavelColorSpaceDescriptionList : System.IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Marks whether Dispose must delete the native object; it is cleared before the delete call so a
  /// repeated Dispose cannot delete twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal IGarsavelColorSpaceDescriptionList(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelColorSpaceDescriptionList obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of the
    // managed side throwing.
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelColorSpaceDescriptionList() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock keeps concurrent Dispose calls from both passing the handle check and deleting the
    // same object.
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelColorSpaceDescriptionList(swigCPtr);
        }
        // Zeroing the handle makes later Dispose calls skip deletion, while methods called
        // afterward pass a zero pointer.
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  public virtual LrdColorSpaceDescriptionVector GetColorSpaceDescriptions() {
    // The true flag gives the returned vector ownership of its native memory, so disposing that
    // vector frees it.
    LrdColorSpaceDescriptionVector ret = new LrdColorSpaceDescriptionVector(DaysCorePINVOKE.IGarsavelColorSpaceDescriptionList_GetColorSpaceDescriptions(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetDisplayName(uint index) {
    string ret = DaysCorePINVOKE.IGarsavelColorSpaceDescriptionList_GetDisplayName(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetActualColorSpaceIndex() {
    uint ret = DaysCorePINVOKE.IGarsavelColorSpaceDescriptionList_GetActualColorSpaceIndex(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetOriginalColorSpaceIndex() {
    uint ret = DaysCorePINVOKE.IGarsavelColorSpaceDescriptionList_GetOriginalColorSpaceIndex(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no instance handle and, unlike the instance methods, does not check for a pending native
  /// exception.
  /// </summary>
  public static LrdColorSpaceDescriptionVector GetSupportedColorSpaceDescriptions() {
    LrdColorSpaceDescriptionVector ret = new LrdColorSpaceDescriptionVector(DaysCorePINVOKE.IGarsavelColorSpaceDescriptionList_GetSupportedColorSpaceDescriptions(), true);
    return ret;
  }

}
