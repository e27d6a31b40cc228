/// <summary>
/// Reads a clip ID and a pair of integer sub-clip in and out points from a native command object.
/// Each getter is a separate native call with its own pending-exception check, so reading both
/// points takes two calls and either one can throw on its own. The handle stays usable until
/// Dispose, which deletes the native object only when it is owned.
/// </summary>
public class IGarsavelStoryboardCommand_SetSubClipInOut : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetSubClipInOut(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetSubClipInOut obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetSubClipInOut() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                // When the constructor received cMemoryOwn false, this branch is skipped and the
                // native object is not deleted here; the handle is still zeroed below.
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetSubClipInOut(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual LrdClipID GetClipID() {
        // A new LrdClipID wrapper is made on each call, so two GetClipID calls return two separate
        // managed objects.
        LrdClipID ret = new LrdClipID(DaysCorePINVOKE.IGarsavelStoryboardCommand_SetSubClipInOut_GetClipID(swigCPtr), true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual int GetSubClipIn() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetSubClipInOut_GetSubClipIn(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual int GetSubClipOut() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetSubClipInOut_GetSubClipOut(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
