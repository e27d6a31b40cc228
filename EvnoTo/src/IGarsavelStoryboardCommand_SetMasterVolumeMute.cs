/// <summary>
/// Wraps a native command object and reports its mute state as a bool through DaysCorePINVOKE.
/// Disposal deletes the native object only when this wrapper owns it and leaves the handle zero.
/// After that, any later GetVolumeMute call hands a zero pointer to native code.
/// </summary>
public class IGarsavelStoryboardCommand_SetMasterVolumeMute : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetMasterVolumeMute(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetMasterVolumeMute obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetMasterVolumeMute() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetMasterVolumeMute(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            // This runs even when the handle was already zero, so finalization is suppressed after
            // any Dispose call, including a repeated one.
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual bool GetVolumeMute() {
        bool ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetMasterVolumeMute_GetVolumeMute(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
