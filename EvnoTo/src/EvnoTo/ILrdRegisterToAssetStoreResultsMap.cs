/*
 * Presents a native map from ILrdMediaAsset keys to ILrdRegisterToAssetStoreResult values as an
 * IDictionary. Lookup, insert, removal, size and clear go straight to DaysCorePINVOKE. Keys walks
 * a native iterator and copies every key into a managed list. Values, CopyTo and the enumerator
 * build on that key list and fetch each value again through the indexer. Each key or value read
 * comes back as a fresh owning wrapper, so two reads of one entry give different objects. The
 * enumerator works on a snapshot of the keys and notices changes only through the count.
 */
namespace  EvnoTo {
 using System;
 using System.Runtime.InteropServices;
using System.Collections.Generic;

public class ILrdRegisterToAssetStoreResultsMap : IDisposable, System.Collections.Generic.IDictionary<ILrdMediaAsset,
    ILrdRegisterToAssetStoreResult> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Unlike the other wrappers, this ownership flag is protected, so a subclass can see or change
  /// it.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdRegisterToAssetStoreResultsMap(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRegisterToAssetStoreResultsMap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRegisterToAssetStoreResultsMap() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRegisterToAssetStoreResultsMap(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The getter returns a new owning wrapper from getitem, or null when the native side returns a
  /// zero pointer; the setter hands both handles to setitem.
  /// </summary>
  public ILrdRegisterToAssetStoreResult this[ILrdMediaAsset key]  {
    get {
      return getitem(key);
    }
    
    set {
      setitem(key, value);
    }
  }

  /// <summary>
  /// Makes two native calls, ContainsKey and then the indexer, so each successful lookup costs two
  /// trips.
  /// </summary>
  public bool TryGetValue(ILrdMediaAsset key, out ILrdRegisterToAssetStoreResult value) {
    if (this.ContainsKey(key)) {
      value = this[key];
      return true;
    }
    value = null;
    return false;
  }

  public int Count {
    get {
      // The native size is a uint and is cast to int here.
      return (int)size();
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  public System.Collections.Generic.ICollection<ILrdMediaAsset> Keys {
    get {
      System.Collections.Generic.ICollection<ILrdMediaAsset> keys = new System.Collections.Generic.List<ILrdMediaAsset>();
      int count = this.Count;
      // An empty map never creates a native iterator, so nothing needs destroying.
      if (count > 0) {
        IntPtr iter = this.create_iterator_begin();
        // Calls get_next_key exactly Count times and never past the end; with 3 entries that is
        // begin, three next-key calls, then destroy.
        for (int i = 0; i < count; i++)
          keys.Add(this.get_next_key(iter));
        this.destroy_iterator(iter);
      }
      return keys;
    }
  }

  public System.Collections.Generic.ICollection<ILrdRegisterToAssetStoreResult> Values {
    get {
      System.Collections.Generic.ICollection<ILrdRegisterToAssetStoreResult> vals = new System.Collections.Generic.List<ILrdRegisterToAssetStoreResult>();
      // Uses the enumerator, so each entry costs one native lookup on top of the key walk.
      foreach (System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult> pair in this)
        vals.Add(pair.Value);
      return vals;
    }
  }

  public void Add(System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult> item) {
    Add(item.Key, item.Value);
  }

  public bool Remove(System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult> item) {
    // Removes the key only when Contains holds for the whole pair, not just the key.
    if (Contains(item))
      return Remove(item.Key);
    else
      return false;
  }

  public bool Contains(System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult> item) {
    if (this[item.Key] == item.Value)
      return true;
    else
      return false;
  }

  public void CopyTo(System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>[] array) {
    CopyTo(array, 0);
  }

  /// <summary>
  /// Checks run in order: null array, negative index, more than one dimension, then room; with
  /// Count 3, arrayIndex 2 and length 4, the check 2+3 &gt; 4 throws.
  /// </summary>
  public void CopyTo(System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>[] array, int arrayIndex) {
    if (array == null)
      throw new System.ArgumentNullException("array");
    if (arrayIndex < 0)
      throw new System.ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
    if (array.Rank > 1)
      throw new System.ArgumentException("Multi dimensional array.", "array");
    if (arrayIndex+this.Count > array.Length)
      throw new System.ArgumentException("Number of elements to copy is too large.");

    System.Collections.Generic.IList<ILrdMediaAsset> keyList = new System.Collections.Generic.List<ILrdMediaAsset>(Keys);
    for (int i = 0; i < keyList.Count; i++) {
      ILrdMediaAsset currentKey = keyList[i];
      // Entry i goes to slot arrayIndex+i, with its value read live for each key in the snapshot.
      array.SetValue(new System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>(currentKey, this[currentKey]), arrayIndex+i);
    }
  }

  System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>>.GetEnumerator() {
    return new ILrdRegisterToAssetStoreResultsMapEnumerator(this);
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return new ILrdRegisterToAssetStoreResultsMapEnumerator(this);
  }

  /// <summary>
  /// Returning the concrete enumerator type lets foreach on this class skip the interface; the two
  /// explicit versions return the same type.
  /// </summary>
  public ILrdRegisterToAssetStoreResultsMapEnumerator GetEnumerator() {
    return new ILrdRegisterToAssetStoreResultsMapEnumerator(this);
  }

  // Type-safe enumerator
  /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
  /// whenever the collection is modified. This has been done for changes in the size of the
  /// collection but not when one of the elements of the collection is modified as it is a bit
  /// tricky to detect unmanaged code that modifies the collection under our feet.
  public sealed class ILrdRegisterToAssetStoreResultsMapEnumerator : System.Collections.IEnumerator,
      System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>>
  {
    private ILrdRegisterToAssetStoreResultsMap collectionRef;
    /// <summary>
    /// Snapshot of the keys taken at construction; MoveNext indexes into this list rather than the
    /// live map.
    /// </summary>
    private System.Collections.Generic.IList<ILrdMediaAsset> keyCollection;
    /// <summary>
    /// -1 means MoveNext has not yet succeeded.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Boxed current pair; null after a failed MoveNext, Reset or Dispose, which Current reports as
    /// a modification.
    /// </summary>
    private object currentObject;
    /// <summary>
    /// Count at construction, compared with the live Count to detect added or removed entries.
    /// </summary>
    private int currentSize;

    public ILrdRegisterToAssetStoreResultsMapEnumerator(ILrdRegisterToAssetStoreResultsMap collection) {
      collectionRef = collection;
      keyCollection = new System.Collections.Generic.List<ILrdMediaAsset>(collection.Keys);
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    // Type-safe iterator Current
    public System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult> Current {
      get {
        // Checks run in order: not started, index past the end, then a cleared current pair.
        if (currentIndex == -1)
          throw new System.InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new System.InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new System.InvalidOperationException("Collection modified.");
        return (System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>)currentObject;
      }
    }

    // Type-unsafe IEnumerator.Current
    object System.Collections.IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Needs both a next index and an unchanged size; with 2 entries, the third call finds 2 < 2
      // false and returns false without advancing.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        ILrdMediaAsset currentKey = keyCollection[currentIndex];
        // Only the keys come from the snapshot; the value is fetched fresh from the native map.
        currentObject = new System.Collections.Generic.KeyValuePair<ILrdMediaAsset, ILrdRegisterToAssetStoreResult>(currentKey, collectionRef[currentKey]);
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The position is rewound before the size check, so the enumerator is already reset when the
      // check throws, and the key snapshot is not refreshed.
      if (collectionRef.Count != currentSize) {
        throw new System.InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Holds no native resource, so disposing only rewinds the position.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  /// <summary>
  /// Creates an empty native map that this wrapper owns.
  /// </summary>
  public ILrdRegisterToAssetStoreResultsMap() : this(DaysCorePINVOKE.new_ILrdRegisterToAssetStoreResultsMap__SWIG_0(), true) {
  }

  /// <summary>
  /// Copies other on the native side; a null other is sent as a zero pointer through getCPtr.
  /// </summary>
  public ILrdRegisterToAssetStoreResultsMap(ILrdRegisterToAssetStoreResultsMap other) : this(DaysCorePINVOKE.new_ILrdRegisterToAssetStoreResultsMap__SWIG_1(ILrdRegisterToAssetStoreResultsMap.getCPtr(other)), true) {
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    return DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_size(swigCPtr);
  }

  public bool empty() {
    return DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_empty(swigCPtr);
  }

  public void Clear() {
    DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_Clear(swigCPtr);
  }

  private ILrdRegisterToAssetStoreResult getitem(ILrdMediaAsset key) {
    // A zero pointer from the native side becomes null; otherwise a new owning wrapper is built
    // for each call.
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_getitem(swigCPtr, ILrdMediaAsset.getCPtr(key));
    ILrdRegisterToAssetStoreResult ret = (cPtr == IntPtr.Zero) ? null : new ILrdRegisterToAssetStoreResult(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(ILrdMediaAsset key, ILrdRegisterToAssetStoreResult x) {
    DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_setitem(swigCPtr, ILrdMediaAsset.getCPtr(key), ILrdRegisterToAssetStoreResult.getCPtr(x));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool ContainsKey(ILrdMediaAsset key) {
    bool ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_ContainsKey(swigCPtr, ILrdMediaAsset.getCPtr(key));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Goes to the native Add entry point, not to setitem as the indexer setter does; any error
  /// arrives as the rethrown pending exception.
  /// </summary>
  public void Add(ILrdMediaAsset key, ILrdRegisterToAssetStoreResult val) {
    DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_Add(swigCPtr, ILrdMediaAsset.getCPtr(key), ILrdRegisterToAssetStoreResult.getCPtr(val));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Remove(ILrdMediaAsset key) {
    bool ret = DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_Remove(swigCPtr, ILrdMediaAsset.getCPtr(key));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each iterator from here must be passed to destroy_iterator once the walk is done.
  /// </summary>
  private IntPtr create_iterator_begin() {
    return DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_create_iterator_begin(swigCPtr);
  }

  private ILrdMediaAsset get_next_key(IntPtr swigiterator) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_get_next_key(swigCPtr, swigiterator);
    // Each key read creates its own owning ILrdMediaAsset wrapper.
    return (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
  }

  private void destroy_iterator(IntPtr swigiterator) {
    DaysCorePINVOKE.ILrdRegisterToAssetStoreResultsMap_destroy_iterator(swigCPtr, swigiterator);
  }

}

}
