/*
 * Wraps native registration objects so managed code can run a registration, follow its progress
 * and read its outcome. ILrdRegisterExecutor.Execute returns an ILrdRegisterExecuteResult holding
 * file counts and asset ID lists. The executor can be given an ILrdRegisterNotifier, and a managed
 * subclass can override its Update so that native code calls back into managed code.
 * ILrdRegisterResultsMap presents a native map from media assets to per-asset ILrdRegisterResult
 * objects as an IDictionary. Each wrapper holds a HandleRef to its native object and a flag saying
 * whether it must delete that object. Most calls rethrow any exception recorded in
 * DaysCorePINVOKE.SWIGPendingException once the native call returns.
 */
using System;
using System.Runtime.InteropServices;

#region ILrdRegisterAsSequenceResult
/// <summary>
/// Reports the status of a sequence registration and the asset ID it produced. The handle,
/// ownership flag, finalizer and Dispose shown here follow the same pattern in the other wrappers
/// of this file.
/// </summary>
public class ILrdRegisterAsSequenceResult : IDisposable {
  /// <summary>
  /// HandleRef ties the native pointer to this wrapper, so the wrapper cannot be collected while a
  /// native call that uses the pointer is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper owns the native object and Dispose must delete it. When false, Dispose
  /// only forgets the pointer and never frees it.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// cMemoryOwn decides who frees the native object. Wrappers built around objects handed back to
  /// the caller, such as the GetAssetID and Execute results in this file, pass true.
  /// </summary>
  internal ILrdRegisterAsSequenceResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so native calls receive a null pointer instead of the
  /// managed side throwing.
  /// </summary>
  internal static HandleRef getCPtr(ILrdRegisterAsSequenceResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs Dispose when the caller never did, so an owned native object is still deleted, though at
  /// a time the garbage collector chooses.
  /// </summary>
  ~ILrdRegisterAsSequenceResult() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock keeps an explicit Dispose and the finalizer thread from both reaching the native
    // delete.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // The flag is cleared before the delete and the handle is zeroed afterwards, so a second
          // Dispose does nothing.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterAsSequenceResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Once the object is disposed nothing is left to free, so the pending finalizer is
      // cancelled.
      GC.SuppressFinalize(this);
    }
  }

  public virtual ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus GetResultStatus() {
    // The native int is cast to the enum by value: 0 reads as Succeeded, 1 as
    // SequenceFoundIncludeExceptingStill and 2 as SequenceFoundInvalidFrameSize. Any other number
    // still casts, and it gives an unnamed enum value.
    int ret = DaysCorePINVOKE.ILrdRegisterAsSequenceResult_GetResultStatus(swigCPtr);
    // A native exception is recorded instead of crossing the boundary, and this check rethrows it
    // before the result is used.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return (ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus)ret;
  }

  public virtual LrdAssetID GetAssetID() {
    // The returned native asset ID is wrapped with ownership, so disposing or finalizing the
    // LrdAssetID frees it.
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdRegisterAsSequenceResult_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum LrdRegisterAsSequenceResultStatus {
    LrdRegisterResultStatus_Succeeded,
    LrdRegisterResultStatus_SequenceFoundIncludeExceptingStill,
    LrdRegisterResultStatus_SequenceFoundInvalidFrameSize
  }

}
#endregion


#region ILrdRegisterExecuteResult
/// <summary>
/// Summarises a finished registration run: how many files were registered, and the asset IDs
/// grouped by outcome.
/// </summary>
public class ILrdRegisterExecuteResult : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdRegisterExecuteResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterExecuteResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterExecuteResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterExecuteResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual ulong GetNumberOfRegisteredFiles() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterExecuteResult_GetNumberOfRegisteredFiles(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetIDVector GetAssetIDs(ILrdRegisterExecuteResult.LrdRegisterExecuteResultInfo info) {
    // The filter is passed as its int value (All 0, NewAsset 1, AlreadyExist 2). The vector
    // wrapper owns the returned native vector, so the caller should dispose it.
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdRegisterExecuteResult_GetAssetIDs__SWIG_0(swigCPtr, (int)info), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdAssetIDVector GetAssetIDs() {
    // Calls a separate native entry point that takes no filter. Its vector is likewise owned by
    // the caller.
    ILrdAssetIDVector ret = new ILrdAssetIDVector(DaysCorePINVOKE.ILrdRegisterExecuteResult_GetAssetIDs__SWIG_1(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum LrdRegisterExecuteResultInfo {
    LrdRegisterExecuteResultInfo_All,
    LrdRegisterExecuteResultInfo_NewAsset,
    LrdRegisterExecuteResultInfo_AlreadyExist
  }

}
#endregion


#region ILrdRegisterExecutor
/// <summary>
/// Runs a registration. An optional notifier can be attached, Execute produces the result, and the
/// file counters and Cancel go straight to the native executor.
/// </summary>
public class ILrdRegisterExecutor : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdRegisterExecutor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterExecutor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterExecutor() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterExecutor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Cancel() {
    DaysCorePINVOKE.ILrdRegisterExecutor_Cancel(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetProgressUpdater(ILrdRegisterNotifier pILrdRegisterNotifier) {
    // Only the notifier's native pointer is passed on, and a null notifier becomes a null pointer.
    // Nothing here keeps a reference to the notifier wrapper, and its finalizer would delete the
    // native notifier, so the caller must keep the wrapper reachable for as long as the executor
    // may use it.
    DaysCorePINVOKE.ILrdRegisterExecutor_SetProgressUpdater(swigCPtr, ILrdRegisterNotifier.getCPtr(pILrdRegisterNotifier));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Read together with GetNumberOfProcessedFile this gives progress. For example, 30 processed out
  /// of 120 gives 25 percent.
  /// </summary>
  public virtual ulong GetNumberOfFile() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterExecutor_GetNumberOfFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ulong GetNumberOfProcessedFile() {
    ulong ret = DaysCorePINVOKE.ILrdRegisterExecutor_GetNumberOfProcessedFile(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRegisterExecuteResult Execute() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterExecutor_Execute(swigCPtr);
    // A zero pointer becomes null. Otherwise the caller owns the result and should dispose it.
    ILrdRegisterExecuteResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterExecuteResult(cPtr, true);
    // If an exception is pending, the wrapper built just above is dropped without being disposed,
    // and its finalizer frees the native result later.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
#endregion


#region ILrdRegisterNotifier
/// <summary>
/// Callback object for progress updates. A managed subclass that overrides Update is called from
/// native code through the connection that the constructor sets up.
/// </summary>
public class ILrdRegisterNotifier : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdRegisterNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    // Without an override this forwards to the native Update. A subclass override replaces it for
    // calls coming from native code.
    DaysCorePINVOKE.ILrdRegisterNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates and owns a new native notifier, then connects it to this managed object. Without that
  /// connection native code could not reach an override.
  /// </summary>
  public ILrdRegisterNotifier() : this(DaysCorePINVOKE.new_ILrdRegisterNotifier(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // The delegate is created only when a subclass overrides Update. Otherwise swigDelegate0 stays
    // null and native code gets no managed callback.
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdRegisterNotifier_0(SwigDirectorUpdate);
    DaysCorePINVOKE.ILrdRegisterNotifier_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Finds the parameterless Update on the runtime type, with public and non-public instance
    // methods both searched.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // DeclaringType is the class holding the most-derived override. For a plain
    // ILrdRegisterNotifier it is the class itself, and IsSubclassOf returns false when a type is
    // compared with itself. A subclass that overrides Update gives true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdRegisterNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    // Native callbacks land here, and the virtual call then dispatches to the subclass override.
    Update();
  }

  public delegate void SwigDelegateILrdRegisterNotifier_0();

  /// <summary>
  /// Kept in a field, so the delegate handed to native code stays reachable for as long as this
  /// wrapper is.
  /// </summary>
  private SwigDelegateILrdRegisterNotifier_0 swigDelegate0;

  /// <summary>
  /// An empty type list makes GetMethod match only the Update overload that takes no parameters.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] {  };
}
#endregion


#region ILrdRegisterResult
/// <summary>
/// Outcome of registering one asset: a raw int result, a status and the asset ID.
/// </summary>
public class ILrdRegisterResult : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdRegisterResult(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterResult obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterResult() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdRegisterResult(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual int GetResult() {
    int ret = DaysCorePINVOKE.ILrdRegisterResult_GetResult(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdRegisterResult.LrdRegisterResultStatus GetResultStatus() {
    int ret = DaysCorePINVOKE.ILrdRegisterResult_GetResultStatus(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    // Cast by value: 0 is Error, 1 is CreateNewAsset and 2 is AlreadyExist.
    return (ILrdRegisterResult.LrdRegisterResultStatus)ret;
  }

  public virtual LrdAssetID GetAssetID() {
    LrdAssetID ret = new LrdAssetID(DaysCorePINVOKE.ILrdRegisterResult_GetAssetID(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum LrdRegisterResultStatus {
    LrdRegisterResultStatus_Error,
    LrdRegisterResultStatus_CreateNewAsset,
    LrdRegisterResultStatus_AlreadyExist
  }

}
#endregion


#region ILrdRegisterResultsMap
/// <summary>
/// Every read and write goes through native calls. Keys and values come back as new owning
/// wrappers, so two reads of the same entry give two distinct objects.
/// </summary>
public class ILrdRegisterResultsMap : global::System.IDisposable, global::System.Collections.Generic.IDictionary<ILrdMediaAsset, ILrdRegisterResult> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Same meaning as the ownership flag in the other wrappers, but protected so subclasses can see
  /// it.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdRegisterResultsMap(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterResultsMap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterResultsMap() {
     Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterResultsMap(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public ILrdRegisterResult this[ILrdMediaAsset key] {
    get {
      // Returns whatever getitem yields, which is null when the native side hands back a zero
      // pointer.
      return getitem(key);
    }
    set {
      setitem(key, value);
    }
  }

  public bool TryGetValue(ILrdMediaAsset key, out ILrdRegisterResult value) {
    // ContainsKey is checked first, so a missing key gives false and null without getitem being
    // called.
    if (this.ContainsKey(key)) {
      value = this[key];
      return true;
    }
    value = null;
    return false;
  }

  public int Count {
    get {
      // The native count is a uint cast to int, so a count above int.MaxValue would come out
      // negative.
      return (int)size();
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  public global::System.Collections.Generic.ICollection<ILrdMediaAsset> Keys {
    get {
      // Builds a new list on every call, so changes to the list never reach the native map.
      global::System.Collections.Generic.ICollection<ILrdMediaAsset> keys = new global::System.Collections.Generic.List<ILrdMediaAsset>();
      int size = this.Count;
      // An empty map skips creating the native iterator.
      if (size > 0) {
        global::System.IntPtr iter = this.create_iterator_begin();
        for (int i = 0; i < size; i++) {
          // The iterator is advanced exactly Count times and then destroyed. For example, 3
          // entries take 3 get_next_key calls, and each returns a new owning key wrapper.
          keys.Add(this.get_next_key(iter));
        }
        this.destroy_iterator(iter);
      }
      return keys;
    }
  }

  public global::System.Collections.Generic.ICollection<ILrdRegisterResult> Values {
    get {
      global::System.Collections.Generic.ICollection<ILrdRegisterResult> vals = new global::System.Collections.Generic.List<ILrdRegisterResult>();
      // Goes through the enumerator, which does one native lookup for each key.
      foreach (global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> pair in this) {
        vals.Add(pair.Value);
      }
      return vals;
    }
  }

  public void Add(global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> item) {
    Add(item.Key, item.Value);
  }

  public bool Remove(global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> item) {
    // The key is removed only when Contains reports that its stored value matches item.Value.
    // Otherwise nothing changes.
    if (Contains(item))
      return Remove(item.Key);
    else
      return false;
  }

  public bool Contains(global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> item) {
    if (this[item.Key] == item.Value)
      return true;
    else
      return false;
  }

  public void CopyTo(global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>[] array) {
    CopyTo(array, 0);
  }

  public void CopyTo(global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>[] array, int arrayIndex) {
    // The checks run in this order before anything is written. For example, Count 3 at arrayIndex
    // 2 into an array of length 4 fails on the last check, because 5 > 4.
    if (array == null)
      throw new global::System.ArgumentNullException("array");
    if (arrayIndex < 0)
      throw new global::System.ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
    if (array.Rank > 1)
      throw new global::System.ArgumentException("Multi dimensional array.", "array");
    if (arrayIndex+this.Count > array.Length)
      throw new global::System.ArgumentException("Number of elements to copy is too large.");

    // Takes a snapshot of the keys, then fetches each value natively and writes the pair at
    // arrayIndex + i.
    global::System.Collections.Generic.IList<ILrdMediaAsset> keyList = new global::System.Collections.Generic.List<ILrdMediaAsset>(this.Keys);
    for (int i = 0; i < keyList.Count; i++) {
      ILrdMediaAsset currentKey = keyList[i];
      array.SetValue(new global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>(currentKey, this[currentKey]), arrayIndex+i);
    }
  }

  global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>> global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>>.GetEnumerator() {
    return new ILrdRegisterResultsMapEnumerator(this);
  }

  global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
    return new ILrdRegisterResultsMapEnumerator(this);
  }

  /// <summary>
  /// foreach over the map binds to this public method. The two explicit interface versions return
  /// the same enumerator to interface callers such as LINQ.
  /// </summary>
  public ILrdRegisterResultsMapEnumerator GetEnumerator() {
    return new ILrdRegisterResultsMapEnumerator(this);
  }

  /// <summary>
  /// Creates a new, empty native map that this wrapper owns.
  /// </summary>
  public ILrdRegisterResultsMap() : this(DaysCorePINVOKE.new_ILrdRegisterResultsMap__SWIG_0(), true) {
  }

  /// <summary>
  /// The copy is built from other's native pointer. A null other passes a zero pointer.
  /// </summary>
  public ILrdRegisterResultsMap(ILrdRegisterResultsMap other) : this(DaysCorePINVOKE.new_ILrdRegisterResultsMap__SWIG_1(ILrdRegisterResultsMap.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    return DaysCorePINVOKE.ILrdRegisterResultsMap_size(swigCPtr);
  }

  public bool empty() {
    return DaysCorePINVOKE.ILrdRegisterResultsMap_empty(swigCPtr);
  }

  /// <summary>
  /// Unlike the keyed members, Clear, size and empty do not check for a pending native exception.
  /// </summary>
  public void Clear() {
    DaysCorePINVOKE.ILrdRegisterResultsMap_Clear(swigCPtr);
  }

  private ILrdRegisterResult getitem(ILrdMediaAsset key) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterResultsMap_getitem(swigCPtr, ILrdMediaAsset.getCPtr(key));
    // A found value is wrapped with ownership. A zero pointer becomes null.
    ILrdRegisterResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(ILrdMediaAsset key, ILrdRegisterResult x) {
    DaysCorePINVOKE.ILrdRegisterResultsMap_setitem(swigCPtr, ILrdMediaAsset.getCPtr(key), ILrdRegisterResult.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool ContainsKey(ILrdMediaAsset key) {
    bool ret = DaysCorePINVOKE.ILrdRegisterResultsMap_ContainsKey(swigCPtr, ILrdMediaAsset.getCPtr(key));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Add(ILrdMediaAsset key, ILrdRegisterResult val) {
    DaysCorePINVOKE.ILrdRegisterResultsMap_Add(swigCPtr, ILrdMediaAsset.getCPtr(key), ILrdRegisterResult.getCPtr(val));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Remove(ILrdMediaAsset key) {
    bool ret = DaysCorePINVOKE.ILrdRegisterResultsMap_Remove(swigCPtr, ILrdMediaAsset.getCPtr(key));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The iterator is an opaque native pointer, and destroy_iterator has to release it after use, as
  /// Keys does.
  /// </summary>
  private IntPtr create_iterator_begin() {
    return DaysCorePINVOKE.ILrdRegisterResultsMap_create_iterator_begin(swigCPtr);
  }

  private ILrdMediaAsset get_next_key(IntPtr swigiterator) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterResultsMap_get_next_key(swigCPtr, swigiterator);
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
  }

  private void destroy_iterator(IntPtr swigiterator) {
    DaysCorePINVOKE.ILrdRegisterResultsMap_destroy_iterator(swigCPtr, swigiterator);
  }


  /// <summary>
  /// Enumerates a snapshot of the keys taken at construction. Each value is fetched from the map
  /// only when MoveNext reaches its key.
  /// </summary>
  public sealed class ILrdRegisterResultsMapEnumerator : global::System.Collections.IEnumerator, global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>> {
    private ILrdRegisterResultsMap collectionRef;
    private global::System.Collections.Generic.IList<ILrdMediaAsset> keyCollection;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Count at construction. Only a change in count is detected, so replacing a value under an
    /// existing key goes unnoticed.
    /// </summary>
    private int currentSize;

    public ILrdRegisterResultsMapEnumerator(ILrdRegisterResultsMap collection) {
      collectionRef = collection;
      keyCollection = new System.Collections.Generic.List<ILrdMediaAsset>(collection.Keys);
      // -1 means positioned before the first element.
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult> Current {
      get {
        if (currentIndex == -1)
          throw new System.InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new System.InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new System.InvalidOperationException("Collection modified.");
        return (global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>)currentObject;
      }
    }

    // Type-unsafe IEnumerator.Current
    object global::System.Collections.IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // With 3 entries, calls one to three move to indices 0, 1 and 2. The fourth fails because 3
      // < 3 is false, and any call after an add or remove also fails.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        ILrdMediaAsset key = keyCollection[currentIndex];
        // Each step does one native lookup, so the value reflects the map at the moment of the
        // move.
        currentObject = new global::System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterResult>(key, collectionRef[key]);
        return moveOkay;
      }
      else {
        // With currentObject cleared, Current throws after a failed move instead of returning a
        // stale pair.
        currentObject = null;
        return moveOkay;
      }
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The position is reset even when the collection-modified exception is then thrown.
      if (collectionRef.Count != currentSize) {
        throw new System.InvalidOperationException("Collection modified.");
      }
    }
    /// <summary>
    /// Only resets the position. The key wrappers in the snapshot are left to their own finalizers.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

}
#endregion
