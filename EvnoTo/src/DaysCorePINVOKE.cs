using System;
using System.Runtime.InteropServices;

/// <summary>
/// The entry points of the native core library (DaysCore), one per call that the proxy classes
/// make. The library itself is not part of this build: the desktop client needs it beside the
/// program at run time, and the first call into it loads it.
/// </summary>
class DaysCorePINVOKE {

  /// <summary>
  /// Holds the callback through which the native library reports errors. The registration runs
  /// once, in this class's static constructor.
  /// </summary>
  protected class SWIGExceptionHelper {

    /// <summary>
    /// The native side calls this with a UTF-16 message. The signature must match the native
    /// callback type exactly, or the call corrupts the stack.
    /// </summary>
    public delegate void LrdCoreExceptionDelegate(string message);

    /// <summary>
    /// Kept in a static field so that the delegate, and the thunk native code calls through, stay
    /// alive for the whole process. A collected delegate would crash the next error report.
    /// </summary>
    static LrdCoreExceptionDelegate lrdCoreDelegate = new LrdCoreExceptionDelegate(SetPendingLrdCoreException);

    /// <summary>
    /// The delegate is marshalled as a plain function pointer. Native code keeps only that pointer,
    /// which is not a reference the GC can see.
    /// </summary>
    [DllImport("DaysCore", EntryPoint="SWIGRegisterLrdCoreExceptionCallback_DaysCore")]
    public static extern void SWIGRegisterLrdCoreExceptionCallback_DaysCore([MarshalAs(UnmanagedType.FunctionPtr)]LrdCoreExceptionDelegate lrdCoreDelegate);

    /// <summary>
    /// Runs inside a native call, so it only records the error for the current thread. The proxy
    /// throws it once the call has returned.
    /// </summary>
    static void SetPendingLrdCoreException([MarshalAs(UnmanagedType.LPWStr)]string message) {
      SWIGPendingException.Set(new ILrdCoreException(message));
    }

    /// <summary>
    /// Triggered by the first use of SWIGExceptionHelper. Until it has run, native errors have no
    /// managed handler.
    /// </summary>
    static SWIGExceptionHelper() {
      SWIGRegisterLrdCoreExceptionCallback_DaysCore(lrdCoreDelegate);
    }
  }

  /// <summary>
  /// Creating an instance here forces the helper's static constructor to run while DaysCorePINVOKE
  /// initializes, so the callback is in place before any entry point is used.
  /// </summary>
  protected static SWIGExceptionHelper swigExceptionHelper = new SWIGExceptionHelper();

  /// <summary>
  /// The error that the native side raised during the last call on this thread, thrown by the
  /// proxy once the call has returned.
  /// </summary>
  public class SWIGPendingException {
    /// <summary>
    /// One slot per thread. An error raised during a call on one thread is never thrown on another,
    /// and concurrent calls do not overwrite each other's errors.
    /// </summary>
    [ThreadStatic]
    private static Exception pendingException = null;

    /// <summary>
    /// True from an error callback until the Retrieve that clears it. Proxies test it after every
    /// native call that can fail.
    /// </summary>
    public static bool Pending {
      get {
        return pendingException != null;
      }
    }

    /// <summary>
    /// If an earlier error was never retrieved, this throws ApplicationException carrying both
    /// errors. The earlier error stays in the slot and the new one is not stored.
    /// </summary>
    public static void Set(Exception e) {
      if (pendingException != null)
        throw new ApplicationException("FATAL: An earlier pending exception from unmanaged code is missing and thus not thrown (" + pendingException.ToString() + ")", e);
      pendingException = e;
    }

    /// <summary>
    /// Returns null when nothing is pending, and always leaves the slot empty, so Pending is false
    /// afterwards.
    /// </summary>
    public static Exception Retrieve() {
      Exception e = pendingException;
      pendingException = null;
      return e;
    }
  }

  /// <summary>
  /// An explicit static constructor makes type initialization run at the first access to any static
  /// member, so swigExceptionHelper is set up before any native entry point is called.
  /// </summary>
  static DaysCorePINVOKE() {
  }

  /// <summary>
  /// String results are declared LPWStr: the marshaller copies the UTF-16 text and then frees the
  /// native buffer with CoTaskMemFree, so the library must allocate every returned string that way.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_AmppLicenseProvider_GetAcquisitionId")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string AmppLicenseProvider_GetAcquisitionId();

  [DllImport("DaysCore", EntryPoint="CSharp_AmppLicenseProvider_GetRequiredLicense")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string AmppLicenseProvider_GetRequiredLicense();

  [DllImport("DaysCore", EntryPoint="CSharp_CanExportFCPXML_For_ED39455")]
  public static extern bool CanExportFCPXML_For_ED39455(HandleRef jarg1);

  /// <summary>
  /// A bool with no MarshalAs travels as a 4-byte BOOL. Any nonzero value reads as true, and the
  /// native side must return a 32-bit value.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CanMoveToSystemTrashBox")]
  public static extern bool CanMoveToSystemTrashBox(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes no handle, so it can be called before any native object exists. The first call of any
  /// entry point still loads the library.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CanUseH264HwEncoder")]
  public static extern bool CanUseH264HwEncoder();

  [DllImport("DaysCore", EntryPoint="CSharp_CanUseH265HwEncoder")]
  public static extern bool CanUseH265HwEncoder();

  [DllImport("DaysCore", EntryPoint="CSharp_CanUseQuickTimeImporter")]
  public static extern bool CanUseQuickTimeImporter();

  [DllImport("DaysCore", EntryPoint="CSharp_CanUseQSVHwDecoder")]
  public static extern bool CanUseQSVHwDecoder();

  [DllImport("DaysCore", EntryPoint="CSharp_CanUseVideoRawHwDecoder")]
  public static extern bool CanUseVideoRawHwDecoder();

  /// <summary>
  /// Each __SWIG_n suffix is a separate exported symbol. _1 repeats _0 without its last handle, so
  /// both symbols must exist in the loaded library.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CancelSequence__SWIG_0")]
  public static extern IntPtr CancelSequence__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CancelSequence__SWIG_1")]
  public static extern IntPtr CancelSequence__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// A null string argument reaches native code as a null pointer, not as an empty string.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ConvertFilePathToURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ConvertFilePathToURI([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ConvertFrame2TimeCodeString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ConvertFrame2TimeCodeString(int jarg1, HandleRef jarg2, bool jarg3);

  /// <summary>
  /// Takes the seconds as unsigned 64-bit and returns a signed 32-bit int, so a result outside the
  /// int range cannot come back intact.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ConvertSec2Frame")]
  public static extern int ConvertSec2Frame(ulong jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ConvertTimeCodeToString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ConvertTimeCodeToString(uint jarg1, HandleRef jarg2);

  /// <summary>
  /// The variant with the bool and the one-argument variant are separate symbols. _1 omits the
  /// flag, and the native side supplies its value.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ConvertURIToFilePath__SWIG_0")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ConvertURIToFilePath__SWIG_0([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ConvertURIToFilePath__SWIG_1")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ConvertURIToFilePath__SWIG_1([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ConvertURIToURIBaseName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ConvertURIToURIBaseName([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  /// <summary>
  /// Object-returning entry points hand back a raw pointer. Whether it is ever freed depends on the
  /// cMemoryOwn value of the proxy that wraps it.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CreateAssetTime")]
  public static extern IntPtr CreateAssetTime();

  /// <summary>
  /// The int is passed by value. Enum arguments elsewhere in this file are likewise reduced to int
  /// before the call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CreateMediaCommand")]
  public static extern IntPtr CreateMediaCommand(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CreateMediaController")]
  public static extern IntPtr CreateMediaController(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CreateMediaControllerBuilder")]
  public static extern IntPtr CreateMediaControllerBuilder();

  /// <summary>
  /// Three overloads, from three handles down to one. Each shorter form is its own native symbol.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CreateMedia__SWIG_0")]
  public static extern IntPtr CreateMedia__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CreateMedia__SWIG_1")]
  public static extern IntPtr CreateMedia__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CreateMedia__SWIG_2")]
  public static extern IntPtr CreateMedia__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CreatePresetManager")]
  public static extern IntPtr CreatePresetManager();

  [DllImport("DaysCore", EntryPoint="CSharp_CreateRemainingTime")]
  public static extern IntPtr CreateRemainingTime(bool jarg1);

  /// <summary>
  /// Field accessors take the owning struct as jarg1. The HandleRef keeps that struct's proxy from
  /// being finalized while the call runs.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_frJobProgress_get")]
  public static extern IntPtr CtsBackgroundJobManagerCallbackParam_frJobProgress_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_frJobProgress_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_frJobProgress_set(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// These getters and setters carry enum values as raw int, and nothing at this layer checks them
  /// against the enum.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nCallbackType_get")]
  public static extern int CtsBackgroundJobManagerCallbackParam_nCallbackType_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nCallbackType_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nCallbackType_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nCurrentState_get")]
  public static extern int CtsBackgroundJobManagerCallbackParam_nCurrentState_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nCurrentState_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nCurrentState_set(HandleRef jarg1, int jarg2);

  /// <summary>
  /// The count fields are unsigned 32-bit. A caller that casts one to int gets a negative number
  /// above int.MaxValue.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nErrorCount_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nErrorCount_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nErrorCount_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nErrorCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nExecutingCount_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nExecutingCount_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nExecutingCount_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nExecutingCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nJobCount_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nJobCount_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nJobCount_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nJobCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nJobState_get")]
  public static extern int CtsBackgroundJobManagerCallbackParam_nJobState_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nJobState_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nJobState_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nJobType_get")]
  public static extern int CtsBackgroundJobManagerCallbackParam_nJobType_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nJobType_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nJobType_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nPosition_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nPosition_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nPosition_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nPosition_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nPrevState_get")]
  public static extern int CtsBackgroundJobManagerCallbackParam_nPrevState_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nPrevState_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nPrevState_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nReqDiscCount_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nReqDiscCount_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nReqDiscCount_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nReqDiscCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nStopCount_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nStopCount_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nStopCount_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nStopCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nWaitingCount_get")]
  public static extern uint CtsBackgroundJobManagerCallbackParam_nWaitingCount_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsBackgroundJobManagerCallbackParam_nWaitingCount_set")]
  public static extern void CtsBackgroundJobManagerCallbackParam_nWaitingCount_set(HandleRef jarg1, uint jarg2);

  /// <summary>
  /// Vector operations take positions and counts as int, but size and capacity come back as uint.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_Add")]
  public static extern void CtsFractionVector_Add(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// jarg2 is a second vector handle whose contents are appended. Passing the same handle for jarg1
  /// and jarg2 gives native code one object in both roles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_AddRange")]
  public static extern void CtsFractionVector_AddRange(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_Clear")]
  public static extern void CtsFractionVector_Clear(HandleRef jarg1);

  /// <summary>
  /// Returns a pointer to a new native vector for the range. The wrapping proxy decides whether
  /// that vector is owned.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_GetRange")]
  public static extern IntPtr CtsFractionVector_GetRange(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_Insert")]
  public static extern void CtsFractionVector_Insert(HandleRef jarg1, int jarg2, HandleRef jarg3);

  /// <summary>
  /// The insert position is an int. jarg3 is another vector handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_InsertRange")]
  public static extern void CtsFractionVector_InsertRange(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_RemoveAt")]
  public static extern void CtsFractionVector_RemoveAt(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Takes the start index and the count, both as int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_RemoveRange")]
  public static extern void CtsFractionVector_RemoveRange(HandleRef jarg1, int jarg2, int jarg3);

  /// <summary>
  /// jarg1 is the value to repeat and jarg2 the repeat count. The result is the pointer to a fresh
  /// native vector.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_Repeat")]
  public static extern IntPtr CtsFractionVector_Repeat(HandleRef jarg1, int jarg2);

  /// <summary>
  /// _0 reverses the whole vector. _1 reverses only the index and count range given in jarg2 and
  /// jarg3.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_Reverse__SWIG_0")]
  public static extern void CtsFractionVector_Reverse__SWIG_0(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_Reverse__SWIG_1")]
  public static extern void CtsFractionVector_Reverse__SWIG_1(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_SetRange")]
  public static extern void CtsFractionVector_SetRange(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_capacity")]
  public static extern uint CtsFractionVector_capacity(HandleRef jarg1);

  /// <summary>
  /// getitem and getitemcopy share one signature. Only the wrapping code decides whether the
  /// pointer it receives is owned.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_getitem")]
  public static extern IntPtr CtsFractionVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_getitemcopy")]
  public static extern IntPtr CtsFractionVector_getitemcopy(HandleRef jarg1, int jarg2);

  /// <summary>
  /// The reserve amount is unsigned, matching the type of capacity.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_reserve")]
  public static extern void CtsFractionVector_reserve(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_setitem")]
  public static extern void CtsFractionVector_setitem(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFractionVector_size")]
  public static extern uint CtsFractionVector_size(HandleRef jarg1);

  /// <summary>
  /// Numerator and denominator are separate signed 32-bit fields with their own setters, and
  /// nothing at this layer validates either one.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFraction_nDenominator_get")]
  public static extern int CtsFraction_nDenominator_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFraction_nDenominator_set")]
  public static extern void CtsFraction_nDenominator_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFraction_nNumerator_get")]
  public static extern int CtsFraction_nNumerator_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFraction_nNumerator_set")]
  public static extern void CtsFraction_nNumerator_set(HandleRef jarg1, int jarg2);

  /// <summary>
  /// The fixed-point form is a long. Frames enter as int and samples as long, and each comes back
  /// as double or float.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsFrameFixedToDouble")]
  public static extern double CtsFrameFixedToDouble(long jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFrameFixedToFloat")]
  public static extern float CtsFrameFixedToFloat(long jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsFrameToFixed")]
  public static extern long CtsFrameToFixed(int jarg1);

  /// <summary>
  /// Date and time are separate unsigned 32-bit fields.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataDateTime__date_get")]
  public static extern uint CtsMetaDataDateTime__date_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataDateTime__date_set")]
  public static extern void CtsMetaDataDateTime__date_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataDateTime__time_get")]
  public static extern uint CtsMetaDataDateTime__time_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataDateTime__time_set")]
  public static extern void CtsMetaDataDateTime__time_set(HandleRef jarg1, uint jarg2);

  /// <summary>
  /// Ids cross as int. The proxy casts CtsMetaDataId to int before this call, and the int from
  /// getitem is cast back.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataIdVector_Add")]
  public static extern void CtsMetaDataIdVector_Add(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataIdVector_getitem")]
  public static extern int CtsMetaDataIdVector_getitem(HandleRef jarg1, int jarg2);

  /// <summary>
  /// The size is unsigned. CtsMetaDataIdVector.Count casts it to int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaDataIdVector_size")]
  public static extern uint CtsMetaDataIdVector_size(HandleRef jarg1);

  /// <summary>
  /// The GetArray calls return bare pointers, and nothing in their signatures carries a length.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetArrayDateTime")]
  public static extern IntPtr CtsMetaData_GetArrayDateTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetArrayFraction")]
  public static extern IntPtr CtsMetaData_GetArrayFraction(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetArrayPtr")]
  public static extern IntPtr CtsMetaData_GetArrayPtr(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetArraySIZE")]
  public static extern IntPtr CtsMetaData_GetArraySIZE(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetArrayString")]
  public static extern IntPtr CtsMetaData_GetArrayString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetDateTime")]
  public static extern IntPtr CtsMetaData_GetDateTime(HandleRef jarg1);

  /// <summary>
  /// Each typed getter returns one fixed CLR type, from sbyte up to double. Which getter is
  /// meaningful for a given item is not decided at this layer.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetDouble")]
  public static extern double CtsMetaData_GetDouble(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetField")]
  public static extern int CtsMetaData_GetField(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetFraction")]
  public static extern IntPtr CtsMetaData_GetFraction(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetFrame")]
  public static extern int CtsMetaData_GetFrame(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetInt16")]
  public static extern short CtsMetaData_GetInt16(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetInt32")]
  public static extern int CtsMetaData_GetInt32(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetInt64")]
  public static extern long CtsMetaData_GetInt64(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetInt8")]
  public static extern sbyte CtsMetaData_GetInt8(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetSIZE")]
  public static extern IntPtr CtsMetaData_GetSIZE(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetSample")]
  public static extern long CtsMetaData_GetSample(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string CtsMetaData_GetString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetTimeCode")]
  public static extern uint CtsMetaData_GetTimeCode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetUInt16")]
  public static extern ushort CtsMetaData_GetUInt16(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetUInt32")]
  public static extern uint CtsMetaData_GetUInt32(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetUInt64")]
  public static extern ulong CtsMetaData_GetUInt64(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_GetUInt8")]
  public static extern byte CtsMetaData_GetUInt8(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_id_get")]
  public static extern int CtsMetaData_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_id_set")]
  public static extern void CtsMetaData_id_set(HandleRef jarg1, int jarg2);

  /// <summary>
  /// The name comes back as a raw pointer rather than a marshalled string, so nothing is copied or
  /// freed here.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_pszName_get")]
  public static extern IntPtr CtsMetaData_pszName_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_size_get")]
  public static extern uint CtsMetaData_size_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_size_set")]
  public static extern void CtsMetaData_size_set(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_type_get")]
  public static extern int CtsMetaData_type_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsMetaData_type_set")]
  public static extern void CtsMetaData_type_set(HandleRef jarg1, int jarg2);

  /// <summary>
  /// The recording-date bit layout is read from the native library at run time instead of being
  /// compiled in, so it always matches the loaded library. Each read is a native call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstDayBits_get")]
  public static extern int CtsRecDateConstDayBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstDayMask_get")]
  public static extern int CtsRecDateConstDayMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstMonthBits_get")]
  public static extern int CtsRecDateConstMonthBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstMonthMask_get")]
  public static extern int CtsRecDateConstMonthMask_get();

  /// <summary>
  /// NoInfo is a sentinel read from the library. Compare against the value read here, not against a
  /// hardcoded one.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstNoInfo_get")]
  public static extern int CtsRecDateConstNoInfo_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstTimeZoneBits_get")]
  public static extern int CtsRecDateConstTimeZoneBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstTimeZoneDS_get")]
  public static extern int CtsRecDateConstTimeZoneDS_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstTimeZoneMask_get")]
  public static extern int CtsRecDateConstTimeZoneMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstTimeZoneTM_get")]
  public static extern int CtsRecDateConstTimeZoneTM_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstWeekBits_get")]
  public static extern int CtsRecDateConstWeekBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstWeekMask_get")]
  public static extern int CtsRecDateConstWeekMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstYearBits_get")]
  public static extern int CtsRecDateConstYearBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsRecDateConstYearMask_get")]
  public static extern int CtsRecDateConstYearMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsSampleFixedToDouble")]
  public static extern double CtsSampleFixedToDouble(long jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsSampleFixedToFloat")]
  public static extern float CtsSampleFixedToFloat(long jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_CtsSampleToFixed")]
  public static extern long CtsSampleToFixed(long jarg1);

  /// <summary>
  /// The timecode layout is read the same way as the date layout above: each field has its own Bits
  /// and Mask accessor, both fetched at call time.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstDropFrameMask_get")]
  public static extern int CtsTimeCodeConstDropFrameMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstDropFrame_get")]
  public static extern int CtsTimeCodeConstDropFrame_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstFTensBits_get")]
  public static extern int CtsTimeCodeConstFTensBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstFTensMask_get")]
  public static extern int CtsTimeCodeConstFTensMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstFUnitsBits_get")]
  public static extern int CtsTimeCodeConstFUnitsBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstFUnitsMask_get")]
  public static extern int CtsTimeCodeConstFUnitsMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstField25Bits_get")]
  public static extern int CtsTimeCodeConstField25Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstField25Mask_get")]
  public static extern int CtsTimeCodeConstField25Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstField30Bits_get")]
  public static extern int CtsTimeCodeConstField30Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstField30Mask_get")]
  public static extern int CtsTimeCodeConstField30Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstFramesBits_get")]
  public static extern int CtsTimeCodeConstFramesBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstFramesMask_get")]
  public static extern int CtsTimeCodeConstFramesMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstHTensBits_get")]
  public static extern int CtsTimeCodeConstHTensBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstHTensMask_get")]
  public static extern int CtsTimeCodeConstHTensMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstHUnitsBits_get")]
  public static extern int CtsTimeCodeConstHUnitsBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstHUnitsMask_get")]
  public static extern int CtsTimeCodeConstHUnitsMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstHoursBits_get")]
  public static extern int CtsTimeCodeConstHoursBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstHoursMask_get")]
  public static extern int CtsTimeCodeConstHoursMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstMTensBits_get")]
  public static extern int CtsTimeCodeConstMTensBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstMTensMask_get")]
  public static extern int CtsTimeCodeConstMTensMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstMUnitsBits_get")]
  public static extern int CtsTimeCodeConstMUnitsBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstMUnitsMask_get")]
  public static extern int CtsTimeCodeConstMUnitsMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstMinutesBits_get")]
  public static extern int CtsTimeCodeConstMinutesBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstMinutesMask_get")]
  public static extern int CtsTimeCodeConstMinutesMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstNoInfo_get")]
  public static extern int CtsTimeCodeConstNoInfo_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstNonDropFrame_get")]
  public static extern int CtsTimeCodeConstNonDropFrame_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSTensBits_get")]
  public static extern int CtsTimeCodeConstSTensBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSTensMask_get")]
  public static extern int CtsTimeCodeConstSTensMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSUnitsBits_get")]
  public static extern int CtsTimeCodeConstSUnitsBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSUnitsMask_get")]
  public static extern int CtsTimeCodeConstSUnitsMask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSecondsBits_get")]
  public static extern int CtsTimeCodeConstSecondsBits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSecondsMask_get")]
  public static extern int CtsTimeCodeConstSecondsMask_get();

  /// <summary>
  /// The SubFrame accessors come in numbered Bits and Mask pairs. Each is a separate native read.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame125Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame125Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame125Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame125Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame130Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame130Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame130Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame130Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame225Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame225Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame225Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame225Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame230Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame230Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame230Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame230Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame325Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame325Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame325Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame325Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame330Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame330Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame330Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame330Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame425Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame425Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame425Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame425Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame430Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame430Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame430Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame430Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame525Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame525Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame525Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame525Mask_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame530Bits_get")]
  public static extern int CtsTimeCodeConstSubFrame530Bits_get();

  [DllImport("DaysCore", EntryPoint="CSharp_CtsTimeCodeConstSubFrame530Mask_get")]
  public static extern int CtsTimeCodeConstSubFrame530Mask_get();

  /// <summary>
  /// Error codes are read from the library, not compiled in, so comparisons stay correct if the
  /// library renumbers them.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_CANTCONVERTURI_get")]
  public static extern int E_LRD_CANTCONVERTURI_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_CANTOPENDBFILE_get")]
  public static extern int E_LRD_CANTOPENDBFILE_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_DBVERSION_TOONEW_get")]
  public static extern int E_LRD_DBVERSION_TOONEW_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_INVALID_CRITERIAOPTION_get")]
  public static extern int E_LRD_INVALID_CRITERIAOPTION_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_LC_EID_ERROR_get")]
  public static extern int E_LRD_LC_EID_ERROR_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_LC_FNP_ERROR_get")]
  public static extern int E_LRD_LC_FNP_ERROR_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_LC_INVALID_FOR_DAYS_get")]
  public static extern int E_LRD_LC_INVALID_FOR_DAYS_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_NOSUPPORT_WITH_EDITION_get")]
  public static extern int E_LRD_NOSUPPORT_WITH_EDITION_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_OVER_MAX_STORYBOAD_CLIPS_get")]
  public static extern int E_LRD_OVER_MAX_STORYBOAD_CLIPS_get();

  [DllImport("DaysCore", EntryPoint="CSharp_E_LRD_OVER_MAX_WITH_EDITION_get")]
  public static extern int E_LRD_OVER_MAX_WITH_EDITION_get();

  /// <summary>
  /// Takes two handles and returns a 4-byte BOOL.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ExistBulkImage")]
  public static extern bool ExistBulkImage(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ExistsMediaSource")]
  public static extern bool ExistsMediaSource(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ExistsMediaSourceOnAssetStore")]
  public static extern bool ExistsMediaSourceOnAssetStore(HandleRef jarg1);

  /// <summary>
  /// Command factories take the inputs for one storyboard command and return the pointer to a new
  /// native command.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_AddClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_AddClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_DeleteBGMClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_DeleteBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_DeleteClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_DeleteClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_DuplicateClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_DuplicateClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_InsertAssets")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_InsertAssets(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_InsertBGMClips")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_InsertBGMClips(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_InsertClips")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_InsertClips(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_MoveBGMClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_MoveBGMClip(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_MoveClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_MoveClip(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes no arguments, yet still returns the pointer to a fresh command.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_Nop")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_Nop();

  /// <summary>
  /// jarg2 is a signed int, the same type the other frame-position parameters in this file use.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_RollingTrim")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_RollingTrim(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Second-based settings cross as 32-bit float.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetBGMIntervalSec")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetBGMIntervalSec(float jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetBGMOffsetSec")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetBGMOffsetSec(float jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetBGMRepeat")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetBGMRepeat(bool jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetBGMVolume")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetBGMVolume(float jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetBGMVolumeMute")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetBGMVolumeMute(bool jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetClipVolume")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetClipVolume(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetClipsIn")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetClipsIn(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetClipsOut")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetClipsOut(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetFadeInSec")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetFadeInSec(float jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetFadeOutSec")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetFadeOutSec(float jarg1);

  /// <summary>
  /// SetIn and SetOut take a clip handle and an int position.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetIn")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetIn(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetMasterVolume")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetMasterVolume(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetMasterVolumeMute")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetMasterVolumeMute(bool jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetOut")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetOut(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetSequenceSetting")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetSequenceSetting(HandleRef jarg1, bool jarg2);

  /// <summary>
  /// The in and out values, both int, go in one call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetSubClipInOut")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetSubClipInOut(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetTCMode")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetTCMode(bool jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetVideoTrackVolume")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetVideoTrackVolume(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SetVideoTrackVolumeMute")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SetVideoTrackVolumeMute(bool jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardCommandCreator_SplitClip")]
  public static extern IntPtr GarsavelStoryboardCommandCreator_SplitClip(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Each ID type holds a single unsigned 64-bit value, read and written through these accessors.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardID_id_get")]
  public static extern ulong GarsavelStoryboardID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelStoryboardID_id_set")]
  public static extern void GarsavelStoryboardID_id_set(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelTagID_id_get")]
  public static extern ulong GarsavelTagID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GarsavelTagID_id_set")]
  public static extern void GarsavelTagID_id_set(HandleRef jarg1, ulong jarg2);

  /// <summary>
  /// Two strings in, one string out. Both inputs go over as UTF-16, and a null input becomes a null
  /// pointer.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetAbsoluteURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetAbsoluteURI([MarshalAs(UnmanagedType.LPWStr)]string jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GetApplicationState")]
  public static extern IntPtr GetApplicationState();

  /// <summary>
  /// Returns a plain int, not a bool or an enum.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetAvailableREDGPUFlagDecoder")]
  public static extern int GetAvailableREDGPUFlagDecoder();

  [DllImport("DaysCore", EntryPoint="CSharp_GetContentDBPath")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetContentDBPath();

  [DllImport("DaysCore", EntryPoint="CSharp_GetDataFolderPath")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetDataFolderPath();

  [DllImport("DaysCore", EntryPoint="CSharp_GetDisplayRemainingTime")]
  public static extern IntPtr GetDisplayRemainingTime(uint jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetEditionString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetEditionString();

  /// <summary>
  /// jarg1 is a handle. The executer comes back as a raw pointer for a proxy to wrap.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetExportPreCheckExecuter")]
  public static extern IntPtr GetExportPreCheckExecuter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetField")]
  public static extern int GetField(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetImportLogIcon")]
  public static extern IntPtr GetImportLogIcon(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// _1 drops the second handle of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetLansadexDBtoAssetStoreMigrationPreExecutor__SWIG_0")]
  public static extern IntPtr GetLansadexDBtoAssetStoreMigrationPreExecutor__SWIG_0(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GetLansadexDBtoAssetStoreMigrationPreExecutor__SWIG_1")]
  public static extern IntPtr GetLansadexDBtoAssetStoreMigrationPreExecutor__SWIG_1(HandleRef jarg1);

  /// <summary>
  /// The string argument is copied into a temporary UTF-16 buffer that lasts only for this call.
  /// Native code must not keep that pointer.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetMediaAssetCopyExecuter")]
  public static extern IntPtr GetMediaAssetCopyExecuter(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GetMediaCopyExecuter")]
  public static extern IntPtr GetMediaCopyExecuter(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GetMediaDeviceManager")]
  public static extern IntPtr GetMediaDeviceManager();

  /// <summary>
  /// Three overloads: _0 ends with a bool, _1 omits it, and _2 also omits the third handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetRegisterExecutor__SWIG_0")]
  public static extern IntPtr GetRegisterExecutor__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3, bool jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_GetRegisterExecutor__SWIG_1")]
  public static extern IntPtr GetRegisterExecutor__SWIG_1(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_GetRegisterExecutor__SWIG_2")]
  public static extern IntPtr GetRegisterExecutor__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// _1 omits the bool of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetRegisterToAssetStoreExecutor__SWIG_0")]
  public static extern IntPtr GetRegisterToAssetStoreExecutor__SWIG_0(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GetRegisterToAssetStoreExecutor__SWIG_1")]
  public static extern IntPtr GetRegisterToAssetStoreExecutor__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetRepresentativeAsset")]
  public static extern IntPtr GetRepresentativeAsset(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetRestoreOfflineExecuter")]
  public static extern IntPtr GetRestoreOfflineExecuter(HandleRef jarg1);

  /// <summary>
  /// The bool overload and the one-string overload are separate symbols.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetSchema__SWIG_0")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetSchema__SWIG_0([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_GetSchema__SWIG_1")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetSchema__SWIG_1([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  /// <summary>
  /// Takes no arguments. The result is a raw pointer for a proxy.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_GetTelemetryClient")]
  public static extern IntPtr GetTelemetryClient();

  [DllImport("DaysCore", EntryPoint="CSharp_GetThumbnailDBPath")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string GetThumbnailDBPath();

  [DllImport("DaysCore", EntryPoint="CSharp_GetUserSetting")]
  public static extern IntPtr GetUserSetting();

  [DllImport("DaysCore", EntryPoint="CSharp_HasFavoritesOrAlbum")]
  public static extern bool HasFavoritesOrAlbum(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Returns an int status rather than throwing. Check it along with the pending exception.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsAudioInfo_CopyFrom")]
  public static extern int ICtsAudioInfo_CopyFrom(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsAudioInfo_GetAudioFormat")]
  public static extern IntPtr ICtsAudioInfo_GetAudioFormat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsAudioInfo_GetBitsPerSample")]
  public static extern int ICtsAudioInfo_GetBitsPerSample(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsAudioInfo_GetChannels")]
  public static extern int ICtsAudioInfo_GetChannels(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsAudioInfo_GetSamplesPerSec")]
  public static extern int ICtsAudioInfo_GetSamplesPerSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsAudioInfo_GetTotalSamples")]
  public static extern long ICtsAudioInfo_GetTotalSamples(HandleRef jarg1);

  /// <summary>
  /// Job manager calls return int status codes, not bool.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_AddSystemJob")]
  public static extern int ICtsBackgroundJobManager_AddSystemJob(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_AddUserJob")]
  public static extern int ICtsBackgroundJobManager_AddUserJob(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_EanbleErrorDialog")]
  public static extern int ICtsBackgroundJobManager_EanbleErrorDialog(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_GetState")]
  public static extern int ICtsBackgroundJobManager_GetState(HandleRef jarg1);

  /// <summary>
  /// Job counts are unsigned 32-bit.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_GetSystemJobCount")]
  public static extern uint ICtsBackgroundJobManager_GetSystemJobCount(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_GetUserJobCount")]
  public static extern uint ICtsBackgroundJobManager_GetUserJobCount(HandleRef jarg1);

  /// <summary>
  /// The Is queries return int, not bool, so callers compare the result against zero.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_IsPaused")]
  public static extern int ICtsBackgroundJobManager_IsPaused(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_IsShowErrorMessage")]
  public static extern int ICtsBackgroundJobManager_IsShowErrorMessage(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_IsSuspended")]
  public static extern int ICtsBackgroundJobManager_IsSuspended(HandleRef jarg1);

  /// <summary>
  /// Both job handles are kept alive for the duration of the call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_MoveJob")]
  public static extern int ICtsBackgroundJobManager_MoveJob(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  /// <summary>
  /// jarg2 is a raw IntPtr, not a HandleRef, so nothing keeps alive whatever it refers to. The uint
  /// is passed alongside it unchanged.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_RegisterCallbackMessage")]
  public static extern IntPtr ICtsBackgroundJobManager_RegisterCallbackMessage(HandleRef jarg1, IntPtr jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_RemoveAllJobs")]
  public static extern int ICtsBackgroundJobManager_RemoveAllJobs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_RemoveJob")]
  public static extern int ICtsBackgroundJobManager_RemoveJob(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_RestartAllRequestDiscJobs")]
  public static extern int ICtsBackgroundJobManager_RestartAllRequestDiscJobs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_RestartJob")]
  public static extern int ICtsBackgroundJobManager_RestartJob(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_SetPause")]
  public static extern int ICtsBackgroundJobManager_SetPause(HandleRef jarg1, int jarg2);

  /// <summary>
  /// _0 takes two ints after the handle, _1 only one.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_SetSuspend__SWIG_0")]
  public static extern int ICtsBackgroundJobManager_SetSuspend__SWIG_0(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_SetSuspend__SWIG_1")]
  public static extern int ICtsBackgroundJobManager_SetSuspend__SWIG_1(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_StopAllJobs")]
  public static extern int ICtsBackgroundJobManager_StopAllJobs(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_StopJob")]
  public static extern int ICtsBackgroundJobManager_StopJob(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_UpdateJob")]
  public static extern int ICtsBackgroundJobManager_UpdateJob(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsBackgroundJobManager_WaitForJobCompleted")]
  public static extern int ICtsBackgroundJobManager_WaitForJobCompleted(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  /// <summary>
  /// Buffers come back as bare pointers. Their byte length comes from the matching Size call and
  /// the row pitch from the Stride call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetAlphaBuffer")]
  public static extern IntPtr ICtsPix_GetAlphaBuffer(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetAlphaBufferSize")]
  public static extern uint ICtsPix_GetAlphaBufferSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetAlphaStride")]
  public static extern uint ICtsPix_GetAlphaStride(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetBinaryGroup")]
  public static extern uint ICtsPix_GetBinaryGroup(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetCompression")]
  public static extern uint ICtsPix_GetCompression(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetFieldOrder")]
  public static extern int ICtsPix_GetFieldOrder(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetFrameRate")]
  public static extern IntPtr ICtsPix_GetFrameRate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetFrameSize")]
  public static extern IntPtr ICtsPix_GetFrameSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetHeight")]
  public static extern uint ICtsPix_GetHeight(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetImageBuffer")]
  public static extern IntPtr ICtsPix_GetImageBuffer(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetImageBufferSize")]
  public static extern uint ICtsPix_GetImageBufferSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetImageStride")]
  public static extern uint ICtsPix_GetImageStride(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetMatteType")]
  public static extern int ICtsPix_GetMatteType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetOverscan")]
  public static extern IntPtr ICtsPix_GetOverscan(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetPixelAspect")]
  public static extern IntPtr ICtsPix_GetPixelAspect(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetPixelDepth")]
  public static extern uint ICtsPix_GetPixelDepth(HandleRef jarg1);

  /// <summary>
  /// Date, time and timecode cross as uint, the same type as the CtsMetaDataDateTime fields.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetRecDate")]
  public static extern uint ICtsPix_GetRecDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetRecTime")]
  public static extern uint ICtsPix_GetRecTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetTimeCode")]
  public static extern uint ICtsPix_GetTimeCode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetTimeCodeSystem")]
  public static extern int ICtsPix_GetTimeCodeSystem(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetVideoFormat")]
  public static extern IntPtr ICtsPix_GetVideoFormat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_GetWidth")]
  public static extern uint ICtsPix_GetWidth(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetBinaryGroup")]
  public static extern void ICtsPix_SetBinaryGroup(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetMatteType")]
  public static extern void ICtsPix_SetMatteType(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetRecDate")]
  public static extern void ICtsPix_SetRecDate(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetRecTime")]
  public static extern void ICtsPix_SetRecTime(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetTimeCode")]
  public static extern void ICtsPix_SetTimeCode(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetTimeCodeSystem")]
  public static extern void ICtsPix_SetTimeCodeSystem(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns an int status. jarg3 is an unsigned value passed along with the info handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPix_SetVideoInfo")]
  public static extern int ICtsPix_SetVideoInfo(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  /// <summary>
  /// jarg2 is a raw IntPtr, not a managed handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_CreateSetup")]
  public static extern int ICtsPlugInExporter_CreateSetup(HandleRef jarg1, IntPtr jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_DestroySetup")]
  public static extern int ICtsPlugInExporter_DestroySetup(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_GetDynamicCapability")]
  public static extern uint ICtsPlugInExporter_GetDynamicCapability(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_GetExitStatus")]
  public static extern int ICtsPlugInExporter_GetExitStatus(HandleRef jarg1);

  /// <summary>
  /// The file name comes back as a raw pointer, not a marshalled string.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_GetFileName")]
  public static extern IntPtr ICtsPlugInExporter_GetFileName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_IsShownSetup")]
  public static extern int ICtsPlugInExporter_IsShownSetup(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_SetFileName")]
  public static extern int ICtsPlugInExporter_SetFileName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_ShowSetup")]
  public static extern int ICtsPlugInExporter_ShowSetup(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsPlugInExporter_UpdateParameter")]
  public static extern int ICtsPlugInExporter_UpdateParameter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_CopyFrom")]
  public static extern int ICtsVideoInfo_CopyFrom(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetCapturePostMargin")]
  public static extern int ICtsVideoInfo_GetCapturePostMargin(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetCapturePreMargin")]
  public static extern int ICtsVideoInfo_GetCapturePreMargin(HandleRef jarg1);

  /// <summary>
  /// The comment and the reel names come back as raw pointers, so no string is copied or freed
  /// here.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetComment")]
  public static extern IntPtr ICtsVideoInfo_GetComment(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetCompression")]
  public static extern uint ICtsVideoInfo_GetCompression(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetFieldOrder")]
  public static extern int ICtsVideoInfo_GetFieldOrder(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetFrameRate")]
  public static extern IntPtr ICtsVideoInfo_GetFrameRate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetFrameSize")]
  public static extern IntPtr ICtsVideoInfo_GetFrameSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetOverscan")]
  public static extern IntPtr ICtsVideoInfo_GetOverscan(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetPixelAspect")]
  public static extern IntPtr ICtsVideoInfo_GetPixelAspect(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetPixelDepth")]
  public static extern uint ICtsVideoInfo_GetPixelDepth(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetReelNameA")]
  public static extern IntPtr ICtsVideoInfo_GetReelNameA(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetReelNameO")]
  public static extern IntPtr ICtsVideoInfo_GetReelNameO(HandleRef jarg1);

  /// <summary>
  /// Timecodes are uint here.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetTimeCodeA")]
  public static extern uint ICtsVideoInfo_GetTimeCodeA(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetTimeCodeO")]
  public static extern uint ICtsVideoInfo_GetTimeCodeO(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetTotalFrames")]
  public static extern int ICtsVideoInfo_GetTotalFrames(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ICtsVideoInfo_GetVideoFormat")]
  public static extern IntPtr ICtsVideoInfo_GetVideoFormat(HandleRef jarg1);

  /// <summary>
  /// Criteria builders return the pointer to a new criteria object on each call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_AlbumIDs")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_AlbumIDs(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_AssetType")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_AssetType(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Six int components for the range. Their meaning and order are fixed by the native function.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_BetweenDate")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_BetweenDate(HandleRef jarg1, int jarg2, int jarg3, int jarg4, int jarg5, int jarg6, int jarg7);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_ClipName")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_ClipName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_ClipType")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_ClipType(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_ColorSpace")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_ColorSpace(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_Comment")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_Comment(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// Takes a single ulong plus an int, while the Range variant takes two ulongs.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_DataSize")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_DataSize(HandleRef jarg1, ulong jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_DataSizeRange")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_DataSizeRange(HandleRef jarg1, ulong jarg2, ulong jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_DurationSec")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_DurationSec(HandleRef jarg1, ulong jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_DurationSecRange")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_DurationSecRange(HandleRef jarg1, ulong jarg2, ulong jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_ExposureBiasValue")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_ExposureBiasValue(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_Extension")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_Extension(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FNumber")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FNumber(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// The favorite mask is an unsigned 32-bit bit mask.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FavoriteBitMask")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FavoriteBitMask(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FileName")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FileName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FocalLength")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FocalLength(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FrameRate")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FrameRate(HandleRef jarg1, uint jarg2);

  /// <summary>
  /// _1 drops the trailing int of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FrameSize__SWIG_0")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FrameSize__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_FrameSize__SWIG_1")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_FrameSize__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_HaveGpsLocation")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_HaveGpsLocation(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_ISOSpeed")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_ISOSpeed(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_LensModel")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_LensModel(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_Search")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_Search(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_ShutterSpeed")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_ShutterSpeed(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Three overloads: the bool and then the string are trimmed off the end.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_0")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3, bool jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_1")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_1(HandleRef jarg1, HandleRef jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_2")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_TagIDs__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelAssetSmartCatalogCriteriaCreator_WhiteBalance")]
  public static extern IntPtr IGarsavelAssetSmartCatalogCriteriaCreator_WhiteBalance(HandleRef jarg1, uint jarg2);

  /// <summary>
  /// Indices here are unsigned 32-bit.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelColorSpaceDescriptionList_GetActualColorSpaceIndex")]
  public static extern uint IGarsavelColorSpaceDescriptionList_GetActualColorSpaceIndex(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelColorSpaceDescriptionList_GetColorSpaceDescriptions")]
  public static extern IntPtr IGarsavelColorSpaceDescriptionList_GetColorSpaceDescriptions(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelColorSpaceDescriptionList_GetDisplayName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IGarsavelColorSpaceDescriptionList_GetDisplayName(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelColorSpaceDescriptionList_GetOriginalColorSpaceIndex")]
  public static extern uint IGarsavelColorSpaceDescriptionList_GetOriginalColorSpaceIndex(HandleRef jarg1);

  /// <summary>
  /// Takes no handle and returns a list pointer for a proxy.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelColorSpaceDescriptionList_GetSupportedColorSpaceDescriptions")]
  public static extern IntPtr IGarsavelColorSpaceDescriptionList_GetSupportedColorSpaceDescriptions();

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelHockeyClient_CreateHockeyMetricVector")]
  public static extern IntPtr IGarsavelHockeyClient_CreateHockeyMetricVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelHockeyClient_TrackEvent__SWIG_0")]
  public static extern void IGarsavelHockeyClient_TrackEvent__SWIG_0(HandleRef jarg1, int jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelHockeyClient_TrackEvent__SWIG_1")]
  public static extern void IGarsavelHockeyClient_TrackEvent__SWIG_1(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelHockeyClient_TrackMetrics")]
  public static extern void IGarsavelHockeyClient_TrackMetrics(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Adds one int key with a double value.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelHockeyMetricVector_AddMetric")]
  public static extern void IGarsavelHockeyMetricVector_AddMetric(HandleRef jarg1, int jarg2, double jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationExecutor_Cancel")]
  public static extern void IGarsavelLansadexDBtoAssetStoreMigrationExecutor_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationExecutor_Execute")]
  public static extern void IGarsavelLansadexDBtoAssetStoreMigrationExecutor_Execute(HandleRef jarg1);

  /// <summary>
  /// File counts here are unsigned 64-bit, unlike the 32-bit counts of the copy executer.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationExecutor_GetNumberOfFile")]
  public static extern ulong IGarsavelLansadexDBtoAssetStoreMigrationExecutor_GetNumberOfFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationExecutor_GetNumberOfProcessedFile")]
  public static extern ulong IGarsavelLansadexDBtoAssetStoreMigrationExecutor_GetNumberOfProcessedFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationExecutor_SetProgressUpdater")]
  public static extern void IGarsavelLansadexDBtoAssetStoreMigrationExecutor_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor_Cancel")]
  public static extern void IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor_GetLansadexDBtoAssetStoreMigrationExecutor")]
  public static extern IntPtr IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor_GetLansadexDBtoAssetStoreMigrationExecutor(HandleRef jarg1);

  /// <summary>
  /// The path string is used only for the duration of the call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaControllerBuilder0_OpenContentDBInfo")]
  public static extern IntPtr IGarsavelMediaControllerBuilder0_OpenContentDBInfo(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaControllerBuilder0_OpenContentDBLegacy")]
  public static extern IntPtr IGarsavelMediaControllerBuilder0_OpenContentDBLegacy(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// _1 drops the bool of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaControllerBuilder0_OpenInMemoryContentDB__SWIG_0")]
  public static extern IntPtr IGarsavelMediaControllerBuilder0_OpenInMemoryContentDB__SWIG_0(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaControllerBuilder0_OpenInMemoryContentDB__SWIG_1")]
  public static extern IntPtr IGarsavelMediaControllerBuilder0_OpenInMemoryContentDB__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaControllerBuilder1_OpenInMemoryThumnailDB")]
  public static extern IntPtr IGarsavelMediaControllerBuilder1_OpenInMemoryThumnailDB(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CanExportFCPXML_For_ED39818")]
  public static extern bool IGarsavelMediaController_CanExportFCPXML_For_ED39818(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_ClearStoryboardCache")]
  public static extern void IGarsavelMediaController_ClearStoryboardCache(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateInMemoryContentDB")]
  public static extern IntPtr IGarsavelMediaController_CreateInMemoryContentDB(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// Five overloads, each dropping one more trailing argument. _4 keeps only the first four.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_0")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5, HandleRef jarg6, HandleRef jarg7, bool jarg8);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_1")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5, HandleRef jarg6, HandleRef jarg7);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_2")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_2(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5, HandleRef jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_3")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_3(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_4")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_4(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4);

  /// <summary>
  /// _1 drops the last handle of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID__SWIG_0")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID__SWIG_1")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs__SWIG_0")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs__SWIG_1")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3);

  /// <summary>
  /// Four overloads: _0 ends with a bool, and the later ones drop trailing handles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_0")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, HandleRef jarg4, HandleRef jarg5, bool jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_1")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, HandleRef jarg4, HandleRef jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_2")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_2(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_3")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_3(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3);

  /// <summary>
  /// Same overload shape as the album variant.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_0")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5, HandleRef jarg6, HandleRef jarg7, bool jarg8);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_1")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5, HandleRef jarg6, HandleRef jarg7);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_2")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_2(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5, HandleRef jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_3")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_3(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4, HandleRef jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_4")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_4(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_CreateStoryboardFromStoryboard")]
  public static extern IntPtr IGarsavelMediaController_CreateStoryboardFromStoryboard(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_DeleteStoryboard")]
  public static extern void IGarsavelMediaController_DeleteStoryboard(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_DeleteStoryboards")]
  public static extern void IGarsavelMediaController_DeleteStoryboards(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetApplicationSettings")]
  public static extern IntPtr IGarsavelMediaController_GetApplicationSettings(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetContentDB")]
  public static extern IntPtr IGarsavelMediaController_GetContentDB(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboard")]
  public static extern IntPtr IGarsavelMediaController_GetStoryboard(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboardCriteriaCreator")]
  public static extern IntPtr IGarsavelMediaController_GetStoryboardCriteriaCreator(HandleRef jarg1);

  /// <summary>
  /// _0 takes a handle and a uint, _1 only the handle, and _2 neither.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboardIDs__SWIG_0")]
  public static extern IntPtr IGarsavelMediaController_GetStoryboardIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboardIDs__SWIG_1")]
  public static extern IntPtr IGarsavelMediaController_GetStoryboardIDs__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboardIDs__SWIG_2")]
  public static extern IntPtr IGarsavelMediaController_GetStoryboardIDs__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboardName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IGarsavelMediaController_GetStoryboardName(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetStoryboardNumberOfClips")]
  public static extern uint IGarsavelMediaController_GetStoryboardNumberOfClips(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetThumbnailManager")]
  public static extern IntPtr IGarsavelMediaController_GetThumbnailManager(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_ResetChangeListener")]
  public static extern void IGarsavelMediaController_ResetChangeListener(HandleRef jarg1);

  /// <summary>
  /// _1 omits the bool of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_SetChangeListener__SWIG_0")]
  public static extern void IGarsavelMediaController_SetChangeListener__SWIG_0(HandleRef jarg1, HandleRef jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_SetChangeListener__SWIG_1")]
  public static extern void IGarsavelMediaController_SetChangeListener__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_SetPlayer")]
  public static extern void IGarsavelMediaController_SetPlayer(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_StartAutoDBBackup")]
  public static extern void IGarsavelMediaController_StartAutoDBBackup(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_StartAutoMigration")]
  public static extern void IGarsavelMediaController_StartAutoMigration(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_GetBulkCopyFile")]
  public static extern IntPtr IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_GetBulkCopyFile(HandleRef jarg1);

  /// <summary>
  /// Takes the raw IntPtr, not a HandleRef, and converts a derived smart pointer to its base form.
  /// The source must stay alive during the call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_SetVerification")]
  public static extern void IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand_SetVerification(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter_SetAssetMetadata")]
  public static extern void IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter_SetAssetMetadata(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter_SetNodeOption")]
  public static extern void IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter_SetNodeOption(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceRegisterToAssetStoreCommand_GetRegisterInfoSetter")]
  public static extern IntPtr IGarsavelMediaDeviceRegisterToAssetStoreCommand_GetRegisterInfoSetter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceRegisterToAssetStoreCommand_GetRegisterResult")]
  public static extern IntPtr IGarsavelMediaDeviceRegisterToAssetStoreCommand_GetRegisterResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceRegisterToAssetStoreCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr IGarsavelMediaDeviceRegisterToAssetStoreCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_GetRegisterInfoSetter")]
  public static extern IntPtr IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_GetRegisterInfoSetter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_GetRegisterResult")]
  public static extern IntPtr IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_GetRegisterResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  /// <summary>
  /// Accessors on the individual command types read back the arguments each command was created
  /// with.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetClipVolume_GetClipID")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetClipVolume_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetClipVolume_GetVolume")]
  public static extern int IGarsavelStoryboardCommand_SetClipVolume_GetVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetClipsOut_GetClipIDs")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetClipsOut_GetClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetClipsOut_GetOuts")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetClipsOut_GetOuts(HandleRef jarg1);

  /// <summary>
  /// Fade durations read back as float, the same type the creator takes.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetFadeInSec_GetFadeInSec")]
  public static extern float IGarsavelStoryboardCommand_SetFadeInSec_GetFadeInSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetFadeOutSec_GetFadeOutSec")]
  public static extern float IGarsavelStoryboardCommand_SetFadeOutSec_GetFadeOutSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetIn_GetClipID")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetIn_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetIn_GetIn")]
  public static extern int IGarsavelStoryboardCommand_SetIn_GetIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetMasterVolumeMute_GetVolumeMute")]
  public static extern bool IGarsavelStoryboardCommand_SetMasterVolumeMute_GetVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetMasterVolume_GetVolume")]
  public static extern int IGarsavelStoryboardCommand_SetMasterVolume_GetVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetOut_GetClipID")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetOut_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetOut_GetOut")]
  public static extern int IGarsavelStoryboardCommand_SetOut_GetOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetSequenceSetting_GetSequenceSetting")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetSequenceSetting_GetSequenceSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetSequenceSetting_IsDropFrame")]
  public static extern bool IGarsavelStoryboardCommand_SetSequenceSetting_IsDropFrame(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetSubClipInOut_GetClipID")]
  public static extern IntPtr IGarsavelStoryboardCommand_SetSubClipInOut_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetSubClipInOut_GetSubClipIn")]
  public static extern int IGarsavelStoryboardCommand_SetSubClipInOut_GetSubClipIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetSubClipInOut_GetSubClipOut")]
  public static extern int IGarsavelStoryboardCommand_SetSubClipInOut_GetSubClipOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetTCMode_IsDropFrame")]
  public static extern bool IGarsavelStoryboardCommand_SetTCMode_IsDropFrame(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetVideoTrackVolumeMute_GetVolumeMute")]
  public static extern bool IGarsavelStoryboardCommand_SetVideoTrackVolumeMute_GetVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SetVideoTrackVolume_GetVolume")]
  public static extern int IGarsavelStoryboardCommand_SetVideoTrackVolume_GetVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SplitClip_GetClipID")]
  public static extern IntPtr IGarsavelStoryboardCommand_SplitClip_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCommand_SplitClip_GetNewClipID")]
  public static extern IntPtr IGarsavelStoryboardCommand_SplitClip_GetNewClipID(HandleRef jarg1);

  /// <summary>
  /// And combines two criteria handles into a new criteria object.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCriteriaCreator_And")]
  public static extern IntPtr IGarsavelStoryboardCriteriaCreator_And(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCriteriaCreator_BetweenLastWriteDate")]
  public static extern IntPtr IGarsavelStoryboardCriteriaCreator_BetweenLastWriteDate(HandleRef jarg1, int jarg2, int jarg3, int jarg4, int jarg5, int jarg6, int jarg7);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardCriteriaCreator_Text")]
  public static extern IntPtr IGarsavelStoryboardCriteriaCreator_Text(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// Interface identifiers are read from the library as strings.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IID_S_ICtsExporterData2_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IID_S_ICtsExporterData2_get();

  [DllImport("DaysCore", EntryPoint="CSharp_IID_S_ICtsExporterData_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IID_S_ICtsExporterData_get();

  [DllImport("DaysCore", EntryPoint="CSharp_IID_S_ICtsPlugInExporterInfo_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IID_S_ICtsPlugInExporterInfo_get();

  [DllImport("DaysCore", EntryPoint="CSharp_IID_S_ICtsPlugInExporterQueryFormat_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IID_S_ICtsPlugInExporterQueryFormat_get();

  [DllImport("DaysCore", EntryPoint="CSharp_IID_S_ICtsPlugInExporter_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string IID_S_ICtsPlugInExporter_get();

  /// <summary>
  /// Takes an id list plus an int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAlbumCriteriaCreator_AssetIDs")]
  public static extern IntPtr ILrdAlbumCriteriaCreator_AssetIDs(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAlbumCriteria_CreateCopy")]
  public static extern IntPtr ILrdAlbumCriteria_CreateCopy(HandleRef jarg1);

  /// <summary>
  /// Id vector elements cross as handles, so Add takes the element's handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAlbumIDVector_Add")]
  public static extern void ILrdAlbumIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAlbumIDVector_getitem")]
  public static extern IntPtr ILrdAlbumIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAlbumIDVector_size")]
  public static extern uint ILrdAlbumIDVector_size(HandleRef jarg1);

  /// <summary>
  /// Add and Remove return a result pointer, not void.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetAlbum_AddAssets")]
  public static extern IntPtr ILrdAssetAlbum_AddAssets(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetAlbum_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetAlbum_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetAlbum_RemoveAssets")]
  public static extern IntPtr ILrdAssetAlbum_RemoveAssets(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_AlbumID")]
  public static extern IntPtr ILrdAssetCriteriaCreator_AlbumID(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_AlbumIDs")]
  public static extern IntPtr ILrdAssetCriteriaCreator_AlbumIDs(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_And")]
  public static extern IntPtr ILrdAssetCriteriaCreator_And(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_AssetID")]
  public static extern IntPtr ILrdAssetCriteriaCreator_AssetID(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_AssetIDs")]
  public static extern IntPtr ILrdAssetCriteriaCreator_AssetIDs(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_AssetType")]
  public static extern IntPtr ILrdAssetCriteriaCreator_AssetType(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Six ints, the same shape as the other BetweenDate builders.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_BetweenDate")]
  public static extern IntPtr ILrdAssetCriteriaCreator_BetweenDate(HandleRef jarg1, int jarg2, int jarg3, int jarg4, int jarg5, int jarg6, int jarg7);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ClipName")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ClipName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ClipType")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ClipType(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ColorSpace")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ColorSpace(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Comment")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Comment(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_DataSize")]
  public static extern IntPtr ILrdAssetCriteriaCreator_DataSize(HandleRef jarg1, ulong jarg2, int jarg3);

  /// <summary>
  /// Three ints for one date.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Date")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Date(HandleRef jarg1, int jarg2, int jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_DurationSec")]
  public static extern IntPtr ILrdAssetCriteriaCreator_DurationSec(HandleRef jarg1, ulong jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ExcludeOfflineDrive")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ExcludeOfflineDrive(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ExposureBiasValue")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ExposureBiasValue(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Extension")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Extension(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_FNumber")]
  public static extern IntPtr ILrdAssetCriteriaCreator_FNumber(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// _1 drops the bool of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Favorite__SWIG_0")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Favorite__SWIG_0(HandleRef jarg1, int jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Favorite__SWIG_1")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Favorite__SWIG_1(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_FileName")]
  public static extern IntPtr ILrdAssetCriteriaCreator_FileName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_FocalLength")]
  public static extern IntPtr ILrdAssetCriteriaCreator_FocalLength(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_FrameRate")]
  public static extern IntPtr ILrdAssetCriteriaCreator_FrameRate(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_FrameSize")]
  public static extern IntPtr ILrdAssetCriteriaCreator_FrameSize(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes a single int threshold.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_FrameSizeGreaterHeight")]
  public static extern IntPtr ILrdAssetCriteriaCreator_FrameSizeGreaterHeight(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_HaveGpsLocation")]
  public static extern IntPtr ILrdAssetCriteriaCreator_HaveGpsLocation(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_HighDynamicRange")]
  public static extern IntPtr ILrdAssetCriteriaCreator_HighDynamicRange(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ISOSpeed")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ISOSpeed(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ImportLogID")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ImportLogID(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_InAlbum")]
  public static extern IntPtr ILrdAssetCriteriaCreator_InAlbum(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_InAssetFilePath")]
  public static extern IntPtr ILrdAssetCriteriaCreator_InAssetFilePath(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_LensModel")]
  public static extern IntPtr ILrdAssetCriteriaCreator_LensModel(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_NonDisplayFilter")]
  public static extern IntPtr ILrdAssetCriteriaCreator_NonDisplayFilter(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_NotSetTag")]
  public static extern IntPtr ILrdAssetCriteriaCreator_NotSetTag(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// Or mirrors And: two criteria handles in, a new criteria object out.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Or")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Or(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_Search")]
  public static extern IntPtr ILrdAssetCriteriaCreator_Search(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_ShutterSpeed")]
  public static extern IntPtr ILrdAssetCriteriaCreator_ShutterSpeed(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_TagID")]
  public static extern IntPtr ILrdAssetCriteriaCreator_TagID(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_TagIDs")]
  public static extern IntPtr ILrdAssetCriteriaCreator_TagIDs(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_URI")]
  public static extern IntPtr ILrdAssetCriteriaCreator_URI(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteriaCreator_WhiteBalance")]
  public static extern IntPtr ILrdAssetCriteriaCreator_WhiteBalance(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetCriteria_CreateCopy")]
  public static extern IntPtr ILrdAssetCriteria_CreateCopy(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetDuration_GetDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetDuration_GetDurationString(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetEditInfo_GetOrientation")]
  public static extern int ILrdAssetEditInfo_GetOrientation(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetEditInfo_SetOrientation")]
  public static extern void ILrdAssetEditInfo_SetOrientation(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Element handles are passed one item at a time.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfoVector_Add")]
  public static extern void ILrdAssetFileInfoVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfoVector_getitem")]
  public static extern IntPtr ILrdAssetFileInfoVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfoVector_size")]
  public static extern uint ILrdAssetFileInfoVector_size(HandleRef jarg1);

  /// <summary>
  /// Start and end cross as signed 64-bit.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfo_GetEnd")]
  public static extern long ILrdAssetFileInfo_GetEnd(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfo_GetPath")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetFileInfo_GetPath(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfo_GetStart")]
  public static extern long ILrdAssetFileInfo_GetStart(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetFileInfo_IsAudio")]
  public static extern bool ILrdAssetFileInfo_IsAudio(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetIDTime_GetID")]
  public static extern IntPtr ILrdAssetIDTime_GetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetIDTimeVector_getitem")]
  public static extern IntPtr ILrdAssetIDTimeVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetIDTimeVector_size")]
  public static extern uint ILrdAssetIDTimeVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetIDVector_Add")]
  public static extern void ILrdAssetIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetIDVector_getitem")]
  public static extern IntPtr ILrdAssetIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetIDVector_size")]
  public static extern uint ILrdAssetIDVector_size(HandleRef jarg1);

  /// <summary>
  /// The full list interface, with the same shape as the fraction vector.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_Add")]
  public static extern void ILrdAssetPropertyVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_AddRange")]
  public static extern void ILrdAssetPropertyVector_AddRange(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_Clear")]
  public static extern void ILrdAssetPropertyVector_Clear(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_GetRange")]
  public static extern IntPtr ILrdAssetPropertyVector_GetRange(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_Insert")]
  public static extern void ILrdAssetPropertyVector_Insert(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_InsertRange")]
  public static extern void ILrdAssetPropertyVector_InsertRange(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_RemoveAt")]
  public static extern void ILrdAssetPropertyVector_RemoveAt(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_RemoveRange")]
  public static extern void ILrdAssetPropertyVector_RemoveRange(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_Repeat")]
  public static extern IntPtr ILrdAssetPropertyVector_Repeat(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_Reverse__SWIG_0")]
  public static extern void ILrdAssetPropertyVector_Reverse__SWIG_0(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_Reverse__SWIG_1")]
  public static extern void ILrdAssetPropertyVector_Reverse__SWIG_1(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_SetRange")]
  public static extern void ILrdAssetPropertyVector_SetRange(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_capacity")]
  public static extern uint ILrdAssetPropertyVector_capacity(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_getitem")]
  public static extern IntPtr ILrdAssetPropertyVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_getitemcopy")]
  public static extern IntPtr ILrdAssetPropertyVector_getitemcopy(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_reserve")]
  public static extern void ILrdAssetPropertyVector_reserve(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_setitem")]
  public static extern void ILrdAssetPropertyVector_setitem(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetPropertyVector_size")]
  public static extern uint ILrdAssetPropertyVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetAssetType")]
  public static extern int ILrdAssetReader_GetAssetType(HandleRef jarg1);

  /// <summary>
  /// Bits per sample, channel count and sampling rate come back as 64-bit long here, while
  /// ICtsAudioInfo returns them as int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetBitsPerSample")]
  public static extern long ILrdAssetReader_GetBitsPerSample(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetClipType")]
  public static extern int ILrdAssetReader_GetClipType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetColorSpaceDescription")]
  public static extern IntPtr ILrdAssetReader_GetColorSpaceDescription(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetComment")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetComment(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetDataSize")]
  public static extern ulong ILrdAssetReader_GetDataSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetDeletedDate")]
  public static extern IntPtr ILrdAssetReader_GetDeletedDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetDuration")]
  public static extern IntPtr ILrdAssetReader_GetDuration(HandleRef jarg1);

  /// <summary>
  /// Camera values cross as 32-bit float.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetExposureBiasValue")]
  public static extern float ILrdAssetReader_GetExposureBiasValue(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetExtension")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetExtension(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetFavorite")]
  public static extern int ILrdAssetReader_GetFavorite(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetFieldOrder")]
  public static extern int ILrdAssetReader_GetFieldOrder(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetFnumber")]
  public static extern float ILrdAssetReader_GetFnumber(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetFocalLength")]
  public static extern float ILrdAssetReader_GetFocalLength(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetFrameRate")]
  public static extern IntPtr ILrdAssetReader_GetFrameRate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetFrameSize")]
  public static extern IntPtr ILrdAssetReader_GetFrameSize(HandleRef jarg1);

  /// <summary>
  /// The group id is an unsigned 64-bit value, not an id handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetGroupID")]
  public static extern ulong ILrdAssetReader_GetGroupID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetID")]
  public static extern IntPtr ILrdAssetReader_GetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetISOSpeed")]
  public static extern float ILrdAssetReader_GetISOSpeed(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetImportDate")]
  public static extern IntPtr ILrdAssetReader_GetImportDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetImportName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetImportName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetLastWriteDate")]
  public static extern IntPtr ILrdAssetReader_GetLastWriteDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetLensModel")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetLensModel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetNonDisplay")]
  public static extern bool ILrdAssetReader_GetNonDisplay(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetNumberOfAudioChannel")]
  public static extern long ILrdAssetReader_GetNumberOfAudioChannel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetOriginalURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetOriginalURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetPixelAspect")]
  public static extern IntPtr ILrdAssetReader_GetPixelAspect(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetPosterFrame")]
  public static extern int ILrdAssetReader_GetPosterFrame(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetRawTimeCode")]
  public static extern uint ILrdAssetReader_GetRawTimeCode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetRegisterDate")]
  public static extern IntPtr ILrdAssetReader_GetRegisterDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetRemovedDate")]
  public static extern IntPtr ILrdAssetReader_GetRemovedDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetSamplingRate")]
  public static extern long ILrdAssetReader_GetSamplingRate(HandleRef jarg1);

  /// <summary>
  /// _1 omits the bool of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetShootDate__SWIG_0")]
  public static extern IntPtr ILrdAssetReader_GetShootDate__SWIG_0(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetShootDate__SWIG_1")]
  public static extern IntPtr ILrdAssetReader_GetShootDate__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetShutterSpeed")]
  public static extern float ILrdAssetReader_GetShutterSpeed(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetTimeCode")]
  public static extern IntPtr ILrdAssetReader_GetTimeCode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetTotalFrames")]
  public static extern int ILrdAssetReader_GetTotalFrames(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetTotalSamples")]
  public static extern long ILrdAssetReader_GetTotalSamples(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetVideoFormat")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetReader_GetVideoFormat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_GetWhiteBalance")]
  public static extern int ILrdAssetReader_GetWhiteBalance(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_HaveGpsLocation")]
  public static extern bool ILrdAssetReader_HaveGpsLocation(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetReader_IsChecked")]
  public static extern bool ILrdAssetReader_IsChecked(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetSmartCatalog_GetAssetCriteria")]
  public static extern IntPtr ILrdAssetSmartCatalog_GetAssetCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetSmartCatalog_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetSmartCatalog_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTag_GetCategoryName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetTag_GetCategoryName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTag_GetID")]
  public static extern IntPtr ILrdAssetTag_GetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTag_GetValue")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAssetTag_GetValue(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTag_AddAssets")]
  public static extern IntPtr ILrdAssetTag_AddAssets(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTag_RemoveAssets")]
  public static extern IntPtr ILrdAssetTag_RemoveAssets(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTag_SetValue")]
  public static extern bool ILrdAssetTag_SetValue(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// Date parts come back as separate ints.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTime_GetDay")]
  public static extern int ILrdAssetTime_GetDay(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTime_GetHour")]
  public static extern int ILrdAssetTime_GetHour(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTime_GetMinute")]
  public static extern int ILrdAssetTime_GetMinute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTime_GetMonth")]
  public static extern int ILrdAssetTime_GetMonth(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTime_GetSecond")]
  public static extern int ILrdAssetTime_GetSecond(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTime_GetYear")]
  public static extern int ILrdAssetTime_GetYear(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTrashBox_DeleteTag")]
  public static extern void ILrdAssetTrashBox_DeleteTag(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAssetTrashBox_DeleteAsset")]
  public static extern void ILrdAssetTrashBox_DeleteAsset(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetAssetFileInfo")]
  public static extern IntPtr ILrdAsset_GetAssetFileInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetAssetType")]
  public static extern int ILrdAsset_GetAssetType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetDataSize")]
  public static extern ulong ILrdAsset_GetDataSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetID")]
  public static extern IntPtr ILrdAsset_GetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAsset_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetOriginalURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAsset_GetOriginalURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetShootDate")]
  public static extern IntPtr ILrdAsset_GetShootDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_GetURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdAsset_GetURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_HaveGpxLocation")]
  public static extern bool ILrdAsset_HaveGpxLocation(HandleRef jarg1);

  /// <summary>
  /// Two doubles for the coordinate pair. Their order is set by the native function.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_SetGpxCoordinate")]
  public static extern void ILrdAsset_SetGpxCoordinate(HandleRef jarg1, double jarg2, double jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdAsset_DeleteGpxLocation")]
  public static extern void ILrdAsset_DeleteGpxLocation(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdBGMClip_GetAssetID")]
  public static extern IntPtr ILrdBGMClip_GetAssetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdBGMClip_GetClipID")]
  public static extern IntPtr ILrdBGMClip_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdBGMClip_GetDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdBGMClip_GetDurationString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdBGMClipIDVector_Add")]
  public static extern void ILrdBGMClipIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdBGMClipIDVector_getitem")]
  public static extern IntPtr ILrdBGMClipIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdBGMClipIDVector_size")]
  public static extern uint ILrdBGMClipIDVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClipIDVector_Add")]
  public static extern void ILrdClipIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClipIDVector_getitem")]
  public static extern IntPtr ILrdClipIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClipIDVector_size")]
  public static extern uint ILrdClipIDVector_size(HandleRef jarg1);

  /// <summary>
  /// Durations and positions are int. The String variants return formatted copies.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetAssetDuration")]
  public static extern int ILrdClip_GetAssetDuration(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetAssetDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdClip_GetAssetDurationString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetAssetID")]
  public static extern IntPtr ILrdClip_GetAssetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetClipActualIn")]
  public static extern int ILrdClip_GetClipActualIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetClipActualInString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdClip_GetClipActualInString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetClipActualOut")]
  public static extern int ILrdClip_GetClipActualOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetClipActualOutString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdClip_GetClipActualOutString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetClipID")]
  public static extern IntPtr ILrdClip_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetClipVolume")]
  public static extern int ILrdClip_GetClipVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdClip_GetDurationString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetPixProvider")]
  public static extern IntPtr ILrdClip_GetPixProvider(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetSubClipDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdClip_GetSubClipDurationString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetSubClipIn")]
  public static extern int ILrdClip_GetSubClipIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetSubClipOut")]
  public static extern int ILrdClip_GetSubClipOut(HandleRef jarg1);

  /// <summary>
  /// Maps one int position to another.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdClip_GetTimelinePosFromClipPos")]
  public static extern int ILrdClip_GetTimelinePosFromClipPos(HandleRef jarg1, int jarg2);

  /// <summary>
  /// jarg3 is the favorite value as an int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_AddFavoriteAsset")]
  public static extern void ILrdContentDB_AddFavoriteAsset(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_Analyze")]
  public static extern void ILrdContentDB_Analyze(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_ClearCheckState")]
  public static extern void ILrdContentDB_ClearCheckState(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_Close")]
  public static extern void ILrdContentDB_Close(HandleRef jarg1);

  /// <summary>
  /// _1 omits the handle in the middle of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateAlbum__SWIG_0")]
  public static extern IntPtr ILrdContentDB_CreateAlbum__SWIG_0(HandleRef jarg1, HandleRef jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateAlbum__SWIG_1")]
  public static extern IntPtr ILrdContentDB_CreateAlbum__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// _1 omits the trailing handle of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateMetaTag__SWIG_0")]
  public static extern IntPtr ILrdContentDB_CreateMetaTag__SWIG_0(HandleRef jarg1, int jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateMetaTag__SWIG_1")]
  public static extern IntPtr ILrdContentDB_CreateMetaTag__SWIG_1(HandleRef jarg1, int jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateSmartCatalog")]
  public static extern IntPtr ILrdContentDB_CreateSmartCatalog(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  /// <summary>
  /// Four overloads: two strings or one, each with and without a trailing handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateTag__SWIG_0")]
  public static extern IntPtr ILrdContentDB_CreateTag__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateTag__SWIG_1")]
  public static extern IntPtr ILrdContentDB_CreateTag__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateTag__SWIG_2")]
  public static extern IntPtr ILrdContentDB_CreateTag__SWIG_2(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_CreateTag__SWIG_3")]
  public static extern IntPtr ILrdContentDB_CreateTag__SWIG_3(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_DeleteSmartCatalog")]
  public static extern void ILrdContentDB_DeleteSmartCatalog(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAlbum")]
  public static extern IntPtr ILrdContentDB_GetAlbum(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAlbumCriteriaCreator")]
  public static extern IntPtr ILrdContentDB_GetAlbumCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAlbumIDs__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetAlbumIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAlbumIDs__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetAlbumIDs__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAlbumIDs__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetAlbumIDs__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAsset")]
  public static extern IntPtr ILrdContentDB_GetAsset(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetCriteriaCreator")]
  public static extern IntPtr ILrdContentDB_GetAssetCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetFavorite")]
  public static extern int ILrdContentDB_GetAssetFavorite(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Two uint values precede the handle. _1 and _2 drop the trailing int and then the handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_0(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4, int jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_1(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_2(HandleRef jarg1, uint jarg2, uint jarg3);

  /// <summary>
  /// Eight overloads in two families. _0 to _3 start from a handle and _4 to _7 from two uint
  /// values, and each family drops trailing arguments one by one.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_1(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_3")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_3(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_4")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_4(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4, int jarg5, int jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_5")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_5(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4, int jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_6")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_6(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDTimes__SWIG_7")]
  public static extern IntPtr ILrdContentDB_GetAssetIDTimes__SWIG_7(HandleRef jarg1, uint jarg2, uint jarg3);

  /// <summary>
  /// Same two-family layout as GetAssetIDTimes.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_1(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_3")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_3(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_4")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_4(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4, int jarg5, int jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_5")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_5(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4, int jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_6")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_6(HandleRef jarg1, uint jarg2, uint jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetIDs__SWIG_7")]
  public static extern IntPtr ILrdContentDB_GetAssetIDs__SWIG_7(HandleRef jarg1, uint jarg2, uint jarg3);

  /// <summary>
  /// Four overloads, dropping the trailing ints and then the handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetProperties__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetAssetProperties__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetProperties__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetAssetProperties__SWIG_1(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetProperties__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetAssetProperties__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetProperties__SWIG_3")]
  public static extern IntPtr ILrdContentDB_GetAssetProperties__SWIG_3(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetReader")]
  public static extern IntPtr ILrdContentDB_GetAssetReader(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetReaders")]
  public static extern IntPtr ILrdContentDB_GetAssetReaders(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetSmartCatalogCriteriaCreator")]
  public static extern IntPtr ILrdContentDB_GetAssetSmartCatalogCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetTagIDs__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetAssetTagIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetTagIDs__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetAssetTagIDs__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetTagIDs__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetAssetTagIDs__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetAssetTrashBox")]
  public static extern IntPtr ILrdContentDB_GetAssetTrashBox(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCalendarDay__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetCalendarDay__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCalendarDay__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetCalendarDay__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCalendarDay__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetCalendarDay__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetColorSpaceList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetColorSpaceList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetColorSpaceList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetColorSpaceList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetColorSpaceList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetColorSpaceList__SWIG_2(HandleRef jarg1);

  /// <summary>
  /// Counts are unsigned 32-bit.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfAlbum__SWIG_0")]
  public static extern uint ILrdContentDB_GetCountOfAlbum__SWIG_0(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfAlbum__SWIG_1")]
  public static extern uint ILrdContentDB_GetCountOfAlbum__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfAsset__SWIG_0")]
  public static extern uint ILrdContentDB_GetCountOfAsset__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfAsset__SWIG_1")]
  public static extern uint ILrdContentDB_GetCountOfAsset__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfAsset__SWIG_2")]
  public static extern uint ILrdContentDB_GetCountOfAsset__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfTag__SWIG_0")]
  public static extern uint ILrdContentDB_GetCountOfTag__SWIG_0(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCountOfTag__SWIG_1")]
  public static extern uint ILrdContentDB_GetCountOfTag__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetCurrentVersion")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdContentDB_GetCurrentVersion(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetDailyAssetIDTimes__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetDailyAssetIDTimes__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetDailyAssetIDTimes__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetDailyAssetIDTimes__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetDailyAssetIDTimes__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetDailyAssetIDTimes__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetDragPaths")]
  public static extern IntPtr ILrdContentDB_GetDragPaths(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// The duration comes back as a double.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetDurationSec")]
  public static extern double ILrdContentDB_GetDurationSec(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetExposureBiasValueList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetExposureBiasValueList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetExposureBiasValueList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetExposureBiasValueList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetExposureBiasValueList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetExposureBiasValueList__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetExtensions")]
  public static extern IntPtr ILrdContentDB_GetExtensions(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFirstAssetID__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetFirstAssetID__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFirstAssetID__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetFirstAssetID__SWIG_1(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFirstAssetID__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetFirstAssetID__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFirstAssetID__SWIG_3")]
  public static extern IntPtr ILrdContentDB_GetFirstAssetID__SWIG_3(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFnumberList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetFnumberList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFnumberList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetFnumberList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFnumberList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetFnumberList__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFocalLengthList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetFocalLengthList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFocalLengthList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetFocalLengthList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetFocalLengthList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetFocalLengthList__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetGUID")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdContentDB_GetGUID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetISOSpeedList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetISOSpeedList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetISOSpeedList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetISOSpeedList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetISOSpeedList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetISOSpeedList__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetImportLog")]
  public static extern IntPtr ILrdContentDB_GetImportLog(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetImportLogCriteriaCreator")]
  public static extern IntPtr ILrdContentDB_GetImportLogCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetImportLogIDs__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetImportLogIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetImportLogIDs__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetImportLogIDs__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetLensModelList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetLensModelList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetLensModelList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetLensModelList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetLensModelList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetLensModelList__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdContentDB_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetShutterSpeedList__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetShutterSpeedList__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetShutterSpeedList__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetShutterSpeedList__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetShutterSpeedList__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetShutterSpeedList__SWIG_2(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetSmartCatalog")]
  public static extern IntPtr ILrdContentDB_GetSmartCatalog(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetSmartCatalogIDs")]
  public static extern IntPtr ILrdContentDB_GetSmartCatalogIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTag")]
  public static extern IntPtr ILrdContentDB_GetTag(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTagCategoryNames")]
  public static extern IntPtr ILrdContentDB_GetTagCategoryNames(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTagCriteriaCreator")]
  public static extern IntPtr ILrdContentDB_GetTagCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTagIDs__SWIG_0")]
  public static extern IntPtr ILrdContentDB_GetTagIDs__SWIG_0(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTagIDs__SWIG_1")]
  public static extern IntPtr ILrdContentDB_GetTagIDs__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTagIDs__SWIG_2")]
  public static extern IntPtr ILrdContentDB_GetTagIDs__SWIG_2(HandleRef jarg1);

  /// <summary>
  /// The total size comes back as unsigned 64-bit.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetTotalSize")]
  public static extern ulong ILrdContentDB_GetTotalSize(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_GetURIList")]
  public static extern IntPtr ILrdContentDB_GetURIList(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Three overloads with decreasing trailing arguments.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_IncludeNotSetAssetTag__SWIG_0")]
  public static extern bool ILrdContentDB_IncludeNotSetAssetTag__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_IncludeNotSetAssetTag__SWIG_1")]
  public static extern bool ILrdContentDB_IncludeNotSetAssetTag__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_IncludeNotSetAssetTag__SWIG_2")]
  public static extern bool ILrdContentDB_IncludeNotSetAssetTag__SWIG_2(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_IsInMemory")]
  public static extern bool ILrdContentDB_IsInMemory(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_IsIncludeImportProcessType")]
  public static extern bool ILrdContentDB_IsIncludeImportProcessType(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_NeedDeleteWarningForDuplicateSearch")]
  public static extern bool ILrdContentDB_NeedDeleteWarningForDuplicateSearch(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_Open")]
  public static extern void ILrdContentDB_Open(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_OpenInMemory__SWIG_0")]
  public static extern void ILrdContentDB_OpenInMemory__SWIG_0(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_OpenInMemory__SWIG_1")]
  public static extern void ILrdContentDB_OpenInMemory__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_RotateLeft")]
  public static extern void ILrdContentDB_RotateLeft(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_SetAlbumOrder")]
  public static extern void ILrdContentDB_SetAlbumOrder(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes two signed 64-bit values.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_SetAssetVersion")]
  public static extern void ILrdContentDB_SetAssetVersion(HandleRef jarg1, long jarg2, long jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_SetManagedSoftwareName")]
  public static extern void ILrdContentDB_SetManagedSoftwareName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_SetNonDisplay")]
  public static extern void ILrdContentDB_SetNonDisplay(HandleRef jarg1, HandleRef jarg2, bool jarg3);

  /// <summary>
  /// The difference is signed 64-bit, so it can be negative.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_SetShootDateDifference")]
  public static extern void ILrdContentDB_SetShootDateDifference(HandleRef jarg1, HandleRef jarg2, long jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdContentDB_SetSmartCatalogOrder")]
  public static extern void ILrdContentDB_SetSmartCatalogOrder(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// The index into the result is unsigned 64-bit, matching the file counts.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuteResult_GetFromURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdCopyExecuteResult_GetFromURI(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuteResult_GetNumberOfFailedFile")]
  public static extern ulong ILrdCopyExecuteResult_GetNumberOfFailedFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuteResult_GetNumberOfFile")]
  public static extern ulong ILrdCopyExecuteResult_GetNumberOfFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuteResult_GetToURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdCopyExecuteResult_GetToURI(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_Cancel")]
  public static extern void ILrdCopyExecuter_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_Execute")]
  public static extern IntPtr ILrdCopyExecuter_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_GetCopiedFileSize")]
  public static extern ulong ILrdCopyExecuter_GetCopiedFileSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_GetCurrentCopiedFileName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdCopyExecuter_GetCurrentCopiedFileName(HandleRef jarg1);

  /// <summary>
  /// The remaining time is a uint.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_GetEstimatedRemainingTime")]
  public static extern uint ILrdCopyExecuter_GetEstimatedRemainingTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_GetFileSize")]
  public static extern ulong ILrdCopyExecuter_GetFileSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_GetNumberOfFile")]
  public static extern uint ILrdCopyExecuter_GetNumberOfFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_GetNumberOfProcessedFile")]
  public static extern uint ILrdCopyExecuter_GetNumberOfProcessedFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyExecuter_SetProgressUpdater")]
  public static extern void ILrdCopyExecuter_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Notifier methods that the director mechanism routes back to managed overrides.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyNotifier_CopyFinished")]
  public static extern void ILrdCopyNotifier_CopyFinished(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyNotifier_Update")]
  public static extern void ILrdCopyNotifier_Update(HandleRef jarg1);

  /// <summary>
  /// Hands native code two managed delegates for the virtual methods. Nothing here keeps them
  /// alive, so the proxy must hold them in fields for as long as the native object exists, and they
  /// must be passed in slot order.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCopyNotifier_director_connect")]
  public static extern void ILrdCopyNotifier_director_connect(HandleRef jarg1, ILrdCopyNotifier.SwigDelegateILrdCopyNotifier_0 delegate0, ILrdCopyNotifier.SwigDelegateILrdCopyNotifier_1 delegate1);

  /// <summary>
  /// Frame vector elements are int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCtsFrameVector_Add")]
  public static extern void ILrdCtsFrameVector_Add(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCtsFrameVector_getitem")]
  public static extern int ILrdCtsFrameVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdCtsFrameVector_size")]
  public static extern uint ILrdCtsFrameVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLogCriteriaCreator_And")]
  public static extern IntPtr ILrdImportLogCriteriaCreator_And(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLogCriteriaCreator_BetweenDate")]
  public static extern IntPtr ILrdImportLogCriteriaCreator_BetweenDate(HandleRef jarg1, int jarg2, int jarg3, int jarg4, int jarg5, int jarg6, int jarg7);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLogCriteriaCreator_Name")]
  public static extern IntPtr ILrdImportLogCriteriaCreator_Name(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLogIDVector_Add")]
  public static extern void ILrdImportLogIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLogIDVector_getitem")]
  public static extern IntPtr ILrdImportLogIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLogIDVector_size")]
  public static extern uint ILrdImportLogIDVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetDataSize")]
  public static extern ulong ILrdImportLog_GetDataSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetDeletedDate")]
  public static extern IntPtr ILrdImportLog_GetDeletedDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetFormatName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdImportLog_GetFormatName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetImportDate")]
  public static extern IntPtr ILrdImportLog_GetImportDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetImportDestinationURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdImportLog_GetImportDestinationURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetImportType")]
  public static extern int ILrdImportLog_GetImportType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdImportLog_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdImportLog_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaApplicationSettings_GetPosterFramePosition")]
  public static extern ulong ILrdMediaApplicationSettings_GetPosterFramePosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaApplicationSettings_SetPosterFramePosition")]
  public static extern void ILrdMediaApplicationSettings_SetPosterFramePosition(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaAssetVector_Add")]
  public static extern void ILrdMediaAssetVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaAssetVector_getitem")]
  public static extern IntPtr ILrdMediaAssetVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaAssetVector_size")]
  public static extern uint ILrdMediaAssetVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaAsset_Open")]
  public static extern IntPtr ILrdMediaAsset_Open(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaControllerChangeListener_OnChangeListener__SWIG_0")]
  public static extern void ILrdMediaControllerChangeListener_OnChangeListener__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaControllerChangeListener_OnChangeListener__SWIG_1")]
  public static extern void ILrdMediaControllerChangeListener_OnChangeListener__SWIG_1(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  /// <summary>
  /// Same director rule: the listener proxy must hold both delegates for as long as the native
  /// object exists.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaControllerChangeListener_director_connect")]
  public static extern void ILrdMediaControllerChangeListener_director_connect(HandleRef jarg1, ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_0 delegate0, ILrdMediaControllerChangeListener.SwigDelegateILrdMediaControllerChangeListener_1 delegate1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceBulkImportCommand_GetBulkCopyFile")]
  public static extern IntPtr ILrdMediaDeviceBulkImportCommand_GetBulkCopyFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceBulkImportCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr ILrdMediaDeviceBulkImportCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceBulkImportCommand_SetVerification")]
  public static extern void ILrdMediaDeviceBulkImportCommand_SetVerification(HandleRef jarg1, bool jarg2);

  /// <summary>
  /// jarg2 is the string the callback receives.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNodeChangeListener_OnChangeListener")]
  public static extern void ILrdMediaDeviceNodeChangeListener_OnChangeListener(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNodeChangeListener_director_connect")]
  public static extern void ILrdMediaDeviceNodeChangeListener_director_connect(HandleRef jarg1, ILrdMediaDeviceNodeChangeListener.SwigDelegateILrdMediaDeviceNodeChangeListener_0 delegate0);

  /// <summary>
  /// Frees a native listener. Only a proxy that owns its pointer may call it.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceNodeChangeListener")]
  public static extern void delete_ILrdMediaDeviceNodeChangeListener(HandleRef jarg1);

  /// <summary>
  /// Creates a native listener for a managed subclass to connect to.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaDeviceNodeChangeListener")]
  public static extern IntPtr new_ILrdMediaDeviceNodeChangeListener();

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceChangeListener_OnChangeListener")]
  public static extern void ILrdMediaDeviceChangeListener_OnChangeListener(HandleRef jarg1, int jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceChangeListener_director_connect")]
  public static extern void ILrdMediaDeviceChangeListener_director_connect(HandleRef jarg1, ILrdMediaDeviceChangeListener.SwigDelegateILrdMediaDeviceChangeListener_0 delegate0);

  /// <summary>
  /// Progress arrives as an int, three uint values and a string.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandProgressListener_OnProgressChanged")]
  public static extern void ILrdMediaDeviceCommandProgressListener_OnProgressChanged(HandleRef jarg1, int jarg2, uint jarg3, uint jarg4, uint jarg5, [MarshalAs(UnmanagedType.LPWStr)]string jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandProgressListener_director_connect")]
  public static extern void ILrdMediaDeviceCommandProgressListener_director_connect(HandleRef jarg1, ILrdMediaDeviceCommandProgressListener.SwigDelegateILrdMediaDeviceCommandProgressListener_0 delegate0);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandRegisterInfoSetter_SetAlbum")]
  public static extern void ILrdMediaDeviceCommandRegisterInfoSetter_SetAlbum(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandRegisterInfoSetter_SetAssetMetadata")]
  public static extern void ILrdMediaDeviceCommandRegisterInfoSetter_SetAssetMetadata(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandRegisterInfoSetter_SetContentDB")]
  public static extern void ILrdMediaDeviceCommandRegisterInfoSetter_SetContentDB(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandRegisterInfoSetter_SetImportLogProperty")]
  public static extern void ILrdMediaDeviceCommandRegisterInfoSetter_SetImportLogProperty(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandRegisterInfoSetter_SetNodeOption")]
  public static extern void ILrdMediaDeviceCommandRegisterInfoSetter_SetNodeOption(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommandRegisterInfoSetter_SetThumbnailManager")]
  public static extern void ILrdMediaDeviceCommandRegisterInfoSetter_SetThumbnailManager(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_CanExecute")]
  public static extern bool ILrdMediaDeviceCommand_CanExecute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_Cancel")]
  public static extern void ILrdMediaDeviceCommand_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_Execute")]
  public static extern bool ILrdMediaDeviceCommand_Execute(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_GetCommandID")]
  public static extern int ILrdMediaDeviceCommand_GetCommandID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_GetErrorMsg")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaDeviceCommand_GetErrorMsg(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_GetSource")]
  public static extern int ILrdMediaDeviceCommand_GetSource(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_GetTargetType")]
  public static extern int ILrdMediaDeviceCommand_GetTargetType(HandleRef jarg1);

  /// <summary>
  /// Two symbols with identical signatures, so the suffix, not the parameter types, decides which
  /// native overload runs.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_SetTarget__SWIG_0")]
  public static extern void ILrdMediaDeviceCommand_SetTarget__SWIG_0(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceCommand_SetTarget__SWIG_1")]
  public static extern void ILrdMediaDeviceCommand_SetTarget__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceManager_GetDeviceNode")]
  public static extern IntPtr ILrdMediaDeviceManager_GetDeviceNode(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceManager_RefreshDevices")]
  public static extern void ILrdMediaDeviceManager_RefreshDevices(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceManager_RegisterFavoriteNode")]
  public static extern bool ILrdMediaDeviceManager_RegisterFavoriteNode(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceManager_UnregisterFavoriteNode")]
  public static extern void ILrdMediaDeviceManager_UnregisterFavoriteNode(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNodeVector_Add")]
  public static extern void ILrdMediaDeviceNodeVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNodeVector_getitem")]
  public static extern IntPtr ILrdMediaDeviceNodeVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNodeVector_size")]
  public static extern uint ILrdMediaDeviceNodeVector_size(HandleRef jarg1);

  /// <summary>
  /// Two int selectors follow the node handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetCommand")]
  public static extern IntPtr ILrdMediaDeviceNode_GetCommand(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetChildNodes")]
  public static extern IntPtr ILrdMediaDeviceNode_GetChildNodes(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetDevice")]
  public static extern IntPtr ILrdMediaDeviceNode_GetDevice(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetDisplayName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaDeviceNode_GetDisplayName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetFormatName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaDeviceNode_GetFormatName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetIcon")]
  public static extern IntPtr ILrdMediaDeviceNode_GetIcon(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceNode_GetURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaDeviceNode_GetURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceOpenPlayerCommand_GetResult")]
  public static extern IntPtr ILrdMediaDeviceOpenPlayerCommand_GetResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceOpenPlayerCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr ILrdMediaDeviceOpenPlayerCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceRegisterCommand_GetRegisterInfoSetter")]
  public static extern IntPtr ILrdMediaDeviceRegisterCommand_GetRegisterInfoSetter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceRegisterCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr ILrdMediaDeviceRegisterCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDeviceTransferCommand_SWIGSmartPtrUpcast")]
  public static extern IntPtr ILrdMediaDeviceTransferCommand_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDevice_GetMediaDeviceType")]
  public static extern int ILrdMediaDevice_GetMediaDeviceType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDevice_GetRootNode")]
  public static extern IntPtr ILrdMediaDevice_GetRootNode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaDevice_GetURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaDevice_GetURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogDeleteCommand_CanExecute")]
  public static extern bool ILrdMediaImportLogDeleteCommand_CanExecute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogDeleteCommand_Cancel")]
  public static extern void ILrdMediaImportLogDeleteCommand_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogDeleteCommand_Execute")]
  public static extern bool ILrdMediaImportLogDeleteCommand_Execute(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogDeleteCommand_SetImportLogID")]
  public static extern void ILrdMediaImportLogDeleteCommand_SetImportLogID(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogVerifyCommand_CanExecute")]
  public static extern bool ILrdMediaImportLogVerifyCommand_CanExecute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogVerifyCommand_Cancel")]
  public static extern void ILrdMediaImportLogVerifyCommand_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogVerifyCommand_Execute")]
  public static extern bool ILrdMediaImportLogVerifyCommand_Execute(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogVerifyCommand_GetVerifyImportLogResult")]
  public static extern IntPtr ILrdMediaImportLogVerifyCommand_GetVerifyImportLogResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaImportLogVerifyCommand_SetImportLogID")]
  public static extern void ILrdMediaImportLogVerifyCommand_SetImportLogID(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  /// <summary>
  /// Event-listener methods take only the listener handle and at most one value.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnChangeAudioMonitoringCh")]
  public static extern void ILrdMediaPlayerEventListener_OnChangeAudioMonitoringCh(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnChangeAudioVolume")]
  public static extern void ILrdMediaPlayerEventListener_OnChangeAudioVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnChangeCurrentFrame")]
  public static extern void ILrdMediaPlayerEventListener_OnChangeCurrentFrame(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnChangePreviewColorSpace")]
  public static extern void ILrdMediaPlayerEventListener_OnChangePreviewColorSpace(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnChangeSegment")]
  public static extern void ILrdMediaPlayerEventListener_OnChangeSegment(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnChangeVideoQuality")]
  public static extern void ILrdMediaPlayerEventListener_OnChangeVideoQuality(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnError")]
  public static extern void ILrdMediaPlayerEventListener_OnError(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnOpen")]
  public static extern void ILrdMediaPlayerEventListener_OnOpen(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnPause")]
  public static extern void ILrdMediaPlayerEventListener_OnPause(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnPlay")]
  public static extern void ILrdMediaPlayerEventListener_OnPlay(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnShuttle")]
  public static extern void ILrdMediaPlayerEventListener_OnShuttle(HandleRef jarg1, float jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_OnStop")]
  public static extern void ILrdMediaPlayerEventListener_OnStop(HandleRef jarg1);

  /// <summary>
  /// Twelve delegates, passed in slot order. Each must stay referenced by the listener proxy for as
  /// long as the native listener can call it.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerEventListener_director_connect")]
  public static extern void ILrdMediaPlayerEventListener_director_connect(HandleRef jarg1, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_0 delegate0, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_1 delegate1, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_2 delegate2, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_3 delegate3, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_4 delegate4, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_5 delegate5, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_6 delegate6, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_7 delegate7, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_8 delegate8, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_9 delegate9, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_10 delegate10, ILrdMediaPlayerEventListener.SwigDelegateILrdMediaPlayerEventListener_11 delegate11);

  /// <summary>
  /// jarg2 is a raw IntPtr, followed by four ints.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_CreateWnd")]
  public static extern IntPtr ILrdMediaPlayerView_CreateWnd(HandleRef jarg1, IntPtr jarg2, int jarg3, int jarg4, int jarg5, int jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_DestroyWnd")]
  public static extern void ILrdMediaPlayerView_DestroyWnd(HandleRef jarg1);

  /// <summary>
  /// Returns a raw pointer value, not a handle that anything here frees.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_GetHwnd")]
  public static extern IntPtr ILrdMediaPlayerView_GetHwnd(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_GetPlayer")]
  public static extern IntPtr ILrdMediaPlayerView_GetPlayer(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_Hide")]
  public static extern void ILrdMediaPlayerView_Hide(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_IsShown")]
  public static extern bool ILrdMediaPlayerView_IsShown(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_RegisterEventListener")]
  public static extern void ILrdMediaPlayerView_RegisterEventListener(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_SetPlayer")]
  public static extern void ILrdMediaPlayerView_SetPlayer(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes a bool, two ints and two uint values.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_SetZebraParam")]
  public static extern void ILrdMediaPlayerView_SetZebraParam(HandleRef jarg1, bool jarg2, int jarg3, int jarg4, uint jarg5, uint jarg6);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_Show")]
  public static extern void ILrdMediaPlayerView_Show(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayerView_UnregisterEventListener")]
  public static extern void ILrdMediaPlayerView_UnregisterEventListener(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Close")]
  public static extern void ILrdMediaPlayer_Close(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetAudioChannels")]
  public static extern int ILrdMediaPlayer_GetAudioChannels(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetAudioMonitoringCh")]
  public static extern int ILrdMediaPlayer_GetAudioMonitoringCh(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetAudioVolume")]
  public static extern float ILrdMediaPlayer_GetAudioVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetCurrentFrame")]
  public static extern int ILrdMediaPlayer_GetCurrentFrame(HandleRef jarg1);

  /// <summary>
  /// jarg2 is an unsigned selector.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetCurrentPix")]
  public static extern IntPtr ILrdMediaPlayer_GetCurrentPix(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetCurrentTimeString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaPlayer_GetCurrentTimeString(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetDuration")]
  public static extern int ILrdMediaPlayer_GetDuration(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetDurationTimeString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaPlayer_GetDurationTimeString(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetFrameRate")]
  public static extern IntPtr ILrdMediaPlayer_GetFrameRate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetFrameSize")]
  public static extern IntPtr ILrdMediaPlayer_GetFrameSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetMedia")]
  public static extern IntPtr ILrdMediaPlayer_GetMedia(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetMediaSource")]
  public static extern IntPtr ILrdMediaPlayer_GetMediaSource(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetPixelAspect")]
  public static extern IntPtr ILrdMediaPlayer_GetPixelAspect(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetPlayRate")]
  public static extern float ILrdMediaPlayer_GetPlayRate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetPlaybackBufferStatus")]
  public static extern IntPtr ILrdMediaPlayer_GetPlaybackBufferStatus(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetPreviewColorSpace")]
  public static extern int ILrdMediaPlayer_GetPreviewColorSpace(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetQuantizationBit")]
  public static extern uint ILrdMediaPlayer_GetQuantizationBit(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetSegments")]
  public static extern IntPtr ILrdMediaPlayer_GetSegments(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetSourceAudioInfo")]
  public static extern IntPtr ILrdMediaPlayer_GetSourceAudioInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetSourceVideoInfo")]
  public static extern IntPtr ILrdMediaPlayer_GetSourceVideoInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetState")]
  public static extern int ILrdMediaPlayer_GetState(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_GetVideoQuality")]
  public static extern int ILrdMediaPlayer_GetVideoQuality(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_IsAudioMute")]
  public static extern bool ILrdMediaPlayer_IsAudioMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_IsLoopPlay")]
  public static extern bool ILrdMediaPlayer_IsLoopPlay(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_LoopPlay")]
  public static extern void ILrdMediaPlayer_LoopPlay(HandleRef jarg1);

  /// <summary>
  /// Ten Open overloads in pairs that differ only by the trailing int. The first eight take a
  /// handle source and the last two a string.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_0")]
  public static extern void ILrdMediaPlayer_Open__SWIG_0(HandleRef jarg1, HandleRef jarg2, uint jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_1")]
  public static extern void ILrdMediaPlayer_Open__SWIG_1(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_2")]
  public static extern void ILrdMediaPlayer_Open__SWIG_2(HandleRef jarg1, HandleRef jarg2, uint jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_3")]
  public static extern void ILrdMediaPlayer_Open__SWIG_3(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_4")]
  public static extern void ILrdMediaPlayer_Open__SWIG_4(HandleRef jarg1, HandleRef jarg2, uint jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_5")]
  public static extern void ILrdMediaPlayer_Open__SWIG_5(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_6")]
  public static extern void ILrdMediaPlayer_Open__SWIG_6(HandleRef jarg1, HandleRef jarg2, uint jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_7")]
  public static extern void ILrdMediaPlayer_Open__SWIG_7(HandleRef jarg1, HandleRef jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_8")]
  public static extern void ILrdMediaPlayer_Open__SWIG_8(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, uint jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Open__SWIG_9")]
  public static extern void ILrdMediaPlayer_Open__SWIG_9(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Pause")]
  public static extern void ILrdMediaPlayer_Pause(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Play")]
  public static extern void ILrdMediaPlayer_Play(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_RebuildPlugInContexts")]
  public static extern int ILrdMediaPlayer_RebuildPlugInContexts(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_RebuildRenderTree")]
  public static extern int ILrdMediaPlayer_RebuildRenderTree(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_RedrawCurrentFrame")]
  public static extern void ILrdMediaPlayer_RedrawCurrentFrame(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_RegisterEventListener")]
  public static extern void ILrdMediaPlayer_RegisterEventListener(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// An int position and a uint are passed together.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Seek")]
  public static extern void ILrdMediaPlayer_Seek(HandleRef jarg1, int jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetAudioMonitoringCh")]
  public static extern void ILrdMediaPlayer_SetAudioMonitoringCh(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetAudioMute")]
  public static extern void ILrdMediaPlayer_SetAudioMute(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetAudioVolume")]
  public static extern void ILrdMediaPlayer_SetAudioVolume(HandleRef jarg1, float jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetBufferFlowControl")]
  public static extern void ILrdMediaPlayer_SetBufferFlowControl(HandleRef jarg1, bool jarg2);

  /// <summary>
  /// Nine scalar settings in one call. The order of the bools and uints must match the native
  /// signature.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetOSDParameter")]
  public static extern void ILrdMediaPlayer_SetOSDParameter(HandleRef jarg1, bool jarg2, uint jarg3, uint jarg4, bool jarg5, uint jarg6, bool jarg7, uint jarg8, uint jarg9);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetPreviewColorSpace")]
  public static extern void ILrdMediaPlayer_SetPreviewColorSpace(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_SetVideoQuality")]
  public static extern void ILrdMediaPlayer_SetVideoQuality(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Shuttle")]
  public static extern void ILrdMediaPlayer_Shuttle(HandleRef jarg1, float jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_Stop")]
  public static extern void ILrdMediaPlayer_Stop(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaPlayer_UnregisterEventListener")]
  public static extern void ILrdMediaPlayer_UnregisterEventListener(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetAssetFileInfo")]
  public static extern IntPtr ILrdMediaSource_GetAssetFileInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetAssetType")]
  public static extern int ILrdMediaSource_GetAssetType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetAudioInfo")]
  public static extern IntPtr ILrdMediaSource_GetAudioInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetDataSize")]
  public static extern ulong ILrdMediaSource_GetDataSize(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetDisplaySourceName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaSource_GetDisplaySourceName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetMatchName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaSource_GetMatchName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetMetadata")]
  public static extern IntPtr ILrdMediaSource_GetMetadata(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetMetadataIdList")]
  public static extern IntPtr ILrdMediaSource_GetMetadataIdList(HandleRef jarg1);

  /// <summary>
  /// Three ints and a uint follow the handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetPix")]
  public static extern IntPtr ILrdMediaSource_GetPix(HandleRef jarg1, int jarg2, int jarg3, int jarg4, uint jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetPlugInVersion")]
  public static extern uint ILrdMediaSource_GetPlugInVersion(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetSourceName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaSource_GetSourceName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetURI")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMediaSource_GetURI(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_GetVideoInfo")]
  public static extern IntPtr ILrdMediaSource_GetVideoInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_IsEditionSupportFormat")]
  public static extern bool ILrdMediaSource_IsEditionSupportFormat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaSource_IsSingleFile")]
  public static extern bool ILrdMediaSource_IsSingleFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaVector_Add")]
  public static extern void ILrdMediaVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaVector_getitem")]
  public static extern IntPtr ILrdMediaVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMediaVector_size")]
  public static extern uint ILrdMediaVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMedia_GetFrameRate")]
  public static extern IntPtr ILrdMedia_GetFrameRate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMedia_GetMediaSource")]
  public static extern IntPtr ILrdMedia_GetMediaSource(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMedia_GetMetadata")]
  public static extern IntPtr ILrdMedia_GetMetadata(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMedia_GetMetadataIdList")]
  public static extern IntPtr ILrdMedia_GetMetadataIdList(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMedia_GetThumbnailPix")]
  public static extern IntPtr ILrdMedia_GetThumbnailPix(HandleRef jarg1, int jarg2, int jarg3, int jarg4, uint jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMedia_GetVideoInfo")]
  public static extern IntPtr ILrdMedia_GetVideoInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildExecuter_Cancel")]
  public static extern void ILrdMetadataRebuildExecuter_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildExecuter_Execute")]
  public static extern void ILrdMetadataRebuildExecuter_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildExecuter_GetCurrentRebuildFileName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdMetadataRebuildExecuter_GetCurrentRebuildFileName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildExecuter_GetNumberOfFile")]
  public static extern ulong ILrdMetadataRebuildExecuter_GetNumberOfFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildExecuter_GetNumberOfProcessedFile")]
  public static extern ulong ILrdMetadataRebuildExecuter_GetNumberOfProcessedFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildExecuter_SetProgressUpdater")]
  public static extern void ILrdMetadataRebuildExecuter_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildNotifier_Update")]
  public static extern void ILrdMetadataRebuildNotifier_Update(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdMetadataRebuildNotifier_director_connect")]
  public static extern void ILrdMetadataRebuildNotifier_director_connect(HandleRef jarg1, ILrdMetadataRebuildNotifier.SwigDelegateILrdMetadataRebuildNotifier_0 delegate0);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPixProvider_Cancel")]
  public static extern void ILrdPixProvider_Cancel(HandleRef jarg1);

  /// <summary>
  /// _0 takes a uint and _1 a handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPixProvider_Decode__SWIG_0")]
  public static extern void ILrdPixProvider_Decode__SWIG_0(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPixProvider_Decode__SWIG_1")]
  public static extern void ILrdPixProvider_Decode__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPixProvider_GetPix")]
  public static extern IntPtr ILrdPixProvider_GetPix(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPixProvider_GetThumbnailPix")]
  public static extern IntPtr ILrdPixProvider_GetThumbnailPix(HandleRef jarg1);

  /// <summary>
  /// The segment index is unsigned.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPlayerSegments_GetDuration")]
  public static extern int ILrdPlayerSegments_GetDuration(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdPlayerSegments_GetNumberOfSegment")]
  public static extern uint ILrdPlayerSegments_GetNumberOfSegment(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterAsSequenceResult_GetAssetID")]
  public static extern IntPtr ILrdRegisterAsSequenceResult_GetAssetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterAsSequenceResult_GetResultStatus")]
  public static extern int ILrdRegisterAsSequenceResult_GetResultStatus(HandleRef jarg1);

  /// <summary>
  /// _1 drops the int of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecuteResult_GetAssetIDs__SWIG_0")]
  public static extern IntPtr ILrdRegisterExecuteResult_GetAssetIDs__SWIG_0(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecuteResult_GetAssetIDs__SWIG_1")]
  public static extern IntPtr ILrdRegisterExecuteResult_GetAssetIDs__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecuteResult_GetNumberOfRegisteredFiles")]
  public static extern ulong ILrdRegisterExecuteResult_GetNumberOfRegisteredFiles(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecutor_Cancel")]
  public static extern void ILrdRegisterExecutor_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecutor_Execute")]
  public static extern IntPtr ILrdRegisterExecutor_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecutor_GetNumberOfFile")]
  public static extern ulong ILrdRegisterExecutor_GetNumberOfFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecutor_GetNumberOfProcessedFile")]
  public static extern ulong ILrdRegisterExecutor_GetNumberOfProcessedFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterExecutor_SetProgressUpdater")]
  public static extern void ILrdRegisterExecutor_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterNotifier_Update")]
  public static extern void ILrdRegisterNotifier_Update(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterNotifier_director_connect")]
  public static extern void ILrdRegisterNotifier_director_connect(HandleRef jarg1, ILrdRegisterNotifier.SwigDelegateILrdRegisterNotifier_0 delegate0);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResult_GetAssetID")]
  public static extern IntPtr ILrdRegisterResult_GetAssetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResult_GetResult")]
  public static extern int ILrdRegisterResult_GetResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResult_GetResultStatus")]
  public static extern int ILrdRegisterResult_GetResultStatus(HandleRef jarg1);

  /// <summary>
  /// Map keys and values both cross as handles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_Add")]
  public static extern void ILrdRegisterResultsMap_Add(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_Clear")]
  public static extern void ILrdRegisterResultsMap_Clear(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_ContainsKey")]
  public static extern bool ILrdRegisterResultsMap_ContainsKey(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_Remove")]
  public static extern bool ILrdRegisterResultsMap_Remove(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// The iterator from create_iterator_begin is a raw native pointer that only destroy_iterator
  /// releases, so every iteration must end with that call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_create_iterator_begin")]
  public static extern IntPtr ILrdRegisterResultsMap_create_iterator_begin(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_destroy_iterator")]
  public static extern void ILrdRegisterResultsMap_destroy_iterator(HandleRef jarg1, IntPtr jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_empty")]
  public static extern bool ILrdRegisterResultsMap_empty(HandleRef jarg1);

  /// <summary>
  /// Takes the same raw iterator and returns the pointer to the next key.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_get_next_key")]
  public static extern IntPtr ILrdRegisterResultsMap_get_next_key(HandleRef jarg1, IntPtr jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_getitem")]
  public static extern IntPtr ILrdRegisterResultsMap_getitem(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_setitem")]
  public static extern void ILrdRegisterResultsMap_setitem(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterResultsMap_size")]
  public static extern uint ILrdRegisterResultsMap_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecuteResult_GetAssetIDs__SWIG_0")]
  public static extern IntPtr ILrdRegisterToAssetStoreExecuteResult_GetAssetIDs__SWIG_0(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecuteResult_GetAssetIDs__SWIG_1")]
  public static extern IntPtr ILrdRegisterToAssetStoreExecuteResult_GetAssetIDs__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecuteResult_GetNumberOfRegisteredFiles")]
  public static extern ulong ILrdRegisterToAssetStoreExecuteResult_GetNumberOfRegisteredFiles(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecutor_Cancel")]
  public static extern void ILrdRegisterToAssetStoreExecutor_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecutor_Execute")]
  public static extern IntPtr ILrdRegisterToAssetStoreExecutor_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecutor_GetNumberOfFile")]
  public static extern ulong ILrdRegisterToAssetStoreExecutor_GetNumberOfFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecutor_GetNumberOfProcessedFile")]
  public static extern ulong ILrdRegisterToAssetStoreExecutor_GetNumberOfProcessedFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreExecutor_SetProgressUpdater")]
  public static extern void ILrdRegisterToAssetStoreExecutor_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Unlike ILrdRegisterResult, this returns the asset id as a string.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResult_GetAssetID")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdRegisterToAssetStoreResult_GetAssetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResult_GetResult")]
  public static extern int ILrdRegisterToAssetStoreResult_GetResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResult_GetResultStatus")]
  public static extern int ILrdRegisterToAssetStoreResult_GetResultStatus(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_Add")]
  public static extern void ILrdRegisterToAssetStoreResultsMap_Add(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_Clear")]
  public static extern void ILrdRegisterToAssetStoreResultsMap_Clear(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_ContainsKey")]
  public static extern bool ILrdRegisterToAssetStoreResultsMap_ContainsKey(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_Remove")]
  public static extern bool ILrdRegisterToAssetStoreResultsMap_Remove(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_create_iterator_begin")]
  public static extern IntPtr ILrdRegisterToAssetStoreResultsMap_create_iterator_begin(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_destroy_iterator")]
  public static extern void ILrdRegisterToAssetStoreResultsMap_destroy_iterator(HandleRef jarg1, IntPtr jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_empty")]
  public static extern bool ILrdRegisterToAssetStoreResultsMap_empty(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_get_next_key")]
  public static extern IntPtr ILrdRegisterToAssetStoreResultsMap_get_next_key(HandleRef jarg1, IntPtr jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_getitem")]
  public static extern IntPtr ILrdRegisterToAssetStoreResultsMap_getitem(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_setitem")]
  public static extern void ILrdRegisterToAssetStoreResultsMap_setitem(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRegisterToAssetStoreResultsMap_size")]
  public static extern uint ILrdRegisterToAssetStoreResultsMap_size(HandleRef jarg1);

  /// <summary>
  /// Two unsigned 64-bit progress values in, a uint estimate out.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRemainingTime_GetEstimatedRemainingTime")]
  public static extern uint ILrdRemainingTime_GetEstimatedRemainingTime(HandleRef jarg1, ulong jarg2, ulong jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRemainingTime_SetSkipTime")]
  public static extern void ILrdRemainingTime_SetSkipTime(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRemainingTime_Start")]
  public static extern void ILrdRemainingTime_Start(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineInfo_GetAssetState")]
  public static extern int ILrdRestoreOfflineInfo_GetAssetState(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineInfo_GetRestoreToFilePath")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdRestoreOfflineInfo_GetRestoreToFilePath(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineInfo_IsAlreadyExist")]
  public static extern bool ILrdRestoreOfflineInfo_IsAlreadyExist(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineInfo_IsNotCompleteryEqual")]
  public static extern bool ILrdRestoreOfflineInfo_IsNotCompleteryEqual(HandleRef jarg1);

  /// <summary>
  /// The uint pair travels with the info handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineNotifier_ExecuteNotifier")]
  public static extern void ILrdRestoreOfflineNotifier_ExecuteNotifier(HandleRef jarg1, HandleRef jarg2, uint jarg3, uint jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineNotifier_SetRestoreNotifier")]
  public static extern void ILrdRestoreOfflineNotifier_SetRestoreNotifier(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Four delegates, which the notifier proxy holds for the native object's lifetime.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineNotifier_director_connect")]
  public static extern void ILrdRestoreOfflineNotifier_director_connect(HandleRef jarg1, ILrdRestoreOfflineNotifier.SwigDelegateILrdRestoreOfflineNotifier_0 delegate0, ILrdRestoreOfflineNotifier.SwigDelegateILrdRestoreOfflineNotifier_1 delegate1, ILrdRestoreOfflineNotifier.SwigDelegateILrdRestoreOfflineNotifier_2 delegate2, ILrdRestoreOfflineNotifier.SwigDelegateILrdRestoreOfflineNotifier_3 delegate3);

  /// <summary>
  /// Separate symbols that take a string instead of a handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineNotifier_ExecuteNotifier__SWIG_1")]
  public static extern void ILrdRestoreOfflineNotifier_ExecuteNotifier__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, uint jarg3, uint jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOfflineNotifier_SetRestoreNotifier__SWIG_1")]
  public static extern void ILrdRestoreOfflineNotifier_SetRestoreNotifier__SWIG_1(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, uint jarg3, uint jarg4, int jarg5);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_Cancel")]
  public static extern void ILrdRestoreOffline_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_Execute")]
  public static extern void ILrdRestoreOffline_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_GetCountOfExecuteTarget")]
  public static extern uint ILrdRestoreOffline_GetCountOfExecuteTarget(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_GetRestoreOfflineInfo")]
  public static extern IntPtr ILrdRestoreOffline_GetRestoreOfflineInfo(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_SetProgressUpdater")]
  public static extern void ILrdRestoreOffline_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Two strings, each copied only for the duration of the call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_SetRestoreFile")]
  public static extern void ILrdRestoreOffline_SetRestoreFile(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdRestoreOffline_SetRestoreFolder")]
  public static extern void ILrdRestoreOffline_SetRestoreFolder(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdSmartCatalogIDVector_Add")]
  public static extern void ILrdSmartCatalogIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdSmartCatalogIDVector_getitem")]
  public static extern IntPtr ILrdSmartCatalogIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdSmartCatalogIDVector_size")]
  public static extern uint ILrdSmartCatalogIDVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStillSequcenceOperation_GetCountOfStillAsset")]
  public static extern uint ILrdStillSequcenceOperation_GetCountOfStillAsset(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStillSequcenceOperation_GetPaths")]
  public static extern IntPtr ILrdStillSequcenceOperation_GetPaths(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStillSequcenceOperation_GetStillAssetIDs")]
  public static extern IntPtr ILrdStillSequcenceOperation_GetStillAssetIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStillSequcenceOperation_SetFrameRate")]
  public static extern void ILrdStillSequcenceOperation_SetFrameRate(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGMSegment_GetAssetID")]
  public static extern IntPtr ILrdStoryboardBGMSegment_GetAssetID(HandleRef jarg1);

  /// <summary>
  /// Returns the keyframes as a native vector pointer.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGMSegment_GetAudioLevelKeyframes")]
  public static extern IntPtr ILrdStoryboardBGMSegment_GetAudioLevelKeyframes(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGMSegment_GetBGMClipID")]
  public static extern IntPtr ILrdStoryboardBGMSegment_GetBGMClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGMSegment_GetDuration")]
  public static extern int ILrdStoryboardBGMSegment_GetDuration(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGMSegment_GetSegmentType")]
  public static extern int ILrdStoryboardBGMSegment_GetSegmentType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGMSegment_GetTimelineIn")]
  public static extern int ILrdStoryboardBGMSegment_GetTimelineIn(HandleRef jarg1);

  /// <summary>
  /// Volumes cross as float.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetActualVolume")]
  public static extern float ILrdStoryboardBGM_GetActualVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetClip")]
  public static extern IntPtr ILrdStoryboardBGM_GetClip(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetClipIDs")]
  public static extern IntPtr ILrdStoryboardBGM_GetClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStoryboardBGM_GetDurationString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetIntervalSec")]
  public static extern float ILrdStoryboardBGM_GetIntervalSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetNumberOfClips")]
  public static extern uint ILrdStoryboardBGM_GetNumberOfClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetOffset")]
  public static extern float ILrdStoryboardBGM_GetOffset(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetRepeat")]
  public static extern bool ILrdStoryboardBGM_GetRepeat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetVolume")]
  public static extern float ILrdStoryboardBGM_GetVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardBGM_GetVolumeMute")]
  public static extern bool ILrdStoryboardBGM_GetVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCallbacks_OnSave")]
  public static extern void ILrdStoryboardCallbacks_OnSave(HandleRef jarg1);

  /// <summary>
  /// Three delegates, under the same lifetime rule as the other directors.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCallbacks_director_connect")]
  public static extern void ILrdStoryboardCallbacks_director_connect(HandleRef jarg1, ILrdStoryboardCallbacks.SwigDelegateILrdStoryboardCallbacks_0 delegate0, ILrdStoryboardCallbacks.SwigDelegateILrdStoryboardCallbacks_1 delegate1, ILrdStoryboardCallbacks.SwigDelegateILrdStoryboardCallbacks_2 delegate2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_AddClip")]
  public static extern IntPtr ILrdStoryboardCommand_AddClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_AddClip_GetNewBGMClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_AddClip_GetNewBGMClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_AddClip_GetNewClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_AddClip_GetNewClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteBGMClip")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteBGMClip_GetDeleteBGMClips")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteBGMClip_GetDeleteBGMClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteClip")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteClip_GetDeleteClips")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteClip_GetDeleteClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteMultiTypeClip")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteMultiTypeClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteMultiTypeClip_GetDeleteBGMClips")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteMultiTypeClip_GetDeleteBGMClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DeleteMultiTypeClip_GetDeleteClips")]
  public static extern IntPtr ILrdStoryboardCommand_DeleteMultiTypeClip_GetDeleteClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DuplicateClip")]
  public static extern IntPtr ILrdStoryboardCommand_DuplicateClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DuplicateClip_GetClipID")]
  public static extern IntPtr ILrdStoryboardCommand_DuplicateClip_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_DuplicateClip_GetNewClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_DuplicateClip_GetNewClipIDs(HandleRef jarg1);

  /// <summary>
  /// The command type is an int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_GetCommandType")]
  public static extern int ILrdStoryboardCommand_GetCommandType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_GetUndoCommand")]
  public static extern IntPtr ILrdStoryboardCommand_GetUndoCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertAssets")]
  public static extern IntPtr ILrdStoryboardCommand_InsertAssets(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertAssets_GetInsertClipID")]
  public static extern IntPtr ILrdStoryboardCommand_InsertAssets_GetInsertClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertAssets_GetNewClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_InsertAssets_GetNewClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertBGMClips")]
  public static extern IntPtr ILrdStoryboardCommand_InsertBGMClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertBGMClips_GetInsertClipID")]
  public static extern IntPtr ILrdStoryboardCommand_InsertBGMClips_GetInsertClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertBGMClips_GetNewClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_InsertBGMClips_GetNewClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertClips")]
  public static extern IntPtr ILrdStoryboardCommand_InsertClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertClips_GetInsertClipID")]
  public static extern IntPtr ILrdStoryboardCommand_InsertClips_GetInsertClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_InsertClips_GetNewClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_InsertClips_GetNewClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_JoinClip")]
  public static extern IntPtr ILrdStoryboardCommand_JoinClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_JoinClip_GetClipID")]
  public static extern IntPtr ILrdStoryboardCommand_JoinClip_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_JoinClip_GetDeleteClipID")]
  public static extern IntPtr ILrdStoryboardCommand_JoinClip_GetDeleteClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_Merge")]
  public static extern bool ILrdStoryboardCommand_Merge(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_MoveBGMClip")]
  public static extern IntPtr ILrdStoryboardCommand_MoveBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_MoveBGMClip_GetBGMMove")]
  public static extern IntPtr ILrdStoryboardCommand_MoveBGMClip_GetBGMMove(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_MoveClip")]
  public static extern IntPtr ILrdStoryboardCommand_MoveClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_MoveClip_GetMove")]
  public static extern IntPtr ILrdStoryboardCommand_MoveClip_GetMove(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreBGMClip")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreBGMClip_GetBGMPosition")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreBGMClip_GetBGMPosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreClip")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreClip_GetPosition")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreClip_GetPosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreMultiTypeClip")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreMultiTypeClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreMultiTypeClip_GetBGMPosition")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreMultiTypeClip_GetBGMPosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RestoreMultiTypeClip_GetPosition")]
  public static extern IntPtr ILrdStoryboardCommand_RestoreMultiTypeClip_GetPosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RollingTrim")]
  public static extern IntPtr ILrdStoryboardCommand_RollingTrim(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RollingTrim_GetClipID")]
  public static extern IntPtr ILrdStoryboardCommand_RollingTrim_GetClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RollingTrim_GetIn")]
  public static extern int ILrdStoryboardCommand_RollingTrim_GetIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_RollingTrim_GetOut")]
  public static extern int ILrdStoryboardCommand_RollingTrim_GetOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMIntervalSec")]
  public static extern IntPtr ILrdStoryboardCommand_SetBGMIntervalSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMIntervalSec_GetBGMIntervalSec")]
  public static extern float ILrdStoryboardCommand_SetBGMIntervalSec_GetBGMIntervalSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMOffsetSec")]
  public static extern IntPtr ILrdStoryboardCommand_SetBGMOffsetSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMOffsetSec_GetBGMOffsetSec")]
  public static extern float ILrdStoryboardCommand_SetBGMOffsetSec_GetBGMOffsetSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMRepeat")]
  public static extern IntPtr ILrdStoryboardCommand_SetBGMRepeat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMRepeat_GetBGMRepeat")]
  public static extern bool ILrdStoryboardCommand_SetBGMRepeat_GetBGMRepeat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMVolume")]
  public static extern IntPtr ILrdStoryboardCommand_SetBGMVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMVolumeMute")]
  public static extern IntPtr ILrdStoryboardCommand_SetBGMVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMVolumeMute_GetBGMVolumeMute")]
  public static extern bool ILrdStoryboardCommand_SetBGMVolumeMute_GetBGMVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetBGMVolume_GetBGMVolume")]
  public static extern float ILrdStoryboardCommand_SetBGMVolume_GetBGMVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetClipVolume")]
  public static extern IntPtr ILrdStoryboardCommand_SetClipVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetClipsIn")]
  public static extern IntPtr ILrdStoryboardCommand_SetClipsIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetClipsIn_GetClipIDs")]
  public static extern IntPtr ILrdStoryboardCommand_SetClipsIn_GetClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetClipsIn_GetIns")]
  public static extern IntPtr ILrdStoryboardCommand_SetClipsIn_GetIns(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetClipsOut")]
  public static extern IntPtr ILrdStoryboardCommand_SetClipsOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetFadeInSec")]
  public static extern IntPtr ILrdStoryboardCommand_SetFadeInSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetFadeOutSec")]
  public static extern IntPtr ILrdStoryboardCommand_SetFadeOutSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetIn")]
  public static extern IntPtr ILrdStoryboardCommand_SetIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetMasterVolume")]
  public static extern IntPtr ILrdStoryboardCommand_SetMasterVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetMasterVolumeMute")]
  public static extern IntPtr ILrdStoryboardCommand_SetMasterVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetOut")]
  public static extern IntPtr ILrdStoryboardCommand_SetOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetSequenceSetting")]
  public static extern IntPtr ILrdStoryboardCommand_SetSequenceSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetSubClipInOut")]
  public static extern IntPtr ILrdStoryboardCommand_SetSubClipInOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetTCMode")]
  public static extern IntPtr ILrdStoryboardCommand_SetTCMode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetVideoTrackVolume")]
  public static extern IntPtr ILrdStoryboardCommand_SetVideoTrackVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SetVideoTrackVolumeMute")]
  public static extern IntPtr ILrdStoryboardCommand_SetVideoTrackVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCommand_SplitClip")]
  public static extern IntPtr ILrdStoryboardCommand_SplitClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardPreCheckExecuter_Cancel")]
  public static extern void ILrdStoryboardPreCheckExecuter_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardPreCheckExecuter_Execute")]
  public static extern int ILrdStoryboardPreCheckExecuter_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardPresetManager_GetCurrentStoryboardIndex")]
  public static extern uint ILrdStoryboardPresetManager_GetCurrentStoryboardIndex(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardPresetManager_GetPresets")]
  public static extern IntPtr ILrdStoryboardPresetManager_GetPresets(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Read-lock calls are paired: AcquireReadLock here and ReleaseReadLock further down, both
  /// returning a 4-byte BOOL.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_AcquireReadLock")]
  public static extern bool ILrdStoryboard_AcquireReadLock(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_CanRedo")]
  public static extern bool ILrdStoryboard_CanRedo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_CanUndo")]
  public static extern bool ILrdStoryboard_CanUndo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_Close")]
  public static extern void ILrdStoryboard_Close(HandleRef jarg1);

  /// <summary>
  /// Takes an int argument.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_CreateExportVideoInfo")]
  public static extern IntPtr ILrdStoryboard_CreateExportVideoInfo(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_Execute")]
  public static extern void ILrdStoryboard_Execute(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetBGM")]
  public static extern IntPtr ILrdStoryboard_GetBGM(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetClip")]
  public static extern IntPtr ILrdStoryboard_GetClip(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetClipIDs")]
  public static extern IntPtr ILrdStoryboard_GetClipIDs(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetComment")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStoryboard_GetComment(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetCreateDate")]
  public static extern IntPtr ILrdStoryboard_GetCreateDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetDeleteNextCursorClips")]
  public static extern IntPtr ILrdStoryboard_GetDeleteNextCursorClips(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetDurationString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStoryboard_GetDurationString(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetID")]
  public static extern IntPtr ILrdStoryboard_GetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetIsDropFrame")]
  public static extern bool ILrdStoryboard_GetIsDropFrame(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetLastWriteDate")]
  public static extern IntPtr ILrdStoryboard_GetLastWriteDate(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStoryboard_GetName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetRedoCommandType")]
  public static extern int ILrdStoryboard_GetRedoCommandType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetSnapshot")]
  public static extern IntPtr ILrdStoryboard_GetSnapshot(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetUndoCommandType")]
  public static extern int ILrdStoryboard_GetUndoCommandType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_GetVideoInfo")]
  public static extern IntPtr ILrdStoryboard_GetVideoInfo(HandleRef jarg1);

  /// <summary>
  /// The maximum clip count is read from the library at run time.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_MAXCLIPCOUNT_get")]
  public static extern uint ILrdStoryboard_MAXCLIPCOUNT_get();

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_Open")]
  public static extern void ILrdStoryboard_Open(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_Redo")]
  public static extern bool ILrdStoryboard_Redo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_RegisterCallback")]
  public static extern void ILrdStoryboard_RegisterCallback(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_ReleaseReadLock")]
  public static extern bool ILrdStoryboard_ReleaseReadLock(HandleRef jarg1);

  /// <summary>
  /// A smart-pointer upcast, under the same raw-pointer rule as the other upcasts.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_SWIGSmartPtrUpcast")]
  public static extern IntPtr ILrdStoryboard_SWIGSmartPtrUpcast(IntPtr jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_SetComment")]
  public static extern void ILrdStoryboard_SetComment(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_SetExportSetting")]
  public static extern void ILrdStoryboard_SetExportSetting(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_SetGUID")]
  public static extern void ILrdStoryboard_SetGUID(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_SetName")]
  public static extern void ILrdStoryboard_SetName(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_Undo")]
  public static extern bool ILrdStoryboard_Undo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_UnregisterCallback")]
  public static extern void ILrdStoryboard_UnregisterCallback(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboard_UpdateAsset")]
  public static extern void ILrdStoryboard_UpdateAsset(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// String vector elements are copied in and out as UTF-16.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStringVector_Add")]
  public static extern void ILrdStringVector_Add(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStringVector_getitem")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStringVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStringVector_size")]
  public static extern uint ILrdStringVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagIDVector_Add")]
  public static extern void ILrdTagIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagIDVector_getitem")]
  public static extern IntPtr ILrdTagIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagIDVector_size")]
  public static extern uint ILrdTagIDVector_size(HandleRef jarg1);
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardSequencePreset_GetVideoFormat")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStoryboardSequencePreset_GetVideoFormat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardSequencePreset_GetItemName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdStoryboardSequencePreset_GetItemName(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardSequencePreset_IsEnableTCMode")]
  public static extern bool ILrdStoryboardSequencePreset_IsEnableTCMode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardSequencePreset_GetSequenceSetting")]
  public static extern IntPtr ILrdStoryboardSequencePreset_GetSequenceSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardSequencePresetVector_getitem")]
  public static extern IntPtr ILrdStoryboardSequencePresetVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardSequencePresetVector_size")]
  public static extern uint ILrdStoryboardSequencePresetVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardIDVector_Add")]
  public static extern void IGarsavelStoryboardIDVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardIDVector_getitem")]
  public static extern IntPtr IGarsavelStoryboardIDVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelStoryboardIDVector_size")]
  public static extern uint IGarsavelStoryboardIDVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagCriteriaCreator_And")]
  public static extern IntPtr ILrdTagCriteriaCreator_And(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagCriteriaCreator_AssetIDs")]
  public static extern IntPtr ILrdTagCriteriaCreator_AssetIDs(HandleRef jarg1, HandleRef jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagCriteriaCreator_Name")]
  public static extern IntPtr ILrdTagCriteriaCreator_Name(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTagCriteriaCreator_RepresentType")]
  public static extern IntPtr ILrdTagCriteriaCreator_RepresentType(HandleRef jarg1, int jarg2);


  /// <summary>
  /// The enum parameter is marshalled as its underlying integer type.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdTelemetryClient_TrackEvent")]
  public static extern void ILrdTelemetryClient_TrackEvent(HandleRef jarg1, ILrdTelemetryClient.LrdTelemetryEventType jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdUserSetting_SetREDGPUModeFlagDecoder")]
  public static extern void ILrdUserSetting_SetREDGPUModeFlagDecoder(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdUserSetting_SetTransferTargetFolder")]
  public static extern void ILrdUserSetting_SetTransferTargetFolder(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdUserSetting_SetUseFFmpegImporter")]
  public static extern void ILrdUserSetting_SetUseFFmpegImporter(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdUserSetting_SetUseQSVHwDecoder")]
  public static extern void ILrdUserSetting_SetUseQSVHwDecoder(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdUserSetting_SetUseQuickTimeImporter")]
  public static extern void ILrdUserSetting_SetUseQuickTimeImporter(HandleRef jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdUserSetting_SetUseVideoRawHwDecoder")]
  public static extern void ILrdUserSetting_SetUseVideoRawHwDecoder(HandleRef jarg1, bool jarg2);

  /// <summary>
  /// Edition and license queries take no arguments and return a 4-byte BOOL.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IsEdiusBundleEdition")]
  public static extern bool IsEdiusBundleEdition();

  [DllImport("DaysCore", EntryPoint="CSharp_IsEnableExportWithXRE")]
  public static extern bool IsEnableExportWithXRE();

  [DllImport("DaysCore", EntryPoint="CSharp_IsEnableFloatingSetting")]
  public static extern bool IsEnableFloatingSetting();

  [DllImport("DaysCore", EntryPoint="CSharp_IsEnableS3Feature")]
  public static extern bool IsEnableS3Feature();

  [DllImport("DaysCore", EntryPoint="CSharp_IsExistLicenseManager")]
  public static extern bool IsExistLicenseManager();

  [DllImport("DaysCore", EntryPoint="CSharp_IsFramelightXBootLicense")]
  public static extern bool IsFramelightXBootLicense();

  [DllImport("DaysCore", EntryPoint="CSharp_IsFramelightXLicense")]
  public static extern bool IsFramelightXLicense();

  /// <summary>
  /// jarg1 is an int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IsRestoreTarget")]
  public static extern bool IsRestoreTarget(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_IsUnchangedBulkImageFiles")]
  public static extern bool IsUnchangedBulkImageFiles(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_IsUsingFloatingLicense")]
  public static extern bool IsUsingFloatingLicense();

  /// <summary>
  /// Change-type vectors hold enum values as int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdAlbumChangeTypeVector_Add")]
  public static extern void LrdAlbumChangeTypeVector_Add(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAlbumChangeTypeVector_getitem")]
  public static extern int LrdAlbumChangeTypeVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAlbumChangeTypeVector_size")]
  public static extern uint LrdAlbumChangeTypeVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAlbumID_id_get")]
  public static extern ulong LrdAlbumID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAlbumID_id_set")]
  public static extern void LrdAlbumID_id_set(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetChangeTypeVector_Add")]
  public static extern void LrdAssetChangeTypeVector_Add(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetChangeTypeVector_getitem")]
  public static extern int LrdAssetChangeTypeVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetChangeTypeVector_size")]
  public static extern uint LrdAssetChangeTypeVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetID_id_get")]
  public static extern ulong LrdAssetID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetID_id_set")]
  public static extern void LrdAssetID_id_set(HandleRef jarg1, ulong jarg2);

  /// <summary>
  /// String getters on this metadata return copies. Setters copy the argument only for the duration
  /// of the call.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_HaveValidItem")]
  public static extern bool LrdAssetRegistrarMetadataForAssetStore_HaveValidItem(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_NeedUpdateBin")]
  public static extern bool LrdAssetRegistrarMetadataForAssetStore_NeedUpdateBin(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_NeedUpdateMeta")]
  public static extern bool LrdAssetRegistrarMetadataForAssetStore_NeedUpdateMeta(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_binID_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_binID_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_binID_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_binID_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_cameraModel_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_cameraModel_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_cameraModel_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_cameraModel_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_colorSpaceDescription_get")]
  public static extern IntPtr LrdAssetRegistrarMetadataForAssetStore_colorSpaceDescription_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_colorSpaceDescription_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_colorSpaceDescription_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_comment_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_comment_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_comment_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_comment_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_creator_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_creator_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_creator_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_creator_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_displayDate_get")]
  public static extern IntPtr LrdAssetRegistrarMetadataForAssetStore_displayDate_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_displayDate_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_displayDate_set(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Hidden type and rating cross as int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_hiddenType_get")]
  public static extern int LrdAssetRegistrarMetadataForAssetStore_hiddenType_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_hiddenType_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_hiddenType_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_importURI_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_importURI_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_importURI_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_importURI_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_latitude_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_latitude_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_latitude_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_latitude_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_longitude_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_longitude_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_longitude_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_longitude_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_maker_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_maker_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_maker_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_maker_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_migrationVersion_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_migrationVersion_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_migrationVersion_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_migrationVersion_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_name_get")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdAssetRegistrarMetadataForAssetStore_name_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_name_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_name_set(HandleRef jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_oldLansadexAlbumNames_get")]
  public static extern IntPtr LrdAssetRegistrarMetadataForAssetStore_oldLansadexAlbumNames_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_oldLansadexAlbumNames_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_oldLansadexAlbumNames_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_rating_get")]
  public static extern int LrdAssetRegistrarMetadataForAssetStore_rating_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_rating_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_rating_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_shootDate_get")]
  public static extern IntPtr LrdAssetRegistrarMetadataForAssetStore_shootDate_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_shootDate_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_shootDate_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_tags_get")]
  public static extern IntPtr LrdAssetRegistrarMetadataForAssetStore_tags_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_tags_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_tags_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_uploadURLs_get")]
  public static extern IntPtr LrdAssetRegistrarMetadataForAssetStore_uploadURLs_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetRegistrarMetadataForAssetStore_uploadURLs_set")]
  public static extern void LrdAssetRegistrarMetadataForAssetStore_uploadURLs_set(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Version parts are read from the library.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetVersion_Major_get")]
  public static extern int LrdAssetVersion_Major_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAssetVersion_Minor_get")]
  public static extern int LrdAssetVersion_Minor_get();

  /// <summary>
  /// One limit is an int and the other a float.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdAudioGainLowerLimitDays_get")]
  public static extern int LrdAudioGainLowerLimitDays_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdAudioGainLowerLimitEDIUS_get")]
  public static extern float LrdAudioGainLowerLimitEDIUS_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdBGMClipID_id_get")]
  public static extern ulong LrdBGMClipID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdBGMClipID_id_set")]
  public static extern void LrdBGMClipID_id_set(HandleRef jarg1, ulong jarg2);

  /// <summary>
  /// Move-position vectors are read-only here: only getitem and size exist.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdBGMClipMovePositionVector_getitem")]
  public static extern IntPtr LrdBGMClipMovePositionVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdBGMClipMovePositionVector_size")]
  public static extern uint LrdBGMClipMovePositionVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdBGMClipMovePosition_target_get")]
  public static extern IntPtr LrdBGMClipMovePosition_target_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdBGMClipMovePosition_to_get")]
  public static extern IntPtr LrdBGMClipMovePosition_to_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdClipID_id_get")]
  public static extern ulong LrdClipID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdClipID_id_set")]
  public static extern void LrdClipID_id_set(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdClipMovePositionVector_getitem")]
  public static extern IntPtr LrdClipMovePositionVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdClipMovePositionVector_size")]
  public static extern uint LrdClipMovePositionVector_size(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdClipMovePosition_target_get")]
  public static extern IntPtr LrdClipMovePosition_target_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdClipMovePosition_to_get")]
  public static extern IntPtr LrdClipMovePosition_to_get(HandleRef jarg1);

  /// <summary>
  /// Name and folder strings are fetched from the library.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdContentDBName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdContentDBName();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreChangeLanguage")]
  public static extern void LrdCoreChangeLanguage([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreDisableCallbacks")]
  public static extern void LrdCoreDisableCallbacks();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreGenerateCrashDump")]
  public static extern void LrdCoreGenerateCrashDump(HandleRef jarg1);

  /// <summary>
  /// Takes one bool and returns a BOOL.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreInitializeLc")]
  public static extern bool LrdCoreInitializeLc(bool jarg1);

  /// <summary>
  /// Three initialize overloads: string with bool, string only, and no arguments.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreInitialize__SWIG_0")]
  public static extern void LrdCoreInitialize__SWIG_0([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreInitialize__SWIG_1")]
  public static extern void LrdCoreInitialize__SWIG_1([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreInitialize__SWIG_2")]
  public static extern void LrdCoreInitialize__SWIG_2();

  /// <summary>
  /// Pre-uninitialize and uninitialize are separate calls.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdCorePreUninitialize")]
  public static extern void LrdCorePreUninitialize();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreUninitialize")]
  public static extern void LrdCoreUninitialize();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCoreUninitializeLc")]
  public static extern void LrdCoreUninitializeLc();

  /// <summary>
  /// _0 takes two ints, _1 one and _2 none.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateContentDB__SWIG_0")]
  public static extern IntPtr LrdCreateContentDB__SWIG_0(int jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateContentDB__SWIG_1")]
  public static extern IntPtr LrdCreateContentDB__SWIG_1(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateContentDB__SWIG_2")]
  public static extern IntPtr LrdCreateContentDB__SWIG_2();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateExporterFactory")]
  public static extern IntPtr LrdCreateExporterFactory(HandleRef jarg1);

  /// <summary>
  /// Takes four, three or two handles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateFileExportJob__SWIG_0")]
  public static extern IntPtr LrdCreateFileExportJob__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateFileExportJob__SWIG_1")]
  public static extern IntPtr LrdCreateFileExportJob__SWIG_1(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateFileExportJob__SWIG_2")]
  public static extern IntPtr LrdCreateFileExportJob__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateMediaPlayer")]
  public static extern IntPtr LrdCreateMediaPlayer();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateMediaPlayerView")]
  public static extern IntPtr LrdCreateMediaPlayerView();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdCreateThumbnailManager")]
  public static extern IntPtr LrdCreateThumbnailManager();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDataFolder")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdDataFolder();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDataFolderOld")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdDataFolderOld();

  /// <summary>
  /// Hours, minutes and seconds are separate int fields.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdDisplayRemainingTime_hour_get")]
  public static extern int LrdDisplayRemainingTime_hour_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDisplayRemainingTime_hour_set")]
  public static extern void LrdDisplayRemainingTime_hour_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDisplayRemainingTime_minite_get")]
  public static extern int LrdDisplayRemainingTime_minite_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDisplayRemainingTime_minite_set")]
  public static extern void LrdDisplayRemainingTime_minite_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDisplayRemainingTime_second_get")]
  public static extern int LrdDisplayRemainingTime_second_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdDisplayRemainingTime_second_set")]
  public static extern void LrdDisplayRemainingTime_second_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdEnabledProtect_get")]
  public static extern bool LrdEnabledProtect_get();

  /// <summary>
  /// The default export setting is built by the library.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_CreateDefaultExportSetting")]
  public static extern IntPtr LrdExportSetting_CreateDefaultExportSetting();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_bUseHardwareEncoder_get")]
  public static extern bool LrdExportSetting_bUseHardwareEncoder_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_bUseHardwareEncoder_set")]
  public static extern void LrdExportSetting_bUseHardwareEncoder_set(HandleRef jarg1, bool jarg2);

  /// <summary>
  /// Codec, color space and quality cross as int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_codec_get")]
  public static extern int LrdExportSetting_codec_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_codec_set")]
  public static extern void LrdExportSetting_codec_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_color_space_get")]
  public static extern int LrdExportSetting_color_space_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_color_space_set")]
  public static extern void LrdExportSetting_color_space_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_quality_get")]
  public static extern int LrdExportSetting_quality_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdExportSetting_quality_set")]
  public static extern void LrdExportSetting_quality_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdFileExportJobTypeID")]
  public static extern IntPtr LrdFileExportJobTypeID();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdGetEdiusIDMyPageURL")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdGetEdiusIDMyPageURL();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdImportLogID_id_get")]
  public static extern ulong LrdImportLogID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdImportLogID_id_set")]
  public static extern void LrdImportLogID_id_set(HandleRef jarg1, ulong jarg2);

  /// <summary>
  /// The full list interface, the same as the fraction vector.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_Add")]
  public static extern void LrdKeyframeVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_AddRange")]
  public static extern void LrdKeyframeVector_AddRange(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_Clear")]
  public static extern void LrdKeyframeVector_Clear(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_GetRange")]
  public static extern IntPtr LrdKeyframeVector_GetRange(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_Insert")]
  public static extern void LrdKeyframeVector_Insert(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_InsertRange")]
  public static extern void LrdKeyframeVector_InsertRange(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_RemoveAt")]
  public static extern void LrdKeyframeVector_RemoveAt(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_RemoveRange")]
  public static extern void LrdKeyframeVector_RemoveRange(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_Repeat")]
  public static extern IntPtr LrdKeyframeVector_Repeat(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_Reverse__SWIG_0")]
  public static extern void LrdKeyframeVector_Reverse__SWIG_0(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_Reverse__SWIG_1")]
  public static extern void LrdKeyframeVector_Reverse__SWIG_1(HandleRef jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_SetRange")]
  public static extern void LrdKeyframeVector_SetRange(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_capacity")]
  public static extern uint LrdKeyframeVector_capacity(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_getitem")]
  public static extern IntPtr LrdKeyframeVector_getitem(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_getitemcopy")]
  public static extern IntPtr LrdKeyframeVector_getitemcopy(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_reserve")]
  public static extern void LrdKeyframeVector_reserve(HandleRef jarg1, uint jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_setitem")]
  public static extern void LrdKeyframeVector_setitem(HandleRef jarg1, int jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframeVector_size")]
  public static extern uint LrdKeyframeVector_size(HandleRef jarg1);

  /// <summary>
  /// The position is an int and the value a float.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframe_pos_get")]
  public static extern int LrdKeyframe_pos_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframe_pos_set")]
  public static extern void LrdKeyframe_pos_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframe_value_get")]
  public static extern float LrdKeyframe_value_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdKeyframe_value_set")]
  public static extern void LrdKeyframe_value_set(HandleRef jarg1, float jarg2);

  /// <summary>
  /// Takes an error code and a string, and returns a copied message.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdLcGetErrorString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdLcGetErrorString(int jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateMediaSourceFromAssetStoreAssetId")]
  public static extern IntPtr LrdMediaSourceResolver_CreateMediaSourceFromAssetStoreAssetId([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  /// <summary>
  /// Three overloads trim the trailing bools. _3 takes a handle instead of a string.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSource__SWIG_0")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSource__SWIG_0([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSource__SWIG_1")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSource__SWIG_1([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSource__SWIG_2")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSource__SWIG_2([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSource__SWIG_3")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSource__SWIG_3(HandleRef jarg1);

  /// <summary>
  /// Same trimming as CreateSource, for the plural form.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSources__SWIG_0")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSources__SWIG_0([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSources__SWIG_1")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSources__SWIG_1([MarshalAs(UnmanagedType.LPWStr)]string jarg1, bool jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdMediaSourceResolver_CreateSources__SWIG_2")]
  public static extern IntPtr LrdMediaSourceResolver_CreateSources__SWIG_2([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  /// <summary>
  /// The invalid-second sentinel is read from the library as a ulong. Compare against it rather
  /// than a literal.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdSecondConstInvalid_get")]
  public static extern ulong LrdSecondConstInvalid_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdShowActivationDialog")]
  public static extern void LrdShowActivationDialog();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdShowEdiusIDDialog")]
  public static extern void LrdShowEdiusIDDialog();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdSmartCatalogID_id_get")]
  public static extern ulong LrdSmartCatalogID_id_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdSmartCatalogID_id_set")]
  public static extern void LrdSmartCatalogID_id_set(HandleRef jarg1, ulong jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_LrdStoryboardShutdown")]
  public static extern void LrdStoryboardShutdown();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdStoryboardStartup")]
  public static extern void LrdStoryboardStartup();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdThumbnailDBName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdThumbnailDBName();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdThumbnailFolderName")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string LrdThumbnailFolderName();

  /// <summary>
  /// Numerator and denominator are read separately, so the caller forms the ratio itself.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_LrdThumbnailPotisionDenominator_get")]
  public static extern int LrdThumbnailPotisionDenominator_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdThumbnailPotisionNumerator_get")]
  public static extern int LrdThumbnailPotisionNumerator_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdThumbnailSizeM_get")]
  public static extern int LrdThumbnailSizeM_get();

  [DllImport("DaysCore", EntryPoint="CSharp_LrdThumbnailSizeS_get")]
  public static extern int LrdThumbnailSizeS_get();

  /// <summary>
  /// Takes two uint values.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_MakeProcessTargetField")]
  public static extern IntPtr MakeProcessTargetField(uint jarg1, uint jarg2);

  /// <summary>
  /// A double and a bool in, a formatted string out.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_MakeTimeString")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string MakeTimeString(double jarg1, bool jarg2);

  /// <summary>
  /// _1 drops the trailing handle of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_MoveToSystemTrashBox__SWIG_0")]
  public static extern void MoveToSystemTrashBox__SWIG_0(HandleRef jarg1, HandleRef jarg2, bool jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_MoveToSystemTrashBox__SWIG_1")]
  public static extern void MoveToSystemTrashBox__SWIG_1(HandleRef jarg1, HandleRef jarg2, bool jarg3);

  /// <summary>
  /// Returns a raw pointer rather than a value.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_POSTER_FRAME_DEFAULT_POSITION_get")]
  public static extern IntPtr POSTER_FRAME_DEFAULT_POSITION_get();

  /// <summary>
  /// Encode and decode both return copied strings. A null input reaches native code as a null
  /// pointer.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_PercentDecode")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string PercentDecode([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_PercentEncode")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string PercentEncode([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  /// <summary>
  /// Each Query entry point takes a command handle and returns a pointer to a more specific
  /// interface.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_QueryBulkImportAndRegisterToAssetStoreCommandInterface")]
  public static extern IntPtr QueryBulkImportAndRegisterToAssetStoreCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryBulkImportCommandInterface")]
  public static extern IntPtr QueryBulkImportCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryImportLogDeleteCommandInterface")]
  public static extern IntPtr QueryImportLogDeleteCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryImportLogVerifyCommandInterface")]
  public static extern IntPtr QueryImportLogVerifyCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryOpenPlayerCommandInterface")]
  public static extern IntPtr QueryOpenPlayerCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryRegisterCommandInterface")]
  public static extern IntPtr QueryRegisterCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryRegisterToAssetStoreCommandInterface")]
  public static extern IntPtr QueryRegisterToAssetStoreCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryTransferAndRegisterToAssetStoreCommandInterface")]
  public static extern IntPtr QueryTransferAndRegisterToAssetStoreCommandInterface(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_QueryTransferCommandInterface")]
  public static extern IntPtr QueryTransferCommandInterface(HandleRef jarg1);

  /// <summary>
  /// RECT fields are int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_RECT_bottom_get")]
  public static extern int RECT_bottom_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_bottom_set")]
  public static extern void RECT_bottom_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_left_get")]
  public static extern int RECT_left_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_left_set")]
  public static extern void RECT_left_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_right_get")]
  public static extern int RECT_right_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_right_set")]
  public static extern void RECT_right_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_top_get")]
  public static extern int RECT_top_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_RECT_top_set")]
  public static extern void RECT_top_set(HandleRef jarg1, int jarg2);

  /// <summary>
  /// _1 omits the int of _0.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_RegisterApplicationStateListener__SWIG_0")]
  public static extern bool RegisterApplicationStateListener__SWIG_0(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterApplicationStateListener__SWIG_1")]
  public static extern bool RegisterApplicationStateListener__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterAsSequence__SWIG_0")]
  public static extern IntPtr RegisterAsSequence__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterAsSequence__SWIG_1")]
  public static extern IntPtr RegisterAsSequence__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterToAssetStore__SWIG_0")]
  public static extern IntPtr RegisterToAssetStore__SWIG_0(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterToAssetStore__SWIG_1")]
  public static extern IntPtr RegisterToAssetStore__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterUserSettingListener__SWIG_0")]
  public static extern bool RegisterUserSettingListener__SWIG_0(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RegisterUserSettingListener__SWIG_1")]
  public static extern bool RegisterUserSettingListener__SWIG_1(HandleRef jarg1);

  /// <summary>
  /// Register takes four, three or two handles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_Register__SWIG_0")]
  public static extern IntPtr Register__SWIG_0(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3, HandleRef jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_Register__SWIG_1")]
  public static extern IntPtr Register__SWIG_1(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_Register__SWIG_2")]
  public static extern IntPtr Register__SWIG_2(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_RemoveS3AccessKey")]
  public static extern bool RemoveS3AccessKey([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  /// <summary>
  /// SIZE fields are int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_SIZE_cx_get")]
  public static extern int SIZE_cx_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_SIZE_cx_set")]
  public static extern void SIZE_cx_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_SIZE_cy_get")]
  public static extern int SIZE_cy_get(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_SIZE_cy_set")]
  public static extern void SIZE_cy_set(HandleRef jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_SetEdition")]
  public static extern void SetEdition([MarshalAs(UnmanagedType.LPWStr)]string jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_SetS3AccessKey")]
  public static extern void SetS3AccessKey([MarshalAs(UnmanagedType.LPWStr)]string jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3, [MarshalAs(UnmanagedType.LPWStr)]string jarg4, [MarshalAs(UnmanagedType.LPWStr)]string jarg5);

  /// <summary>
  /// Compares two URI strings and returns a BOOL.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_URIPriorityLess")]
  public static extern bool URIPriorityLess([MarshalAs(UnmanagedType.LPWStr)]string jarg1, [MarshalAs(UnmanagedType.LPWStr)]string jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_UnregisterApplicationStateListener")]
  public static extern bool UnregisterApplicationStateListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_UnregisterUserSettingListener")]
  public static extern bool UnregisterUserSettingListener(HandleRef jarg1);

  /// <summary>
  /// Update takes three handles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_Update")]
  public static extern bool Update(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_Update_TemporaryToMaster")]
  public static extern bool Update_TemporaryToMaster(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// The delete_ entry points free the native object. A proxy calls one once, only when it owns the
  /// pointer and the handle is nonzero.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsBackgroundJobManagerCallbackParam")]
  public static extern void delete_CtsBackgroundJobManagerCallbackParam(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsFraction")]
  public static extern void delete_CtsFraction(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsFractionVector")]
  public static extern void delete_CtsFractionVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsMetaData")]
  public static extern void delete_CtsMetaData(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsMetaDataDateTime")]
  public static extern void delete_CtsMetaDataDateTime(HandleRef jarg1);

  /// <summary>
  /// Called from CtsMetaDataDateTimeVector.Dispose.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsMetaDataDateTimeVector")]
  public static extern void delete_CtsMetaDataDateTimeVector(HandleRef jarg1);

  /// <summary>
  /// Called from CtsMetaDataIdVector.Dispose.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsMetaDataIdVector")]
  public static extern void delete_CtsMetaDataIdVector(HandleRef jarg1);

  /// <summary>
  /// Called from CtsProcessTargetField.Dispose.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_delete_CtsProcessTargetField")]
  public static extern void delete_CtsProcessTargetField(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_GUID")]
  public static extern void delete_GUID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_GarsavelAssetTypeVector")]
  public static extern void delete_GarsavelAssetTypeVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_GarsavelStoryboardCommandCreator")]
  public static extern void delete_GarsavelStoryboardCommandCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_GarsavelStoryboardID")]
  public static extern void delete_GarsavelStoryboardID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_GarsavelTagID")]
  public static extern void delete_GarsavelTagID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ICtsAudioInfo")]
  public static extern void delete_ICtsAudioInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ICtsBackgroundJob")]
  public static extern void delete_ICtsBackgroundJob(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ICtsBackgroundJobManager")]
  public static extern void delete_ICtsBackgroundJobManager(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ICtsPix")]
  public static extern void delete_ICtsPix(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ICtsPlugInExporter")]
  public static extern void delete_ICtsPlugInExporter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ICtsVideoInfo")]
  public static extern void delete_ICtsVideoInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelAssetSmartCatalogCriteria")]
  public static extern void delete_IGarsavelAssetSmartCatalogCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelAssetSmartCatalogCriteriaCreator")]
  public static extern void delete_IGarsavelAssetSmartCatalogCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelColorSpaceDescriptionList")]
  public static extern void delete_IGarsavelColorSpaceDescriptionList(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelContentDBInfo")]
  public static extern void delete_IGarsavelContentDBInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelHockeyClient")]
  public static extern void delete_IGarsavelHockeyClient(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelHockeyMetricVector")]
  public static extern void delete_IGarsavelHockeyMetricVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelLansadexDBtoAssetStoreMigrationExecutor")]
  public static extern void delete_IGarsavelLansadexDBtoAssetStoreMigrationExecutor(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor")]
  public static extern void delete_IGarsavelLansadexDBtoAssetStoreMigrationPreExecutor(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaController")]
  public static extern void delete_IGarsavelMediaController(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaControllerBuilder0")]
  public static extern void delete_IGarsavelMediaControllerBuilder0(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaControllerBuilder1")]
  public static extern void delete_IGarsavelMediaControllerBuilder1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand")]
  public static extern void delete_IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter")]
  public static extern void delete_IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaDeviceRegisterToAssetStoreCommand")]
  public static extern void delete_IGarsavelMediaDeviceRegisterToAssetStoreCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand")]
  public static extern void delete_IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetClipVolume")]
  public static extern void delete_IGarsavelStoryboardCommand_SetClipVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetClipsOut")]
  public static extern void delete_IGarsavelStoryboardCommand_SetClipsOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetFadeInSec")]
  public static extern void delete_IGarsavelStoryboardCommand_SetFadeInSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetFadeOutSec")]
  public static extern void delete_IGarsavelStoryboardCommand_SetFadeOutSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetIn")]
  public static extern void delete_IGarsavelStoryboardCommand_SetIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetMasterVolume")]
  public static extern void delete_IGarsavelStoryboardCommand_SetMasterVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetMasterVolumeMute")]
  public static extern void delete_IGarsavelStoryboardCommand_SetMasterVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetOut")]
  public static extern void delete_IGarsavelStoryboardCommand_SetOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetSequenceSetting")]
  public static extern void delete_IGarsavelStoryboardCommand_SetSequenceSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetSubClipInOut")]
  public static extern void delete_IGarsavelStoryboardCommand_SetSubClipInOut(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetTCMode")]
  public static extern void delete_IGarsavelStoryboardCommand_SetTCMode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetVideoTrackVolume")]
  public static extern void delete_IGarsavelStoryboardCommand_SetVideoTrackVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SetVideoTrackVolumeMute")]
  public static extern void delete_IGarsavelStoryboardCommand_SetVideoTrackVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCommand_SplitClip")]
  public static extern void delete_IGarsavelStoryboardCommand_SplitClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCriteria")]
  public static extern void delete_IGarsavelStoryboardCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardCriteriaCreator")]
  public static extern void delete_IGarsavelStoryboardCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardIDVector")]
  public static extern void delete_IGarsavelStoryboardIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_IGarsavelStoryboardSequenceSetting")]
  public static extern void delete_IGarsavelStoryboardSequenceSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAlbumCriteria")]
  public static extern void delete_ILrdAlbumCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAlbumCriteriaCreator")]
  public static extern void delete_ILrdAlbumCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAlbumIDVector")]
  public static extern void delete_ILrdAlbumIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdApplicationState")]
  public static extern void delete_ILrdApplicationState(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdApplicationStateListener")]
  public static extern void delete_ILrdApplicationStateListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAsset")]
  public static extern void delete_ILrdAsset(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetAlbum")]
  public static extern void delete_ILrdAssetAlbum(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetCalendarDay")]
  public static extern void delete_ILrdAssetCalendarDay(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetCalendarDayVector")]
  public static extern void delete_ILrdAssetCalendarDayVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetCriteria")]
  public static extern void delete_ILrdAssetCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetCriteriaCreator")]
  public static extern void delete_ILrdAssetCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetDuration")]
  public static extern void delete_ILrdAssetDuration(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetEditInfo")]
  public static extern void delete_ILrdAssetEditInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetFileInfo")]
  public static extern void delete_ILrdAssetFileInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetFileInfoVector")]
  public static extern void delete_ILrdAssetFileInfoVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetIDTime")]
  public static extern void delete_ILrdAssetIDTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetIDTimeDayGroupVector")]
  public static extern void delete_ILrdAssetIDTimeDayGroupVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetIDTimeVector")]
  public static extern void delete_ILrdAssetIDTimeVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetIDVector")]
  public static extern void delete_ILrdAssetIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetProperty")]
  public static extern void delete_ILrdAssetProperty(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetPropertyVector")]
  public static extern void delete_ILrdAssetPropertyVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetReader")]
  public static extern void delete_ILrdAssetReader(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetReaderVector")]
  public static extern void delete_ILrdAssetReaderVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetSmartCatalog")]
  public static extern void delete_ILrdAssetSmartCatalog(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetTag")]
  public static extern void delete_ILrdAssetTag(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetTime")]
  public static extern void delete_ILrdAssetTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetTimeCode")]
  public static extern void delete_ILrdAssetTimeCode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdAssetTrashBox")]
  public static extern void delete_ILrdAssetTrashBox(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdBGMClip")]
  public static extern void delete_ILrdBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdBGMClipIDVector")]
  public static extern void delete_ILrdBGMClipIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdBulkCopyFile")]
  public static extern void delete_ILrdBulkCopyFile(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdClip")]
  public static extern void delete_ILrdClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdClipIDVector")]
  public static extern void delete_ILrdClipIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdContentDB")]
  public static extern void delete_ILrdContentDB(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdCopyExecuteResult")]
  public static extern void delete_ILrdCopyExecuteResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdCopyExecuter")]
  public static extern void delete_ILrdCopyExecuter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdCopyNotifier")]
  public static extern void delete_ILrdCopyNotifier(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdCtsFrameVector")]
  public static extern void delete_ILrdCtsFrameVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdExporter")]
  public static extern void delete_ILrdExporter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdExporterFactory")]
  public static extern void delete_ILrdExporterFactory(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdFloatVector")]
  public static extern void delete_ILrdFloatVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdImportLog")]
  public static extern void delete_ILrdImportLog(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdImportLogCriteria")]
  public static extern void delete_ILrdImportLogCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdImportLogCriteriaCreator")]
  public static extern void delete_ILrdImportLogCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdImportLogIDVector")]
  public static extern void delete_ILrdImportLogIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdImportLogVerifyResult")]
  public static extern void delete_ILrdImportLogVerifyResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMedia")]
  public static extern void delete_ILrdMedia(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaApplicationSettings")]
  public static extern void delete_ILrdMediaApplicationSettings(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaAsset")]
  public static extern void delete_ILrdMediaAsset(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaAssetVector")]
  public static extern void delete_ILrdMediaAssetVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaCommand")]
  public static extern void delete_ILrdMediaCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaCommandProgressListener")]
  public static extern void delete_ILrdMediaCommandProgressListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaControllerChangeListener")]
  public static extern void delete_ILrdMediaControllerChangeListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDevice")]
  public static extern void delete_ILrdMediaDevice(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceBulkImportCommand")]
  public static extern void delete_ILrdMediaDeviceBulkImportCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceChangeListener")]
  public static extern void delete_ILrdMediaDeviceChangeListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceCommand")]
  public static extern void delete_ILrdMediaDeviceCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceCommandProgressListener")]
  public static extern void delete_ILrdMediaDeviceCommandProgressListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceCommandRegisterInfoSetter")]
  public static extern void delete_ILrdMediaDeviceCommandRegisterInfoSetter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceManager")]
  public static extern void delete_ILrdMediaDeviceManager(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceNode")]
  public static extern void delete_ILrdMediaDeviceNode(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceNodeVector")]
  public static extern void delete_ILrdMediaDeviceNodeVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceOpenPlayerCommand")]
  public static extern void delete_ILrdMediaDeviceOpenPlayerCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceRegisterCommand")]
  public static extern void delete_ILrdMediaDeviceRegisterCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaDeviceTransferCommand")]
  public static extern void delete_ILrdMediaDeviceTransferCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaImportLogDeleteCommand")]
  public static extern void delete_ILrdMediaImportLogDeleteCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaImportLogVerifyCommand")]
  public static extern void delete_ILrdMediaImportLogVerifyCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaPlayer")]
  public static extern void delete_ILrdMediaPlayer(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaPlayerEventListener")]
  public static extern void delete_ILrdMediaPlayerEventListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaPlayerView")]
  public static extern void delete_ILrdMediaPlayerView(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaSource")]
  public static extern void delete_ILrdMediaSource(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMediaVector")]
  public static extern void delete_ILrdMediaVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMetadataRebuildExecuter")]
  public static extern void delete_ILrdMetadataRebuildExecuter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdMetadataRebuildNotifier")]
  public static extern void delete_ILrdMetadataRebuildNotifier(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdPixProvider")]
  public static extern void delete_ILrdPixProvider(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdPlayerSegments")]
  public static extern void delete_ILrdPlayerSegments(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterAsSequenceResult")]
  public static extern void delete_ILrdRegisterAsSequenceResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterExecuteResult")]
  public static extern void delete_ILrdRegisterExecuteResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterExecutor")]
  public static extern void delete_ILrdRegisterExecutor(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterNotifier")]
  public static extern void delete_ILrdRegisterNotifier(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterResult")]
  public static extern void delete_ILrdRegisterResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterResultsMap")]
  public static extern void delete_ILrdRegisterResultsMap(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterToAssetStoreExecuteResult")]
  public static extern void delete_ILrdRegisterToAssetStoreExecuteResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterToAssetStoreExecutor")]
  public static extern void delete_ILrdRegisterToAssetStoreExecutor(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterToAssetStoreResult")]
  public static extern void delete_ILrdRegisterToAssetStoreResult(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRegisterToAssetStoreResultsMap")]
  public static extern void delete_ILrdRegisterToAssetStoreResultsMap(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRemainingTime")]
  public static extern void delete_ILrdRemainingTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRestoreOffline")]
  public static extern void delete_ILrdRestoreOffline(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRestoreOfflineInfo")]
  public static extern void delete_ILrdRestoreOfflineInfo(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdRestoreOfflineNotifier")]
  public static extern void delete_ILrdRestoreOfflineNotifier(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdSmartCatalogIDVector")]
  public static extern void delete_ILrdSmartCatalogIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStillSequcenceOperation")]
  public static extern void delete_ILrdStillSequcenceOperation(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboard")]
  public static extern void delete_ILrdStoryboard(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardBGM")]
  public static extern void delete_ILrdStoryboardBGM(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardBGMSegment")]
  public static extern void delete_ILrdStoryboardBGMSegment(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCallbacks")]
  public static extern void delete_ILrdStoryboardCallbacks(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand")]
  public static extern void delete_ILrdStoryboardCommand(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_AddClip")]
  public static extern void delete_ILrdStoryboardCommand_AddClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_DeleteBGMClip")]
  public static extern void delete_ILrdStoryboardCommand_DeleteBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_DeleteClip")]
  public static extern void delete_ILrdStoryboardCommand_DeleteClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_DeleteMultiTypeClip")]
  public static extern void delete_ILrdStoryboardCommand_DeleteMultiTypeClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_DuplicateClip")]
  public static extern void delete_ILrdStoryboardCommand_DuplicateClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_InsertAssets")]
  public static extern void delete_ILrdStoryboardCommand_InsertAssets(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_InsertBGMClips")]
  public static extern void delete_ILrdStoryboardCommand_InsertBGMClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_InsertClips")]
  public static extern void delete_ILrdStoryboardCommand_InsertClips(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_JoinClip")]
  public static extern void delete_ILrdStoryboardCommand_JoinClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_MoveBGMClip")]
  public static extern void delete_ILrdStoryboardCommand_MoveBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_MoveClip")]
  public static extern void delete_ILrdStoryboardCommand_MoveClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_RestoreBGMClip")]
  public static extern void delete_ILrdStoryboardCommand_RestoreBGMClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_RestoreClip")]
  public static extern void delete_ILrdStoryboardCommand_RestoreClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_RestoreMultiTypeClip")]
  public static extern void delete_ILrdStoryboardCommand_RestoreMultiTypeClip(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_RollingTrim")]
  public static extern void delete_ILrdStoryboardCommand_RollingTrim(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_SetBGMIntervalSec")]
  public static extern void delete_ILrdStoryboardCommand_SetBGMIntervalSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_SetBGMOffsetSec")]
  public static extern void delete_ILrdStoryboardCommand_SetBGMOffsetSec(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_SetBGMRepeat")]
  public static extern void delete_ILrdStoryboardCommand_SetBGMRepeat(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_SetBGMVolume")]
  public static extern void delete_ILrdStoryboardCommand_SetBGMVolume(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_SetBGMVolumeMute")]
  public static extern void delete_ILrdStoryboardCommand_SetBGMVolumeMute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardCommand_SetClipsIn")]
  public static extern void delete_ILrdStoryboardCommand_SetClipsIn(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardInfoGetter")]
  public static extern void delete_ILrdStoryboardInfoGetter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardPreCheckExecuter")]
  public static extern void delete_ILrdStoryboardPreCheckExecuter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardPresetManager")]
  public static extern void delete_ILrdStoryboardPresetManager(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardSequencePresetVector")]
  public static extern void delete_ILrdStoryboardSequencePresetVector(HandleRef jarg1);
  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStoryboardSequencePreset")]
  public static extern void delete_ILrdStoryboardSequencePreset(HandleRef jarg1);


  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdStringVector")]
  public static extern void delete_ILrdStringVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdTagCriteria")]
  public static extern void delete_ILrdTagCriteria(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdTagCriteriaCreator")]
  public static extern void delete_ILrdTagCriteriaCreator(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdTagIDVector")]
  public static extern void delete_ILrdTagIDVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdTelemetryClient")]
  public static extern void delete_ILrdTelemetryClient(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdThumbnailManager")]
  public static extern void delete_ILrdThumbnailManager(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdUserSetting")]
  public static extern void delete_ILrdUserSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdUserSettingListener")]
  public static extern void delete_ILrdUserSettingListener(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdAlbumChangeTypeVector")]
  public static extern void delete_LrdAlbumChangeTypeVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdAlbumID")]
  public static extern void delete_LrdAlbumID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdAssetChangeTypeVector")]
  public static extern void delete_LrdAssetChangeTypeVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdAssetID")]
  public static extern void delete_LrdAssetID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdAssetRegistrarMetadata")]
  public static extern void delete_LrdAssetRegistrarMetadata(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdAssetRegistrarMetadataForAssetStore")]
  public static extern void delete_LrdAssetRegistrarMetadataForAssetStore(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdBGMClipID")]
  public static extern void delete_LrdBGMClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdBGMClipMovePosition")]
  public static extern void delete_LrdBGMClipMovePosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdBGMClipMovePositionVector")]
  public static extern void delete_LrdBGMClipMovePositionVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdClipID")]
  public static extern void delete_LrdClipID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdClipMovePosition")]
  public static extern void delete_LrdClipMovePosition(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdClipMovePositionVector")]
  public static extern void delete_LrdClipMovePositionVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdColorSpaceDescription")]
  public static extern void delete_LrdColorSpaceDescription(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdColorSpaceDescriptionVector")]
  public static extern void delete_LrdColorSpaceDescriptionVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdDisplayRemainingTime")]
  public static extern void delete_LrdDisplayRemainingTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdExportSetting")]
  public static extern void delete_LrdExportSetting(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdImportLogID")]
  public static extern void delete_LrdImportLogID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdKeyframe")]
  public static extern void delete_LrdKeyframe(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdKeyframeVector")]
  public static extern void delete_LrdKeyframeVector(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdMediaSourceResolver")]
  public static extern void delete_LrdMediaSourceResolver(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_LrdSmartCatalogID")]
  public static extern void delete_LrdSmartCatalogID(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_RECT")]
  public static extern void delete_RECT(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_SIZE")]
  public static extern void delete_SIZE(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_SIZEVector")]
  public static extern void delete_SIZEVector(HandleRef jarg1);

  /// <summary>
  /// Two ints in, a BOOL out.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_includes_all")]
  public static extern bool includes_all(int jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_includes_any")]
  public static extern bool includes_any(int jarg1, int jarg2);

  /// <summary>
  /// The new_ entry points allocate a native object. A proxy built from the result with cMemoryOwn
  /// true frees it through the matching delete_.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsBackgroundJobManagerCallbackParam")]
  public static extern IntPtr new_CtsBackgroundJobManagerCallbackParam();

  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsFraction")]
  public static extern IntPtr new_CtsFraction();

  /// <summary>
  /// Three constructors: empty, from another vector, and from an int.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsFractionVector__SWIG_0")]
  public static extern IntPtr new_CtsFractionVector__SWIG_0();

  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsFractionVector__SWIG_1")]
  public static extern IntPtr new_CtsFractionVector__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsFractionVector__SWIG_2")]
  public static extern IntPtr new_CtsFractionVector__SWIG_2(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsMetaData")]
  public static extern IntPtr new_CtsMetaData();

  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsMetaDataDateTime")]
  public static extern IntPtr new_CtsMetaDataDateTime();

  /// <summary>
  /// Used by the CtsMetaDataIdVector constructor, which takes ownership of the result.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_new_CtsMetaDataIdVector")]
  public static extern IntPtr new_CtsMetaDataIdVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_GarsavelStoryboardCommandCreator")]
  public static extern IntPtr new_GarsavelStoryboardCommandCreator();

  /// <summary>
  /// _0 takes the id value and _1 none.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_new_GarsavelStoryboardID__SWIG_0")]
  public static extern IntPtr new_GarsavelStoryboardID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_GarsavelStoryboardID__SWIG_1")]
  public static extern IntPtr new_GarsavelStoryboardID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_GarsavelTagID__SWIG_0")]
  public static extern IntPtr new_GarsavelTagID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_GarsavelTagID__SWIG_1")]
  public static extern IntPtr new_GarsavelTagID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_IGarsavelStoryboardCriteria")]
  public static extern IntPtr new_IGarsavelStoryboardCriteria();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdAlbumIDVector")]
  public static extern IntPtr new_ILrdAlbumIDVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdAssetFileInfoVector")]
  public static extern IntPtr new_ILrdAssetFileInfoVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdAssetIDVector")]
  public static extern IntPtr new_ILrdAssetIDVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdAssetPropertyVector__SWIG_0")]
  public static extern IntPtr new_ILrdAssetPropertyVector__SWIG_0();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdAssetPropertyVector__SWIG_1")]
  public static extern IntPtr new_ILrdAssetPropertyVector__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdAssetPropertyVector__SWIG_2")]
  public static extern IntPtr new_ILrdAssetPropertyVector__SWIG_2(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdBGMClipIDVector")]
  public static extern IntPtr new_ILrdBGMClipIDVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdClipIDVector")]
  public static extern IntPtr new_ILrdClipIDVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdCopyNotifier")]
  public static extern IntPtr new_ILrdCopyNotifier();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdCtsFrameVector")]
  public static extern IntPtr new_ILrdCtsFrameVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdImportLogIDVector")]
  public static extern IntPtr new_ILrdImportLogIDVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaAssetVector")]
  public static extern IntPtr new_ILrdMediaAssetVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaCommandProgressListener")]
  public static extern IntPtr new_ILrdMediaCommandProgressListener();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaControllerChangeListener")]
  public static extern IntPtr new_ILrdMediaControllerChangeListener();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaDeviceChangeListener")]
  public static extern IntPtr new_ILrdMediaDeviceChangeListener();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaDeviceCommandProgressListener")]
  public static extern IntPtr new_ILrdMediaDeviceCommandProgressListener();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaDeviceNodeVector")]
  public static extern IntPtr new_ILrdMediaDeviceNodeVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaPlayerEventListener")]
  public static extern IntPtr new_ILrdMediaPlayerEventListener();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMediaVector")]
  public static extern IntPtr new_ILrdMediaVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdMetadataRebuildNotifier")]
  public static extern IntPtr new_ILrdMetadataRebuildNotifier();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdRegisterNotifier")]
  public static extern IntPtr new_ILrdRegisterNotifier();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdRegisterResultsMap__SWIG_0")]
  public static extern IntPtr new_ILrdRegisterResultsMap__SWIG_0();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdRegisterResultsMap__SWIG_1")]
  public static extern IntPtr new_ILrdRegisterResultsMap__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdRegisterToAssetStoreResultsMap__SWIG_0")]
  public static extern IntPtr new_ILrdRegisterToAssetStoreResultsMap__SWIG_0();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdRegisterToAssetStoreResultsMap__SWIG_1")]
  public static extern IntPtr new_ILrdRegisterToAssetStoreResultsMap__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdRestoreOfflineNotifier")]
  public static extern IntPtr new_ILrdRestoreOfflineNotifier();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdSmartCatalogIDVector")]
  public static extern IntPtr new_ILrdSmartCatalogIDVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdStoryboardCallbacks")]
  public static extern IntPtr new_ILrdStoryboardCallbacks();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdStringVector")]
  public static extern IntPtr new_ILrdStringVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdTagIDVector")]
  public static extern IntPtr new_ILrdTagIDVector();
  [DllImport("DaysCore", EntryPoint="CSharp_new_IGarsavelStoryboardIDVector")]
  public static extern IntPtr new_IGarsavelStoryboardIDVector();


  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAlbumChangeTypeVector")]
  public static extern IntPtr new_LrdAlbumChangeTypeVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAlbumID__SWIG_0")]
  public static extern IntPtr new_LrdAlbumID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAlbumID__SWIG_1")]
  public static extern IntPtr new_LrdAlbumID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAssetChangeTypeVector")]
  public static extern IntPtr new_LrdAssetChangeTypeVector();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAssetID__SWIG_0")]
  public static extern IntPtr new_LrdAssetID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAssetID__SWIG_1")]
  public static extern IntPtr new_LrdAssetID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdAssetRegistrarMetadataForAssetStore")]
  public static extern IntPtr new_LrdAssetRegistrarMetadataForAssetStore();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdBGMClipID__SWIG_0")]
  public static extern IntPtr new_LrdBGMClipID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdBGMClipID__SWIG_1")]
  public static extern IntPtr new_LrdBGMClipID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdClipID__SWIG_0")]
  public static extern IntPtr new_LrdClipID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdClipID__SWIG_1")]
  public static extern IntPtr new_LrdClipID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdDisplayRemainingTime")]
  public static extern IntPtr new_LrdDisplayRemainingTime();

  /// <summary>
  /// Five overloads, from three ints and a bool down to no arguments.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdExportSetting__SWIG_0")]
  public static extern IntPtr new_LrdExportSetting__SWIG_0(int jarg1, int jarg2, int jarg3, bool jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdExportSetting__SWIG_1")]
  public static extern IntPtr new_LrdExportSetting__SWIG_1(int jarg1, int jarg2, int jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdExportSetting__SWIG_2")]
  public static extern IntPtr new_LrdExportSetting__SWIG_2(int jarg1, int jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdExportSetting__SWIG_3")]
  public static extern IntPtr new_LrdExportSetting__SWIG_3(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdExportSetting__SWIG_4")]
  public static extern IntPtr new_LrdExportSetting__SWIG_4();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdImportLogID__SWIG_0")]
  public static extern IntPtr new_LrdImportLogID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdImportLogID__SWIG_1")]
  public static extern IntPtr new_LrdImportLogID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdKeyframe")]
  public static extern IntPtr new_LrdKeyframe();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdKeyframeVector__SWIG_0")]
  public static extern IntPtr new_LrdKeyframeVector__SWIG_0();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdKeyframeVector__SWIG_1")]
  public static extern IntPtr new_LrdKeyframeVector__SWIG_1(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdKeyframeVector__SWIG_2")]
  public static extern IntPtr new_LrdKeyframeVector__SWIG_2(int jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdMediaSourceResolver")]
  public static extern IntPtr new_LrdMediaSourceResolver();

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdSmartCatalogID__SWIG_0")]
  public static extern IntPtr new_LrdSmartCatalogID__SWIG_0(ulong jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_LrdSmartCatalogID__SWIG_1")]
  public static extern IntPtr new_LrdSmartCatalogID__SWIG_1();

  [DllImport("DaysCore", EntryPoint="CSharp_new_RECT")]
  public static extern IntPtr new_RECT();

  [DllImport("DaysCore", EntryPoint="CSharp_new_SIZE")]
  public static extern IntPtr new_SIZE();

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchNotifier_Update")]
  public static extern void ILrdDuplicateSearchNotifier_Update(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchNotifier_DuplicateNotifier")]
  public static extern void ILrdDuplicateSearchNotifier_DuplicateNotifier(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdDuplicateSearchNotifier")]
  public static extern IntPtr new_ILrdDuplicateSearchNotifier();

  /// <summary>
  /// Two delegates, which the notifier proxy must hold.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchNotifier_director_connect")]
  public static extern void ILrdDuplicateSearchNotifier_director_connect(HandleRef jarg1, ILrdDuplicateSearchNotifier.SwigDelegateILrdDuplicateSearchNotifier_0 delegate0, ILrdDuplicateSearchNotifier.SwigDelegateILrdDuplicateSearchNotifier_1 delegate1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdDuplicateSearchNotifier")]
  public static extern void delete_ILrdDuplicateSearchNotifier(HandleRef jarg1);

  /// <summary>
  /// A bool follows the two handles.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdOfflineSearchNotifier_OfflineNotifier")]
  public static extern void ILrdOfflineSearchNotifier_OfflineNotifier(HandleRef jarg1, HandleRef jarg2, bool jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdOfflineSearchNotifier_Update")]
  public static extern void ILrdOfflineSearchNotifier_Update(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdOfflineSearchNotifier")]
  public static extern IntPtr new_ILrdOfflineSearchNotifier();

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdOfflineSearchNotifier_director_connect")]
  public static extern void ILrdOfflineSearchNotifier_director_connect(HandleRef jarg1, ILrdOfflineSearchNotifier.SwigDelegateILrdOfflineSearchNotifier_0 delegate0, ILrdOfflineSearchNotifier.SwigDelegateILrdOfflineSearchNotifier_1 delegate1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdOfflineSearchNotifier")]
  public static extern void delete_ILrdOfflineSearchNotifier(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportNotifier_Update")]
  public static extern void ILrdFcpXmlExportNotifier_Update(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_new_ILrdFcpXmlExportNotifier")]
  public static extern IntPtr new_ILrdFcpXmlExportNotifier();

  /// <summary>
  /// One delegate, under the same lifetime rule.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportNotifier_director_connect")]
  public static extern void ILrdFcpXmlExportNotifier_director_connect(HandleRef jarg1, ILrdFcpXmlExportNotifier.SwigDelegateILrdFcpXmlExportNotifier_0 delegate0);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdFcpXmlExportNotifier")]
  public static extern void delete_ILrdFcpXmlExportNotifier(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchProgress_GetCurrent")]
  public static extern uint ILrdDuplicateSearchProgress_GetCurrent(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchProgress_GetProgressType")]
  public static extern int ILrdDuplicateSearchProgress_GetProgressType(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdDuplicateSearchProgress")]
  public static extern void delete_ILrdDuplicateSearchProgress(HandleRef jarg1);

  /// <summary>
  /// Takes an int and a uint.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchExecutor_SetSearchType")]
  public static extern void ILrdDuplicateSearchExecutor_SetSearchType(HandleRef jarg1, int jarg2, uint jarg3);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchExecutor_SetSearchTarget")]
  public static extern void ILrdDuplicateSearchExecutor_SetSearchTarget(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchExecutor_SetProgressUpdater")]
  public static extern void ILrdDuplicateSearchExecutor_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchExecutor_GetProgress")]
  public static extern IntPtr ILrdDuplicateSearchExecutor_GetProgress(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchExecutor_Cancel")]
  public static extern void ILrdDuplicateSearchExecutor_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdDuplicateSearchExecutor_Execute")]
  public static extern void ILrdDuplicateSearchExecutor_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdDuplicateSearchExecutor")]
  public static extern void delete_ILrdDuplicateSearchExecutor(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdOfflineSearchExecuter_SetProgressUpdater")]
  public static extern void ILrdOfflineSearchExecuter_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdOfflineSearchExecuter_Execute")]
  public static extern void ILrdOfflineSearchExecuter_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdOfflineSearchExecuter")]
  public static extern void delete_ILrdOfflineSearchExecuter(HandleRef jarg1);

  /// <summary>
  /// Progress values are uint.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportProgress_GetProgressCurrent")]
  public static extern uint ILrdFcpXmlExportProgress_GetProgressCurrent(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportProgress_GetProgressTotal")]
  public static extern uint ILrdFcpXmlExportProgress_GetProgressTotal(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportProgress_GetProgressRemainingTime")]
  public static extern uint ILrdFcpXmlExportProgress_GetProgressRemainingTime(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdFcpXmlExportProgress")]
  public static extern void delete_ILrdFcpXmlExportProgress(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportExecuter_SetProgressUpdater")]
  public static extern void ILrdFcpXmlExportExecuter_SetProgressUpdater(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Returns an int status.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportExecuter_Execute")]
  public static extern int ILrdFcpXmlExportExecuter_Execute(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportExecuter_GetErrorMessage")]
  [return: MarshalAs(UnmanagedType.LPWStr)]
  public static extern string ILrdFcpXmlExportExecuter_GetErrorMessage(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportExecuter_GetProgress")]
  public static extern IntPtr ILrdFcpXmlExportExecuter_GetProgress(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdFcpXmlExportExecuter_Cancel")]
  public static extern void ILrdFcpXmlExportExecuter_Cancel(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_delete_ILrdFcpXmlExportExecuter")]
  public static extern void delete_ILrdFcpXmlExportExecuter(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetDuplicateSearchExecutor")]
  public static extern IntPtr GetDuplicateSearchExecutor(HandleRef jarg1);

  [DllImport("DaysCore", EntryPoint="CSharp_GetOfflineSearchExecuter")]
  public static extern IntPtr GetOfflineSearchExecuter(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes two handles, a string and a bool.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_IGarsavelMediaController_GetFcpXmlExportExecuter")]
  public static extern IntPtr IGarsavelMediaController_GetFcpXmlExportExecuter(HandleRef jarg1, HandleRef jarg2, [MarshalAs(UnmanagedType.LPWStr)]string jarg3, bool jarg4);

  /// <summary>
  /// Takes two handles and an int after the callbacks handle.
  /// </summary>
  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCallbacks_OnExecuteCommand")]
  public static extern void ILrdStoryboardCallbacks_OnExecuteCommand(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3, int jarg4);

  [DllImport("DaysCore", EntryPoint="CSharp_ILrdStoryboardCallbacks_OnChangeAsset")]
  public static extern void ILrdStoryboardCallbacks_OnChangeAsset(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

}
