/// <summary>
/// Reads a native command object's fade-out value as a float, through a handle that Dispose or the
/// finalizer releases. GetFadeOutSec forwards the handle to DaysCorePINVOKE and throws any
/// exception left pending by that call rather than returning the value.
/// </summary>
public class IGarsavelStoryboardCommand_SetFadeOutSec : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetFadeOutSec(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetFadeOutSec obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        // A null wrapper maps to a HandleRef with a zero handle, so a native call that receives it
        // gets a null pointer instead of a managed NullReferenceException being raised here.
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetFadeOutSec() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetFadeOutSec(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual float GetFadeOutSec() {
        float ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetFadeOutSec_GetFadeOutSec(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
