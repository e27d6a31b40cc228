/*
 * Exposes a native media-library core to C# as static members of DaysCore, and each member
 * forwards to a matching DaysCorePINVOKE entry point. Managed wrapper objects go in as raw
 * pointers taken with their getCPtr methods. Native pointers that come back are wrapped in a new
 * managed object, or turned into null when the pointer is IntPtr.Zero. Native errors are not
 * thrown across the boundary: many methods check DaysCorePINVOKE.SWIGPendingException.Pending
 * after the call and rethrow the staged exception with Retrieve. Constants are read from native
 * code once, when the class is initialized, while a few properties read their value again on every
 * get.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// No member keeps mutable managed state. Fields are readonly and methods only forward their
/// arguments, so whatever state exists, and any order in which calls must be made, lives behind
/// DaysCorePINVOKE.
/// </summary>
public class DaysCore {
  /// <summary>
  /// Wraps the native result directly in a CtsProcessTargetField constructed with true, with no
  /// null test and no pending-exception check. Both uints are passed through unchanged.
  /// </summary>
  public static CtsProcessTargetField MakeProcessTargetField(uint i, uint n) {
    return new CtsProcessTargetField(DaysCorePINVOKE.MakeProcessTargetField(i, n), true);
  }

  public static CtsField GetField(CtsProcessTargetField field) {
    // The field wrapper goes in as its raw native pointer, and the native side answers with a
    // plain int.
    int ret = DaysCorePINVOKE.GetField(CtsProcessTargetField.getCPtr(field));
    // The pending slot is tested before the cast, so a staged native error always wins over the
    // returned int.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // A C# enum cast never fails. An int that matches no named CtsField member still comes back as
    // an unnamed CtsField value rather than throwing.
    return (CtsField)ret;
  }

  /// <summary>
  /// Frame and sample counts are converted to and from a fixed-point long entirely in native code,
  /// and the scale is not visible here. None of these six conversions checks the pending slot, so
  /// they return whatever the native call returns.
  /// </summary>
  public static long CtsFrameToFixed(int val) {
    return DaysCorePINVOKE.CtsFrameToFixed(val);
  }

  /// <summary>
  /// The float overload can lose precision for large fixed values that the double overload below
  /// keeps, because float has a 24-bit mantissa.
  /// </summary>
  public static float CtsFrameFixedToFloat(long val) {
    return DaysCorePINVOKE.CtsFrameFixedToFloat(val);
  }

  public static double CtsFrameFixedToDouble(long val) {
    return DaysCorePINVOKE.CtsFrameFixedToDouble(val);
  }

  /// <summary>
  /// Unlike CtsFrameToFixed, which takes an int, the sample variant takes a long as input. Sample
  /// counts beyond int range can therefore be converted without truncation here.
  /// </summary>
  public static long CtsSampleToFixed(long val) {
    return DaysCorePINVOKE.CtsSampleToFixed(val);
  }

  public static float CtsSampleFixedToFloat(long val) {
    return DaysCorePINVOKE.CtsSampleFixedToFloat(val);
  }

  public static double CtsSampleFixedToDouble(long val) {
    return DaysCorePINVOKE.CtsSampleFixedToDouble(val);
  }

  /// <summary>
  /// Both CtsPixFlag values are cast to int, so every bit of each flag set reaches the native test
  /// unchanged. The any/all comparison itself is done natively.
  /// </summary>
  public static bool includes_any(CtsPixFlag a, CtsPixFlag b) {
    return DaysCorePINVOKE.includes_any((int)a, (int)b);
  }

  /// <summary>
  /// Shares the casting rule of includes_any and differs only in which native test decides the
  /// result.
  /// </summary>
  public static bool includes_all(CtsPixFlag a, CtsPixFlag b) {
    return DaysCorePINVOKE.includes_all((int)a, (int)b);
  }

  /// <summary>
  /// Each overload binds to its own native entry point (__SWIG_0, _1, _2) rather than supplying
  /// defaults in C#. Arguments left out here are simply not passed, and whatever the native side
  /// uses for them applies.
  /// </summary>
  public static void LrdCoreInitialize(string pszLanguageName, bool bNoUI) {
    DaysCorePINVOKE.LrdCoreInitialize__SWIG_0(pszLanguageName, bNoUI);
    // Initialization errors raised in native code surface as a managed exception at this point,
    // not as a return value.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Passes only the language name to its own entry point; the no-UI flag is not sent from C#.
  /// </summary>
  public static void LrdCoreInitialize(string pszLanguageName) {
    DaysCorePINVOKE.LrdCoreInitialize__SWIG_1(pszLanguageName);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Sends no arguments at all, so both the language and the no-UI choice are left to the native
  /// entry point.
  /// </summary>
  public static void LrdCoreInitialize() {
    DaysCorePINVOKE.LrdCoreInitialize__SWIG_2();
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Forwards all five strings in the order given. The pending check turns a native rejection of
  /// them into a managed exception.
  /// </summary>
  public static void SetS3AccessKey(string id, string secretKey, string accessKey, string folder, string region) {
    DaysCorePINVOKE.SetS3AccessKey(id, secretKey, accessKey, folder, region);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Takes the same id string that SetS3AccessKey received and returns the native bool after the
  /// pending check has had a chance to throw.
  /// </summary>
  public static bool RemoveS3AccessKey(string id) {
    bool ret = DaysCorePINVOKE.RemoveS3AccessKey(id);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Neither uninitialize step checks the pending slot. A native error staged during either call is
  /// not rethrown by these methods.
  /// </summary>
  public static void LrdCorePreUninitialize() {
    DaysCorePINVOKE.LrdCorePreUninitialize();
  }

  public static void LrdCoreUninitialize() {
    DaysCorePINVOKE.LrdCoreUninitialize();
  }

  /// <summary>
  /// A plain forward with no result and no pending-exception check.
  /// </summary>
  public static void LrdCoreDisableCallbacks() {
    DaysCorePINVOKE.LrdCoreDisableCallbacks();
  }

  /// <summary>
  /// Unlike the initialize overloads, this takes only a language name. The pending check makes a
  /// rejected name throw here.
  /// </summary>
  public static void LrdCoreChangeLanguage(string LanguageName) {
    DaysCorePINVOKE.LrdCoreChangeLanguage(LanguageName);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// HandleRef with a null wrapper keeps no managed object alive for the call. The raw pointer is
  /// passed as is, and the memory it points to must stay valid until the native call returns.
  /// </summary>
  public static void LrdCoreGenerateCrashDump(System.IntPtr pException) {
    DaysCorePINVOKE.LrdCoreGenerateCrashDump(new HandleRef(null, pException));
  }

  /// <summary>
  /// Every static readonly field below runs its native getter once, during type initialization of
  /// DaysCore, and later native changes never reach these copies. If any getter throws, the runtime
  /// reports a TypeInitializationException and DaysCore stays unusable for the rest of the process.
  /// </summary>
  public static readonly int CtsTimeCodeConstNoInfo = DaysCorePINVOKE.CtsTimeCodeConstNoInfo_get();
  public static readonly int CtsTimeCodeConstHoursMask = DaysCorePINVOKE.CtsTimeCodeConstHoursMask_get();
  /// <summary>
  /// The time-code constants come as Mask/Bits pairs of plain ints. No managed type ties a mask to
  /// its partner, so a caller unpacking a time code must pick the matching pair itself.
  /// </summary>
  public static readonly int CtsTimeCodeConstHoursBits = DaysCorePINVOKE.CtsTimeCodeConstHoursBits_get();
  public static readonly int CtsTimeCodeConstHTensMask = DaysCorePINVOKE.CtsTimeCodeConstHTensMask_get();
  public static readonly int CtsTimeCodeConstHTensBits = DaysCorePINVOKE.CtsTimeCodeConstHTensBits_get();
  public static readonly int CtsTimeCodeConstHUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstHUnitsMask_get();
  public static readonly int CtsTimeCodeConstHUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstHUnitsBits_get();
  public static readonly int CtsTimeCodeConstMinutesMask = DaysCorePINVOKE.CtsTimeCodeConstMinutesMask_get();
  public static readonly int CtsTimeCodeConstMinutesBits = DaysCorePINVOKE.CtsTimeCodeConstMinutesBits_get();
  public static readonly int CtsTimeCodeConstMTensMask = DaysCorePINVOKE.CtsTimeCodeConstMTensMask_get();
  public static readonly int CtsTimeCodeConstMTensBits = DaysCorePINVOKE.CtsTimeCodeConstMTensBits_get();
  public static readonly int CtsTimeCodeConstMUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstMUnitsMask_get();
  public static readonly int CtsTimeCodeConstMUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstMUnitsBits_get();
  public static readonly int CtsTimeCodeConstSecondsMask = DaysCorePINVOKE.CtsTimeCodeConstSecondsMask_get();
  public static readonly int CtsTimeCodeConstSecondsBits = DaysCorePINVOKE.CtsTimeCodeConstSecondsBits_get();
  public static readonly int CtsTimeCodeConstSTensMask = DaysCorePINVOKE.CtsTimeCodeConstSTensMask_get();
  public static readonly int CtsTimeCodeConstSTensBits = DaysCorePINVOKE.CtsTimeCodeConstSTensBits_get();
  public static readonly int CtsTimeCodeConstSUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstSUnitsMask_get();
  public static readonly int CtsTimeCodeConstSUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstSUnitsBits_get();
  public static readonly int CtsTimeCodeConstFramesMask = DaysCorePINVOKE.CtsTimeCodeConstFramesMask_get();
  public static readonly int CtsTimeCodeConstFramesBits = DaysCorePINVOKE.CtsTimeCodeConstFramesBits_get();
  public static readonly int CtsTimeCodeConstFTensMask = DaysCorePINVOKE.CtsTimeCodeConstFTensMask_get();
  public static readonly int CtsTimeCodeConstFTensBits = DaysCorePINVOKE.CtsTimeCodeConstFTensBits_get();
  public static readonly int CtsTimeCodeConstFUnitsMask = DaysCorePINVOKE.CtsTimeCodeConstFUnitsMask_get();
  public static readonly int CtsTimeCodeConstFUnitsBits = DaysCorePINVOKE.CtsTimeCodeConstFUnitsBits_get();
  /// <summary>
  /// Both the Field30 and the Field25 pair are read, so code that handles time codes has separate
  /// constants for each of the two rates these names carry.
  /// </summary>
  public static readonly int CtsTimeCodeConstField30Mask = DaysCorePINVOKE.CtsTimeCodeConstField30Mask_get();
  public static readonly int CtsTimeCodeConstField30Bits = DaysCorePINVOKE.CtsTimeCodeConstField30Bits_get();
  public static readonly int CtsTimeCodeConstField25Mask = DaysCorePINVOKE.CtsTimeCodeConstField25Mask_get();
  public static readonly int CtsTimeCodeConstField25Bits = DaysCorePINVOKE.CtsTimeCodeConstField25Bits_get();
  public static readonly int CtsTimeCodeConstDropFrameMask = DaysCorePINVOKE.CtsTimeCodeConstDropFrameMask_get();
  public static readonly int CtsTimeCodeConstDropFrame = DaysCorePINVOKE.CtsTimeCodeConstDropFrame_get();
  public static readonly int CtsTimeCodeConstNonDropFrame = DaysCorePINVOKE.CtsTimeCodeConstNonDropFrame_get();
  /// <summary>
  /// The sub-frame constants again come in Mask/Bits pairs, five for the 30 group and five for the
  /// 25 group, and each is read once like the rest.
  /// </summary>
  public static readonly int CtsTimeCodeConstSubFrame130Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame130Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame130Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame130Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame230Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame230Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame230Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame230Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame330Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame330Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame330Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame330Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame430Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame430Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame430Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame430Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame530Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame530Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame530Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame530Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame125Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame125Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame125Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame125Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame225Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame225Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame225Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame225Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame325Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame325Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame325Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame325Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame425Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame425Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame425Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame425Bits_get();
  public static readonly int CtsTimeCodeConstSubFrame525Mask = DaysCorePINVOKE.CtsTimeCodeConstSubFrame525Mask_get();
  public static readonly int CtsTimeCodeConstSubFrame525Bits = DaysCorePINVOKE.CtsTimeCodeConstSubFrame525Bits_get();
  /// <summary>
  /// The recording-date group follows the same once-only read and the same Mask/Bits pairing as the
  /// time-code group above.
  /// </summary>
  public static readonly int CtsRecDateConstNoInfo = DaysCorePINVOKE.CtsRecDateConstNoInfo_get();
  public static readonly int CtsRecDateConstYearMask = DaysCorePINVOKE.CtsRecDateConstYearMask_get();
  public static readonly int CtsRecDateConstYearBits = DaysCorePINVOKE.CtsRecDateConstYearBits_get();
  public static readonly int CtsRecDateConstWeekMask = DaysCorePINVOKE.CtsRecDateConstWeekMask_get();
  public static readonly int CtsRecDateConstWeekBits = DaysCorePINVOKE.CtsRecDateConstWeekBits_get();
  public static readonly int CtsRecDateConstMonthMask = DaysCorePINVOKE.CtsRecDateConstMonthMask_get();
  public static readonly int CtsRecDateConstMonthBits = DaysCorePINVOKE.CtsRecDateConstMonthBits_get();
  public static readonly int CtsRecDateConstDayMask = DaysCorePINVOKE.CtsRecDateConstDayMask_get();
  public static readonly int CtsRecDateConstDayBits = DaysCorePINVOKE.CtsRecDateConstDayBits_get();
  public static readonly int CtsRecDateConstTimeZoneMask = DaysCorePINVOKE.CtsRecDateConstTimeZoneMask_get();
  public static readonly int CtsRecDateConstTimeZoneBits = DaysCorePINVOKE.CtsRecDateConstTimeZoneBits_get();
  /// <summary>
  /// These two time-zone values sit beside the TimeZone mask and bits as separate ints; how they
  /// combine is decided natively.
  /// </summary>
  public static readonly int CtsRecDateConstTimeZoneDS = DaysCorePINVOKE.CtsRecDateConstTimeZoneDS_get();
  public static readonly int CtsRecDateConstTimeZoneTM = DaysCorePINVOKE.CtsRecDateConstTimeZoneTM_get();
  /// <summary>
  /// Interface identifiers arrive as strings, not as Guid values. Comparing one with a System.Guid
  /// needs an explicit parse first.
  /// </summary>
  public static readonly string IID_S_ICtsPlugInExporterInfo = DaysCorePINVOKE.IID_S_ICtsPlugInExporterInfo_get();
  public static readonly string IID_S_ICtsPlugInExporter = DaysCorePINVOKE.IID_S_ICtsPlugInExporter_get();
  public static readonly string IID_S_ICtsPlugInExporterQueryFormat = DaysCorePINVOKE.IID_S_ICtsPlugInExporterQueryFormat_get();
  public static readonly string IID_S_ICtsExporterData = DaysCorePINVOKE.IID_S_ICtsExporterData_get();
  public static readonly string IID_S_ICtsExporterData2 = DaysCorePINVOKE.IID_S_ICtsExporterData2_get();

  /// <summary>
  /// The folder and name getters below return native strings without a pending check, and each call
  /// asks the native side again rather than caching.
  /// </summary>
  public static string LrdDataFolder() {
    return DaysCorePINVOKE.LrdDataFolder();
  }

  /// <summary>
  /// A second, separate folder getter. Choosing between it and LrdDataFolder is left to callers.
  /// </summary>
  public static string LrdDataFolderOld() {
    return DaysCorePINVOKE.LrdDataFolderOld();
  }

  public static string LrdContentDBName() {
    return DaysCorePINVOKE.LrdContentDBName();
  }

  public static string LrdThumbnailFolderName() {
    return DaysCorePINVOKE.LrdThumbnailFolderName();
  }

  public static string LrdThumbnailDBName() {
    return DaysCorePINVOKE.LrdThumbnailDBName();
  }

  /// <summary>
  /// Unlike the readonly fields, this is a property, so every get makes a fresh native call and
  /// reflects the current native value.
  /// </summary>
  public static ulong LrdSecondConstInvalid { get {
      return DaysCorePINVOKE.LrdSecondConstInvalid_get();
    }
  }

  /// <summary>
  /// Read on each get like LrdSecondConstInvalid. The result is an int here, while the EDIUS
  /// variant below returns a float.
  /// </summary>
  public static int LrdAudioGainLowerLimitDays { get {
      return DaysCorePINVOKE.LrdAudioGainLowerLimitDays_get();
    }
  }

  /// <summary>
  /// Returns a float, so the two gain lower limits are kept in different numeric types and are not
  /// directly interchangeable.
  /// </summary>
  public static float LrdAudioGainLowerLimitEDIUS { get {
      return DaysCorePINVOKE.LrdAudioGainLowerLimitEDIUS_get();
    }
  }

  /// <summary>
  /// Read once at type initialization, like the time-code constants.
  /// </summary>
  public static readonly int LrdThumbnailSizeS = DaysCorePINVOKE.LrdThumbnailSizeS_get();
  public static readonly int LrdThumbnailSizeM = DaysCorePINVOKE.LrdThumbnailSizeM_get();
  public static readonly bool LrdEnabledProtect = DaysCorePINVOKE.LrdEnabledProtect_get();
  /// <summary>
  /// Numerator and denominator are exposed as two separate ints, and no ratio is computed here. A
  /// caller that divides them as ints gets a truncated quotient, for example 1 / 3 gives 0.
  /// </summary>
  public static readonly int LrdThumbnailPotisionNumerator = DaysCorePINVOKE.LrdThumbnailPotisionNumerator_get();
  public static readonly int LrdThumbnailPotisionDenominator = DaysCorePINVOKE.LrdThumbnailPotisionDenominator_get();
  /// <summary>
  /// Error codes read once as ints. They can be compared with an hr value such as the one
  /// LrdLcGetErrorString takes.
  /// </summary>
  public static readonly int E_LRD_CANTOPENDBFILE = DaysCorePINVOKE.E_LRD_CANTOPENDBFILE_get();
  public static readonly int E_LRD_CANTCONVERTURI = DaysCorePINVOKE.E_LRD_CANTCONVERTURI_get();
  public static readonly int E_LRD_INVALID_CRITERIAOPTION = DaysCorePINVOKE.E_LRD_INVALID_CRITERIAOPTION_get();
  public static readonly int E_LRD_DBVERSION_TOONEW = DaysCorePINVOKE.E_LRD_DBVERSION_TOONEW_get();
  public static readonly int E_LRD_NOSUPPORT_WITH_EDITION = DaysCorePINVOKE.E_LRD_NOSUPPORT_WITH_EDITION_get();
  public static readonly int E_LRD_OVER_MAX_WITH_EDITION = DaysCorePINVOKE.E_LRD_OVER_MAX_WITH_EDITION_get();
  public static readonly int E_LRD_OVER_MAX_STORYBOAD_CLIPS = DaysCorePINVOKE.E_LRD_OVER_MAX_STORYBOAD_CLIPS_get();
  public static readonly int E_LRD_LC_FNP_ERROR = DaysCorePINVOKE.E_LRD_LC_FNP_ERROR_get();
  public static readonly int E_LRD_LC_EID_ERROR = DaysCorePINVOKE.E_LRD_LC_EID_ERROR_get();
  public static readonly int E_LRD_LC_INVALID_FOR_DAYS = DaysCorePINVOKE.E_LRD_LC_INVALID_FOR_DAYS_get();

  /// <summary>
  /// These hardware capability checks are not cached and do not check the pending slot, so each
  /// call crosses into native code again.
  /// </summary>
  public static bool CanUseQSVHwDecoder() {
    return DaysCorePINVOKE.CanUseQSVHwDecoder();
  }

  public static bool CanUseVideoRawHwDecoder() {
    return DaysCorePINVOKE.CanUseVideoRawHwDecoder();
  }

  /// <summary>
  /// Returns an int rather than a bool like its neighbours. The meaning of its value is defined
  /// natively.
  /// </summary>
  public static int GetAvailableREDGPUFlagDecoder() {
    return DaysCorePINVOKE.GetAvailableREDGPUFlagDecoder();
  }

  public static bool CanUseH264HwEncoder() {
    return DaysCorePINVOKE.CanUseH264HwEncoder();
  }

  public static bool CanUseH265HwEncoder() {
    return DaysCorePINVOKE.CanUseH265HwEncoder();
  }

  /// <summary>
  /// Unlike most licence queries, initialization does check the pending slot, so it can both return
  /// false and throw.
  /// </summary>
  public static bool LrdCoreInitializeLc(bool bShowDialog) {
    bool ret = DaysCorePINVOKE.LrdCoreInitializeLc(bShowDialog);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paired by name with LrdCoreInitializeLc and, like it, rethrows a staged native error.
  /// </summary>
  public static void LrdCoreUninitializeLc() {
    DaysCorePINVOKE.LrdCoreUninitializeLc();
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Passes hr and the format string through unchanged and returns the native text after the
  /// pending check.
  /// </summary>
  public static string LrdLcGetErrorString(int hr, string format) {
    string ret = DaysCorePINVOKE.LrdLcGetErrorString(hr, format);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Both dialog calls return nothing and do not check the pending slot.
  /// </summary>
  public static void LrdShowActivationDialog() {
    DaysCorePINVOKE.LrdShowActivationDialog();
  }

  public static void LrdShowEdiusIDDialog() {
    DaysCorePINVOKE.LrdShowEdiusIDDialog();
  }

  /// <summary>
  /// Returns a native string with no pending check.
  /// </summary>
  public static string LrdGetEdiusIDMyPageURL() {
    return DaysCorePINVOKE.LrdGetEdiusIDMyPageURL();
  }

  /// <summary>
  /// The edition and licence queries below make a fresh native call on each use and rethrow
  /// nothing.
  /// </summary>
  public static string GetEditionString() {
    return DaysCorePINVOKE.GetEditionString();
  }

  public static bool IsEdiusBundleEdition() {
    return DaysCorePINVOKE.IsEdiusBundleEdition();
  }

  public static bool IsExistLicenseManager() {
    return DaysCorePINVOKE.IsExistLicenseManager();
  }

  public static bool IsEnableFloatingSetting() {
    return DaysCorePINVOKE.IsEnableFloatingSetting();
  }

  public static bool IsUsingFloatingLicense() {
    return DaysCorePINVOKE.IsUsingFloatingLicense();
  }

  public static bool IsEnableExportWithXRE() {
    return DaysCorePINVOKE.IsEnableExportWithXRE();
  }

  public static bool IsEnableS3Feature() {
    return DaysCorePINVOKE.IsEnableS3Feature();
  }

  /// <summary>
  /// Among these edition members, only SetEdition checks the pending slot. A rejected edition
  /// string therefore throws here, while the getters never do.
  /// </summary>
  public static void SetEdition(string editionString) {
    DaysCorePINVOKE.SetEdition(editionString);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Licence flags are re-read from native code on every call, so a value fetched earlier can
  /// differ from a later one.
  /// </summary>
  public static bool IsFramelightXLicense() {
    return DaysCorePINVOKE.IsFramelightXLicense();
  }

  public static bool IsFramelightXBootLicense() {
    return DaysCorePINVOKE.IsFramelightXBootLicense();
  }

  /// <summary>
  /// Both AmppLicenseProvider getters return native strings directly, without a pending check.
  /// </summary>
  public static string AmppLicenseProvider_GetAcquisitionId() {
    return DaysCorePINVOKE.AmppLicenseProvider_GetAcquisitionId();
  }

  public static string AmppLicenseProvider_GetRequiredLicense() {
    return DaysCorePINVOKE.AmppLicenseProvider_GetRequiredLicense();
  }

  /// <summary>
  /// A zero pointer becomes null. Otherwise the new ILrdAssetTime is constructed with true. No
  /// pending check follows.
  /// </summary>
  public static ILrdAssetTime CreateAssetTime() {
    IntPtr cPtr = DaysCorePINVOKE.CreateAssetTime();
    return (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
  }

  /// <summary>
  /// Version numbers are properties, so each get makes a native call instead of reading a stored
  /// copy.
  /// </summary>
  public static int LrdAssetVersion_Major { get {
      return DaysCorePINVOKE.LrdAssetVersion_Major_get();
    }
  }

  public static int LrdAssetVersion_Minor { get {
      return DaysCorePINVOKE.LrdAssetVersion_Minor_get();
    }
  }

  /// <summary>
  /// The three overloads map to separate native entry points. Passing one or zero version numbers
  /// leaves the rest to the native side, not to C# defaults.
  /// </summary>
  public static ILrdContentDB LrdCreateContentDB(int assetVersion_Major, int assetVersion_Minor) {
    // A zero pointer yields null rather than an exception, and none of these overloads checks the
    // pending slot, so callers must test the result.
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateContentDB__SWIG_0(assetVersion_Major, assetVersion_Minor);
    return (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
  }

  public static ILrdContentDB LrdCreateContentDB(int assetVersion_Major) {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateContentDB__SWIG_1(assetVersion_Major);
    return (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
  }

  public static ILrdContentDB LrdCreateContentDB() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateContentDB__SWIG_2();
    return (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
  }

  /// <summary>
  /// The wrapper is built before the pending check. If that check throws, the wrapper made on the
  /// previous line is dropped without being returned.
  /// </summary>
  public static ILrdMedia CreateMedia(ILrdAsset pAsset, ILrdThumbnailManager pThumbnailManager, ILrdMediaApplicationSettings pApplicationSettings) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMedia__SWIG_0(ILrdAsset.getCPtr(pAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager), ILrdMediaApplicationSettings.getCPtr(pApplicationSettings));
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits the application settings, which are then not passed to native code at all.
  /// </summary>
  public static ILrdMedia CreateMedia(ILrdAsset pAsset, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMedia__SWIG_1(ILrdAsset.getCPtr(pAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only the asset, leaving both the thumbnail manager and the settings out of the native
  /// call.
  /// </summary>
  public static ILrdMedia CreateMedia(ILrdAsset pAsset) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMedia__SWIG_2(ILrdAsset.getCPtr(pAsset));
    ILrdMedia ret = (cPtr == IntPtr.Zero) ? null : new ILrdMedia(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The calendar-day wrapper is passed by raw pointer. A zero result becomes null before the
  /// pending check runs.
  /// </summary>
  public static ILrdAssetIDTime GetRepresentativeAsset(ILrdAssetCalendarDay pCalenderDay) {
    IntPtr cPtr = DaysCorePINVOKE.GetRepresentativeAsset(ILrdAssetCalendarDay.getCPtr(pCalenderDay));
    ILrdAssetIDTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetIDTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The whole media vector and the destination folder go in together, and one executer wrapper
  /// comes back.
  /// </summary>
  public static ILrdCopyExecuter GetMediaCopyExecuter(ILrdMediaVector medias, string destinationFolder) {
    IntPtr cPtr = DaysCorePINVOKE.GetMediaCopyExecuter(ILrdMediaVector.getCPtr(medias), destinationFolder);
    ILrdCopyExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdCopyExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native bool for the storyboard. Its pending check runs before the value is handed
  /// back.
  /// </summary>
  public static bool CanExportFCPXML_For_ED39455(ILrdStoryboardInfoGetter pStoroyboard) {
    bool ret = DaysCorePINVOKE.CanExportFCPXML_For_ED39455(ILrdStoryboardInfoGetter.getCPtr(pStoroyboard));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Neither the builder nor the controller factory checks the pending slot, so a failed native
  /// creation shows up only as null.
  /// </summary>
  public static IGarsavelMediaControllerBuilder0 CreateMediaControllerBuilder() {
    IntPtr cPtr = DaysCorePINVOKE.CreateMediaControllerBuilder();
    return (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaControllerBuilder0(cPtr, true);
  }

  /// <summary>
  /// Both the content DB and the thumbnail manager are passed as raw pointers, and the result is
  /// wrapped with true.
  /// </summary>
  public static IGarsavelMediaController CreateMediaController(ILrdContentDB pDB, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMediaController(ILrdContentDB.getCPtr(pDB), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    return (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaController(cPtr, true);
  }

  /// <summary>
  /// Every get wraps the returned pointer in a new CtsFraction. Here the second constructor
  /// argument is false, whereas every other wrapper in this class is built with true.
  /// </summary>
  public static CtsFraction POSTER_FRAME_DEFAULT_POSITION { get {
      IntPtr cPtr = DaysCorePINVOKE.POSTER_FRAME_DEFAULT_POSITION_get();
      return (cPtr == IntPtr.Zero) ? null : new CtsFraction(cPtr, false);
    }
  }

  /// <summary>
  /// The ID vector goes in as a single pointer, and a zero result becomes null before the pending
  /// check.
  /// </summary>
  public static ILrdRestoreOffline GetRestoreOfflineExecuter(ILrdStringVector IDs) {
    IntPtr cPtr = DaysCorePINVOKE.GetRestoreOfflineExecuter(ILrdStringVector.getCPtr(IDs));
    ILrdRestoreOffline ret = (cPtr == IntPtr.Zero) ? null : new ILrdRestoreOffline(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The AssetState enum is cast to int for the native test, so any int value, named or not, is
  /// passed on.
  /// </summary>
  public static bool IsRestoreTarget(AssetState state) {
    return DaysCorePINVOKE.IsRestoreTarget((int)state);
  }

  /// <summary>
  /// Copies one media asset, in contrast to GetMediaCopyExecuter, which takes a vector. Null and
  /// pending handling are the same.
  /// </summary>
  public static ILrdCopyExecuter GetMediaAssetCopyExecuter(ILrdMediaAsset pMediaAsset, string destinationFolder) {
    IntPtr cPtr = DaysCorePINVOKE.GetMediaAssetCopyExecuter(ILrdMediaAsset.getCPtr(pMediaAsset), destinationFolder);
    ILrdCopyExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdCopyExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The four-argument form also passes a pendingAssetIDs vector pointer to native code, and the
  /// three-argument form omits it entirely.
  /// </summary>
  public static void MoveToSystemTrashBox(ILrdContentDB pILrdContentDB, ILrdAssetIDVector deleteAssetIDs, bool bNuke, ILrdAssetIDVector pendingAssetIDs) {
    DaysCorePINVOKE.MoveToSystemTrashBox__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(deleteAssetIDs), bNuke, ILrdAssetIDVector.getCPtr(pendingAssetIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Sends the content DB, the IDs to delete and the bNuke flag, but no pending vector.
  /// </summary>
  public static void MoveToSystemTrashBox(ILrdContentDB pILrdContentDB, ILrdAssetIDVector deleteAssetIDs, bool bNuke) {
    DaysCorePINVOKE.MoveToSystemTrashBox__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(deleteAssetIDs), bNuke);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Checks a media source against a given content DB, while the OnAssetStore variant below takes
  /// no DB at all.
  /// </summary>
  public static bool ExistsMediaSource(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset) {
    bool ret = DaysCorePINVOKE.ExistsMediaSource(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes only the media asset, so the native side resolves the asset store by itself.
  /// </summary>
  public static bool ExistsMediaSourceOnAssetStore(ILrdMediaAsset pMediaAsset) {
    bool ret = DaysCorePINVOKE.ExistsMediaSourceOnAssetStore(ILrdMediaAsset.getCPtr(pMediaAsset));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike the other existence checks, this one does not look at the pending slot, so a native
  /// error here yields only the returned bool.
  /// </summary>
  public static bool ExistBulkImage(ILrdContentDB pILrdContentDB, ILrdBulkCopyFile pBulkCopyFile) {
    return DaysCorePINVOKE.ExistBulkImage(ILrdContentDB.getCPtr(pILrdContentDB), ILrdBulkCopyFile.getCPtr(pBulkCopyFile));
  }

  /// <summary>
  /// Takes an import-log ID rather than a bulk copy file and rethrows any staged native error.
  /// </summary>
  public static bool IsUnchangedBulkImageFiles(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    bool ret = DaysCorePINVOKE.IsUnchangedBulkImageFiles(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The three Register overloads drop trailing arguments: metadata first, then the thumbnail
  /// manager. Each maps to its own native entry point.
  /// </summary>
  public static ILrdRegisterResult Register(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset, ILrdThumbnailManager pThumbnailManager, LrdAssetRegistrarMetadata pMetadata) {
    // All four wrappers are passed as raw pointers, and the result wrapper is created before the
    // pending check.
    IntPtr cPtr = DaysCorePINVOKE.Register__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager), LrdAssetRegistrarMetadata.getCPtr(pMetadata));
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the metadata argument.
  /// </summary>
  public static ILrdRegisterResult Register(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.Register__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only the DB and the asset, so both thumbnail manager and metadata are left to native
  /// code.
  /// </summary>
  public static ILrdRegisterResult Register(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset) {
    IntPtr cPtr = DaysCorePINVOKE.Register__SWIG_2(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset));
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Registers to the asset store instead of a content DB, so no DB pointer is passed. The metadata
  /// type here is the AssetStore-specific one.
  /// </summary>
  public static ILrdRegisterToAssetStoreResult RegisterToAssetStore(ILrdMediaAsset pMediaAsset, LrdAssetRegistrarMetadataForAssetStore pMetadata) {
    IntPtr cPtr = DaysCorePINVOKE.RegisterToAssetStore__SWIG_0(ILrdMediaAsset.getCPtr(pMediaAsset), LrdAssetRegistrarMetadataForAssetStore.getCPtr(pMetadata));
    ILrdRegisterToAssetStoreResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterToAssetStoreResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits the asset-store metadata argument.
  /// </summary>
  public static ILrdRegisterToAssetStoreResult RegisterToAssetStore(ILrdMediaAsset pMediaAsset) {
    IntPtr cPtr = DaysCorePINVOKE.RegisterToAssetStore__SWIG_1(ILrdMediaAsset.getCPtr(pMediaAsset));
    ILrdRegisterToAssetStoreResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterToAssetStoreResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native success flag, but a staged native error still throws first.
  /// </summary>
  public static bool Update(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAsset, ILrdThumbnailManager pThumbnailManager) {
    bool ret = DaysCorePINVOKE.Update(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAsset), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes the same DB and asset pair as Update, without a thumbnail manager.
  /// </summary>
  public static bool Update_TemporaryToMaster(ILrdContentDB pILrdContentDB, ILrdMediaAsset pMediaAssetI) {
    bool ret = DaysCorePINVOKE.Update_TemporaryToMaster(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAsset.getCPtr(pMediaAssetI));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Only this overload sends nocheckDuplicate. The shorter overloads leave the duplicate check to
  /// the native side's own choice.
  /// </summary>
  public static ILrdRegisterExecutor GetRegisterExecutor(ILrdContentDB pILrdContentDB, ILrdMediaAssetVector vecMediaAssets, ILrdThumbnailManager pThumbnailManager, bool nocheckDuplicate) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterExecutor__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAssetVector.getCPtr(vecMediaAssets), ILrdThumbnailManager.getCPtr(pThumbnailManager), nocheckDuplicate);
    ILrdRegisterExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the nocheckDuplicate flag.
  /// </summary>
  public static ILrdRegisterExecutor GetRegisterExecutor(ILrdContentDB pILrdContentDB, ILrdMediaAssetVector vecMediaAssets, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterExecutor__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAssetVector.getCPtr(vecMediaAssets), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRegisterExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out both the thumbnail manager and the duplicate flag.
  /// </summary>
  public static ILrdRegisterExecutor GetRegisterExecutor(ILrdContentDB pILrdContentDB, ILrdMediaAssetVector vecMediaAssets) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterExecutor__SWIG_2(ILrdContentDB.getCPtr(pILrdContentDB), ILrdMediaAssetVector.getCPtr(vecMediaAssets));
    ILrdRegisterExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The asset-store executer takes the asset vector and an optional nocheckDuplicate flag, with no
  /// DB.
  /// </summary>
  public static ILrdRegisterToAssetStoreExecutor GetRegisterToAssetStoreExecutor(ILrdMediaAssetVector vecMediaAssets, bool nocheckDuplicate) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterToAssetStoreExecutor__SWIG_0(ILrdMediaAssetVector.getCPtr(vecMediaAssets), nocheckDuplicate);
    ILrdRegisterToAssetStoreExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterToAssetStoreExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the nocheckDuplicate flag.
  /// </summary>
  public static ILrdRegisterToAssetStoreExecutor GetRegisterToAssetStoreExecutor(ILrdMediaAssetVector vecMediaAssets) {
    IntPtr cPtr = DaysCorePINVOKE.GetRegisterToAssetStoreExecutor__SWIG_1(ILrdMediaAssetVector.getCPtr(vecMediaAssets));
    ILrdRegisterToAssetStoreExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterToAssetStoreExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Combines the IDs into one sequence registration and returns a result wrapper, or null for a
  /// zero pointer.
  /// </summary>
  public static ILrdRegisterAsSequenceResult RegisterAsSequence(ILrdContentDB pILrdContentDB, ILrdAssetIDVector assetIDs, ILrdThumbnailManager pThumbnailManager) {
    IntPtr cPtr = DaysCorePINVOKE.RegisterAsSequence__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(assetIDs), ILrdThumbnailManager.getCPtr(pThumbnailManager));
    ILrdRegisterAsSequenceResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterAsSequenceResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the thumbnail manager.
  /// </summary>
  public static ILrdRegisterAsSequenceResult RegisterAsSequence(ILrdContentDB pILrdContentDB, ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.RegisterAsSequence__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdRegisterAsSequenceResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterAsSequenceResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike the other factories, this wraps the native return in an ILrdAssetIDVector without
  /// testing for IntPtr.Zero, so it never returns null.
  /// </summary>
  public static ILrdAssetIDVector CancelSequence(ILrdContentDB pILrdContentDB, LrdAssetID assetID, ILrdThumbnailManager pThumbnailManager) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.CancelSequence__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), LrdAssetID.getCPtr(assetID), ILrdThumbnailManager.getCPtr(pThumbnailManager)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same unconditional wrapping as the three-argument form, without the thumbnail manager.
  /// </summary>
  public static ILrdAssetIDVector CancelSequence(ILrdContentDB pILrdContentDB, LrdAssetID assetID) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.CancelSequence__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB), LrdAssetID.getCPtr(assetID)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The server argument is an opaque pointer wrapper whose getCPtr is passed just like the other
  /// wrappers.
  /// </summary>
  public static IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor GetLansadexDBtoAssetStoreMigrationPreExecutor(ILrdContentDB pILrdContentDB, SWIGTYPE_p_std__shared_ptrT_EdiusHubSAL__EdiusHubServer_t pServer) {
    IntPtr cPtr = DaysCorePINVOKE.GetLansadexDBtoAssetStoreMigrationPreExecutor__SWIG_0(ILrdContentDB.getCPtr(pILrdContentDB), SWIGTYPE_p_std__shared_ptrT_EdiusHubSAL__EdiusHubServer_t.getCPtr(pServer));
    IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the server argument.
  /// </summary>
  public static IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor GetLansadexDBtoAssetStoreMigrationPreExecutor(ILrdContentDB pILrdContentDB) {
    IntPtr cPtr = DaysCorePINVOKE.GetLansadexDBtoAssetStoreMigrationPreExecutor__SWIG_1(ILrdContentDB.getCPtr(pILrdContentDB));
    IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Both import-log checks take the DB plus a log ID and rethrow a staged native error before
  /// returning.
  /// </summary>
  public static bool CanMoveToSystemTrashBox(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    bool ret = DaysCorePINVOKE.CanMoveToSystemTrashBox(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static bool HasFavoritesOrAlbum(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    bool ret = DaysCorePINVOKE.HasFavoritesOrAlbum(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The icon comes back as a raw IntPtr with no managed wrapper, so nothing in this method
  /// releases it.
  /// </summary>
  public static IntPtr GetImportLogIcon(ILrdContentDB pILrdContentDB, LrdImportLogID logID) {
    IntPtr ret = DaysCorePINVOKE.GetImportLogIcon(ILrdContentDB.getCPtr(pILrdContentDB), LrdImportLogID.getCPtr(logID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero pointer becomes null, and no pending check follows.
  /// </summary>
  public static ILrdMediaDeviceManager GetMediaDeviceManager() {
    IntPtr cPtr = DaysCorePINVOKE.GetMediaDeviceManager();
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceManager(cPtr, true);
  }

  /// <summary>
  /// The Query methods ask native code for a narrower interface on the given command. A zero
  /// pointer becomes null, so callers must test the result. None checks the pending slot.
  /// </summary>
  public static ILrdMediaDeviceRegisterCommand QueryRegisterCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryRegisterCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceRegisterCommand(cPtr, true);
  }

  /// <summary>
  /// Any non-null result is a new wrapper built with true, distinct from the command wrapper p
  /// passed in.
  /// </summary>
  public static ILrdMediaDeviceTransferCommand QueryTransferCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryTransferCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceTransferCommand(cPtr, true);
  }

  /// <summary>
  /// Same query pattern, producing an asset-store registration command.
  /// </summary>
  public static IGarsavelMediaDeviceRegisterToAssetStoreCommand QueryRegisterToAssetStoreCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryRegisterToAssetStoreCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaDeviceRegisterToAssetStoreCommand(cPtr, true);
  }

  public static IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand QueryTransferAndRegisterToAssetStoreCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryTransferAndRegisterToAssetStoreCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand(cPtr, true);
  }

  public static ILrdMediaDeviceOpenPlayerCommand QueryOpenPlayerCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryOpenPlayerCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceOpenPlayerCommand(cPtr, true);
  }

  /// <summary>
  /// Like the other device-command queries, this takes an ILrdMediaDeviceCommand.
  /// </summary>
  public static ILrdMediaDeviceBulkImportCommand QueryBulkImportCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryBulkImportCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaDeviceBulkImportCommand(cPtr, true);
  }

  public static IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand QueryBulkImportAndRegisterToAssetStoreCommandInterface(ILrdMediaDeviceCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryBulkImportAndRegisterToAssetStoreCommandInterface(ILrdMediaDeviceCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand(cPtr, true);
  }

  /// <summary>
  /// These two import-log queries take an ILrdMediaCommand, not an ILrdMediaDeviceCommand, so they
  /// apply to the commands made by CreateMediaCommand.
  /// </summary>
  public static ILrdMediaImportLogVerifyCommand QueryImportLogVerifyCommandInterface(ILrdMediaCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryImportLogVerifyCommandInterface(ILrdMediaCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaImportLogVerifyCommand(cPtr, true);
  }

  public static ILrdMediaImportLogDeleteCommand QueryImportLogDeleteCommandInterface(ILrdMediaCommand p) {
    IntPtr cPtr = DaysCorePINVOKE.QueryImportLogDeleteCommandInterface(ILrdMediaCommand.getCPtr(p));
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaImportLogDeleteCommand(cPtr, true);
  }

  /// <summary>
  /// The LrdMediaCommandID enum is cast to int. Unlike the Query methods, creation checks the
  /// pending slot after wrapping.
  /// </summary>
  public static ILrdMediaCommand CreateMediaCommand(LrdMediaCommandID id) {
    IntPtr cPtr = DaysCorePINVOKE.CreateMediaCommand((int)id);
    ILrdMediaCommand ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaCommand(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The player and its view are created by separate calls, and both rethrow a staged native error.
  /// </summary>
  public static ILrdMediaPlayer LrdCreateMediaPlayer() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateMediaPlayer();
    ILrdMediaPlayer ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaPlayer(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaPlayerView LrdCreateMediaPlayerView() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateMediaPlayerView();
    ILrdMediaPlayerView ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaPlayerView(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero pointer yields null, and no pending check follows.
  /// </summary>
  public static ILrdThumbnailManager LrdCreateThumbnailManager() {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateThumbnailManager();
    return (cPtr == IntPtr.Zero) ? null : new ILrdThumbnailManager(cPtr, true);
  }

  /// <summary>
  /// The storyboard is passed by raw pointer, and the factory wrapper is built before the pending
  /// check.
  /// </summary>
  public static ILrdExporterFactory LrdCreateExporterFactory(ILrdStoryboard pStoryboard) {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateExporterFactory(ILrdStoryboard.getCPtr(pStoryboard));
    ILrdExporterFactory ret = (cPtr == IntPtr.Zero) ? null : new ILrdExporterFactory(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The three overloads drop the thumbnail manager first, then the DB. Each maps to its own native
  /// entry point.
  /// </summary>
  public static ICtsBackgroundJob LrdCreateFileExportJob(ILrdStoryboard pStoryboard, ILrdExporter pExporter, ILrdContentDB pDB, ILrdThumbnailManager pThumbnailManger) {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateFileExportJob__SWIG_0(ILrdStoryboard.getCPtr(pStoryboard), ILrdExporter.getCPtr(pExporter), ILrdContentDB.getCPtr(pDB), ILrdThumbnailManager.getCPtr(pThumbnailManger));
    ICtsBackgroundJob ret = (cPtr == IntPtr.Zero) ? null : new ICtsBackgroundJob(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the thumbnail manager.
  /// </summary>
  public static ICtsBackgroundJob LrdCreateFileExportJob(ILrdStoryboard pStoryboard, ILrdExporter pExporter, ILrdContentDB pDB) {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateFileExportJob__SWIG_1(ILrdStoryboard.getCPtr(pStoryboard), ILrdExporter.getCPtr(pExporter), ILrdContentDB.getCPtr(pDB));
    ICtsBackgroundJob ret = (cPtr == IntPtr.Zero) ? null : new ICtsBackgroundJob(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Passes only the storyboard and the exporter.
  /// </summary>
  public static ICtsBackgroundJob LrdCreateFileExportJob(ILrdStoryboard pStoryboard, ILrdExporter pExporter) {
    IntPtr cPtr = DaysCorePINVOKE.LrdCreateFileExportJob__SWIG_2(ILrdStoryboard.getCPtr(pStoryboard), ILrdExporter.getCPtr(pExporter));
    ICtsBackgroundJob ret = (cPtr == IntPtr.Zero) ? null : new ICtsBackgroundJob(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Marshal.PtrToStructure copies the bytes at the native pointer into a managed System.Guid
  /// value, so the returned Guid does not depend on that memory afterward.
  /// </summary>
  public static Guid LrdFileExportJobTypeID() {
    IntPtr retPtr = DaysCorePINVOKE.LrdFileExportJobTypeID();
    new GUID(retPtr, true);
    return (Guid)System.Runtime.InteropServices.Marshal.PtrToStructure(retPtr, typeof(Guid));
  }

  /// <summary>
  /// The exception flag is passed straight to native code. The overload without it leaves that
  /// choice to the native side, and both check the pending slot.
  /// </summary>
  public static string ConvertURIToFilePath(string uri, bool exception) {
    string ret = DaysCorePINVOKE.ConvertURIToFilePath__SWIG_0(uri, exception);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static string ConvertURIToFilePath(string uri) {
    string ret = DaysCorePINVOKE.ConvertURIToFilePath__SWIG_1(uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Converts in the opposite direction to ConvertURIToFilePath and rethrows a staged native error.
  /// </summary>
  public static string ConvertFilePathToURI(string filepath) {
    string ret = DaysCorePINVOKE.ConvertFilePathToURI(filepath);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a URI and returns a string, with the same pending handling as the other URI helpers.
  /// </summary>
  public static string ConvertURIToURIBaseName(string uri) {
    string ret = DaysCorePINVOKE.ConvertURIToURIBaseName(uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Like ConvertURIToFilePath, this has an overload with an exception flag and one without it.
  /// </summary>
  public static string GetSchema(string uri, bool exception) {
    string ret = DaysCorePINVOKE.GetSchema__SWIG_0(uri, exception);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static string GetSchema(string uri) {
    string ret = DaysCorePINVOKE.GetSchema__SWIG_1(uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a native bool for the ordered pair (lhs, rhs), so swapping the arguments can change
  /// the answer.
  /// </summary>
  public static bool URIPriorityLess(string lhs, string rhs) {
    bool ret = DaysCorePINVOKE.URIPriorityLess(lhs, rhs);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The encoding and decoding are done natively, and both directions rethrow a staged error.
  /// </summary>
  public static string PercentEncode(string str) {
    string ret = DaysCorePINVOKE.PercentEncode(str);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static string PercentDecode(string str) {
    string ret = DaysCorePINVOKE.PercentDecode(str);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Argument order is relative path first, base URI second. Swapping them still compiles, since
  /// both are strings.
  /// </summary>
  public static string GetAbsoluteURI(string relativePath, string baseURI) {
    string ret = DaysCorePINVOKE.GetAbsoluteURI(relativePath, baseURI);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The time code is a packed uint, matching the Mask/Bits constants above, and is formatted with
  /// the given frame-rate fraction.
  /// </summary>
  public static string ConvertTimeCodeToString(uint tc, CtsFraction frameRate) {
    string ret = DaysCorePINVOKE.ConvertTimeCodeToString(tc, CtsFraction.getCPtr(frameRate));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Builds a time-code string from a frame index and a video-info wrapper. bDefaultDF is passed
  /// through unchanged.
  /// </summary>
  public static string ConvertFrame2TimeCodeString(int frame, ICtsVideoInfo pInfo, bool bDefaultDF) {
    string ret = DaysCorePINVOKE.ConvertFrame2TimeCodeString(frame, ICtsVideoInfo.getCPtr(pInfo), bDefaultDF);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Seconds arrive as a ulong, and totalFrames is passed along with the rate. The frame result is
  /// an int.
  /// </summary>
  public static int ConvertSec2Frame(ulong sec, CtsFraction rate, int totalFrames) {
    int ret = DaysCorePINVOKE.ConvertSec2Frame(sec, CtsFraction.getCPtr(rate), totalFrames);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a double duration and does not check the pending slot.
  /// </summary>
  public static string MakeTimeString(double duration, bool bDecimal) {
    return DaysCorePINVOKE.MakeTimeString(duration, bDecimal);
  }

  /// <summary>
  /// A zero pointer becomes null, and no pending check follows.
  /// </summary>
  public static ILrdUserSetting GetUserSetting() {
    IntPtr cPtr = DaysCorePINVOKE.GetUserSetting();
    return (cPtr == IntPtr.Zero) ? null : new ILrdUserSetting(cPtr, true);
  }

  /// <summary>
  /// Whether the QuickTime importer is installed and can be chosen in the settings.
  /// </summary>
  public static bool CanUseQuickTimeImporter() {
    // Unlike the Can... hardware queries above, this one does check the pending slot, so it can
    // throw.
    bool ret = DaysCorePINVOKE.CanUseQuickTimeImporter();
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero pointer becomes null, and no pending check follows.
  /// </summary>
  public static ILrdApplicationState GetApplicationState() {
    IntPtr cPtr = DaysCorePINVOKE.GetApplicationState();
    return (cPtr == IntPtr.Zero) ? null : new ILrdApplicationState(cPtr, true);
  }

  /// <summary>
  /// These path getters are separate native calls from the LrdContentDBName and folder name
  /// getters, and none checks the pending slot.
  /// </summary>
  public static string GetContentDBPath() {
    return DaysCorePINVOKE.GetContentDBPath();
  }

  public static string GetThumbnailDBPath() {
    return DaysCorePINVOKE.GetThumbnailDBPath();
  }

  public static string GetDataFolderPath() {
    return DaysCorePINVOKE.GetDataFolderPath();
  }

  /// <summary>
  /// The merit overload passes a priority int. The shorter overload leaves it to native code. Both
  /// return the native success flag.
  /// </summary>
  public static bool RegisterUserSettingListener(ILrdUserSettingListener listener, int merit) {
    bool ret = DaysCorePINVOKE.RegisterUserSettingListener__SWIG_0(ILrdUserSettingListener.getCPtr(listener), merit);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static bool RegisterUserSettingListener(ILrdUserSettingListener listener) {
    bool ret = DaysCorePINVOKE.RegisterUserSettingListener__SWIG_1(ILrdUserSettingListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unregistering passes the listener's native pointer the same way registration does.
  /// </summary>
  public static bool UnregisterUserSettingListener(ILrdUserSettingListener listener) {
    bool ret = DaysCorePINVOKE.UnregisterUserSettingListener(ILrdUserSettingListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same merit pattern as the user-setting listener, for application-state listeners.
  /// </summary>
  public static bool RegisterApplicationStateListener(ILrdApplicationStateListener listener, int merit) {
    bool ret = DaysCorePINVOKE.RegisterApplicationStateListener__SWIG_0(ILrdApplicationStateListener.getCPtr(listener), merit);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static bool RegisterApplicationStateListener(ILrdApplicationStateListener listener) {
    bool ret = DaysCorePINVOKE.RegisterApplicationStateListener__SWIG_1(ILrdApplicationStateListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Mirrors UnregisterUserSettingListener and rethrows a staged native error.
  /// </summary>
  public static bool UnregisterApplicationStateListener(ILrdApplicationStateListener listener) {
    bool ret = DaysCorePINVOKE.UnregisterApplicationStateListener(ILrdApplicationStateListener.getCPtr(listener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// bStart is passed through unchanged. A zero pointer yields null.
  /// </summary>
  public static ILrdRemainingTime CreateRemainingTime(bool bStart) {
    IntPtr cPtr = DaysCorePINVOKE.CreateRemainingTime(bStart);
    return (cPtr == IntPtr.Zero) ? null : new ILrdRemainingTime(cPtr, true);
  }

  /// <summary>
  /// Takes a remaining time as a uint and wraps the display form in LrdDisplayRemainingTime, or
  /// returns null.
  /// </summary>
  public static LrdDisplayRemainingTime GetDisplayRemainingTime(uint remainigTime) {
    IntPtr cPtr = DaysCorePINVOKE.GetDisplayRemainingTime(remainigTime);
    return (cPtr == IntPtr.Zero) ? null : new LrdDisplayRemainingTime(cPtr, true);
  }

  /// <summary>
  /// A zero pointer becomes null, and no pending check follows.
  /// </summary>
  public static ILrdStoryboardPresetManager CreatePresetManager() {
    IntPtr cPtr = DaysCorePINVOKE.CreatePresetManager();
    return (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardPresetManager(cPtr, true);
  }

  /// <summary>
  /// Needs only the content DB. A zero result becomes null before the pending check.
  /// </summary>
  public static ILrdDuplicateSearchExecutor GetDuplicateSearchExecutor(ILrdContentDB pILrdContentDB) {
    IntPtr cPtr = DaysCorePINVOKE.GetDuplicateSearchExecutor(ILrdContentDB.getCPtr(pILrdContentDB));
    ILrdDuplicateSearchExecutor ret = (cPtr == IntPtr.Zero) ? null : new ILrdDuplicateSearchExecutor(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Searches only the given asset IDs within the DB. Null and pending handling match the other
  /// executer factories.
  /// </summary>
  public static ILrdOfflineSearchExecuter GetOfflineSearchExecuter(ILrdContentDB pILrdContentDB, ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.GetOfflineSearchExecuter(ILrdContentDB.getCPtr(pILrdContentDB), ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdOfflineSearchExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdOfflineSearchExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a storyboard info getter, the same type CanExportFCPXML_For_ED39455 uses.
  /// </summary>
  public static ILrdStoryboardPreCheckExecuter GetExportPreCheckExecuter(ILrdStoryboardInfoGetter pStoryboardInfo) {
    IntPtr cPtr = DaysCorePINVOKE.GetExportPreCheckExecuter(ILrdStoryboardInfoGetter.getCPtr(pStoryboardInfo));
    ILrdStoryboardPreCheckExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardPreCheckExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Startup and shutdown forward with no result and no pending check.
  /// </summary>
  public static void LrdStoryboardStartup() {
    DaysCorePINVOKE.LrdStoryboardStartup();
  }

  public static void LrdStoryboardShutdown() {
    DaysCorePINVOKE.LrdStoryboardShutdown();
  }

  /// <summary>
  /// A zero pointer becomes null, and no pending check follows.
  /// </summary>
  public static ILrdTelemetryClient GetTelemetryClient() {
    IntPtr cPtr = DaysCorePINVOKE.GetTelemetryClient();
    return (cPtr == IntPtr.Zero) ? null : new ILrdTelemetryClient(cPtr, true);
  }

}
