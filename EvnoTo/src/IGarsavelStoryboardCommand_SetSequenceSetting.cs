/// <summary>
/// Wraps a native command object and reads its sequence setting and drop-frame flag through
/// DaysCorePINVOKE. GetSequenceSetting turns the returned pointer into a new
/// IGarsavelStoryboardSequenceSetting wrapper. IsDropFrame returns a bool and throws any exception
/// the native call left pending. Dispose or the finalizer releases the native object when it is
/// owned.
/// </summary>
public class IGarsavelStoryboardCommand_SetSequenceSetting : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetSequenceSetting(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetSequenceSetting obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetSequenceSetting() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetSequenceSetting(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual IGarsavelStoryboardSequenceSetting GetSequenceSetting() {
        nint cPtr = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetSequenceSetting_GetSequenceSetting(swigCPtr);
        // A zero pointer yields null, so callers must check the result. Any other pointer gets a
        // new wrapper built with true as its second argument, so every call returns a fresh
        // wrapper.
        if (cPtr != System.IntPtr.Zero) {
            return new IGarsavelStoryboardSequenceSetting(cPtr, true);
        }
        return null;
    }
    public virtual bool IsDropFrame() {
        bool ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetSequenceSetting_IsDropFrame(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
