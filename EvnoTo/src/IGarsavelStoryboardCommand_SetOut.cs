/// <summary>
/// Exposes the clip ID and integer out point of a native command object. The constructor takes a
/// pointer and an ownership flag. getCPtr lets other wrappers pass this object's handle to native
/// calls, and a null object becomes a zero handle. Dispose, which the finalizer also runs, deletes
/// the native object once when it is owned.
/// </summary>
public class IGarsavelStoryboardCommand_SetOut : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetOut(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetOut obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetOut() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetOut(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual LrdClipID GetClipID() {
        LrdClipID ret = new LrdClipID(DaysCorePINVOKE.IGarsavelStoryboardCommand_SetOut_GetClipID(swigCPtr), true);
        // This check follows every native call. If the call left an exception pending, Retrieve
        // supplies it and the method throws instead of returning the value it just read.
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual int GetOut() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetOut_GetOut(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
