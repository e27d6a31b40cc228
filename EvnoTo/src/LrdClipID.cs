/*
 * Wraps a native clip identifier whose 64-bit id is read and written through DaysCorePINVOKE on
 * each access. Public constructors allocate native memory that this wrapper owns and frees on
 * Dispose or finalization. The internal constructor wraps an existing pointer, owned or not. The
 * equality operators, Equals and GetHashCode use only id, so separate wrappers with the same id
 * are equal.
 */
using System;
using System.Runtime.InteropServices;

public class LrdClipID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdClipID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdClipID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdClipID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdClipID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ulong id { set { DaysCorePINVOKE.LrdClipID_id_set(swigCPtr, value); } get { return DaysCorePINVOKE.LrdClipID_id_get(swigCPtr); } }

  public LrdClipID(ulong _id) : this(DaysCorePINVOKE.new_LrdClipID__SWIG_0(_id), true) {
  }

  public LrdClipID() : this(DaysCorePINVOKE.new_LrdClipID__SWIG_1(), true) {
  }

  public static bool operator==(LrdClipID id1, LrdClipID id2) {
    if (object.ReferenceEquals(id1, id2))
      return true;
    // Both null already returned true above, so one null alone is unequal.
    if ((object)id1 == null || (object)id2 == null)
      return false;
    return id1.id == id2.id;
  }

  public static bool operator!=(LrdClipID id1, LrdClipID id2) {
    return !(id1 == id2);
  }

  public static bool operator==(LrdClipID id1, ulong id2) {
    // A null wrapper matches no number, so null == 0 is false.
    if ((object)id1 == null)
      return false;
    return id1.id == id2;
  }

  public static bool operator!=(LrdClipID id1, ulong id2) {
    return !(id1 == id2);
  }

  public override bool Equals(object obj) {
    return Equals(obj as LrdClipID);
  }

  public bool Equals(LrdClipID obj) {
    // This goes through operator==, so a null argument is caught before id is read.
    if (obj == (LrdClipID)null) return false;
    return id == obj.id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
