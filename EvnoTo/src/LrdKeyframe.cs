/*
 * Wraps a native keyframe holding an int position and a float value, each read or written through
 * a DaysCorePINVOKE call on every access. An instance built with the public constructor owns its
 * native memory, while one returned by LrdKeyframeVector's indexer does not, so disposing that one
 * leaves the vector's element in place.
 */
using System;
using System.Runtime.InteropServices;

public class LrdKeyframe : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdKeyframe(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdKeyframe obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdKeyframe() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdKeyframe(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int pos {
    set {
      DaysCorePINVOKE.LrdKeyframe_pos_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.LrdKeyframe_pos_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Inside this setter, value is the C# setter parameter, not this property.
  /// </summary>
  public float value {
    set {
      DaysCorePINVOKE.LrdKeyframe_value_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.LrdKeyframe_value_get(swigCPtr);
    } 
  }

  /// <summary>
  /// The new native keyframe is owned by this wrapper and deleted on Dispose.
  /// </summary>
  public LrdKeyframe() : this(DaysCorePINVOKE.new_LrdKeyframe(), true) {
  }

}
