/// <summary>
/// Wraps a native content database object behind a handle so managed code can open it, query
/// assets, tags, albums, smart catalogs and import logs, and change asset state. Each public method
/// passes swigCPtr and its arguments to a matching DaysCorePINVOKE entry point, turning enum
/// arguments into int and wrapper arguments into HandleRef through their getCPtr. After the call,
/// it checks SWIGPendingException and rethrows any error the native side recorded before returning.
/// Collection and ID results come back as new wrappers that own their native memory, while
/// single-object lookups return null for a zero pointer. Dispose and the finalizer share swigCPtr
/// and swigCMemOwnBase; once disposed, the handle is zero and later calls pass that zero handle on.
/// </summary>
public class ILrdContentDB : global::System.IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper. Using HandleRef keeps this object reachable until a
  /// platform-invoke call that receives it returns, so the finalizer cannot run and delete the
  /// native object in the middle of a call. Dispose replaces it with a zero handle.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper is responsible for deleting the native object. It starts as the
  /// constructor's cMemoryOwn and is cleared in Dispose before the delete call, so one wrapper
  /// issues delete_ILrdContentDB at most once.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Internal, so only this assembly can bind a raw pointer to a wrapper. With cMemoryOwn false,
  /// Dispose only zeroes the handle and never calls the native delete; with true, Dispose deletes
  /// the native object.
  /// </summary>
  internal ILrdContentDB(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets a caller hand a possibly null wrapper to native code. A null wrapper becomes a HandleRef
  /// with no wrapper and IntPtr.Zero; otherwise the stored handle is returned, which for a disposed
  /// wrapper is also zero.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ILrdContentDB obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was never called, because Dispose suppresses finalization. It reuses
  /// Dispose so an owned native object is still deleted when the wrapper is collected.
  /// </summary>
  ~ILrdContentDB() {
    Dispose();
  }

  /// <summary>
  /// Virtual, so a subclass can extend cleanup; an override that skips this base call would leave
  /// the native object undeleted.
  /// </summary>
  public virtual void Dispose() {
    // Locking on the instance serializes two Dispose calls on the same object, for example user
    // code racing the finalizer path; no other method here takes this lock.
    lock(this) {
      // A zero handle means the wrapper was already disposed or never held a pointer. Repeated
      // calls therefore skip the delete and only suppress finalization again.
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // Ownership is dropped before the native delete runs, so a later pass through this block
          // cannot issue a second delete for the same pointer.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdContentDB(swigCPtr);
        }
        // The handle is zeroed whether or not this wrapper owned the object, so a non-owning
        // wrapper also stops referring to native memory after Dispose.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      // Called on every path, including the already-disposed one, so an explicit Dispose keeps the
      // finalizer from running the same logic later.
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Sent to native queries as its int value: Normal 0, Removed 1, Deleted 2, Normal_Removed 3, All
  /// 4. Inserting or reordering members shifts these numbers and changes what the native side
  /// receives, for example moving All up one slot would send 3 for it.
  /// </summary>
  public enum AssetStateFilter {
    Normal = 0,
    Removed,
    Deleted,
    Normal_Removed,
    All
  }

  /// <summary>
  /// Passes localpath straight through with no managed checks. A native failure is not returned as
  /// a value; it only appears as the exception thrown by the pending-exception check that follows.
  /// </summary>
  public virtual void Open(string localpath) {
    DaysCorePINVOKE.ILrdContentDB_Open(swigCPtr, localpath);
  // Each method ends with this check: the native layer records an error in SWIGPendingException,
  // and only here does it become a managed throw. Anything placed between the native call and this
  // line runs even when the call failed.
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Calls the native overload that takes a name, separate from the parameterless entry point
  /// below.
  /// </summary>
  public virtual void OpenInMemory(string name) {
    DaysCorePINVOKE.ILrdContentDB_OpenInMemory__SWIG_0(swigCPtr, name);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Calls a separate native entry point with no name argument; any default naming happens on the
  /// native side, not here.
  /// </summary>
  public virtual void OpenInMemory() {
    DaysCorePINVOKE.ILrdContentDB_OpenInMemory__SWIG_1(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns the string marshaled back from the native call; nothing is cached, so each call
  /// crosses into native code again.
  /// </summary>
  public virtual string GetName() {
    string ret = DaysCorePINVOKE.ILrdContentDB_GetName(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Lets callers tell whether the open database came from OpenInMemory rather than Open, as
  /// reported by the native side.
  /// </summary>
  public virtual bool IsInMemory() {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IsInMemory(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Like GetName, returns the native string uncached and rethrows any recorded native error first.
  /// </summary>
  public virtual string GetGUID() {
    string ret = DaysCorePINVOKE.ILrdContentDB_GetGUID(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Close only calls the native close. It leaves swigCPtr and ownership untouched, so the wrapper
  /// still needs Dispose to delete the native object, and further calls after Close still reach the
  /// same native pointer.
  /// </summary>
  public virtual void Close() {
    DaysCorePINVOKE.ILrdContentDB_Close(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Forwards name unchanged; there is no managed check for null or empty strings before the call.
  /// </summary>
  public virtual void SetManagedSoftwareName(string name) {
    DaysCorePINVOKE.ILrdContentDB_SetManagedSoftwareName(swigCPtr, name);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// major and minor go through as long values with no range checks in managed code; any limits are
  /// applied natively.
  /// </summary>
  public virtual void SetAssetVersion(long major, long minor) {
    DaysCorePINVOKE.ILrdContentDB_SetAssetVersion(swigCPtr, major, minor);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The uint return means a count is never negative. The criteria go through getCPtr, so passing
  /// null criteria reaches native code as a zero pointer instead of throwing here. The filter goes
  /// as its int, for example Normal_Removed as 3.
  /// </summary>
  public virtual uint GetCountOfAsset(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAsset__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Leaves out the filter and calls a different native entry point, which decides what filter
  /// applies.
  /// </summary>
  public virtual uint GetCountOfAsset(ILrdAssetCriteria pILrdAssetCriteria) {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAsset__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no criteria and no filter; both are left to the native overload.
  /// </summary>
  public virtual uint GetCountOfAsset() {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAsset__SWIG_2(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Sends filter and orderSetting as int casts of their enum values. The returned
  /// ILrdAssetIDVector is built with ownership true, so the caller owns it and should dispose it
  /// when finished.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, LrdAssetOrderSetting orderSetting) {
    // The result wrapper is constructed before the pending-exception check. On a native error, it
    // is built and then dropped without being returned.
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same query without an order setting; ordering is whatever the native overload applies.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria only; filter and order are left to the native overload.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_2(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No arguments: the native overload chooses criteria, filter and order.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs() {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_3(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form. offset and limit are uint, so they can never be negative. offset comes before
  /// limit; swapping them still compiles because both are uint, but asks for a different page. For
  /// example, offset 40 with limit 20 asks for the slice starting at position 40, up to 20 IDs.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, LrdAssetOrderSetting orderSetting) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_4(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form without order setting; otherwise it has the same argument order and ownership as
  /// the full paged overload.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_5(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with criteria only; filter and order are left to native code.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_6(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with no criteria; only offset and limit are passed.
  /// </summary>
  public virtual ILrdAssetIDVector GetAssetIDs(uint offset, uint limit) {
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDs__SWIG_7(swigCPtr, offset, limit), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an owned ILrdTagIDVector computed from criteria and filter; the caller disposes it.
  /// </summary>
  public virtual ILrdTagIDVector GetAssetTagIDs(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdTagIDVector ret = new ILrdTagIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetTagIDs__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form; the filter is left to the native overload.
  /// </summary>
  public virtual ILrdTagIDVector GetAssetTagIDs(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdTagIDVector ret = new ILrdTagIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetTagIDs__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No arguments; the native overload supplies criteria and filter.
  /// </summary>
  public virtual ILrdTagIDVector GetAssetTagIDs() {
    ILrdTagIDVector ret = new ILrdTagIDVector(DaysCorePINVOKE.ILrdContentDB_GetAssetTagIDs__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a bool computed natively from a tag name, criteria and filter. A null criteria wrapper
  /// becomes a zero pointer through getCPtr.
  /// </summary>
  public virtual bool IncludeNotSetAssetTag(string name, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IncludeNotSetAssetTag__SWIG_0(swigCPtr, name, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Drops the filter argument and uses a separate native entry point.
  /// </summary>
  public virtual bool IncludeNotSetAssetTag(string name, ILrdAssetCriteria pILrdAssetCriteria) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IncludeNotSetAssetTag__SWIG_1(swigCPtr, name, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Name only; criteria and filter are left to native code.
  /// </summary>
  public virtual bool IncludeNotSetAssetTag(string name) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IncludeNotSetAssetTag__SWIG_2(swigCPtr, name);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same overload layout as GetAssetIDs, but returns an owned ILrdAssetIDTimeVector. Filter and
  /// order are again sent as their int values.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, LrdAssetOrderSetting orderSetting) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Without order setting, ordering is left to the native overload.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form with native defaults for filter and order.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_2(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form; the vector is still owned by the caller.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes() {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_3(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with offset before limit, both uint, matching GetAssetIDs so the two can page in
  /// step.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, LrdAssetOrderSetting orderSetting) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_4(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form without order setting.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_5(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with criteria only.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_6(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with no criteria, filter or order.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetAssetIDTimes(uint offset, uint limit) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimes__SWIG_7(swigCPtr, offset, limit), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Exists only in paged forms and never takes an order setting. It returns an owned
  /// ILrdAssetIDTimeDayGroupVector.
  /// </summary>
  public virtual ILrdAssetIDTimeDayGroupVector GetAssetIDTimeDayGroups(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetIDTimeDayGroupVector ret = new ILrdAssetIDTimeDayGroupVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_0(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with criteria but no filter.
  /// </summary>
  public virtual ILrdAssetIDTimeDayGroupVector GetAssetIDTimeDayGroups(uint offset, uint limit, ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetIDTimeDayGroupVector ret = new ILrdAssetIDTimeDayGroupVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_1(swigCPtr, offset, limit, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Paged form with neither criteria nor filter.
  /// </summary>
  public virtual ILrdAssetIDTimeDayGroupVector GetAssetIDTimeDayGroups(uint offset, uint limit) {
    ILrdAssetIDTimeDayGroupVector ret = new ILrdAssetIDTimeDayGroupVector(DaysCorePINVOKE.ILrdContentDB_GetAssetIDTimeDayGroups__SWIG_2(swigCPtr, offset, limit), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the same vector type as GetAssetIDTimes but through a different native entry point and
  /// without paging or order arguments.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetDailyAssetIDTimes(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetDailyAssetIDTimes__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form; the filter is left to native code.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetDailyAssetIDTimes(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetDailyAssetIDTimes__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form; the caller owns the returned vector.
  /// </summary>
  public virtual ILrdAssetIDTimeVector GetDailyAssetIDTimes() {
    ILrdAssetIDTimeVector ret = new ILrdAssetIDTimeVector(DaysCorePINVOKE.ILrdContentDB_GetDailyAssetIDTimes__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an owned ILrdAssetCalendarDayVector; like the other list queries, it takes criteria
  /// and filter but no paging.
  /// </summary>
  public virtual ILrdAssetCalendarDayVector GetCalendarDay(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetCalendarDayVector ret = new ILrdAssetCalendarDayVector(DaysCorePINVOKE.ILrdContentDB_GetCalendarDay__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual ILrdAssetCalendarDayVector GetCalendarDay(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetCalendarDayVector ret = new ILrdAssetCalendarDayVector(DaysCorePINVOKE.ILrdContentDB_GetCalendarDay__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual ILrdAssetCalendarDayVector GetCalendarDay() {
    ILrdAssetCalendarDayVector ret = new ILrdAssetCalendarDayVector(DaysCorePINVOKE.ILrdContentDB_GetCalendarDay__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an owned ILrdAssetPropertyVector and accepts an order setting, unlike the calendar and
  /// daily queries.
  /// </summary>
  public virtual ILrdAssetPropertyVector GetAssetProperties(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, LrdAssetOrderSetting orderSetting) {
    ILrdAssetPropertyVector ret = new ILrdAssetPropertyVector(DaysCorePINVOKE.ILrdContentDB_GetAssetProperties__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Without order setting.
  /// </summary>
  public virtual ILrdAssetPropertyVector GetAssetProperties(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdAssetPropertyVector ret = new ILrdAssetPropertyVector(DaysCorePINVOKE.ILrdContentDB_GetAssetProperties__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria only.
  /// </summary>
  public virtual ILrdAssetPropertyVector GetAssetProperties(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdAssetPropertyVector ret = new ILrdAssetPropertyVector(DaysCorePINVOKE.ILrdContentDB_GetAssetProperties__SWIG_2(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No arguments.
  /// </summary>
  public virtual ILrdAssetPropertyVector GetAssetProperties() {
    ILrdAssetPropertyVector ret = new ILrdAssetPropertyVector(DaysCorePINVOKE.ILrdContentDB_GetAssetProperties__SWIG_3(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Always returns a new LrdAssetID wrapper, never null, because the result is wrapped
  /// unconditionally. An empty match is not signalled by null here, unlike GetAsset.
  /// </summary>
  public virtual LrdAssetID GetFirstAssetID(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter, LrdAssetOrderSetting orderSetting) {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdContentDB_GetFirstAssetID__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter, (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same as above without order setting.
  /// </summary>
  public virtual LrdAssetID GetFirstAssetID(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdContentDB_GetFirstAssetID__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual LrdAssetID GetFirstAssetID(ILrdAssetCriteria pILrdAssetCriteria) {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdContentDB_GetFirstAssetID__SWIG_2(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form; the returned ID wrapper is still owned by the caller.
  /// </summary>
  public virtual LrdAssetID GetFirstAssetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdContentDB_GetFirstAssetID__SWIG_3(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an owned ILrdFloatVector. This and the following list getters share the same three
  /// overload shapes: criteria with filter, criteria alone, and none.
  /// </summary>
  public virtual ILrdFloatVector GetFnumberList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetFnumberList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form of GetFnumberList.
  /// </summary>
  public virtual ILrdFloatVector GetFnumberList(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetFnumberList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form of GetFnumberList.
  /// </summary>
  public virtual ILrdFloatVector GetFnumberList() {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetFnumberList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same shape as GetFnumberList, with a different native entry point.
  /// </summary>
  public virtual ILrdFloatVector GetISOSpeedList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetISOSpeedList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual ILrdFloatVector GetISOSpeedList(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetISOSpeedList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual ILrdFloatVector GetISOSpeedList() {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetISOSpeedList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Float list through its own native entry point; the three overloads map to suffixes 0, 1 and 2.
  /// </summary>
  public virtual ILrdFloatVector GetShutterSpeedList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetShutterSpeedList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual ILrdFloatVector GetShutterSpeedList(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetShutterSpeedList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual ILrdFloatVector GetShutterSpeedList() {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetShutterSpeedList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an owned ILrdFloatVector with the same overload layout.
  /// </summary>
  public virtual ILrdFloatVector GetFocalLengthList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetFocalLengthList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual ILrdFloatVector GetFocalLengthList(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetFocalLengthList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual ILrdFloatVector GetFocalLengthList() {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetFocalLengthList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The only list getter in this group that returns strings, as an owned ILrdStringVector.
  /// </summary>
  public virtual ILrdStringVector GetLensModelList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetLensModelList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual ILrdStringVector GetLensModelList(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetLensModelList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual ILrdStringVector GetLensModelList() {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetLensModelList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Float list with the same three overload shapes.
  /// </summary>
  public virtual ILrdFloatVector GetExposureBiasValueList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetExposureBiasValueList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual ILrdFloatVector GetExposureBiasValueList(ILrdAssetCriteria pILrdAssetCriteria) {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetExposureBiasValueList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual ILrdFloatVector GetExposureBiasValueList() {
    ILrdFloatVector ret = new ILrdFloatVector(DaysCorePINVOKE.ILrdContentDB_GetExposureBiasValueList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns an owned LrdColorSpaceDescriptionVector instead of a float or string vector.
  /// </summary>
  public virtual LrdColorSpaceDescriptionVector GetColorSpaceList(ILrdAssetCriteria pILrdAssetCriteria, ILrdContentDB.AssetStateFilter filter) {
    LrdColorSpaceDescriptionVector ret = new LrdColorSpaceDescriptionVector(DaysCorePINVOKE.ILrdContentDB_GetColorSpaceList__SWIG_0(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria), (int)filter), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria-only form.
  /// </summary>
  public virtual LrdColorSpaceDescriptionVector GetColorSpaceList(ILrdAssetCriteria pILrdAssetCriteria) {
    LrdColorSpaceDescriptionVector ret = new LrdColorSpaceDescriptionVector(DaysCorePINVOKE.ILrdContentDB_GetColorSpaceList__SWIG_1(swigCPtr, ILrdAssetCriteria.getCPtr(pILrdAssetCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-argument form.
  /// </summary>
  public virtual LrdColorSpaceDescriptionVector GetColorSpaceList() {
    LrdColorSpaceDescriptionVector ret = new LrdColorSpaceDescriptionVector(DaysCorePINVOKE.ILrdContentDB_GetColorSpaceList__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A zero native pointer becomes null, so callers must check the result; otherwise the new
  /// ILrdAsset owns its native object. The null mapping happens before the pending-exception check,
  /// so an error still throws rather than returning null.
  /// </summary>
  public virtual ILrdAsset GetAsset(LrdAssetID ID) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAsset(swigCPtr, LrdAssetID.getCPtr(ID));
    ILrdAsset ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAsset(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same null-or-owning mapping as GetAsset, producing an ILrdAssetReader.
  /// </summary>
  public virtual ILrdAssetReader GetAssetReader(LrdAssetID ID) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetReader(swigCPtr, LrdAssetID.getCPtr(ID));
    ILrdAssetReader ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetReader(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes the whole ID list in one native call and returns an owned vector, never null.
  /// </summary>
  public virtual ILrdAssetReaderVector GetAssetReaders(ILrdAssetIDVector idList) {
    ILrdAssetReaderVector ret = new ILrdAssetReaderVector(DaysCorePINVOKE.ILrdContentDB_GetAssetReaders(swigCPtr, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each of these idList queries passes the vector through getCPtr, so a null list becomes a zero
  /// pointer and the native side decides the result.
  /// </summary>
  public virtual ILrdStringVector GetDragPaths(ILrdAssetIDVector idList) {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetDragPaths(swigCPtr, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same list-in, owned-strings-out pattern as GetDragPaths.
  /// </summary>
  public virtual ILrdStringVector GetURIList(ILrdAssetIDVector idList) {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetURIList(swigCPtr, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern, returning an owned ILrdStringVector.
  /// </summary>
  public virtual ILrdStringVector GetExtensions(ILrdAssetIDVector idList) {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetExtensions(swigCPtr, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a single ulong for the whole list, so the sum cannot be negative here.
  /// </summary>
  public virtual ulong GetTotalSize(ILrdAssetIDVector idList) {
    ulong ret = DaysCorePINVOKE.ILrdContentDB_GetTotalSize(swigCPtr, ILrdAssetIDVector.getCPtr(idList));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// type goes over as the int value of the ILrdImportLog enum, and the result is one bool for the
  /// whole list.
  /// </summary>
  public virtual bool IsIncludeImportProcessType(ILrdAssetIDVector idList, ILrdImportLog.LrdImportLogProcessType type) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_IsIncludeImportProcessType(swigCPtr, ILrdAssetIDVector.getCPtr(idList), (int)type);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// level is an int with no managed range check; the native side decides what values it accepts.
  /// </summary>
  public virtual void AddFavoriteAsset(ILrdAssetIDVector idList, int level) {
    DaysCorePINVOKE.ILrdContentDB_AddFavoriteAsset(swigCPtr, ILrdAssetIDVector.getCPtr(idList), level);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a single int for the whole list rather than one value per asset.
  /// </summary>
  public virtual int GetAssetFavorite(ILrdAssetIDVector idList) {
    int ret = DaysCorePINVOKE.ILrdContentDB_GetAssetFavorite(swigCPtr, ILrdAssetIDVector.getCPtr(idList));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Applies one bool to every ID in the list in a single native call.
  /// </summary>
  public virtual void SetNonDisplay(ILrdAssetIDVector idList, bool nondisplay) {
    DaysCorePINVOKE.ILrdContentDB_SetNonDisplay(swigCPtr, ILrdAssetIDVector.getCPtr(idList), nondisplay);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only a left rotation is exposed here; it acts on all IDs in the list in one call.
  /// </summary>
  public virtual void RotateLeft(ILrdAssetIDVector idList) {
    DaysCorePINVOKE.ILrdContentDB_RotateLeft(swigCPtr, ILrdAssetIDVector.getCPtr(idList));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// differenceSec is a signed long, so shifts can go either way. For example, -3600 passes an hour
  /// backwards and 86400 a day forwards, applied natively to the listed assets.
  /// </summary>
  public virtual void SetShootDateDifference(ILrdAssetIDVector idList, long differenceSec) {
    DaysCorePINVOKE.ILrdContentDB_SetShootDateDifference(swigCPtr, ILrdAssetIDVector.getCPtr(idList), differenceSec);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Takes no arguments and acts through swigCPtr alone; no managed state changes.
  /// </summary>
  public virtual void ClearCheckState() {
    DaysCorePINVOKE.ILrdContentDB_ClearCheckState(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns one bool for the given ID list, computed natively.
  /// </summary>
  public virtual bool NeedDeleteWarningForDuplicateSearch(ILrdAssetIDVector assetIDs) {
    bool ret = DaysCorePINVOKE.ILrdContentDB_NeedDeleteWarningForDuplicateSearch(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Tag counterpart of GetCountOfAsset; it takes ILrdTagCriteria and returns a non-negative uint.
  /// </summary>
  public virtual uint GetCountOfTag(ILrdTagCriteria pILrdTagCriteria) {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfTag__SWIG_0(swigCPtr, ILrdTagCriteria.getCPtr(pILrdTagCriteria));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-criteria form.
  /// </summary>
  public virtual uint GetCountOfTag() {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfTag__SWIG_1(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Uses LrdAssetTagOrderSetting, not LrdAssetOrderSetting, cast to int for the native call.
  /// </summary>
  public virtual ILrdTagIDVector GetTagIDs(ILrdTagCriteria pILrdTagCriteria, LrdAssetTagOrderSetting orderSetting) {
    ILrdTagIDVector ret = new ILrdTagIDVector(DaysCorePINVOKE.ILrdContentDB_GetTagIDs__SWIG_0(swigCPtr, ILrdTagCriteria.getCPtr(pILrdTagCriteria), (int)orderSetting), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria only; the order is left to native code.
  /// </summary>
  public virtual ILrdTagIDVector GetTagIDs(ILrdTagCriteria pILrdTagCriteria) {
    ILrdTagIDVector ret = new ILrdTagIDVector(DaysCorePINVOKE.ILrdContentDB_GetTagIDs__SWIG_1(swigCPtr, ILrdTagCriteria.getCPtr(pILrdTagCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No arguments.
  /// </summary>
  public virtual ILrdTagIDVector GetTagIDs() {
    ILrdTagIDVector ret = new ILrdTagIDVector(DaysCorePINVOKE.ILrdContentDB_GetTagIDs__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer; otherwise it returns an owning ILrdAssetTag.
  /// </summary>
  public virtual ILrdAssetTag GetTag(GarsavelTagID id) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTag(swigCPtr, GarsavelTagID.getCPtr(id));
    ILrdAssetTag ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetTag(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no criteria and returns an owned ILrdStringVector.
  /// </summary>
  public virtual ILrdStringVector GetTagCategoryNames() {
    ILrdStringVector ret = new ILrdStringVector(DaysCorePINVOKE.ILrdContentDB_GetTagCategoryNames(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// metaID is sent as its int value. The returned GarsavelTagID is always a new owning wrapper,
  /// never null.
  /// </summary>
  public virtual GarsavelTagID CreateMetaTag(CtsMetaDataId metaID, string value, ILrdAssetIDVector idList) {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdContentDB_CreateMetaTag__SWIG_0(swigCPtr, (int)metaID, value, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same as above without assigning the tag to any ID list in this call.
  /// </summary>
  public virtual GarsavelTagID CreateMetaTag(CtsMetaDataId metaID, string value) {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdContentDB_CreateMetaTag__SWIG_1(swigCPtr, (int)metaID, value), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes name, then value, then list.
  /// </summary>
  public virtual GarsavelTagID CreateTag(string name, string value, ILrdAssetIDVector idList) {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdContentDB_CreateTag__SWIG_0(swigCPtr, name, value, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Name and value only. A call such as CreateTag("a", null) does not compile, because null fits
  /// both this overload and the (value, idList) one; callers must cast the null.
  /// </summary>
  public virtual GarsavelTagID CreateTag(string name, string value) {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdContentDB_CreateTag__SWIG_1(swigCPtr, name, value), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// One-string forms take the value, not a name, followed by the ID list.
  /// </summary>
  public virtual GarsavelTagID CreateTag(string value, ILrdAssetIDVector idList) {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdContentDB_CreateTag__SWIG_2(swigCPtr, value, ILrdAssetIDVector.getCPtr(idList)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Value only; no name and no list.
  /// </summary>
  public virtual GarsavelTagID CreateTag(string value) {
    GarsavelTagID ret = new GarsavelTagID(DaysCorePINVOKE.ILrdContentDB_CreateTag__SWIG_3(swigCPtr, value), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Album counterpart of the count methods, taking ILrdAlbumCriteria.
  /// </summary>
  public virtual uint GetCountOfAlbum(ILrdAlbumCriteria pILrdAlbumCriteria) {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAlbum__SWIG_0(swigCPtr, ILrdAlbumCriteria.getCPtr(pILrdAlbumCriteria));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-criteria form.
  /// </summary>
  public virtual uint GetCountOfAlbum() {
    uint ret = DaysCorePINVOKE.ILrdContentDB_GetCountOfAlbum__SWIG_1(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// enablesort is passed as a plain bool for the native call to use.
  /// </summary>
  public virtual ILrdAlbumIDVector GetAlbumIDs(ILrdAlbumCriteria pILrdAlbumCriteria, bool enablesort) {
    ILrdAlbumIDVector ret = new ILrdAlbumIDVector(DaysCorePINVOKE.ILrdContentDB_GetAlbumIDs__SWIG_0(swigCPtr, ILrdAlbumCriteria.getCPtr(pILrdAlbumCriteria), enablesort), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Criteria only; the sort flag is left to the native overload.
  /// </summary>
  public virtual ILrdAlbumIDVector GetAlbumIDs(ILrdAlbumCriteria pILrdAlbumCriteria) {
    ILrdAlbumIDVector ret = new ILrdAlbumIDVector(DaysCorePINVOKE.ILrdContentDB_GetAlbumIDs__SWIG_1(swigCPtr, ILrdAlbumCriteria.getCPtr(pILrdAlbumCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No arguments.
  /// </summary>
  public virtual ILrdAlbumIDVector GetAlbumIDs() {
    ILrdAlbumIDVector ret = new ILrdAlbumIDVector(DaysCorePINVOKE.ILrdContentDB_GetAlbumIDs__SWIG_2(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer; otherwise it returns an owning ILrdAssetAlbum.
  /// </summary>
  public virtual ILrdAssetAlbum GetAlbum(LrdAlbumID id) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAlbum(swigCPtr, LrdAlbumID.getCPtr(id));
    ILrdAssetAlbum ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetAlbum(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The ID list comes before the name here, the reverse of CreateTag, where the list comes last.
  /// The returned LrdAlbumID is owned by the caller.
  /// </summary>
  public virtual LrdAlbumID CreateAlbum(ILrdAssetIDVector idList, string name) {
    LrdAlbumID ret = new LrdAlbumID(DaysCorePINVOKE.ILrdContentDB_CreateAlbum__SWIG_0(swigCPtr, ILrdAssetIDVector.getCPtr(idList), name), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Name-only form; the new album gets no assets in this call.
  /// </summary>
  public virtual LrdAlbumID CreateAlbum(string name) {
    LrdAlbumID ret = new LrdAlbumID(DaysCorePINVOKE.ILrdContentDB_CreateAlbum__SWIG_1(swigCPtr, name), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The order is conveyed by the sequence of IDs in idList; nothing is returned.
  /// </summary>
  public virtual void SetAlbumOrder(ILrdAlbumIDVector idList) {
    DaysCorePINVOKE.ILrdContentDB_SetAlbumOrder(swigCPtr, ILrdAlbumIDVector.getCPtr(idList));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// No criteria form exists for smart catalogs; this always returns an owned vector.
  /// </summary>
  public virtual ILrdSmartCatalogIDVector GetSmartCatalogIDs() {
    ILrdSmartCatalogIDVector ret = new ILrdSmartCatalogIDVector(DaysCorePINVOKE.ILrdContentDB_GetSmartCatalogIDs(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer; otherwise it returns an owning ILrdAssetSmartCatalog.
  /// </summary>
  public virtual ILrdAssetSmartCatalog GetSmartCatalog(LrdSmartCatalogID id) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetSmartCatalog(swigCPtr, LrdSmartCatalogID.getCPtr(id));
    ILrdAssetSmartCatalog ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetSmartCatalog(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a new owning LrdSmartCatalogID for the caller to keep or dispose.
  /// </summary>
  public virtual LrdSmartCatalogID CreateSmartCatalog(string name) {
    LrdSmartCatalogID ret = new LrdSmartCatalogID(DaysCorePINVOKE.ILrdContentDB_CreateSmartCatalog(swigCPtr, name), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The id wrapper passed in is not disposed here; it stays owned by the caller after the native
  /// delete.
  /// </summary>
  public virtual void DeleteSmartCatalog(LrdSmartCatalogID id) {
    DaysCorePINVOKE.ILrdContentDB_DeleteSmartCatalog(swigCPtr, LrdSmartCatalogID.getCPtr(id));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Like SetAlbumOrder, the sequence of IDs carries the order.
  /// </summary>
  public virtual void SetSmartCatalogOrder(ILrdSmartCatalogIDVector idList) {
    DaysCorePINVOKE.ILrdContentDB_SetSmartCatalogOrder(swigCPtr, ILrdSmartCatalogIDVector.getCPtr(idList));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each call wraps the returned pointer in a new owning object, or returns null for a zero
  /// pointer. Callers should dispose each instance they receive.
  /// </summary>
  public virtual IGarsavelAssetSmartCatalogCriteriaCreator GetAssetSmartCatalogCriteriaCreator() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetSmartCatalogCriteriaCreator(swigCPtr);
    IGarsavelAssetSmartCatalogCriteriaCreator ret = (cPtr == global::System.IntPtr.Zero) ? null : new IGarsavelAssetSmartCatalogCriteriaCreator(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Import-log IDs filtered by ILrdImportLogCriteria; null criteria goes through getCPtr as a zero
  /// pointer.
  /// </summary>
  public virtual ILrdImportLogIDVector GetImportLogIDs(ILrdImportLogCriteria pILrdImportLogCriteria) {
    ILrdImportLogIDVector ret = new ILrdImportLogIDVector(DaysCorePINVOKE.ILrdContentDB_GetImportLogIDs__SWIG_0(swigCPtr, ILrdImportLogCriteria.getCPtr(pILrdImportLogCriteria)), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No-criteria form.
  /// </summary>
  public virtual ILrdImportLogIDVector GetImportLogIDs() {
    ILrdImportLogIDVector ret = new ILrdImportLogIDVector(DaysCorePINVOKE.ILrdContentDB_GetImportLogIDs__SWIG_1(swigCPtr), true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer; otherwise it returns an owning ILrdImportLog.
  /// </summary>
  public virtual ILrdImportLog GetImportLog(LrdImportLogID id) {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetImportLog(swigCPtr, LrdImportLogID.getCPtr(id));
    ILrdImportLog ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdImportLog(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Like the other object getters, this builds a fresh owning wrapper per call, or returns null
  /// for a zero pointer.
  /// </summary>
  public virtual ILrdAssetTrashBox GetAssetTrashBox() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetTrashBox(swigCPtr);
    ILrdAssetTrashBox ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetTrashBox(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a new owning ILrdAssetCriteriaCreator or null; its criteria feed the asset queries
  /// above.
  /// </summary>
  public virtual ILrdAssetCriteriaCreator GetAssetCriteriaCreator() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAssetCriteriaCreator(swigCPtr);
    ILrdAssetCriteriaCreator ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAssetCriteriaCreator(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same null-or-owning pattern, producing the creator for ILrdTagCriteria users.
  /// </summary>
  public virtual ILrdTagCriteriaCreator GetTagCriteriaCreator() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetTagCriteriaCreator(swigCPtr);
    ILrdTagCriteriaCreator ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdTagCriteriaCreator(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern, producing the creator used with album queries.
  /// </summary>
  public virtual ILrdAlbumCriteriaCreator GetAlbumCriteriaCreator() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetAlbumCriteriaCreator(swigCPtr);
    ILrdAlbumCriteriaCreator ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdAlbumCriteriaCreator(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern, producing the creator used with GetImportLogIDs.
  /// </summary>
  public virtual ILrdImportLogCriteriaCreator GetImportLogCriteriaCreator() {
    global::System.IntPtr cPtr = DaysCorePINVOKE.ILrdContentDB_GetImportLogCriteriaCreator(swigCPtr);
    ILrdImportLogCriteriaCreator ret = (cPtr == global::System.IntPtr.Zero) ? null : new ILrdImportLogCriteriaCreator(cPtr, true);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns one double for the whole list, computed natively.
  /// </summary>
  public virtual double GetDurationSec(ILrdAssetIDVector assetIDs) {
    double ret = DaysCorePINVOKE.ILrdContentDB_GetDurationSec(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a native string each time with no caching, as GetName does.
  /// </summary>
  public virtual string GetCurrentVersion() {
    string ret = DaysCorePINVOKE.ILrdContentDB_GetCurrentVersion(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no arguments and returns nothing; its only visible effect here is a possible rethrown
  /// native error.
  /// </summary>
  public virtual void Analyze() {
    DaysCorePINVOKE.ILrdContentDB_Analyze(swigCPtr);
  if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
