/// <summary>
/// Exposes a native video-description object: frame geometry, pixel format, frame rate, field
/// order, frame counts, capture margins, two time-code and reel-name pairs, and a comment, each
/// read by forwarding swigCPtr to a DaysCorePINVOKE call and rethrowing any pending native error.
/// Results that are native objects are returned as new SIZE, RECT or CtsFraction wrappers, text is
/// copied with PtrToStringUni, and enum values are cast from int. The only mutating call, CopyFrom,
/// takes another instance by handle, and ICtsPix.SetVideoInfo accepts instances of this type the
/// same way. Lifetime follows the ownership flag given to the internal constructor.
/// </summary>
public class ICtsVideoInfo : System.IDisposable {
  /// <summary>
  /// Zeroed by Dispose; a zero handle marks the wrapper as released.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Cleared just before the delete call, so this wrapper never deletes the same native object
  /// twice.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ICtsVideoInfo(nint cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(ICtsVideoInfo obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was skipped, since Dispose suppresses finalization.
  /// </summary>
  ~ICtsVideoInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Unowned wrappers skip the delete but still drop the address below.
      if(swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ICtsVideoInfo(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public virtual uint GetPixelDepth() {
    uint ret = DaysCorePINVOKE.ICtsVideoInfo_GetPixelDepth(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual SIZE GetFrameSize() {
    // Built with true as the second argument before the pending check, so if a native error is
    // pending, the new SIZE is abandoned to its finalizer.
    SIZE ret = new SIZE(DaysCorePINVOKE.ICtsVideoInfo_GetFrameSize(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual RECT GetOverscan() {
    RECT ret = new RECT(DaysCorePINVOKE.ICtsVideoInfo_GetOverscan(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetPixelAspect() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ICtsVideoInfo_GetPixelAspect(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetVideoFormat() {
    // A zero pointer gives null rather than an empty string.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsVideoInfo_GetVideoFormat(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetCompression() {
    uint ret = DaysCorePINVOKE.ICtsVideoInfo_GetCompression(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsFraction GetFrameRate() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ICtsVideoInfo_GetFrameRate(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CtsField GetFieldOrder() {
    int ret = DaysCorePINVOKE.ICtsVideoInfo_GetFieldOrder(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // An int with no matching CtsField member is not rejected; it comes back as an unnamed enum
    // value.
    return (CtsField)ret;
  }

  public virtual int GetTotalFrames() {
    // Returned as a signed int, unlike the uint time codes, so a negative value passes through
    // unchanged.
    int ret = DaysCorePINVOKE.ICtsVideoInfo_GetTotalFrames(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetCapturePreMargin() {
    int ret = DaysCorePINVOKE.ICtsVideoInfo_GetCapturePreMargin(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetCapturePostMargin() {
    int ret = DaysCorePINVOKE.ICtsVideoInfo_GetCapturePostMargin(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetTimeCodeO() {
    uint ret = DaysCorePINVOKE.ICtsVideoInfo_GetTimeCodeO(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual uint GetTimeCodeA() {
    uint ret = DaysCorePINVOKE.ICtsVideoInfo_GetTimeCodeA(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetReelNameO() {
    // Copies the native UTF-16 text into a managed string; later native changes do not affect the
    // returned string.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsVideoInfo_GetReelNameO(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetReelNameA() {
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsVideoInfo_GetReelNameA(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetComment() {
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringUni(DaysCorePINVOKE.ICtsVideoInfo_GetComment(swigCPtr));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int CopyFrom(ICtsVideoInfo pVI) {
    // A null pVI is sent as a zero pointer via getCPtr; both this object and pVI stay reachable
    // until the native copy returns.
    int ret = DaysCorePINVOKE.ICtsVideoInfo_CopyFrom(swigCPtr, ICtsVideoInfo.getCPtr(pVI));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
