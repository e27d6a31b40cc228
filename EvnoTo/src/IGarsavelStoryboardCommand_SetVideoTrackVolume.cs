/// <summary>
/// Holds a handle to a native command object and reads its integer volume. The integer comes
/// straight from DaysCorePINVOKE with no range check here. It is returned only when no exception is
/// pending after the call.
/// </summary>
public class IGarsavelStoryboardCommand_SetVideoTrackVolume : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetVideoTrackVolume(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetVideoTrackVolume obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetVideoTrackVolume() {
        Dispose();
    }
    /// <summary>
    /// This method is virtual, and the finalizer calls it too. A first call on an owned wrapper
    /// clears the flag, deletes the native object and zeroes the handle, while each later call only
    /// suppresses finalization.
    /// </summary>
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetVideoTrackVolume(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual int GetVolume() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetVideoTrackVolume_GetVolume(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
