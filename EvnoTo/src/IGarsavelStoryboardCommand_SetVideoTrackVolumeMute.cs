/// <summary>
/// Wraps a native command object and returns its mute flag as a bool through DaysCorePINVOKE.
/// Ownership comes from the constructor's cMemoryOwn argument. An owned wrapper deletes the native
/// object on its first Dispose, while an unowned one only drops its handle.
/// </summary>
public class IGarsavelStoryboardCommand_SetVideoTrackVolumeMute : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetVideoTrackVolumeMute(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        // The HandleRef ties the pointer to this wrapper, so the wrapper stays reachable for the
        // length of each native call that receives the handle.
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetVideoTrackVolumeMute obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetVideoTrackVolumeMute() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetVideoTrackVolumeMute(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual bool GetVolumeMute() {
        bool ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetVideoTrackVolumeMute_GetVolumeMute(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
