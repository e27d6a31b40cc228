/*
 * Wraps a native media-controller change listener so managed code can both call it and receive its
 * callbacks. The public constructor creates a native object that the wrapper owns, then connects
 * director delegates. For each OnChangeListener overload that a subclass overrides, a delegate is
 * built and handed to native code, which later calls back through
 * SwigDirectorOnChangeListener__SWIG_0 or _1 into the virtual overload. Calling the base overloads
 * directly forwards to the native implementation and rethrows any exception the native layer left
 * pending. Dispose releases the native object at most once, and the finalizer runs the same path.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaControllerChangeListener : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper, so the wrapper stays reachable for the length of each
  /// native call; it is set to zero on Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; the internal constructor takes it from
  /// the caller, while the public constructor always passes true.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdMediaControllerChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaControllerChangeListener obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer instead of a
    // managed exception being raised here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaControllerChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // Clearing the flag before deleting, and zeroing the handle afterwards, makes a second
          // call do nothing, for example the finalizer after an explicit Dispose.
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaControllerChangeListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // This runs even when the handle was already zero, so an object disposed explicitly is not
      // finalized again.
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaControllerChangeListener() : this(DaysCorePINVOKE.new_ILrdMediaControllerChangeListener(), true) {
    // This runs after the chained constructor has set swigCPtr, because the connect call passes
    // that handle to native code.
    SwigDirectorConnect();
  }

  public virtual void OnChangeListener(LrdAssetChangeTypeVector types, ILrdAssetIDVector assetIDs) {
    DaysCorePINVOKE.ILrdMediaControllerChangeListener_OnChangeListener__SWIG_0(swigCPtr, LrdAssetChangeTypeVector.getCPtr(types), ILrdAssetIDVector.getCPtr(assetIDs));
    // Errors raised on the native side are stored rather than thrown across the boundary; this
    // check turns them into a managed exception once the call has returned.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeListener(LrdAlbumChangeTypeVector types, ILrdAlbumIDVector albumIDs) {
    DaysCorePINVOKE.ILrdMediaControllerChangeListener_OnChangeListener__SWIG_1(swigCPtr, LrdAlbumChangeTypeVector.getCPtr(types), ILrdAlbumIDVector.getCPtr(albumIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    // Only overloads that a subclass overrides get a delegate; otherwise the field stays null and
    // a null delegate is passed for that slot.
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaControllerChangeListener_0(SwigDirectorOnChangeListener__SWIG_0);
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdMediaControllerChangeListener_1(SwigDirectorOnChangeListener__SWIG_1);
    // The delegates live in fields, so they are not collected while this wrapper is alive and
    // native code holds them.
    DaysCorePINVOKE.ILrdMediaControllerChangeListener_director_connect( swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks up the overload by its exact parameter types on the runtime type. For a plain
    // ILrdMediaControllerChangeListener the declaring type is the class itself, so the result is
    // false.
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaControllerChangeListener));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnChangeListener__SWIG_0(IntPtr types, IntPtr assetIDs) {
    // The vectors are wrapped with ownership false, so disposing them does not free the native
    // vectors the caller passed in.
    OnChangeListener(new LrdAssetChangeTypeVector(types, false), new ILrdAssetIDVector(assetIDs, false));
  }

  private void SwigDirectorOnChangeListener__SWIG_1(IntPtr types, IntPtr albumIDs) {
    OnChangeListener(new LrdAlbumChangeTypeVector(types, false), new ILrdAlbumIDVector(albumIDs, false));
  }

  private SwigDelegateILrdMediaControllerChangeListener_0 swigDelegate0;
  private SwigDelegateILrdMediaControllerChangeListener_1 swigDelegate1;

  /// <summary>
  /// These parameter lists tell the two OnChangeListener overloads apart during the reflection
  /// lookup.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdAssetChangeTypeVector), typeof(ILrdAssetIDVector) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(LrdAlbumChangeTypeVector), typeof(ILrdAlbumIDVector) };
  /// <summary>
  /// Members take the implicit values 0 to 4 in declaration order.
  /// </summary>
  public enum AlbumChangeType {
    AlbumChangeType_Invalid,
    AlbumChangeType_Delete,
    AlbumChangeType_Create,
    AlbumChangeType_Update_Name,
    AlbumChangeType_Update_InAsset
  }

  public enum AssetChangeType {
    /// <summary>
    /// The low byte holds the basic change kind and bits 8 to 23 hold the update detail.
    /// </summary>
    AssetChangeType_Mask = 0xff,
    AssetChangeType_Invalid = 0,
    AssetChangeType_Delete = 1,
    AssetChangeType_Remove,
    AssetChangeType_Restore,
    AssetChangeType_Create,
    AssetChangeType_Update,
    AssetChangeType_DetailMask = 0xffff00,
    /// <summary>
    /// Detail values put an index above the low byte and keep Update (5) below it. For example,
    /// Update_Duration is 1*0x100+5 = 0x105, which gives 5 under AssetChangeType_Mask and 0x100
    /// under AssetChangeType_DetailMask.
    /// </summary>
    AssetChangeType_Update_Unkown = (0) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_Duration = (1) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_FrameRate = (2) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_Comment = (3) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_NonDisplay = (4) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_Favorite = (5) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_ShootDate = (6) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_AssetName = (7) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_LastWriteDate = (8) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_DataSize = (9) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_Checked = (10) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_RestoreOffline = (11) * 0x100 + AssetChangeType_Update,
    AssetChangeType_Update_ColorSpace = (12) * 0x100 + AssetChangeType_Update,
    /// <summary>
    /// 256*0x100+5 = 0x10005, which still lies inside DetailMask: 0x10005 &amp; 0xffff00 = 0x10000.
    /// </summary>
    AssetChangeType_Update_Video = (256) * 0x100 + AssetChangeType_Update
  }

  /// <summary>
  /// These are the native callback signatures; the IntPtr arguments are raw vector pointers that
  /// the director methods wrap.
  /// </summary>
  public delegate void SwigDelegateILrdMediaControllerChangeListener_0(IntPtr types, IntPtr assetIDs);
  public delegate void SwigDelegateILrdMediaControllerChangeListener_1(IntPtr types, IntPtr albumIDs);
}
