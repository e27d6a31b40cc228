/// <summary>
/// Exposes a native exporter object whose setup and file-name operations are forwarded one-to-one
/// to DaysCorePINVOKE, with each result checked against the pending-exception slot before it is
/// returned. Handle, ownership flag, Dispose and finalizer work the same way as in the other
/// wrappers: the native object is deleted only when this wrapper owns it. Nothing here tracks setup
/// state or enforces an order among CreateSetup, ShowSetup and DestroySetup; each call reaches
/// native code regardless of which came before.
/// </summary>
public class ICtsPlugInExporter : System.IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ICtsPlugInExporter(nint cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    // Passing this to HandleRef keeps the wrapper alive across every native call that uses
    // swigCPtr.
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(ICtsPlugInExporter obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ICtsPlugInExporter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // After the first Dispose the handle is zero, so later calls neither delete nor touch native
      // code.
      if(swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ICtsPlugInExporter(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// hParent is forwarded as a raw native handle without any check, and the int status comes back
  /// unchanged.
  /// </summary>
  public virtual int CreateSetup(nint hParent) {
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_CreateSetup(swigCPtr, hParent);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// bShow is an int rather than bool and is passed through unchanged, so no true/false mapping
  /// happens here.
  /// </summary>
  public virtual int ShowSetup(int bShow) {
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_ShowSetup(swigCPtr, bShow);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int DestroySetup() {
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_DestroySetup(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int UpdateParameter() {
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_UpdateParameter(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetDynamicCapability() {
    uint ret = DaysCorePINVOKE.ICtsPlugInExporter_GetDynamicCapability(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int IsShownSetup() {
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_IsShownSetup(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetExitStatus() {
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_GetExitStatus(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetFileName() {
    // The text is copied into a managed string; a zero pointer from native code yields null.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsPlugInExporter_GetFileName(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int SetFileName(string lpszFileName) {
    // lpszFileName is forwarded as a managed string, and its conversion to native text is left to
    // the DaysCorePINVOKE declaration.
    int ret = DaysCorePINVOKE.ICtsPlugInExporter_SetFileName(swigCPtr, lpszFileName);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
