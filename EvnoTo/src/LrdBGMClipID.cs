/*
 * Wraps a native identifier that holds a 64-bit id; every get and set of id goes through
 * DaysCorePINVOKE. The public constructors allocate a native object that this wrapper owns and
 * later frees. The internal constructor wraps an existing pointer, owned or borrowed. The equality
 * operators, Equals and the hash use only the id value, so wrappers of different native objects
 * with the same id are equal.
 */
using System;
using System.Runtime.InteropServices;

public class LrdBGMClipID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdBGMClipID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdBGMClipID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdBGMClipID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdBGMClipID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id { set { DaysCorePINVOKE.LrdBGMClipID_id_set(swigCPtr, value); } get { return DaysCorePINVOKE.LrdBGMClipID_id_get(swigCPtr); } }

  public LrdBGMClipID(ulong _id) : this(DaysCorePINVOKE.new_LrdBGMClipID__SWIG_0(_id), true) {
  }

  public LrdBGMClipID() : this(DaysCorePINVOKE.new_LrdBGMClipID__SWIG_1(), true) {
  }

  public static bool operator==(LrdBGMClipID id1, LrdBGMClipID id2) {
    if (object.ReferenceEquals(id1, id2))
      return true;
    // Two nulls were already caught by the reference check, so exactly one null here means
    // unequal.
    if ((object)id1 == null || (object)id2 == null)
      return false;
    return id1.id == id2.id;
  }

  public static bool operator!=(LrdBGMClipID id1, LrdBGMClipID id2) {
    return !(id1 == id2);
  }

  public static bool operator==(LrdBGMClipID id1, ulong id2) {
    // A null wrapper never equals a raw number, so null != 0 is true.
    if ((object)id1 == null)
      return false;
    return id1.id == id2;
  }

  public static bool operator!=(LrdBGMClipID id1, ulong id2) {
    return !(id1 == id2);
  }

  public override bool Equals(object obj) {
    return Equals(obj as LrdBGMClipID);
  }

  public bool Equals(LrdBGMClipID obj) {
    if (obj == (LrdBGMClipID)null) return false;
    return id == obj.id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
