/*
 * Wraps a native asset-criteria factory so managed code can build search conditions. Each builder
 * method passes this wrapper's handle and its converted arguments to a matching DaysCorePINVOKE
 * entry. It then wraps the returned pointer in a new ILrdAssetCriteria marked as owner and
 * rethrows any exception the native call left pending. And and Or take two existing criteria and
 * return a combined one, so conditions can be nested. Dispose, called directly or from the
 * finalizer, deletes the native object only when owned and then zeroes the handle, so every later
 * call here passes a null pointer.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetCriteriaCreator : global::System.IDisposable {
  /// <summary>
  /// Pairs the native pointer with this wrapper; HandleRef keeps the wrapper reachable until each
  /// platform-invoke call that receives it returns, so the finalizer cannot delete the native
  /// object in the middle of a call.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper is responsible for deleting the native object; Dispose clears it
  /// before deleting so the delete happens at most once.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Internal so only this assembly can wrap a raw pointer; pass true for cMemoryOwn only when this
  /// wrapper should delete the native object on Dispose.
  /// </summary>
  internal ILrdAssetCriteriaCreator(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Used whenever a wrapper is handed to a native call; a null wrapper becomes a zero handle, so
  /// the native side receives a null pointer instead of the managed side throwing a
  /// NullReferenceException.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ILrdAssetCriteriaCreator obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization; it releases an
  /// owned native object that would otherwise never be deleted.
  /// </summary>
  ~ILrdAssetCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on this serialises concurrent Dispose calls, so only one caller checks and clears
    // the ownership flag.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // Cleared before the delete so a second Dispose, or the finalizer, cannot delete the
          // same native object again.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAssetCriteriaCreator(swigCPtr);
        }
        // Zeroing the handle makes later Dispose calls skip this block; a non-owning wrapper also
        // reaches here and drops its pointer without deleting anything.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      // Called on every path, including an already-zeroed handle, so the finalizer never runs
      // after an explicit Dispose.
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Every builder below follows the same three steps: call native code with this handle, wrap a
  /// non-zero result as an owning ILrdAssetCriteria or return null for a zero pointer, then throw
  /// any recorded native exception. Because the pending check comes after wrapping, a throw means
  /// the wrapper just built is never returned to the caller.
  /// </summary>
  public virtual ILrdAssetCriteria TagID(GarsavelTagID tagID) {
    // A null tagID reaches native code as a zero handle through GarsavelTagID.getCPtr.
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_TagID(swigCPtr, GarsavelTagID.getCPtr(tagID));
    // Ownership flag true: the returned wrapper, not this creator, is responsible for the new
    // native criteria object.
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    // Native errors cannot cross the call boundary directly; they are stored during the call and
    // rethrown here as managed exceptions.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The LrdArrayOperatorType is cast to int for the call, so its numeric values must match the
  /// numbering the native side expects.
  /// </summary>
  public virtual ILrdAssetCriteria TagIDs(ILrdTagIDVector tagIDs, LrdArrayOperatorType type) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_TagIDs(swigCPtr, ILrdTagIDVector.getCPtr(tagIDs), (int)type);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The name is forwarded unchanged; no null or empty check is done on the managed side.
  /// </summary>
  public virtual ILrdAssetCriteria NotSetTag(string name) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_NotSetTag(swigCPtr, name);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A null albumID is sent as a zero handle, just as in TagID.
  /// </summary>
  public virtual ILrdAssetCriteria AlbumID(LrdAlbumID albumID) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AlbumID(swigCPtr, LrdAlbumID.getCPtr(albumID));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AlbumIDs(ILrdAlbumIDVector albumIDs, LrdArrayOperatorType type) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AlbumIDs(swigCPtr, ILrdAlbumIDVector.getCPtr(albumIDs), (int)type);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no arguments beyond this creator's own handle.
  /// </summary>
  public virtual ILrdAssetCriteria InAlbum() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_InAlbum(swigCPtr);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Year, month and day are forwarded unchecked; a month of 13 or a day of 0 reaches native code
  /// unchanged, and any range handling happens there.
  /// </summary>
  public virtual ILrdAssetCriteria Date(int year, int month, int day) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Date(swigCPtr, year, month, day);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The two dates go out as six separate ints, first date then second. The managed side neither
  /// orders nor validates them, so swapping the triples changes what the native call receives.
  /// </summary>
  public virtual ILrdAssetCriteria BetweenDate(int year1, int month1, int day1, int year2, int month2, int day2) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_BetweenDate(swigCPtr, year1, month1, day1, year2, month2, day2);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The two Favorite overloads use distinct native entry points: _SWIG_0 receives the upper flag
  /// and _SWIG_1 does not, so the one-argument form supplies no value for upper at all.
  /// </summary>
  public virtual ILrdAssetCriteria Favorite(int level, bool upper) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Favorite__SWIG_0(swigCPtr, level, upper);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Favorite(int level) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Favorite__SWIG_1(swigCPtr, level);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The URI string is passed unchanged, with no format check here.
  /// </summary>
  public virtual ILrdAssetCriteria URI(string uri) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_URI(swigCPtr, uri);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The LrdAssetType is sent as its int value.
  /// </summary>
  public virtual ILrdAssetCriteria AssetType(LrdAssetType assetType) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AssetType(swigCPtr, (int)assetType);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes the nested NonDisplayFilterType, sent as its int value, which is 1 or 2 for the declared
  /// members.
  /// </summary>
  public virtual ILrdAssetCriteria NonDisplayFilter(NonDisplayFilterType filter) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_NonDisplayFilter(swigCPtr, (int)filter);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The search text is forwarded as is; an empty or null string is not filtered out on the managed
  /// side.
  /// </summary>
  public virtual ILrdAssetCriteria Search(string text) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Search(swigCPtr, text);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a whole vector of IDs by handle, unlike AssetID below, which takes a single ID.
  /// </summary>
  public virtual ILrdAssetCriteria AssetIDs(ILrdAssetIDVector assetIDs) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AssetIDs(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria AssetID(LrdAssetID assetID) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_AssetID(swigCPtr, LrdAssetID.getCPtr(assetID));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria FileName(string filename) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FileName(swigCPtr, filename);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Extensions are passed as one string-vector handle; a null vector becomes a zero pointer.
  /// </summary>
  public virtual ILrdAssetCriteria Extension(ILrdStringVector exts) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Extension(swigCPtr, ILrdStringVector.getCPtr(exts));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The SIZEVector is passed by handle, so the native side reads its contents directly.
  /// </summary>
  public virtual ILrdAssetCriteria FrameSize(SIZEVector sizes) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FrameSize(swigCPtr, SIZEVector.getCPtr(sizes));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A single int threshold is forwarded unchanged.
  /// </summary>
  public virtual ILrdAssetCriteria FrameSizeGreaterHeight(int height) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FrameSizeGreaterHeight(swigCPtr, height);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The size is a ulong and the comparison mode an AssetCompareFlag cast to int; how the two
  /// combine is decided natively.
  /// </summary>
  public virtual ILrdAssetCriteria DataSize(ulong size, AssetCompareFlag flag) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_DataSize(swigCPtr, size, (int)flag);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same shape as DataSize: a ulong count of seconds plus an AssetCompareFlag sent as int.
  /// </summary>
  public virtual ILrdAssetCriteria DurationSec(ulong sec, AssetCompareFlag flag) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_DurationSec(swigCPtr, sec, (int)flag);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria Comment(string comment) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Comment(swigCPtr, comment);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a raw uint rather than an enum, so any bit pattern passes through. The nested
  /// FrameRateBits values are single bits that can be combined into such a uint.
  /// </summary>
  public virtual ILrdAssetCriteria FrameRate(uint flags) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FrameRate(swigCPtr, flags);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A null id is sent as a zero handle through LrdImportLogID.getCPtr.
  /// </summary>
  public virtual ILrdAssetCriteria ImportLogID(LrdImportLogID id) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ImportLogID(swigCPtr, LrdImportLogID.getCPtr(id));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria InAssetFilePath(ILrdStringVector paths) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_InAssetFilePath(swigCPtr, ILrdStringVector.getCPtr(paths));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no arguments beyond this creator's handle.
  /// </summary>
  public virtual ILrdAssetCriteria HaveGpsLocation() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_HaveGpsLocation(swigCPtr);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ClipType(LrdClipType clipType) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ClipType(swigCPtr, (int)clipType);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This and the other float-vector builders below pass the list by handle only; nothing is copied
  /// or checked on the managed side.
  /// </summary>
  public virtual ILrdAssetCriteria FNumber(ILrdFloatVector fNumberList) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FNumber(swigCPtr, ILrdFloatVector.getCPtr(fNumberList));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ISOSpeed(ILrdFloatVector isoSpeedList) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ISOSpeed(swigCPtr, ILrdFloatVector.getCPtr(isoSpeedList));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ShutterSpeed(ILrdFloatVector shutterSpeedList) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ShutterSpeed(swigCPtr, ILrdFloatVector.getCPtr(shutterSpeedList));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The option is a raw uint forwarded unchanged, with no enum restricting its values here.
  /// </summary>
  public virtual ILrdAssetCriteria WhiteBalance(uint option) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_WhiteBalance(swigCPtr, option);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria FocalLength(ILrdFloatVector focalLengthList) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_FocalLength(swigCPtr, ILrdFloatVector.getCPtr(focalLengthList));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Model names are passed as one string-vector handle.
  /// </summary>
  public virtual ILrdAssetCriteria LensModel(ILrdStringVector lensModelNames) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_LensModel(swigCPtr, ILrdStringVector.getCPtr(lensModelNames));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ExposureBiasValue(ILrdFloatVector ExposureBiasValue) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ExposureBiasValue(swigCPtr, ILrdFloatVector.getCPtr(ExposureBiasValue));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The colour-space list is passed by handle like the other vector arguments.
  /// </summary>
  public virtual ILrdAssetCriteria ColorSpace(LrdColorSpaceDescriptionVector colorSpaceList) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ColorSpace(swigCPtr, LrdColorSpaceDescriptionVector.getCPtr(colorSpaceList));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria HighDynamicRange() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_HighDynamicRange(swigCPtr);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Device URIs are passed as a string-vector handle; a null vector becomes a zero pointer.
  /// </summary>
  public virtual ILrdAssetCriteria ExcludeOfflineDrive(ILrdStringVector deviceURIs) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ExcludeOfflineDrive(swigCPtr, ILrdStringVector.getCPtr(deviceURIs));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetCriteria ClipName(string clipname) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_ClipName(swigCPtr, clipname);
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Both operands are passed by handle only, and nothing here changes their wrappers or ownership
  /// flags. Either operand may be null, which is sent as a zero pointer. The combined result is a
  /// new owning wrapper.
  /// </summary>
  public virtual ILrdAssetCriteria And(ILrdAssetCriteria pLrdAssetCriteria1, ILrdAssetCriteria pLrdAssetCriteria2) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_And(swigCPtr, ILrdAssetCriteria.getCPtr(pLrdAssetCriteria1), ILrdAssetCriteria.getCPtr(pLrdAssetCriteria2));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same handling as And: two criteria handles in, one new owning criteria out.
  /// </summary>
  public virtual ILrdAssetCriteria Or(ILrdAssetCriteria pLrdAssetCriteria1, ILrdAssetCriteria pLrdAssetCriteria2) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdAssetCriteriaCreator_Or(swigCPtr, ILrdAssetCriteria.getCPtr(pLrdAssetCriteria1), ILrdAssetCriteria.getCPtr(pLrdAssetCriteria2));
    ILrdAssetCriteria ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  
  /// <summary>
  /// Each member is a distinct single bit: 1 through 2048 for the first twelve, then 536870912 (bit
  /// 29) and 1073741824 (bit 30). Members can therefore be combined with the | operator and tested
  /// with &amp;; for example, FrameRate_60p | FrameRate_24p is 257.
  /// </summary>
  public enum FrameRateBits {
    FrameRate_60p = 1,
    FrameRate_5994p = 2,
    FrameRate_5994i = 4,
    FrameRate_50p = 8,
    FrameRate_50i = 16,
    FrameRate_30p = 32,
    FrameRate_2997p = 64,
    FrameRate_25p = 128,
    FrameRate_24p = 256,
    FrameRate_2398p = 512,
    FrameRate_15p = 1024,
    FrameRate_12p = 2048,
    FrameRate_Still = 536870912,
    FrameRate_Other = 1073741824
  }

  /// <summary>
  /// The two values, 1 and 2, are passed to NonDisplayFilter as ints.
  /// </summary>
  public enum NonDisplayFilterType {
    NonDisplayFilterType_Display = 1,
    NonDisplayFilterType_NonDisplay = 2
  }

}
