/*
 * Wraps a native metadata entry tagged with an id, a value type and a size, and offers one getter
 * per kind of value. Scalar and composite getters each call one native accessor, and composite
 * results come back as new owning wrappers. Array getters for numeric kinds first compare type
 * with the expected CtsMetaDataType. They then allocate size elements and bulk-copy them from the
 * pointer returned by GetArrayPtr, so size serves as an element count. Unsigned arrays are filled
 * through the signed Marshal.Copy overload of the same width by way of an object cast.
 */
using System;
using System.Runtime.InteropServices;

public class CtsMetaData : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CtsMetaData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CtsMetaData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CtsMetaData() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_CtsMetaData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Both id and type are stored natively as int and cast on every access.
  /// </summary>
  public CtsMetaDataId id {
    set {
      DaysCorePINVOKE.CtsMetaData_id_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsMetaDataId)DaysCorePINVOKE.CtsMetaData_id_get(swigCPtr);
    } 
  }

  public CtsMetaDataType type {
    set {
      DaysCorePINVOKE.CtsMetaData_type_set(swigCPtr, (int)value);
    } 
    get {
      return (CtsMetaDataType)DaysCorePINVOKE.CtsMetaData_type_get(swigCPtr);
    } 
  }

  /// <summary>
  /// The array getters use this as the element count of the native buffer. For example, size 4 with
  /// type ArrayInt32 allocates int[4] and copies 16 bytes.
  /// </summary>
  public uint size {
    set {
      DaysCorePINVOKE.CtsMetaData_size_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.CtsMetaData_size_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Read-only. The native pointer is read as a UTF-16 string, and a zero pointer yields null
  /// through Marshal.PtrToStringUni.
  /// </summary>
  public string pszName {
    get {
      return Marshal.PtrToStringUni(DaysCorePINVOKE.CtsMetaData_pszName_get(swigCPtr));
    } 
  }

  /// <summary>
  /// Raw pointer to the entry's array data; the array getters read from it right after checking
  /// type.
  /// </summary>
  public IntPtr GetArrayPtr() {
    IntPtr ret = DaysCorePINVOKE.CtsMetaData_GetArrayPtr(swigCPtr);
    return ret;
  }

  public byte[] GetBinary() {
    // Only a Binary entry gets past this check; any other type throws ApplicationException before
    // any memory is read.
    if (type != CtsMetaDataType.CtsMetaDataType_Binary) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    byte[] __v = new byte[size];
    // Copies size bytes into a fresh managed array, so the result stays usable after this entry is
    // disposed.
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  /// <summary>
  /// Unlike the array getters, the scalar getters do no type check on the managed side.
  /// </summary>
  public string GetString() {
    string ret = DaysCorePINVOKE.CtsMetaData_GetString(swigCPtr);
    return ret;
  }

  public ILrdStringVector GetArrayString() {
    // The returned vector owns its native object and frees it on Dispose.
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.CtsMetaData_GetArrayString(swigCPtr), true);
    return ret;
  }

  public sbyte GetInt8() {
    sbyte ret = DaysCorePINVOKE.CtsMetaData_GetInt8(swigCPtr);
    return ret;
  }

  public short GetInt16() {
    short ret = DaysCorePINVOKE.CtsMetaData_GetInt16(swigCPtr);
    return ret;
  }

  public int GetInt32() {
    int ret = DaysCorePINVOKE.CtsMetaData_GetInt32(swigCPtr);
    return ret;
  }

  public long GetInt64() {
    long ret = DaysCorePINVOKE.CtsMetaData_GetInt64(swigCPtr);
    return ret;
  }

  public byte GetUInt8() {
    byte ret = DaysCorePINVOKE.CtsMetaData_GetUInt8(swigCPtr);
    return ret;
  }

  public ushort GetUInt16() {
    ushort ret = DaysCorePINVOKE.CtsMetaData_GetUInt16(swigCPtr);
    return ret;
  }

  public uint GetUInt32() {
    uint ret = DaysCorePINVOKE.CtsMetaData_GetUInt32(swigCPtr);
    return ret;
  }

  public ulong GetUInt64() {
    ulong ret = DaysCorePINVOKE.CtsMetaData_GetUInt64(swigCPtr);
    return ret;
  }

  public double GetDouble() {
    double ret = DaysCorePINVOKE.CtsMetaData_GetDouble(swigCPtr);
    return ret;
  }

  public uint GetTimeCode() {
    uint ret = DaysCorePINVOKE.CtsMetaData_GetTimeCode(swigCPtr);
    return ret;
  }

  public int GetFrame() {
    int ret = DaysCorePINVOKE.CtsMetaData_GetFrame(swigCPtr);
    return ret;
  }

  public long GetSample() {
    long ret = DaysCorePINVOKE.CtsMetaData_GetSample(swigCPtr);
    return ret;
  }

  public CtsField GetField() {
    // The field value arrives as an int and is cast to the CtsField enum.
    CtsField ret = (CtsField)DaysCorePINVOKE.CtsMetaData_GetField(swigCPtr);
    return ret;
  }

  public CtsFraction GetFraction() {
    // Each call returns a new owning fraction wrapper.
    CtsFraction ret = new CtsFraction(DaysCorePINVOKE.CtsMetaData_GetFraction(swigCPtr), true);
    return ret;
  }

  public CtsFractionVector GetArrayFraction() {
    // Each call returns a new owning vector, separate from any earlier result.
    CtsFractionVector ret = new CtsFractionVector(DaysCorePINVOKE.CtsMetaData_GetArrayFraction(swigCPtr), true);
    return ret;
  }

  public sbyte[] GetArrayInt8() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayInt8) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    sbyte[] __v = new sbyte[size];
    // The runtime treats sbyte[] and byte[] as compatible, so the object cast succeeds and the
    // byte overload of Marshal.Copy fills the sbyte array bit for bit.
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), (byte[])(object)__v, 0, __v.Length);
    return __v;
  }

  public short[] GetArrayInt16() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayInt16) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    short[] __v = new short[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public int[] GetArrayInt32() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayInt32) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    int[] __v = new int[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public long[] GetArrayInt64() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayInt64) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    long[] __v = new long[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public byte[] GetArrayUInt8() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayUInt8) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    byte[] __v = new byte[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public ushort[] GetArrayUInt16() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayUInt16) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    ushort[] __v = new ushort[size];
    // The ushort[] array is reinterpreted as short[] the same way, so values above 32767 keep
    // their bits and read back as unsigned.
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), (short[])(object)__v, 0, __v.Length);
    return __v;
  }

  public uint[] GetArrayUInt32() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayUInt32) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    uint[] __v = new uint[size];
    // The uint[] array goes through the int overload with the same bit-for-bit copy.
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), (int[])(object)__v, 0, __v.Length);
    return __v;
  }

  public ulong[] GetArrayUInt64() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayUInt64) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    ulong[] __v = new ulong[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), (long[])(object)__v, 0, __v.Length);
    // The ulong[] array goes through the long overload in the same way.
    return __v;
  }

  public double[] GetArrayDouble() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayDouble) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    double[] __v = new double[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public uint[] GetArrayTimeCode() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayTimeCode) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    uint[] __v = new uint[size];
    // Time codes are held as uint and copied exactly like GetArrayUInt32.
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), (int[])(object)__v, 0, __v.Length);
    return __v;
  }

  public int[] GetArrayFrame() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArrayFrame) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    int[] __v = new int[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public long[] GetArraySample() {
    if (type != CtsMetaDataType.CtsMetaDataType_ArraySample) throw(new System.ApplicationException("Bad cast CtsMetaData value."));
    long[] __v = new long[size];
    System.Runtime.InteropServices.Marshal.Copy(this.GetArrayPtr(), __v, 0, __v.Length);
    return __v;
  }

  public CtsMetaDataDateTime GetDateTime() {
    // Each call returns a new owning date/time wrapper.
    CtsMetaDataDateTime ret = new CtsMetaDataDateTime(DaysCorePINVOKE.CtsMetaData_GetDateTime(swigCPtr), true);
    return ret;
  }

  public CtsMetaDataDateTimeVector GetArrayDateTime() {
    CtsMetaDataDateTimeVector ret = new CtsMetaDataDateTimeVector(DaysCorePINVOKE.CtsMetaData_GetArrayDateTime(swigCPtr), true);
    return ret;
  }

  public SIZE GetSIZE() {
    SIZE ret = new SIZE(DaysCorePINVOKE.CtsMetaData_GetSIZE(swigCPtr), true);
    return ret;
  }

  public SIZEVector GetArraySIZE() {
    SIZEVector ret = new SIZEVector(DaysCorePINVOKE.CtsMetaData_GetArraySIZE(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Creates and owns an empty native entry.
  /// </summary>
  public CtsMetaData() : this(DaysCorePINVOKE.new_CtsMetaData(), true) {
  }

}
