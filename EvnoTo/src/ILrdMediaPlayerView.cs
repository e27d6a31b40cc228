/*
 * Wraps a native media-player view with the same pointer-and-ownership pattern as the listener:
 * each method forwards to native code and rethrows any exception that call left pending. It
 * creates and shows a native window, attaches a player, and registers listeners by their native
 * pointers.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaPlayerView : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaPlayerView(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaPlayerView obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaPlayerView() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaPlayerView(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// hParent and the geometry are forwarded as given, and the native window handle comes back
  /// unchanged.
  /// </summary>
  public virtual IntPtr CreateWnd(IntPtr hParent, int x, int y, int width, int height) {
    IntPtr ret = DaysCorePINVOKE.ILrdMediaPlayerView_CreateWnd(swigCPtr, hParent, x, y, width, height);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void DestroyWnd() {
    DaysCorePINVOKE.ILrdMediaPlayerView_DestroyWnd(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual IntPtr GetHwnd() {
    IntPtr ret = DaysCorePINVOKE.ILrdMediaPlayerView_GetHwnd(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsShown() {
    bool ret = DaysCorePINVOKE.ILrdMediaPlayerView_IsShown(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void Show() {
    DaysCorePINVOKE.ILrdMediaPlayerView_Show(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Hide() {
    DaysCorePINVOKE.ILrdMediaPlayerView_Hide(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each call wraps the returned pointer in a new ILrdMediaPlayer built with ownership set to
  /// true; a zero pointer yields null. The wrapper is made before the pending-exception check.
  /// </summary>
  public virtual ILrdMediaPlayer GetPlayer() {
    IntPtr cPtr = DaysCorePINVOKE.ILrdMediaPlayerView_GetPlayer(swigCPtr);
    ILrdMediaPlayer ret = (cPtr == IntPtr.Zero) ? null : new ILrdMediaPlayer(cPtr, true);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A null player is sent as a zero pointer via getCPtr.
  /// </summary>
  public virtual void SetPlayer(ILrdMediaPlayer pPlayer) {
    DaysCorePINVOKE.ILrdMediaPlayerView_SetPlayer(swigCPtr, ILrdMediaPlayer.getCPtr(pPlayer));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// All five values are forwarded unchanged; no range checks happen here.
  /// </summary>
  public virtual void SetZebraParam(bool bEnable, int under, int over, uint colunder, uint colover) {
    DaysCorePINVOKE.ILrdMediaPlayerView_SetZebraParam(swigCPtr, bEnable, under, over, colunder, colover);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only the native pointer is passed; this view keeps no managed reference to pListener, while
  /// the listener's finalizer deletes its native object when it owns it, so the caller holds it
  /// while registered.
  /// </summary>
  public virtual void RegisterEventListener(ILrdMediaPlayerEventListener pListener) {
    DaysCorePINVOKE.ILrdMediaPlayerView_RegisterEventListener(swigCPtr, ILrdMediaPlayerEventListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Pass the same listener wrapper used at registration; null becomes a zero pointer.
  /// </summary>
  public virtual void UnregisterEventListener(ILrdMediaPlayerEventListener pListener) {
    DaysCorePINVOKE.ILrdMediaPlayerView_UnregisterEventListener(swigCPtr, ILrdMediaPlayerEventListener.getCPtr(pListener));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
