/*
 * Wraps a native storyboard identifier whose single ulong value lives in native memory and is read
 * or written through DaysCorePINVOKE on every access. Equality and hashing compare that value, not
 * wrapper identity. Dispose deletes the native object only when the wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

public class GarsavelStoryboardID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GarsavelStoryboardID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GarsavelStoryboardID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GarsavelStoryboardID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_GarsavelStoryboardID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each get and set is a native call; the wrapper caches nothing.
  /// </summary>
  public ulong id { set { DaysCorePINVOKE.GarsavelStoryboardID_id_set(swigCPtr, value); } get { return DaysCorePINVOKE.GarsavelStoryboardID_id_get(swigCPtr); } }

  public GarsavelStoryboardID(ulong _id) : this(DaysCorePINVOKE.new_GarsavelStoryboardID__SWIG_0(_id), true) {
  }

  public GarsavelStoryboardID() : this(DaysCorePINVOKE.new_GarsavelStoryboardID__SWIG_1(), true) {
  }

  /// <summary>
  /// Same reference, including both null, is equal; one null is unequal. Otherwise the native
  /// values decide, so wrappers of different native objects holding the same id compare equal.
  /// </summary>
  public static bool operator==(GarsavelStoryboardID id1, GarsavelStoryboardID id2) {
    if (object.ReferenceEquals(id1, id2))
      return true;
    if ((object)id1 == null || (object)id2 == null)
      return false;
    return id1.id == id2.id;
  }

  public static bool operator!=(GarsavelStoryboardID id1, GarsavelStoryboardID id2) {
    return !(id1 == id2);
  }

  /// <summary>
  /// A null wrapper never equals any number, zero included.
  /// </summary>
  public static bool operator==(GarsavelStoryboardID id1, ulong id2) {
    if ((object)id1 == null)
      return false;
    return id1.id == id2;
  }

  public static bool operator!=(GarsavelStoryboardID id1, ulong id2) {
    return !(id1 == id2);
  }

  public override bool Equals(object obj) {
    return Equals(obj as GarsavelStoryboardID);
  }

  public bool Equals(GarsavelStoryboardID obj) {
    // Comparing with a cast null selects the wrapper overload of ==, which is true only when obj
    // is null, so Equals(null) returns false.
    if (obj == (GarsavelStoryboardID)null) return false;
    return id == obj.id;
  }

  /// <summary>
  /// The hash follows id, consistent with Equals; since id has a setter, changing it while the
  /// object is a key in a hashed collection changes its hash.
  /// </summary>
  public override int GetHashCode() {
    return id.GetHashCode();
  }
}
