/*
 * Proxy for the outcome of a copy run, returned as an owning object by ILrdCopyExecuter.Execute.
 * It reports how many files were handled and how many failed, and looks up source and destination
 * URIs by a ulong index. Every value comes straight from native code, and any pending native error
 * is rethrown instead of returning.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdCopyExecuteResult : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCopyExecuteResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCopyExecuteResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCopyExecuteResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCopyExecuteResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Counts here are ulong, while ILrdCopyExecuter reports its file counts as uint.
  /// </summary>
  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public virtual ulong GetNumberOfFailedFile() {
    ulong ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetNumberOfFailedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// The index goes to native code unchecked; the managed side does not compare it with
  /// GetNumberOfFile.
  /// </summary>
  public virtual string GetFromURI(ulong index) {
    string ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetFromURI(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Takes the same index as GetFromURI and is passed through in the same way.
  /// </summary>
  public virtual string GetToURI(ulong index) {
    string ret = DaysCorePINVOKE.ILrdCopyExecuteResult_GetToURI(swigCPtr, index);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
