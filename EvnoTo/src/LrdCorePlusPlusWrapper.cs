/// <summary>
/// Two opaque handle classes carry native pointers to types that have no managed counterpart. Each
/// stores its pointer in a HandleRef, and getCPtr hands that handle to native calls, mapping a null
/// wrapper to a zero pointer. Neither class frees the pointer it holds.
/// </summary>
public class SWIGTYPE_p_std__mapT_std__wstring_std__wstring_std__lessT_std__wstring_t_t {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  internal SWIGTYPE_p_std__mapT_std__wstring_std__wstring_std__lessT_std__wstring_t_t(global::System.IntPtr cPtr, bool futureUse) {
    // Pairing the pointer with this keeps the wrapper reachable while native code is using the
    // handle.
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_std__mapT_std__wstring_std__wstring_std__lessT_std__wstring_t_t() {
    // Leaves a zero pointer for derived types that are constructed without any native object.
    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_std__mapT_std__wstring_std__wstring_std__lessT_std__wstring_t_t obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}


public class SWIGTYPE_p_std__shared_ptrT_EdiusHubSAL__EdiusHubServer_t {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  internal SWIGTYPE_p_std__shared_ptrT_EdiusHubSAL__EdiusHubServer_t(global::System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_std__shared_ptrT_EdiusHubSAL__EdiusHubServer_t() {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_std__shared_ptrT_EdiusHubSAL__EdiusHubServer_t obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}
