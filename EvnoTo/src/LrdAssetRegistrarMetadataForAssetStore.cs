/*
 * Wraps a native asset-metadata record behind a handle, and every property and method forwards to
 * a static interop call on DaysCorePINVOKE. The public constructor allocates a new native record
 * that this wrapper owns, while the internal constructor wraps an existing pointer with whatever
 * ownership the caller passes. Dispose, which the finalizer also calls, deletes the native record
 * only when this wrapper owns it, then zeroes the handle. String accessors rethrow any exception
 * the native side left pending, and object-valued getters hand back wrappers that do not own what
 * they point to.
 */
using System;
using System.Runtime.InteropServices;

public class LrdAssetRegistrarMetadataForAssetStore : IDisposable {
  /// <summary>
  /// Passing a HandleRef keeps this managed object reachable until each interop call returns, so
  /// the finalizer cannot free the native record mid-call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper is responsible for deleting the native record; Dispose clears it
  /// before deleting so the delete happens at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Getters in this class pass cMemoryOwn false, producing views whose disposal never frees native
  /// memory.
  /// </summary>
  internal LrdAssetRegistrarMetadataForAssetStore(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so setters such as tags = null send IntPtr.Zero to the
  /// native side instead of throwing here.
  /// </summary>
  internal static HandleRef getCPtr(LrdAssetRegistrarMetadataForAssetStore obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Covers wrappers that are never disposed explicitly; after an explicit Dispose this finalizer
  /// is suppressed.
  /// </summary>
  ~LrdAssetRegistrarMetadataForAssetStore() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock serializes an explicit Dispose against any other Dispose call on the same instance,
    // so the flag check and the delete act together.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing ownership first means a repeated Dispose skips the delete even if the handle
          // were still set.
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdAssetRegistrarMetadataForAssetStore(swigCPtr);
        }
        // With the handle zeroed, a later Dispose does nothing, and property calls afterwards pass
        // a zero handle to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs even when the handle was already zero, so a wrapper that is disposed twice is never
      // finalized.
      GC.SuppressFinalize(this);
    }
  }

  public ILrdStringVector tags {
    set {
      // Only the vector's handle crosses over, or a zero handle when value is null.
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_tags_set(swigCPtr, ILrdStringVector.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_tags_get(swigCPtr);
      // The returned wrapper is non-owning, so disposing it leaves the native vector alone; a zero
      // pointer comes back as null rather than as an empty wrapper.
      return (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, false);
    }
  }

  /// <summary>
  /// The int goes to native code with no range check on this side.
  /// </summary>
  public int rating {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_rating_set(swigCPtr, value);
    } 
    get {
      return DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_rating_get(swigCPtr);
    }
  }

  public string comment {
    set {
      // String setters marshal the managed string and may fail on the native side, which records
      // the error rather than throwing across the boundary.
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_comment_set(swigCPtr, value);
      // Retrieve returns the recorded exception so it is thrown here on the caller's thread;
      // without this check the failure would go unnoticed.
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The value is read first and returned only if no exception is pending, so a failed read
      // never yields a partial string.
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_comment_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string name {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_name_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_name_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string migrationVersion {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_migrationVersion_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_migrationVersion_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdAssetRegistrarMetadataForAssetStore.HiddenType hiddenType {
    set {
      // The cast sends the enum's raw number, so an undeclared value such as (HiddenType)2 passes
      // through as 2 with no validation.
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_hiddenType_set(swigCPtr, (int)value);
    } 
    get {
      // Any int from native code is cast back unchecked; a value other than 0 or 1 becomes an
      // unnamed HiddenType instead of an error.
      return (LrdAssetRegistrarMetadataForAssetStore.HiddenType)DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_hiddenType_get(swigCPtr);
    }
  }

  public string latitude {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_latitude_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_latitude_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string longitude {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_longitude_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_longitude_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public LrdColorSpaceDescription colorSpaceDescription {
    set {
      // Same handle-only pattern as tags; null sends a zero handle.
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_colorSpaceDescription_set(swigCPtr, LrdColorSpaceDescription.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_colorSpaceDescription_get(swigCPtr);
      // Non-owning like the vector getters, so the returned description must not be expected to
      // free native memory when disposed.
      return (cPtr == IntPtr.Zero) ? null : new LrdColorSpaceDescription(cPtr, false);
    }
  }

  public CtsMetaDataDateTime shootDate {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_shootDate_set(swigCPtr, CtsMetaDataDateTime.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_shootDate_get(swigCPtr);
      // Each read builds a fresh non-owning wrapper, so two reads give distinct managed objects
      // over whatever pointer native code returns.
      return (cPtr == IntPtr.Zero) ? null : new CtsMetaDataDateTime(cPtr, false);
    }
  }

  public string maker {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_maker_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_maker_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string creator {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_creator_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_creator_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string cameraModel {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_cameraModel_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_cameraModel_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public ILrdStringVector uploadURLs {
    set {
      // Same null-to-zero handle behaviour as the other vector setters.
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_uploadURLs_set(swigCPtr, ILrdStringVector.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_uploadURLs_get(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, false);
    }
  }

  public string binID {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_binID_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_binID_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public ILrdStringVector oldLansadexAlbumNames {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_oldLansadexAlbumNames_set(swigCPtr, ILrdStringVector.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_oldLansadexAlbumNames_get(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ILrdStringVector(cPtr, false);
    }
  }

  public string importURI {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_importURI_set(swigCPtr, value);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_importURI_get(swigCPtr);
      if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public CtsMetaDataDateTime displayDate {
    set {
      DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_displayDate_set(swigCPtr, CtsMetaDataDateTime.getCPtr(value));
    } 
    get {
      IntPtr cPtr = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_displayDate_get(swigCPtr);
      // Same zero-to-null rule as shootDate; callers must handle a null date.
      return (cPtr == IntPtr.Zero) ? null : new CtsMetaDataDateTime(cPtr, false);
    }
  }

  /// <summary>
  /// Unlike the string accessors, these boolean queries do not check for a pending native
  /// exception.
  /// </summary>
  public bool NeedUpdateMeta() {
    bool ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_NeedUpdateMeta(swigCPtr);
    return ret;
  }

  public bool NeedUpdateBin() {
    bool ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_NeedUpdateBin(swigCPtr);
    return ret;
  }

  public bool HaveValidItem() {
    bool ret = DaysCorePINVOKE.LrdAssetRegistrarMetadataForAssetStore_HaveValidItem(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The numbers matter because hiddenType crosses the interop boundary as a plain int.
  /// </summary>
  public enum HiddenType {
    NotSet = 0,
    Hidden = 1
  }

  /// <summary>
  /// Allocates a fresh native record and takes ownership, so Dispose or the finalizer will delete
  /// it.
  /// </summary>
  public LrdAssetRegistrarMetadataForAssetStore() : this(DaysCorePINVOKE.new_LrdAssetRegistrarMetadataForAssetStore(), true) {
  }

}
