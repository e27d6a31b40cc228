/// <summary>
/// Wraps a native command object and reads two clip IDs from it: one through GetClipID and a second
/// through GetNewClipID. Each getter wraps the returned pointer in a new LrdClipID and then throws
/// if the native call left an exception pending. Dispose and the finalizer share one release path,
/// guarded by the ownership flag and a zero-handle check.
/// </summary>
public class IGarsavelStoryboardCommand_SplitClip : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SplitClip(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SplitClip obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SplitClip() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SplitClip(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual LrdClipID GetClipID() {
        LrdClipID ret = new LrdClipID(DaysCorePINVOKE.IGarsavelStoryboardCommand_SplitClip_GetClipID(swigCPtr), true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual LrdClipID GetNewClipID() {
        // This has the same shape as GetClipID but makes a separate native call. The two results
        // are independent LrdClipID wrappers, each built with true as its second argument.
        LrdClipID ret = new LrdClipID(DaysCorePINVOKE.IGarsavelStoryboardCommand_SplitClip_GetNewClipID(swigCPtr), true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
