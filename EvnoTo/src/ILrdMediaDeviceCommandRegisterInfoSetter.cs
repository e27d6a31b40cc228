/*
 * Wraps a native object that receives the settings a media-device register command uses. These are
 * the content database, thumbnail manager, asset metadata, the device and format names for the
 * import log, the target album, and whether node search recurses. Each setter passes its argument,
 * or that argument's wrapped handle, to native code and rethrows any pending native exception.
 * None of the setters returns a value or reads anything back.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceCommandRegisterInfoSetter : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceCommandRegisterInfoSetter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceCommandRegisterInfoSetter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceCommandRegisterInfoSetter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceCommandRegisterInfoSetter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void SetContentDB(ILrdContentDB pILrdContentDB) {
    // getCPtr turns a null argument into a zero pointer, and the same holds for the other object
    // setters.
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetContentDB(swigCPtr, ILrdContentDB.getCPtr(pILrdContentDB));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetThumbnailManager(ILrdThumbnailManager pThumbnailManager) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetThumbnailManager(swigCPtr, ILrdThumbnailManager.getCPtr(pThumbnailManager));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetAssetMetadata(LrdAssetRegistrarMetadata pMetadata) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetAssetMetadata(swigCPtr, LrdAssetRegistrarMetadata.getCPtr(pMetadata));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetImportLogProperty(string device_name, string format_name) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetImportLogProperty(swigCPtr, device_name, format_name);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetAlbum(LrdAlbumID albumID) {
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetAlbum(swigCPtr, LrdAlbumID.getCPtr(albumID));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetNodeOption(bool bRecursiveSearch) {
    // True asks for recursive node search; the flag is only forwarded and is not stored on the
    // managed side.
    DaysCorePINVOKE.ILrdMediaDeviceCommandRegisterInfoSetter_SetNodeOption(swigCPtr, bRecursiveSearch);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }
}
