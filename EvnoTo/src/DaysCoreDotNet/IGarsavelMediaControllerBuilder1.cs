/*
 * Wraps the native second builder stage with the same owned-handle lifetime as the other wrappers.
 * Its single open method yields the media controller wrapper, which has its own ownership flag and
 * must be disposed separately.
 */
namespace DaysCoreDotNet;

using System;
using System.Runtime.InteropServices;

public class IGarsavelMediaControllerBuilder1 : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal IGarsavelMediaControllerBuilder1(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IGarsavelMediaControllerBuilder1 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGarsavelMediaControllerBuilder1() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_IGarsavelMediaControllerBuilder1(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Returns null for a zero pointer. Otherwise it returns a new owning IGarsavelMediaController
  /// wrapper, which ends the builder chain.
  /// </summary>
  public virtual IGarsavelMediaController OpenInMemoryThumnailDB() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaControllerBuilder1_OpenInMemoryThumnailDB(swigCPtr);
    IGarsavelMediaController ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelMediaController(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
