/*
 * Wraps a single asset object behind a raw pointer and reads its metadata one field per call
 * through DaysCorePINVOKE. Each getter passes the stored handle and converts the result into a
 * managed value, an enum cast or a wrapper object. It then rethrows any exception the call left
 * pending. Getters that receive a pointer return null for a zero pointer and otherwise an owning
 * wrapper. GetID, GetFrameRate, GetFrameSize, GetPixelAspect and GetColorSpaceDescription always
 * construct an owning wrapper with no null check. Dispose frees the object only when this wrapper
 * owns it, and the finalizer does the same if Dispose was skipped.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdAssetReader : IDisposable {
  /// <summary>
  /// Pointer to the asset object. It becomes IntPtr.Zero after Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the object. It is cleared before the delete, so the delete
  /// happens at most once.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Wraps an existing pointer. cMemoryOwn decides whether Dispose will delete it.
  /// </summary>
  internal ILrdAssetReader(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Converts a wrapper to the handle other calls expect, and maps null to a zero handle.
  /// </summary>
  internal static HandleRef getCPtr(ILrdAssetReader obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was not called first, because Dispose suppresses finalization.
  /// </summary>
  ~ILrdAssetReader() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock means two concurrent Dispose calls cannot both see a nonzero handle and delete
    // twice.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdAssetReader(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every call, so after any Dispose the finalizer no longer runs.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The LrdAssetID wrapper is constructed before the pending-exception check. If the call raised,
  /// the exception propagates and that wrapper is left for garbage collection.
  /// </summary>
  public virtual LrdAssetID GetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdAssetReader_GetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Strings come back already converted to managed strings. Nothing here maps an empty result to
  /// null or the reverse.
  /// </summary>
  public virtual string GetComment() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetComment(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool GetNonDisplay() {
    bool ret = DaysCorePINVOKE.ILrdAssetReader_GetNonDisplay(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetFavorite() {
    int ret = DaysCorePINVOKE.ILrdAssetReader_GetFavorite(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The integer from the call is cast to LrdAssetType without validation. A value that matches no
  /// named member still comes back as that number.
  /// </summary>
  public virtual LrdAssetType GetAssetType() {
    LrdAssetType ret = (LrdAssetType)DaysCorePINVOKE.ILrdAssetReader_GetAssetType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetURI() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// assetOriginal is passed straight through. This overload and the parameterless one call
  /// separate functions, and what the latter passes in its place is not decided here.
  /// </summary>
  public virtual ILrdAssetTime GetShootDate(bool assetOriginal) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetShootDate__SWIG_0(swigCPtr, assetOriginal);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Calls its own native entry rather than forwarding to the overload above. Like it, this returns
  /// null for a zero pointer and an owning ILrdAssetTime otherwise.
  /// </summary>
  public virtual ILrdAssetTime GetShootDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetShootDate__SWIG_1(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern as the other date getters: a zero pointer means null, which callers must handle
  /// before reading the time.
  /// </summary>
  public virtual ILrdAssetTime GetLastWriteDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetLastWriteDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unsigned 64-bit as returned. Casting it to long overflows for values above long.MaxValue.
  /// </summary>
  public virtual ulong GetDataSize() {
    ulong ret = DaysCorePINVOKE.ILrdAssetReader_GetDataSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer. Otherwise the caller owns the ILrdAssetDuration and should
  /// dispose it.
  /// </summary>
  public virtual ILrdAssetDuration GetDuration() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetDuration(swigCPtr);
    ILrdAssetDuration ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetDuration(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Structured time code, or null for a zero pointer. GetRawTimeCode below returns the plain uint
  /// form instead.
  /// </summary>
  public virtual ILrdAssetTimeCode GetTimeCode() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetTimeCode(swigCPtr);
    ILrdAssetTimeCode ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTimeCode(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passed back as received, with no conversion to ILrdAssetTimeCode.
  /// </summary>
  public virtual uint GetRawTimeCode() {
    uint ret = DaysCorePINVOKE.ILrdAssetReader_GetRawTimeCode(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Always returns a new owning CtsFraction, even though no zero-pointer check is made here.
  /// </summary>
  public virtual CtsFraction GetFrameRate() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ILrdAssetReader_GetFrameRate(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unchecked cast to CtsField, like the other enum getters.
  /// </summary>
  public virtual CtsField GetFieldOrder() {
    CtsField ret = (CtsField)DaysCorePINVOKE.ILrdAssetReader_GetFieldOrder(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool HaveGpsLocation() {
    bool ret = DaysCorePINVOKE.ILrdAssetReader_HaveGpsLocation(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Always constructs an owning SIZE wrapper from the returned pointer.
  /// </summary>
  public virtual SIZE GetFrameSize() {
    SIZE ret = new SIZE(DaysCorePINVOKE.ILrdAssetReader_GetFrameSize(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The next four date getters share one rule: a zero pointer yields null, and anything else
  /// yields an ILrdAssetTime that owns its object.
  /// </summary>
  public virtual ILrdAssetTime GetRegisterDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetRegisterDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetRemovedDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetRemovedDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetImportDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetImportDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// String returned as converted by the call. It is read separately from GetImportDate.
  /// </summary>
  public virtual string GetImportName() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetImportName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetTime GetDeletedDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdAssetReader_GetDeletedDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The audio getters from here return long values exactly as the call reports them. They apply no
  /// unit conversion or range check.
  /// </summary>
  public virtual long GetSamplingRate() {
    long ret = DaysCorePINVOKE.ILrdAssetReader_GetSamplingRate(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual long GetBitsPerSample() {
    long ret = DaysCorePINVOKE.ILrdAssetReader_GetBitsPerSample(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual long GetTotalSamples() {
    long ret = DaysCorePINVOKE.ILrdAssetReader_GetTotalSamples(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual long GetNumberOfAudioChannel() {
    long ret = DaysCorePINVOKE.ILrdAssetReader_GetNumberOfAudioChannel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Read through its own call, separate from GetURI.
  /// </summary>
  public virtual string GetOriginalURI() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetOriginalURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Both frame getters return int exactly as received.
  /// </summary>
  public virtual int GetPosterFrame() {
    int ret = DaysCorePINVOKE.ILrdAssetReader_GetPosterFrame(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual int GetTotalFrames() {
    int ret = DaysCorePINVOKE.ILrdAssetReader_GetTotalFrames(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetVideoFormat() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetVideoFormat(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Always a new owning CtsFraction, built the same way as GetFrameRate.
  /// </summary>
  public virtual CtsFraction GetPixelAspect() {
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.ILrdAssetReader_GetPixelAspect(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unchecked cast to LrdClipType.
  /// </summary>
  public virtual LrdClipType GetClipType() {
    LrdClipType ret = (LrdClipType)DaysCorePINVOKE.ILrdAssetReader_GetClipType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unsigned 64-bit value returned unchanged.
  /// </summary>
  public virtual ulong GetGroupID() {
    ulong ret = DaysCorePINVOKE.ILrdAssetReader_GetGroupID(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetExtension() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetExtension(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsChecked() {
    bool ret = DaysCorePINVOKE.ILrdAssetReader_IsChecked(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The exposure getters return float values as received, with no conversion to other units.
  /// </summary>
  public virtual float GetFnumber() {
    float ret = DaysCorePINVOKE.ILrdAssetReader_GetFnumber(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetISOSpeed() {
    float ret = DaysCorePINVOKE.ILrdAssetReader_GetISOSpeed(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetShutterSpeed() {
    float ret = DaysCorePINVOKE.ILrdAssetReader_GetShutterSpeed(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unchecked cast to LrdWhiteBalanceOption, so out-of-range integers pass through.
  /// </summary>
  public virtual LrdWhiteBalanceOption GetWhiteBalance() {
    LrdWhiteBalanceOption ret = (LrdWhiteBalanceOption)DaysCorePINVOKE.ILrdAssetReader_GetWhiteBalance(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetFocalLength() {
    float ret = DaysCorePINVOKE.ILrdAssetReader_GetFocalLength(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual string GetLensModel() {
    string ret = DaysCorePINVOKE.ILrdAssetReader_GetLensModel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual float GetExposureBiasValue() {
    float ret = DaysCorePINVOKE.ILrdAssetReader_GetExposureBiasValue(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// original is forwarded unchanged. The result is always wrapped as an owning
  /// LrdColorSpaceDescription, with no zero-pointer check.
  /// </summary>
  public virtual LrdColorSpaceDescription GetColorSpaceDescription(bool original) {
    LrdColorSpaceDescription ret = new LrdColorSpaceDescription(DaysCorePINVOKE.ILrdAssetReader_GetColorSpaceDescription(swigCPtr, original), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
