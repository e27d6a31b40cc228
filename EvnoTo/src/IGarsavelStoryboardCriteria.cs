/// <summary>
/// Wraps a native criteria object of the kind that IGarsavelStoryboardCriteriaCreator builds and
/// combines. The public constructor asks DaysCorePINVOKE for a new native object and owns it, so
/// Dispose or the finalizer deletes it. The internal constructor wraps an existing pointer with a
/// caller-chosen ownership flag.
/// </summary>
public class IGarsavelStoryboardCriteria : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// This flag is private, unlike the protected flag in the command wrappers, so only this class
    /// decides whether Dispose deletes the native object.
    /// </summary>
    private bool swigCMemOwnBase;
    internal IGarsavelStoryboardCriteria(nint cPtr, bool cMemoryOwn) {
        swigCMemOwnBase = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCriteria obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCriteria() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwnBase) {
                    swigCMemOwnBase = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCriteria(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public IGarsavelStoryboardCriteria() : this(DaysCorePINVOKE.new_IGarsavelStoryboardCriteria(), true) {
    }
}
