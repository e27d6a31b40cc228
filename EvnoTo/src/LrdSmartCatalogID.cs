/*
 * Wraps a native object holding a 64-bit id and compares wrappers by that id rather than by
 * reference. Both equality operators, both Equals overloads and GetHashCode read id from native
 * memory on each call, so wrappers over separate native objects that carry the same id are
 * interchangeable as keys. A second operator pair compares a wrapper directly with a raw UInt64.
 * Since id can be set, changing it while the object sits in a hashed collection changes the hash
 * it is filed under.
 */
using System;
using System.Runtime.InteropServices;

public class LrdSmartCatalogID : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set by the constructors; true makes Dispose delete the native object.
  /// </summary>
  protected bool swigCMemOwn;

  internal LrdSmartCatalogID(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdSmartCatalogID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdSmartCatalogID() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdSmartCatalogID(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public static bool operator ==(LrdSmartCatalogID id1, LrdSmartCatalogID id2) {
          // Reference comparison through object covers the same-instance and both-null cases
          // without recursing into this operator.
          if ((object)id1 == (object)id2)
              return true;
          if (((object)id1==null) || ((object)id2==null))
              return false;
          // For example, ids 12 and 12 on different native objects compare equal.
          return id1.id == id2.id;
  }
  public static bool operator !=(LrdSmartCatalogID id1, LrdSmartCatalogID id2) {
	    return !(id1==id2);
  }
  public static bool operator ==(LrdSmartCatalogID id1, UInt64 id2) {
          if (id2==null)
              return false;
          // Compares the stored id with the number, so new LrdSmartCatalogID(12) == 12UL is true.
          return id1.id == id2;
  }
  public static bool operator !=(LrdSmartCatalogID id1, UInt64 id2) {
	    return !(id1==id2);
  }
  public override bool Equals(System.Object obj) {
          // Any object that is not an LrdSmartCatalogID becomes null and compares unequal.
          return Equals(obj as LrdSmartCatalogID);
  }
  public bool Equals(LrdSmartCatalogID obj) {
          if (obj==null)
              return false;
          return id == obj.id;
  }
  public override int GetHashCode() {
          // Uses the id's hash, consistent with Equals.
          return id.GetHashCode();
  }
  public UInt64 id { 
    set {
      DaysCorePINVOKE.LrdSmartCatalogID_id_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.LrdSmartCatalogID_id_get(swigCPtr);
    } 
  }

  /// <summary>
  /// Creates an owned native object holding _id.
  /// </summary>
  public LrdSmartCatalogID(UInt64 _id) : this(DaysCorePINVOKE.new_LrdSmartCatalogID__SWIG_0(_id), true) {
  }

  public LrdSmartCatalogID() : this(DaysCorePINVOKE.new_LrdSmartCatalogID__SWIG_1(), true) {
  }

}
