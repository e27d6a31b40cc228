/// <summary>
/// Wraps a native command object and reads its fade-in value as a float. The pointer and ownership
/// flag are set once in the constructor. Dispose releases the native object when it is owned and
/// leaves a zero handle behind, and the finalizer routes into the same Dispose.
/// </summary>
public class IGarsavelStoryboardCommand_SetFadeInSec : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetFadeInSec(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        // Passing this as the HandleRef wrapper keeps this object from being collected while a
        // native call that received the handle is still running.
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetFadeInSec obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetFadeInSec() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetFadeInSec(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual float GetFadeInSec() {
        float ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetFadeInSec_GetFadeInSec(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
