/*
 * Builds native import-log filters through a handle: a date range, a name match, and an And
 * combination of two filters. Each method sends its arguments to the native creator and returns a
 * new owning ILrdImportLogCriteria, or null when the native side returns a zero pointer. Any
 * pending native exception is rethrown after each call.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdImportLogCriteriaCreator : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdImportLogCriteriaCreator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdImportLogCriteriaCreator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdImportLogCriteriaCreator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdImportLogCriteriaCreator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The result is a new owned filter. The two inputs stay separate wrappers, and a null input is
  /// sent as a zero handle.
  /// </summary>
  public virtual ILrdImportLogCriteria And(ILrdImportLogCriteria criteria1, ILrdImportLogCriteria criteria2) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_And(swigCPtr, ILrdImportLogCriteria.getCPtr(criteria1), ILrdImportLogCriteria.getCPtr(criteria2));
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The start date is year1/month1/day1 and the end date is year2/month2/day2, passed as plain
  /// ints. For example, 2020,1,1 to 2020,12,31 gives a whole year. Whether the bounds are inclusive
  /// is decided natively.
  /// </summary>
  public virtual ILrdImportLogCriteria BetweenDate(int year1, int month1, int day1, int year2, int month2, int day2) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_BetweenDate(swigCPtr, year1, month1, day1, year2, month2, day2);
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ILrdImportLogCriteria Name(string name) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdImportLogCriteriaCreator_Name(swigCPtr, name);
    ILrdImportLogCriteria ret = (cPtr == IntPtr.Zero) ? null : new ILrdImportLogCriteria(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
