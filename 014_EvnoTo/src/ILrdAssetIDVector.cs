using System;
using System.Runtime.InteropServices;

public class ILrdAssetIDVector : IDisposable, System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<LrdAssetID> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdAssetIDVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdAssetIDVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdAssetIDVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdAssetIDVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int Count {
    get {
      return (int)DaysCorePINVOKE.ILrdAssetIDVector_size(swigCPtr);
    }
  }

  public LrdAssetID this[int index] {
    get {
      if (index < 0 || index >= Count)
        throw new ArgumentOutOfRangeException("index");
      IntPtr cPtr = DaysCorePINVOKE.ILrdAssetIDVector_getitemcopy(swigCPtr, index);
      LrdAssetID ret = (cPtr == IntPtr.Zero) ? null : new LrdAssetID(cPtr, true);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public System.Collections.Generic.IEnumerator<LrdAssetID> GetEnumerator() {
    int count = Count;
    for (int i = 0; i < count; i++)
      yield return this[i];
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }

}
