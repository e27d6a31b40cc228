/*
 * Managed handle to a native object that offers two queries, each returning a newly wrapped ID
 * vector. Dispose and the finalizer release the native object at most once, and only when this
 * wrapper was constructed as its owner. ILrdStoryboardCommand.AddClip creates it as a non-owner.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_AddClip : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Protected, unlike the private ownership flag in ILrdStoryboardCommand, so a derived class can
  /// read or change it.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_AddClip(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_AddClip obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_AddClip() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_AddClip(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdClipIDVector GetNewClipIDs() {
    // The native result is passed to the vector constructor with true, the same flag these
    // wrappers use to own and later delete native memory. Each call produces a separate vector for
    // the caller to dispose.
    ILrdClipIDVector ret = new ILrdClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_AddClip_GetNewClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdBGMClipIDVector GetNewBGMClipIDs() {
    ILrdBGMClipIDVector ret = new ILrdBGMClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_AddClip_GetNewBGMClipIDs(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
