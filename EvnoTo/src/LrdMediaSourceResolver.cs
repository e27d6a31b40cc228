/*
 * Groups static factories that turn a uri string, or a vector of strings, into media asset
 * wrappers by calling into DaysCorePINVOKE. Each shorter overload calls its own native entry
 * point, so omitted flags take whatever defaults that entry applies. Single-asset factories return
 * null when the native side gives back a zero pointer, while the vector factories wrap the
 * returned pointer without that check. Every result is wrapped with ownership, so the caller
 * disposes it, and any native exception queued during the call is rethrown before the result is
 * returned.
 */
using System;
using System.Runtime.InteropServices;

public class LrdMediaSourceResolver : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdMediaSourceResolver(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdMediaSourceResolver obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdMediaSourceResolver() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdMediaSourceResolver(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public static ILrdMediaAssetVector CreateSources(string uri, bool recursive, bool eraseCache) {
    // The wrapper is built before the exception check; if the check throws, the wrapper becomes
    // unreachable and its finalizer deletes the native vector.
    ILrdMediaAssetVector ret = new ILrdMediaAssetVector(DaysCorePINVOKE.LrdMediaSourceResolver_CreateSources__SWIG_0(uri, recursive, eraseCache), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAssetVector CreateSources(string uri, bool recursive) {
    // Same as above with eraseCache left to the native default.
    ILrdMediaAssetVector ret = new ILrdMediaAssetVector(DaysCorePINVOKE.LrdMediaSourceResolver_CreateSources__SWIG_1(uri, recursive), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAssetVector CreateSources(string uri) {
    ILrdMediaAssetVector ret = new ILrdMediaAssetVector(DaysCorePINVOKE.LrdMediaSourceResolver_CreateSources__SWIG_2(uri), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAsset CreateSource(string uri, bool onlyVisibleSource, bool useCache) {
    IntPtr cPtr = DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_0(uri, onlyVisibleSource, useCache);
    // A zero pointer becomes null, so callers must test the result before using it.
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAsset CreateSource(string uri, bool onlyVisibleSource) {
    // Same as above with useCache left to the native default.
    IntPtr cPtr = DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_1(uri, onlyVisibleSource);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAsset CreateSource(string uri) {
    IntPtr cPtr = DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_2(uri);
    ILrdMediaAsset ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaAsset(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaAssetVector CreateSource(ILrdStringVector uris) {
    // The strings go over as one native vector pointer; a null uris becomes a zero pointer through
    // getCPtr.
    ILrdMediaAssetVector ret = new ILrdMediaAssetVector(DaysCorePINVOKE.LrdMediaSourceResolver_CreateSource__SWIG_3(ILrdStringVector.getCPtr(uris)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static ILrdMediaSource CreateMediaSourceFromAssetStoreAssetId(string assetId) {
    IntPtr cPtr = DaysCorePINVOKE.LrdMediaSourceResolver_CreateMediaSourceFromAssetStoreAssetId(assetId);
    // Returns an ILrdMediaSource rather than an asset, and null for a zero pointer.
    ILrdMediaSource ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaSource(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Every factory is static, so an instance holds only its own owned native object.
  /// </summary>
  public LrdMediaSourceResolver() : this(DaysCorePINVOKE.new_LrdMediaSourceResolver(), true) {
  }

}
