/// <summary>
/// Wraps a native command object and reports, as a bool from IsDropFrame, its drop-frame flag. The
/// handle set in the constructor is released by Dispose, which the finalizer also calls.
/// </summary>
public class IGarsavelStoryboardCommand_SetTCMode : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetTCMode(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetTCMode obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetTCMode() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetTCMode(swigCPtr);
                }
                // Zeroing the handle means any call after disposal passes a zero pointer to native
                // code instead of a pointer to a deleted object.
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual bool IsDropFrame() {
        bool ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetTCMode_IsDropFrame(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            // Throwing here keeps a false return value from being mistaken for the result of a
            // failed native call.
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
