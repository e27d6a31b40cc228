/// <summary>
/// Wraps a native command object and exposes its clip ID and an integer in point through
/// DaysCorePINVOKE calls. A wrapper built with cMemoryOwn false never deletes the native object,
/// and its Dispose only zeroes the handle. Both getters throw when the native call leaves an
/// exception pending.
/// </summary>
public class IGarsavelStoryboardCommand_SetIn : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetIn(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetIn obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetIn() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetIn(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual LrdClipID GetClipID() {
        // The returned pointer is wrapped in a new LrdClipID with true as its second argument.
        // That wrapper is built before the pending-exception check, so it exists even when the
        // method then throws.
        LrdClipID ret = new LrdClipID(DaysCorePINVOKE.IGarsavelStoryboardCommand_SetIn_GetClipID(swigCPtr), true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual int GetIn() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetIn_GetIn(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
