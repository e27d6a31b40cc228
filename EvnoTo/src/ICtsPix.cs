/// <summary>
/// Exposes a native pixel/frame object to managed code through a stored handle, with each getter
/// and setter forwarding to a matching DaysCorePINVOKE entry point. Every call follows the same
/// path: pass swigCPtr, take the raw result, check the pending-exception slot and throw if set,
/// then return. Pointer results come back wrapped in new SIZE, RECT or CtsFraction objects, strings
/// are copied into managed strings, and enum results are cast from int. Lifetime is governed by the
/// ownership flag set in the constructor: Dispose, or the finalizer if Dispose was never called,
/// deletes the native object only when this wrapper owns it.
/// </summary>
public class ICtsPix : System.IDisposable {
  /// <summary>
  /// Native object address paired with this wrapper; Dispose replaces it with a zero handle, and a
  /// zero handle is how a released wrapper is recognised.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper is responsible for deleting the native object; it is cleared
  /// before the delete call, so this wrapper never deletes the same object twice.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Only internal code can build a wrapper from a raw address; cMemoryOwn decides whether Dispose
  /// deletes it, so false suits an object that some other owner frees.
  /// </summary>
  internal ICtsPix(nint cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    // Passing this as the HandleRef wrapper keeps this object reachable for the duration of each
    // native call that receives swigCPtr, so the finalizer cannot release the native object
    // mid-call.
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers hand this object to native code; a null argument becomes a zero handle
  /// instead of a NullReferenceException.
  /// </summary>
  internal static System.Runtime.InteropServices.HandleRef getCPtr(ICtsPix obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was never called, because Dispose suppresses finalization; it goes
  /// through the same release path.
  /// </summary>
  ~ICtsPix() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking the wrapper serialises concurrent Dispose calls on the same object.
    lock(this) {
      // A zero handle means the object was already released, so a repeat call only suppresses
      // finalization again.
      if(swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ICtsPix(swigCPtr);
        }
        // The handle is zeroed whether or not the object was owned, so a non-owning wrapper simply
        // forgets the address.
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetPixelDepth() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetPixelDepth(swigCPtr);
    // Shared pattern: the native side records an error in a pending slot instead of unwinding, and
    // it is rethrown here only after the result has been read.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZE GetFrameSize() {
    // The returned pointer is wrapped with true as the second argument, the position these classes
    // use for ownership; the SIZE is built before the pending check, so on an error it is
    // abandoned to its finalizer.
    SIZE ret = new SIZE(DaysCorePINVOKE.ICtsPix_GetFrameSize(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual RECT GetOverscan() {
    RECT ret = new RECT(DaysCorePINVOKE.ICtsPix_GetOverscan(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetPixelAspect() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ICtsPix_GetPixelAspect(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetVideoFormat() {
    // PtrToStringUni copies the UTF-16 text up to its terminator into a new managed string and
    // yields null for a zero pointer.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsPix_GetVideoFormat(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCompression() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetCompression(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsMatteType GetMatteType() {
    int ret = DaysCorePINVOKE.ICtsPix_GetMatteType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // The cast does not validate, so an int with no matching CtsMatteType member comes back as an
    // unnamed enum value.
    return (CtsMatteType)ret;
  }

  public virtual CtsFraction GetFrameRate() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ICtsPix_GetFrameRate(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsField GetFieldOrder() {
    int ret = DaysCorePINVOKE.ICtsPix_GetFieldOrder(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (CtsField)ret;
  }

  public virtual CtsTimeCodeSystem GetTimeCodeSystem() {
    int ret = DaysCorePINVOKE.ICtsPix_GetTimeCodeSystem(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (CtsTimeCodeSystem)ret;
  }

  public virtual uint GetTimeCode() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetTimeCode(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetBinaryGroup() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetBinaryGroup(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetRecDate() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetRecDate(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetRecTime() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetRecTime(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetImageStride() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetImageStride(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetAlphaStride() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetAlphaStride(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetHeight() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetHeight(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetWidth() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetWidth(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual nint GetImageBuffer() {
    // Returns a bare address; nothing in this wrapper frees it or checks reads against
    // GetImageBufferSize.
    nint ret = DaysCorePINVOKE.ICtsPix_GetImageBuffer(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual nint GetAlphaBuffer() {
    nint ret = DaysCorePINVOKE.ICtsPix_GetAlphaBuffer(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetImageBufferSize() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetImageBufferSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetAlphaBufferSize() {
    uint ret = DaysCorePINVOKE.ICtsPix_GetAlphaBufferSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void SetMatteType(CtsMatteType type) {
    // The enum crosses as its underlying int, so any value, named or not, is passed through
    // unchanged.
    DaysCorePINVOKE.ICtsPix_SetMatteType(swigCPtr, (int)type);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetTimeCodeSystem(CtsTimeCodeSystem tcsys) {
    DaysCorePINVOKE.ICtsPix_SetTimeCodeSystem(swigCPtr, (int)tcsys);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetTimeCode(uint tc) {
    DaysCorePINVOKE.ICtsPix_SetTimeCode(swigCPtr, tc);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetBinaryGroup(uint bg) {
    DaysCorePINVOKE.ICtsPix_SetBinaryGroup(swigCPtr, bg);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetRecDate(uint rd) {
    DaysCorePINVOKE.ICtsPix_SetRecDate(swigCPtr, rd);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetRecTime(uint rt) {
    DaysCorePINVOKE.ICtsPix_SetRecTime(swigCPtr, rt);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual int SetVideoInfo(ICtsVideoInfo pVideoInfo, uint dwMakingFlag) {
    // getCPtr turns a null pVideoInfo into a zero pointer; the int result is returned without
    // interpretation.
    int ret = DaysCorePINVOKE.ICtsPix_SetVideoInfo(swigCPtr, ICtsVideoInfo.getCPtr(pVideoInfo), dwMakingFlag);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
