/*
 * Exposes a native rectangle's four int edges as properties. Each read or write is a separate call
 * into DaysCorePINVOKE, so the wrapper itself holds only the handle and ownership flag.
 */
using System;
using System.Runtime.InteropServices;

public class RECT : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal RECT(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(RECT obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~RECT() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_RECT(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Edges are set one at a time; nothing here enforces left not exceeding right or top not
  /// exceeding bottom.
  /// </summary>
  public int left { set { DaysCorePINVOKE.RECT_left_set(swigCPtr, value); } get { return DaysCorePINVOKE.RECT_left_get(swigCPtr); } }
  public int top { set { DaysCorePINVOKE.RECT_top_set(swigCPtr, value); } get { return DaysCorePINVOKE.RECT_top_get(swigCPtr); } }
  public int right { set { DaysCorePINVOKE.RECT_right_set(swigCPtr, value); } get { return DaysCorePINVOKE.RECT_right_get(swigCPtr); } }
  public int bottom { set { DaysCorePINVOKE.RECT_bottom_set(swigCPtr, value); } get { return DaysCorePINVOKE.RECT_bottom_get(swigCPtr); } }

  /// <summary>
  /// Allocates a new native rectangle that this wrapper owns and deletes on Dispose.
  /// </summary>
  public RECT() : this(DaysCorePINVOKE.new_RECT(), true) {
  }

}
