/// <summary>
/// Wraps a native criteria object whose only operation, CreateCopy, duplicates it into a new owning
/// wrapper. Disposal follows the same owned-delete rule as the other wrappers.
/// </summary>
public class ILrdAlbumCriteria : System.IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdAlbumCriteria(nint cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(ILrdAlbumCriteria obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAlbumCriteria() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAlbumCriteria(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAlbumCriteria CreateCopy() {
    nint cPtr = DaysCorePINVOKE.ILrdAlbumCriteria_CreateCopy(swigCPtr);
    // A zero result maps to null; a nonzero one gets a wrapper marked as owner, so disposing or
    // finalizing the copy deletes it independently of this object.
    ILrdAlbumCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new ILrdAlbumCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
