/*
 * Wraps a native tag identifier holding one ulong, reached through a DaysCorePINVOKE call on each
 * read or write. Operators, Equals and GetHashCode all compare that value, so distinct wrappers
 * with the same id are equal. Dispose frees the native object only when owned.
 */
using System;
using System.Runtime.InteropServices;

public class GarsavelTagID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GarsavelTagID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GarsavelTagID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GarsavelTagID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_GarsavelTagID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// No caching: every access crosses into native code.
  /// </summary>
  public ulong id { set { DaysCorePINVOKE.GarsavelTagID_id_set(swigCPtr, value); } get { return DaysCorePINVOKE.GarsavelTagID_id_get(swigCPtr); } }

  public GarsavelTagID(ulong _id) : this(DaysCorePINVOKE.new_GarsavelTagID__SWIG_0(_id), true) {
  }

  public GarsavelTagID() : this(DaysCorePINVOKE.new_GarsavelTagID__SWIG_1(), true) {
  }

  /// <summary>
  /// Reference equality covers the both-null case; exactly one null gives false before any native
  /// read.
  /// </summary>
  public static bool operator==(GarsavelTagID id1, GarsavelTagID id2) {
    if (object.ReferenceEquals(id1, id2))
      return true;
    if ((object)id1 == null || (object)id2 == null)
      return false;
    return id1.id == id2.id;
  }

  public static bool operator!=(GarsavelTagID id1, GarsavelTagID id2) {
    return !(id1 == id2);
  }

  /// <summary>
  /// Returns false for a null wrapper whatever the number.
  /// </summary>
  public static bool operator==(GarsavelTagID id1, ulong id2) {
    if ((object)id1 == null)
      return false;
    return id1.id == id2;
  }

  public static bool operator!=(GarsavelTagID id1, ulong id2) {
    return !(id1 == id2);
  }

  public override bool Equals(object obj) {
    return Equals(obj as GarsavelTagID);
  }

  public bool Equals(GarsavelTagID obj) {
    // The cast makes this use the wrapper overload of ==, which is true for null, so a null
    // argument yields false.
    if (obj == (GarsavelTagID)null) return false;
    return id == obj.id;
  }

  /// <summary>
  /// Hashes the current id; changing it after use as a hash key alters the hash.
  /// </summary>
  public override int GetHashCode() {
    return id.GetHashCode();
  }
}
