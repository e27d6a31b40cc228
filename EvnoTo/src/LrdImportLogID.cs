/*
 * Wraps a native object holding a 64-bit id and gives it value equality. The operators, Equals and
 * GetHashCode all read id from native memory, so two wrappers over different native objects with
 * the same id compare equal and hash alike. Comparing against a plain UInt64 reads only the
 * wrapper's id. Because id has a setter, changing it after the instance is stored in a hashed
 * collection changes its hash.
 */
using System;
using System.Runtime.InteropServices;

public class LrdImportLogID : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdImportLogID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdImportLogID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdImportLogID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdImportLogID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public static bool operator ==(LrdImportLogID id1, LrdImportLogID id2) {
          // Casting to object uses reference comparison and avoids calling this operator
          // recursively; two nulls, or the same instance, are equal here.
          if ((object)id1 == (object)id2)
              return true;
          if (((object)id1==null) || ((object)id2==null))
              return false;
          // For example, new LrdImportLogID(7) == new LrdImportLogID(7) is true although the
          // native objects differ.
          return id1.id == id2.id;
  }
  public static bool operator !=(LrdImportLogID id1, LrdImportLogID id2) {
	    return !(id1==id2);
  }
  public static bool operator ==(LrdImportLogID id1, UInt64 id2) {
          if (id2==null)
              return false;
          // For example, new LrdImportLogID(7) == 7UL is true.
          return id1.id == id2;
  }
  public static bool operator !=(LrdImportLogID id1, UInt64 id2) {
	    return !(id1==id2);
  }
  public override bool Equals(System.Object obj) {
          // The as cast yields null for any other type, which the typed overload treats as
          // unequal.
          return Equals(obj as LrdImportLogID);
  }
  public bool Equals(LrdImportLogID obj) {
          if (obj==null)
              return false;
          return id == obj.id;
  }
  public override int GetHashCode() {
          // Hashes the current native id, matching Equals, so equal ids give equal hashes.
          return id.GetHashCode();
  }
  public UInt64 id { 
    set {
      DaysCorePINVOKE.LrdImportLogID_id_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.LrdImportLogID_id_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Creates an owned native object holding _id.
  /// </summary>
  public LrdImportLogID(UInt64 _id) : this(DaysCorePINVOKE.new_LrdImportLogID__SWIG_0(_id), true) {
  }

  public LrdImportLogID() : this(DaysCorePINVOKE.new_LrdImportLogID__SWIG_1(), true) {
  }

}
