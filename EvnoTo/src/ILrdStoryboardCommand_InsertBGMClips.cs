/*
 * Gives managed code read access to a native command holding BGM clip IDs. Both getters forward
 * the held handle to DaysCorePINVOKE, wrap the result, and throw if the native side recorded an
 * exception.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCommand_InsertBGMClips : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdStoryboardCommand_InsertBGMClips(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCommand_InsertBGMClips obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCommand_InsertBGMClips() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock serializes an explicit Dispose against the finalizer, and zeroing the handle
    // afterward makes later calls skip the delete.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCommand_InsertBGMClips(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdBGMClipIDVector GetNewClipIDs() {
    ILrdBGMClipIDVector ret = new ILrdBGMClipIDVector(DaysCorePINVOKE.ILrdStoryboardCommand_InsertBGMClips_GetNewClipIDs(swigCPtr), true);
    // This check runs after the result is wrapped, so on a native error the new wrapper is left
    // for collection instead of being returned.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual LrdBGMClipID GetInsertClipID() {
    LrdBGMClipID ret = new LrdBGMClipID(DaysCorePINVOKE.ILrdStoryboardCommand_InsertBGMClips_GetInsertClipID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
