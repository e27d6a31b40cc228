/// <summary>
/// Reads the integer volume held by a native command object through its handle. Its lifetime
/// follows the same pattern as the other command wrappers: the ownership flag comes from the
/// constructor, the native object is deleted on the first owned Dispose, and the handle is zero
/// afterwards.
/// </summary>
public class IGarsavelStoryboardCommand_SetMasterVolume : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetMasterVolume(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetMasterVolume obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetMasterVolume() {
        Dispose();
    }
    public virtual void Dispose() {
        // Locking on this keeps two concurrent Dispose calls from both passing the handle check
        // and deleting the native object twice.
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetMasterVolume(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual int GetVolume() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetMasterVolume_GetVolume(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
