/// <summary>
/// Wraps a native criteria-creator object reached through a pointer and exposes factory methods
/// that build catalog search criteria. Each factory passes this instance's handle and its
/// marshalled arguments to a DaysCorePINVOKE entry point, wraps a non-zero returned pointer as a
/// new IGarsavelAssetSmartCatalogCriteria, and then rethrows any exception the native side left
/// pending. Every factory shares the one handle, so they must be called before Dispose clears it.
/// Native memory is released only when the wrapper owns it: Dispose, called directly or from the
/// finalizer, deletes the native object only when the ownership flag is set.
/// </summary>
public class IGarsavelAssetSmartCatalogCriteriaCreator : System.IDisposable 
{
    /// <summary>
    /// HandleRef ties the native pointer to this wrapper, so the garbage collector keeps the
    /// wrapper alive while a native call is using the pointer; Dispose replaces it with a zero
    /// handle.
    /// </summary>
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// True when this wrapper is responsible for deleting the native object; Dispose clears it
    /// before deleting, so the delete happens at most once.
    /// </summary>
    private bool swigCMemOwnBase;

    /// <summary>
    /// cMemoryOwn decides whether Dispose will delete the native object; cPtr is stored as given,
    /// even when it is zero.
    /// </summary>
    internal IGarsavelAssetSmartCatalogCriteriaCreator(System.IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwnBase = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    /// <summary>
    /// Lets other wrappers pass this object to native calls; a null wrapper becomes a zero handle,
    /// so the native side receives a null pointer instead of C# throwing a NullReferenceException.
    /// </summary>
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelAssetSmartCatalogCriteriaCreator obj) {
        return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs Dispose when a caller never disposed explicitly; an explicit Dispose suppresses
    /// finalization, so the finalizer and Dispose do not both do the work.
    /// </summary>
    ~IGarsavelAssetSmartCatalogCriteriaCreator() {
        Dispose();
    }

    public virtual void Dispose() {
        // Locking on the instance serializes concurrent Dispose calls, so two threads cannot both
        // see a non-zero handle and delete twice.
        lock(this) {
            // A zero handle means the object was already disposed or was built from a zero
            // pointer; in that case only SuppressFinalize runs.
            if(swigCPtr.Handle != System.IntPtr.Zero) {
                if(swigCMemOwnBase) {
                    // The flag is cleared before the native delete, so a repeated Dispose cannot
                    // reach the delete again.
                    swigCMemOwnBase = false;
                    DaysCorePINVOKE.delete_IGarsavelAssetSmartCatalogCriteriaCreator(swigCPtr);
                }
                // Clears the handle whether or not this wrapper owned the memory; any factory call
                // made after this passes a zero handle to native code.
                swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
            }
            // Runs on every path, including an already-cleared handle, so the finalizer is
            // suppressed after any Dispose call.
            System.GC.SuppressFinalize(this);
      }
    }

  /// <summary>
  /// Three TagIDs overloads map to three separate native entry points, told apart by their suffix;
  /// this one passes all three arguments, including the includeNotSetTag flag.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria TagIDs(ILrdTagIDVector tagIDs, string name, bool includeNotSetTag) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_0(swigCPtr, ILrdTagIDVector.getCPtr(tagIDs), name, includeNotSetTag);
    // The result is built with ownership set to true, so the returned criteria deletes its own
    // native object; a zero pointer gives null rather than a wrapper around nothing.
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    // Native failures are recorded as a pending exception rather than thrown across the native
    // boundary; the exception is retrieved and thrown here, and the wrapper built on the previous
    // line is then not returned.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits includeNotSetTag; the value used for it is decided by the native entry point, not by C#.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria TagIDs(ILrdTagIDVector tagIDs, string name) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_1(swigCPtr, ILrdTagIDVector.getCPtr(tagIDs), name);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only the tag vector; both the name and the flag are left to the native side.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria TagIDs(ILrdTagIDVector tagIDs) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_2(swigCPtr, ILrdTagIDVector.getCPtr(tagIDs));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The album vector is passed by its handle; the vector's own wrapper keeps ownership of its
  /// contents.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria AlbumIDs(ILrdAlbumIDVector albumIDs) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_AlbumIDs(swigCPtr, ILrdAlbumIDVector.getCPtr(albumIDs));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The six date parts are passed unchanged; C# checks neither their ranges nor whether the first
  /// date comes before the second.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria BetweenDate(int year1, int month1, int day1, int year2, int month2, int day2) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_BetweenDate(swigCPtr, year1, month1, day1, year2, month2, day2);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// levels_bits is forwarded as a raw bit mask; how the bits are read is decided by native code.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FavoriteBitMask(uint levels_bits) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FavoriteBitMask(swigCPtr, levels_bits);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The search text is marshalled as declared on the DaysCorePINVOKE entry point; no trimming or
  /// empty check happens here.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria Search(string text) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_Search(swigCPtr, text);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Builds a criterion from comment text, forwarded unchanged with the same marshalling as Search.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria Comment(string comment) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_Comment(swigCPtr, comment);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The file name string is forwarded unchanged; matching rules are applied by native code.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FileName(string fname) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FileName(swigCPtr, fname);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no arguments; only the creator's handle is sent.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria HaveGpsLocation() {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_HaveGpsLocation(swigCPtr);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Extensions are passed as a string vector handle, so the list can hold any number of entries.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria Extension(ILrdStringVector ext) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_Extension(swigCPtr, ILrdStringVector.getCPtr(ext));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The two FrameSize overloads call separate native entry points; this one adds greaterHeight
  /// alongside the size list.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FrameSize(SIZEVector sizes, int greaterHeight) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FrameSize__SWIG_0(swigCPtr, SIZEVector.getCPtr(sizes), greaterHeight);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only the size list; greaterHeight is left to the native side.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FrameSize(SIZEVector sizes) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FrameSize__SWIG_1(swigCPtr, SIZEVector.getCPtr(sizes));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The AssetCompareFlag enum is cast to its integer value; C# does not check that the value is a
  /// defined member before passing it.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria DataSize(ulong size, AssetCompareFlag flag) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_DataSize(swigCPtr, size, (int)flag);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern as DataSize, taking a duration in seconds and a comparison flag cast to int.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria DurationSec(ulong sec, AssetCompareFlag flag) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_DurationSec(swigCPtr, sec, (int)flag);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Both bounds are passed unchanged as ulong; no ordering check is made, so a reversed range
  /// reaches native code as given.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria DataSizeRange(ulong fromSize, ulong toSize) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_DataSizeRange(swigCPtr, fromSize, toSize);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same bounds handling as DataSizeRange, for durations in seconds.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria DurationSecRange(ulong fromSec, ulong toSec) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_DurationSecRange(swigCPtr, fromSec, toSec);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// flags is forwarded as a raw uint; how its bits are read is decided by native code.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FrameRate(uint flags) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FrameRate(swigCPtr, flags);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Asset types are passed as a vector handle, so several types can be given in one criterion.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria AssetType(GarsavelAssetTypeVector assetTypes) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_AssetType(swigCPtr, GarsavelAssetTypeVector.getCPtr(assetTypes));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// LrdClipType is cast to int for the native call, so the enum's numeric values must match what
  /// the native side expects.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria ClipType(LrdClipType clipType) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_ClipType(swigCPtr, (int)clipType);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Float vectors such as this one are passed by handle; the values are not copied or checked in
  /// C#.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FNumber(ILrdFloatVector fNumberList) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FNumber(swigCPtr, ILrdFloatVector.getCPtr(fNumberList));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same float-vector pattern as FNumber, applied to ISO speed values.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria ISOSpeed(ILrdFloatVector isoSpeedList) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_ISOSpeed(swigCPtr, ILrdFloatVector.getCPtr(isoSpeedList));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same float-vector pattern, applied to shutter speed values.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria ShutterSpeed(ILrdFloatVector shutterSpeedList) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_ShutterSpeed(swigCPtr, ILrdFloatVector.getCPtr(shutterSpeedList));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// option is forwarded unchanged as a uint.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria WhiteBalance(uint option) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_WhiteBalance(swigCPtr, option);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same float-vector pattern, applied to focal length values.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria FocalLength(ILrdFloatVector focalLengthList) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_FocalLength(swigCPtr, ILrdFloatVector.getCPtr(focalLengthList));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Lens model names are passed as a string vector handle, in the same way as Extension.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria LensModel(ILrdStringVector lensModelNames) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_LensModel(swigCPtr, ILrdStringVector.getCPtr(lensModelNames));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The parameter shares the method's name; inside the body the name refers to the vector
  /// argument.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria ExposureBiasValue(ILrdFloatVector ExposureBiasValue) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_ExposureBiasValue(swigCPtr, ILrdFloatVector.getCPtr(ExposureBiasValue));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Color space descriptions are passed as a vector handle; its element type is defined elsewhere.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria ColorSpace(LrdColorSpaceDescriptionVector colorSpaceList) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_ColorSpace(swigCPtr, LrdColorSpaceDescriptionVector.getCPtr(colorSpaceList));
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Like the other string factories, the clip name is forwarded unchanged, and the result follows
  /// the same null and pending-exception rules.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteria ClipName(string clipname) {
    System.IntPtr cPtr = DaysCorePINVOKE.IGarsavelAssetSmartCatalogCriteriaCreator_ClipName(swigCPtr, clipname);
    IGarsavelAssetSmartCatalogCriteria ret = (cPtr == System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
