/*
 * Wraps a native progress listener that the import-log commands' Execute methods receive through
 * getCPtr. The public constructor creates and owns a fresh native listener, while the internal one
 * can wrap an existing pointer without taking ownership.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaCommandProgressListener : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdMediaCommandProgressListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaCommandProgressListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaCommandProgressListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdMediaCommandProgressListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Owned, so disposing this wrapper deletes the native listener it created.
  /// </summary>
  public ILrdMediaCommandProgressListener() : this(DaysCorePINVOKE.new_ILrdMediaCommandProgressListener(), true) {
  }

}
