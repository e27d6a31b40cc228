/*
 * Wraps a native album ID holding one ulong, read and written through id. The == operators and
 * Equals compare id values rather than handles, so separate native objects with the same id count
 * as equal. GetHashCode follows id so that equal objects hash alike.
 */
using System;
using System.Runtime.InteropServices;

public class LrdAlbumID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdAlbumID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdAlbumID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdAlbumID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAlbumID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Both the getter and the setter are native calls, so nothing is cached on this side.
  /// </summary>
  public ulong id { set { DaysCorePINVOKE.LrdAlbumID_id_set(swigCPtr, value); } get { return DaysCorePINVOKE.LrdAlbumID_id_get(swigCPtr); } }

  public LrdAlbumID(ulong _id) : this(DaysCorePINVOKE.new_LrdAlbumID__SWIG_0(_id), true) {
  }

  public LrdAlbumID() : this(DaysCorePINVOKE.new_LrdAlbumID__SWIG_1(), true) {
  }

  /// <summary>
  /// Example: new LrdAlbumID(5) == new LrdAlbumID(5) is true. null == null is true through
  /// ReferenceEquals. A null compared with any instance is false.
  /// </summary>
  public static bool operator==(LrdAlbumID id1, LrdAlbumID id2) {
    if (object.ReferenceEquals(id1, id2))
      return true;
    if ((object)id1 == null || (object)id2 == null)
      return false;
    return id1.id == id2.id;
  }

  public static bool operator!=(LrdAlbumID id1, LrdAlbumID id2) {
    return !(id1 == id2);
  }

  /// <summary>
  /// A null wrapper never equals a number, so (LrdAlbumID)null == 0 is false.
  /// </summary>
  public static bool operator==(LrdAlbumID id1, ulong id2) {
    if ((object)id1 == null)
      return false;
    return id1.id == id2;
  }

  public static bool operator!=(LrdAlbumID id1, ulong id2) {
    return !(id1 == id2);
  }

  public override bool Equals(object obj) {
    return Equals(obj as LrdAlbumID);
  }

  public bool Equals(LrdAlbumID obj) {
    // The cast selects the LrdAlbumID overload of ==, which returns false for a null obj before id
    // is read.
    if (obj == (LrdAlbumID)null) return false;
    return id == obj.id;
  }

  public override int GetHashCode() {
    return id.GetHashCode();
  }

}
