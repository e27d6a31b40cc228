/*
 * Reads one native import-log record through a handle: its data size, format, name, destination
 * URI, import type, and import and deleted dates. Each getter calls the native object, rethrows
 * any exception it left pending, and returns the value. Dates come back as new wrappers that own
 * their native time objects, or null. Dispose deletes the record only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdImportLog : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdImportLog(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLog obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLog() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLog(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// This has a single member, so LrdImportAssetBulk is 0.
  /// </summary>
  public enum LrdImportLogProcessType {
    LrdImportAssetBulk
  }

  /// <summary>
  /// The size is returned as a 64-bit unsigned value from the native object.
  /// </summary>
  public virtual ulong GetDataSize() {
    ulong ret = DaysCorePINVOKE.ILrdImportLog_GetDataSize(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Disposing the returned wrapper deletes its native time object. null means the native side
  /// returned a zero pointer, for example when no deleted date is set.
  /// </summary>
  public virtual ILrdAssetTime GetDeletedDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLog_GetDeletedDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetFormatName() {
    string ret = DaysCorePINVOKE.ILrdImportLog_GetFormatName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ILrdAssetTime GetImportDate() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLog_GetImportDate(swigCPtr);
    ILrdAssetTime ret = (cPtr == IntPtr.Zero) ? null : new ILrdAssetTime(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetImportDestinationURI() {
    string ret = DaysCorePINVOKE.ILrdImportLog_GetImportDestinationURI(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The native int is cast directly. Only 0 has a name, and any other value stays an unnamed enum
  /// value.
  /// </summary>
  public virtual ILrdImportLog.LrdImportLogProcessType GetImportType() {
    ILrdImportLog.LrdImportLogProcessType ret = (ILrdImportLog.LrdImportLogProcessType)DaysCorePINVOKE.ILrdImportLog_GetImportType(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdImportLog_GetName(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
