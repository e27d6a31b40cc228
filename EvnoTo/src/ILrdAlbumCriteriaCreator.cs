/// <summary>
/// Wraps a native factory whose AssetIDs call builds an ILrdAlbumCriteria from an asset-ID vector
/// and an operator type. Each result is handed over to the caller as an owning wrapper.
/// </summary>
public class ILrdAlbumCriteriaCreator : System.IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdAlbumCriteriaCreator(nint cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(ILrdAlbumCriteriaCreator obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAlbumCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAlbumCriteriaCreator(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdAlbumCriteria AssetIDs(ILrdAssetIDVector assetIDs, LrdArrayOperatorType type) {
    // A null assetIDs becomes a zero pointer through getCPtr, and the operator enum crosses as its
    // int value without validation.
    nint cPtr = DaysCorePINVOKE.ILrdAlbumCriteriaCreator_AssetIDs(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs), (int)type);
    // A zero result becomes null; otherwise the caller receives an owning wrapper and must dispose
    // it, or leave it to the finalizer, to free the native criteria.
    ILrdAlbumCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new ILrdAlbumCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
