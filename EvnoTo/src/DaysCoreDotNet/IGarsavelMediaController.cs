/*
 * Wraps one native media controller object behind a HandleRef and forwards every public method to
 * a matching DaysCorePINVOKE entry point. Each call follows the same path: it passes the handle
 * and the handles of any wrapper arguments, receives a pointer or a plain value, wraps pointers in
 * new owning wrapper objects, then rethrows any error the native call left pending. The handle and
 * the ownership flag are the only state kept here, and Dispose or the finalizer releases the
 * native object once, after which the handle is zero. Storyboard creation comes as overload
 * families that differ only in how many trailing settings they pass.
 */
namespace DaysCoreDotNet;

using System;
using System.Runtime.InteropServices;

public class IGarsavelMediaController : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper. HandleRef keeps the wrapper reachable until a
  /// P/Invoke call that uses it returns, so the finalizer cannot delete the native object in the
  /// middle of a call. Dispose replaces it with a zero handle.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. It is cleared before deletion so the
  /// object is deleted at most once.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Internal, so only code in this assembly can build a wrapper from a raw pointer, as
  /// IGarsavelMediaControllerBuilder1.OpenInMemoryThumnailDB does. cMemoryOwn decides whether
  /// Dispose deletes the native object or only drops the handle.
  /// </summary>
  internal IGarsavelMediaController(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets methods pass a possibly null wrapper to native code. For example, getCPtr(null) yields
  /// HandleRef(null, IntPtr.Zero), while a live wrapper yields its stored handle unchanged.
  /// </summary>
  internal static HandleRef getCPtr(IGarsavelMediaController obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs on the finalizer thread when the caller never disposed, and goes through Dispose, so an
  /// owned native object is still released.
  /// </summary>
  ~IGarsavelMediaController() {
    Dispose();
  }

  /// <summary>
  /// lock(this) keeps a finalizer and an explicit call from deleting twice. On an owning wrapper,
  /// the first call deletes the native object, clears the flag and zeroes the handle. A second call
  /// finds a zero handle and only suppresses finalization. A non-owning wrapper just drops its
  /// handle without deleting anything.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          // The flag is cleared before this call, so if deletion throws, a later Dispose skips
          // deletion and only zeroes the handle.
          DaysCorePINVOKE.delete_IGarsavelMediaController(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called whether or not there was anything to release, so the finalizer does not run after
      // an explicit Dispose.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Returns nothing, so the only way a failure reaches the caller is the pending-exception check
  /// after the native call.
  /// </summary>
  public virtual void StartAutoMigration() {
    DaysCorePINVOKE.IGarsavelMediaController_StartAutoMigration(swigCPtr);
    // An error raised inside the native call is not thrown across the boundary. It is stored in
    // SWIGPendingException and rethrown here, and every method in this class repeats this check
    // straight after its native call.
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void StartAutoDBBackup() {
    DaysCorePINVOKE.IGarsavelMediaController_StartAutoDBBackup(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// A zero pointer from native code becomes null. Otherwise each call builds a new wrapper that
  /// owns the returned native object, so the caller should dispose every result it receives.
  /// </summary>
  public virtual ILrdContentDB GetContentDB() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_GetContentDB(swigCPtr);
    ILrdContentDB ret = (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same null and ownership handling as GetContentDB: a fresh owning wrapper on each call, or null
  /// for a zero pointer.
  /// </summary>
  public virtual ILrdThumbnailManager GetThumbnailManager() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_GetThumbnailManager(swigCPtr);
    ILrdThumbnailManager ret = (cPtr == IntPtr.Zero) ? null : new ILrdThumbnailManager(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern again: null for a zero pointer, otherwise a new wrapper constructed with
  /// ownership set to true.
  /// </summary>
  public virtual ILrdMediaApplicationSettings GetApplicationSettings() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_GetApplicationSettings(swigCPtr);
    ILrdMediaApplicationSettings ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaApplicationSettings(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Only the listener's native handle is passed, and this class stores no reference to the
  /// listener object. A null listener is sent as a zero handle through getCPtr. The async flag is
  /// forwarded unchanged.
  /// </summary>
  public virtual void SetChangeListener(ILrdMediaControllerChangeListener pIGarsavelMediaEngineManagerChangeListener, bool async) {
    DaysCorePINVOKE.IGarsavelMediaController_SetChangeListener__SWIG_0(swigCPtr, ILrdMediaControllerChangeListener.getCPtr(pIGarsavelMediaEngineManagerChangeListener), async);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Calls a separate native entry point that takes no async argument, so how that case behaves is
  /// decided on the native side.
  /// </summary>
  public virtual void SetChangeListener(ILrdMediaControllerChangeListener pIGarsavelMediaEngineManagerChangeListener) {
    DaysCorePINVOKE.IGarsavelMediaController_SetChangeListener__SWIG_1(swigCPtr, ILrdMediaControllerChangeListener.getCPtr(pIGarsavelMediaEngineManagerChangeListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void ResetChangeListener() {
    DaysCorePINVOKE.IGarsavelMediaController_ResetChangeListener(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The player crosses as a handle only, and a null player becomes a zero handle. No reference to
  /// the player is kept in this wrapper.
  /// </summary>
  public virtual void SetPlayer(ILrdMediaPlayer pPlayer) {
    DaysCorePINVOKE.IGarsavelMediaController_SetPlayer(swigCPtr, ILrdMediaPlayer.getCPtr(pPlayer));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// id is sent by handle, while outputPath and copyAsset are passed through unchanged. Returns
  /// null for a zero pointer, otherwise a new owning executer wrapper.
  /// </summary>
  public virtual ILrdFcpXmlExportExecuter GetFcpXmlExportExecuter(GarsavelStoryboardID id, string outputPath, bool copyAsset) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_GetFcpXmlExportExecuter(swigCPtr, GarsavelStoryboardID.getCPtr(id), outputPath, copyAsset);
    ILrdFcpXmlExportExecuter ret = (cPtr == IntPtr.Zero) ? null : new ILrdFcpXmlExportExecuter(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual IGarsavelStoryboardCriteriaCreator GetStoryboardCriteriaCreator() {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_GetStoryboardCriteriaCreator(swigCPtr);
    IGarsavelStoryboardCriteriaCreator ret = (cPtr == IntPtr.Zero) ? null : new IGarsavelStoryboardCriteriaCreator(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// name is marshalled as a string and the source storyboard id as a handle. The result follows
  /// the usual rule: null for a zero pointer, otherwise a new owning ILrdStoryboard.
  /// </summary>
  public virtual ILrdStoryboard CreateStoryboardFromStoryboard(string name, GarsavelStoryboardID id) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromStoryboard(swigCPtr, name, GarsavelStoryboardID.getCPtr(id));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Widest overload of its family. Each shorter overload drops trailing parameters and calls its
  /// own numbered native entry point, leaving omitted settings to the native side. For example,
  /// passing only name, id and orderSetting calls __SWIG_4.
  /// </summary>
  public virtual ILrdStoryboard CreateStoryboardFromAlbum(string name, LrdAlbumID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria, LrdExportSetting exportSetting, IGarsavelStoryboardSequenceSetting sequenceSetting, bool IsDropFrame) {
    // orderSetting crosses as its underlying int, so the enum's numeric values must match what the
    // native side expects. All other objects cross as handles, with null becoming a zero handle.
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_0(swigCPtr, name, LrdAlbumID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria), LrdExportSetting.getCPtr(exportSetting), IGarsavelStoryboardSequenceSetting.getCPtr(sequenceSetting), IsDropFrame);
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAlbum(string name, LrdAlbumID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria, LrdExportSetting exportSetting, IGarsavelStoryboardSequenceSetting sequenceSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_1(swigCPtr, name, LrdAlbumID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria), LrdExportSetting.getCPtr(exportSetting), IGarsavelStoryboardSequenceSetting.getCPtr(sequenceSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAlbum(string name, LrdAlbumID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria, LrdExportSetting exportSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_2(swigCPtr, name, LrdAlbumID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria), LrdExportSetting.getCPtr(exportSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAlbum(string name, LrdAlbumID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_3(swigCPtr, name, LrdAlbumID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAlbum(string name, LrdAlbumID id, LrdAssetOrderSetting orderSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAlbum__SWIG_4(swigCPtr, name, LrdAlbumID.getCPtr(id), (int)orderSetting);
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same overload scheme as CreateStoryboardFromAlbum, with a smart catalog id in place of the
  /// album id. Seven down to three parameters map to __SWIG_0 through __SWIG_4.
  /// </summary>
  public virtual ILrdStoryboard CreateStoryboardFromSmartCatalog(string name, LrdSmartCatalogID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria, LrdExportSetting exportSetting, IGarsavelStoryboardSequenceSetting sequenceSetting, bool IsDropFrame) {
    // As with the album variant, orderSetting is cast to int and every object argument is
    // converted with its getCPtr.
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_0(swigCPtr, name, LrdSmartCatalogID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria), LrdExportSetting.getCPtr(exportSetting), IGarsavelStoryboardSequenceSetting.getCPtr(sequenceSetting), IsDropFrame);
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromSmartCatalog(string name, LrdSmartCatalogID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria, LrdExportSetting exportSetting, IGarsavelStoryboardSequenceSetting sequenceSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_1(swigCPtr, name, LrdSmartCatalogID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria), LrdExportSetting.getCPtr(exportSetting), IGarsavelStoryboardSequenceSetting.getCPtr(sequenceSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromSmartCatalog(string name, LrdSmartCatalogID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria, LrdExportSetting exportSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_2(swigCPtr, name, LrdSmartCatalogID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria), LrdExportSetting.getCPtr(exportSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromSmartCatalog(string name, LrdSmartCatalogID id, LrdAssetOrderSetting orderSetting, ILrdAssetCriteria pIGarsavelAssetCriteria) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_3(swigCPtr, name, LrdSmartCatalogID.getCPtr(id), (int)orderSetting, ILrdAssetCriteria.getCPtr(pIGarsavelAssetCriteria));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromSmartCatalog(string name, LrdSmartCatalogID id, LrdAssetOrderSetting orderSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromSmartCatalog__SWIG_4(swigCPtr, name, LrdSmartCatalogID.getCPtr(id), (int)orderSetting);
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Builds from an explicit asset ID vector rather than an album or catalog. Four overloads, from
  /// five parameters down to two, map to __SWIG_0 through __SWIG_3.
  /// </summary>
  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs(string name, ILrdAssetIDVector assetIDs, LrdExportSetting exportSetting, IGarsavelStoryboardSequenceSetting sequenceSetting, bool IsDropFrame) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_0(swigCPtr, name, ILrdAssetIDVector.getCPtr(assetIDs), LrdExportSetting.getCPtr(exportSetting), IGarsavelStoryboardSequenceSetting.getCPtr(sequenceSetting), IsDropFrame);
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs(string name, ILrdAssetIDVector assetIDs, LrdExportSetting exportSetting, IGarsavelStoryboardSequenceSetting sequenceSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_1(swigCPtr, name, ILrdAssetIDVector.getCPtr(assetIDs), LrdExportSetting.getCPtr(exportSetting), IGarsavelStoryboardSequenceSetting.getCPtr(sequenceSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs(string name, ILrdAssetIDVector assetIDs, LrdExportSetting exportSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_2(swigCPtr, name, ILrdAssetIDVector.getCPtr(assetIDs), LrdExportSetting.getCPtr(exportSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs(string name, ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs__SWIG_3(swigCPtr, name, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes a single asset id rather than a vector, and passes no sequence setting or drop-frame
  /// flag. The two overloads differ only in whether an export setting is passed.
  /// </summary>
  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID(string name, LrdAssetID assetID, LrdExportSetting exportSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID__SWIG_0(swigCPtr, name, LrdAssetID.getCPtr(assetID), LrdExportSetting.getCPtr(exportSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID(string name, LrdAssetID assetID) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetID__SWIG_1(swigCPtr, name, LrdAssetID.getCPtr(assetID));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Vector counterpart of the single-asset variant above, with the same two-overload split on
  /// exportSetting.
  /// </summary>
  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs(string name, ILrdAssetIDVector assetIDs, LrdExportSetting exportSetting) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs__SWIG_0(swigCPtr, name, ILrdAssetIDVector.getCPtr(assetIDs), LrdExportSetting.getCPtr(exportSetting));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ILrdStoryboard CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs(string name, ILrdAssetIDVector assetIDs) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateStoryboardFromAssetIDs_AutoCreateSettingsFromAssetIDs__SWIG_1(swigCPtr, name, ILrdAssetIDVector.getCPtr(assetIDs));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns the native bool directly, with no wrapper created. A null vector is passed as a zero
  /// handle.
  /// </summary>
  public virtual bool CanExportFCPXML_For_ED39818(ILrdAssetIDVector assetIDs) {
    bool ret = DaysCorePINVOKE.IGarsavelMediaController_CanExportFCPXML_For_ED39818(swigCPtr, ILrdAssetIDVector.getCPtr(assetIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer, otherwise a new owning wrapper on each call. Two calls with
  /// the same id therefore give two separate wrappers, each to be disposed.
  /// </summary>
  public virtual ILrdStoryboard GetStoryboard(GarsavelStoryboardID id) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_GetStoryboard(swigCPtr, GarsavelStoryboardID.getCPtr(id));
    ILrdStoryboard ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboard(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The string result is marshalled by P/Invoke and returned only after the pending-exception
  /// check.
  /// </summary>
  public virtual string GetStoryboardName(GarsavelStoryboardID id) {
    string ret = DaysCorePINVOKE.IGarsavelMediaController_GetStoryboardName(swigCPtr, GarsavelStoryboardID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The uint count comes straight from the native call, with no conversion here.
  /// </summary>
  public virtual uint GetStoryboardNumberOfClips(GarsavelStoryboardID id) {
    uint ret = DaysCorePINVOKE.IGarsavelMediaController_GetStoryboardNumberOfClips(swigCPtr, GarsavelStoryboardID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void ClearStoryboardCache() {
    DaysCorePINVOKE.IGarsavelMediaController_ClearStoryboardCache(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual IGarsavelStoryboardIDVector GetStoryboardIDs(IGarsavelStoryboardCriteria pIGarsavelStoryboardCriteria, uint numberOfMax) {
    // Unlike the pointer-returning getters, the result is wrapped without a zero check, so these
    // overloads do not return null. The vector wrapper owns the native vector, and numberOfMax is
    // passed as a uint.
    IGarsavelStoryboardIDVector ret = new IGarsavelStoryboardIDVector(DaysCorePINVOKE.IGarsavelMediaController_GetStoryboardIDs__SWIG_0(swigCPtr, IGarsavelStoryboardCriteria.getCPtr(pIGarsavelStoryboardCriteria), numberOfMax), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Omits numberOfMax and uses its own native entry point, so any limit is decided natively.
  /// </summary>
  public virtual IGarsavelStoryboardIDVector GetStoryboardIDs(IGarsavelStoryboardCriteria pIGarsavelStoryboardCriteria) {
    IGarsavelStoryboardIDVector ret = new IGarsavelStoryboardIDVector(DaysCorePINVOKE.IGarsavelMediaController_GetStoryboardIDs__SWIG_1(swigCPtr, IGarsavelStoryboardCriteria.getCPtr(pIGarsavelStoryboardCriteria)), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no criteria at all and calls a third entry point. The result is still a new owning
  /// vector wrapper.
  /// </summary>
  public virtual IGarsavelStoryboardIDVector GetStoryboardIDs() {
    IGarsavelStoryboardIDVector ret = new IGarsavelStoryboardIDVector(DaysCorePINVOKE.IGarsavelMediaController_GetStoryboardIDs__SWIG_2(swigCPtr), true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The id crosses as a handle, and a null id becomes a zero handle before the native delete.
  /// </summary>
  public virtual void DeleteStoryboard(GarsavelStoryboardID id) {
    DaysCorePINVOKE.IGarsavelMediaController_DeleteStoryboard(swigCPtr, GarsavelStoryboardID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Batch form of DeleteStoryboard. The vector is passed by handle and is not disposed here, so
  /// the caller still owns it.
  /// </summary>
  public virtual void DeleteStoryboards(IGarsavelStoryboardIDVector ids) {
    DaysCorePINVOKE.IGarsavelMediaController_DeleteStoryboards(swigCPtr, IGarsavelStoryboardIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// name is passed as a string. Returns null for a zero pointer, otherwise a new owning
  /// ILrdContentDB wrapper, the same type GetContentDB returns.
  /// </summary>
  public virtual ILrdContentDB CreateInMemoryContentDB(string name) {
    IntPtr cPtr = DaysCorePINVOKE.IGarsavelMediaController_CreateInMemoryContentDB(swigCPtr, name);
    ILrdContentDB ret = (cPtr == IntPtr.Zero) ? null : new ILrdContentDB(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
