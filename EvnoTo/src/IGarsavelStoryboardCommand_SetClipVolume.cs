/// <summary>
/// Holds a pointer to a native command object and reads its clip ID and volume through
/// DaysCorePINVOKE. Dispose, called directly or by the finalizer, deletes the native object only
/// when this wrapper owns it. It then zeroes the handle, so later getter calls pass a zero pointer.
/// Each getter checks the pending-exception flag after its native call and throws the retrieved
/// exception instead of returning a value.
/// </summary>
public class IGarsavelStoryboardCommand_SetClipVolume : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    internal IGarsavelStoryboardCommand_SetClipVolume(nint cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCommand_SetClipVolume obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCommand_SetClipVolume() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwn) {
                    // The flag is cleared before the delete so the delete runs at most once. A
                    // first Dispose deletes the object and zeroes the handle; a second call, or
                    // the finalizer, finds a zero handle and only suppresses finalization.
                    swigCMemOwn = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCommand_SetClipVolume(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual LrdClipID GetClipID() {
        LrdClipID ret = new LrdClipID(DaysCorePINVOKE.IGarsavelStoryboardCommand_SetClipVolume_GetClipID(swigCPtr), true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual int GetVolume() {
        int ret = DaysCorePINVOKE.IGarsavelStoryboardCommand_SetClipVolume_GetVolume(swigCPtr);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
