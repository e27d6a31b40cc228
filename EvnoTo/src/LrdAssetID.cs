/*
 * Wraps a native asset ID holding one ulong, exposed through id. Equality compares id values, so
 * two wrappers around different native objects with the same id are equal. GetHashCode uses id,
 * which keeps equal objects in the same hash bucket.
 */
using System;
using System.Runtime.InteropServices;

public class LrdAssetID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdAssetID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAssetID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAssetID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Every read and write of id is a native call through the handle. No copy is kept on this side.
  /// </summary>
  public ulong id { set { DaysCorePINVOKE.LrdAssetID_id_set(swigCPtr, value); } get { return DaysCorePINVOKE.LrdAssetID_id_get(swigCPtr); } }

  public LrdAssetID(ulong _id) : this(DaysCorePINVOKE.new_LrdAssetID__SWIG_0(_id), true) {
  }

  public LrdAssetID() : this(DaysCorePINVOKE.new_LrdAssetID__SWIG_1(), true) {
  }

  /// <summary>
  /// Example: new LrdAssetID(7) == new LrdAssetID(7) is true even though each constructor created
  /// its own native object. Comparing an instance with null is false, and null with null is true.
  /// </summary>
  public static bool operator==(LrdAssetID id1, LrdAssetID id2) {
    if (object.ReferenceEquals(id1, id2))
      return true;
    if ((object)id1 == null || (object)id2 == null)
      return false;
    return id1.id == id2.id;
  }

  public static bool operator!=(LrdAssetID id1, LrdAssetID id2) {
    return !(id1 == id2);
  }

  /// <summary>
  /// A null wrapper compared with any number gives false, and != then gives true.
  /// </summary>
  public static bool operator==(LrdAssetID id1, ulong id2) {
    if ((object)id1 == null)
      return false;
    return id1.id == id2;
  }

  public static bool operator!=(LrdAssetID id1, ulong id2) {
    return !(id1 == id2);
  }

  public override bool Equals(object obj) {
    return Equals(obj as LrdAssetID);
  }

  public bool Equals(LrdAssetID obj) {
    // The cast to LrdAssetID selects the wrapper overload of ==, so a null obj returns false
    // before id is read.
    if (obj == (LrdAssetID)null) return false;
    return id == obj.id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
