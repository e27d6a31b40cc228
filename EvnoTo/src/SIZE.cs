/*
 * Exposes a native width and height pair, cx and cy, as int properties that read and write native
 * memory through DaysCorePINVOKE. The public constructor allocates that memory, and Dispose frees
 * it when owned.
 */
using System;
using System.Runtime.InteropServices;

public class SIZE : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal SIZE(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SIZE obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~SIZE() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_SIZE(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Values pass straight through with no sign or range check.
  /// </summary>
  public int cx { set { DaysCorePINVOKE.SIZE_cx_set(swigCPtr, value); } get { return DaysCorePINVOKE.SIZE_cx_get(swigCPtr); } }
  public int cy { set { DaysCorePINVOKE.SIZE_cy_set(swigCPtr, value); } get { return DaysCorePINVOKE.SIZE_cy_get(swigCPtr); } }

  public SIZE() : this(DaysCorePINVOKE.new_SIZE(), true) {
  }

}
