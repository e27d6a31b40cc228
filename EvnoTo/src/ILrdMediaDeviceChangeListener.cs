/*
 * Lets managed code receive media-device change notifications, each made of a ChangeType and a URI
 * string. The public constructor creates an owned native listener. If a subclass overrides
 * OnChangeListener, it registers a delegate that native code calls. SwigDirectorOnChangeListener
 * then casts the int to ChangeType and dispatches to the override. Without an override, the method
 * forwards to the native implementation and rethrows any pending native exception.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceChangeListener : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceChangeListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaDeviceChangeListener() : this(DaysCorePINVOKE.new_ILrdMediaDeviceChangeListener(), true) {
    SwigDirectorConnect();
  }

  public virtual void OnChangeListener(ILrdMediaDeviceChangeListener.ChangeType type, string uri) {
    // The enum is sent as its int value; for example, Detach is sent as 3.
    DaysCorePINVOKE.ILrdMediaDeviceChangeListener_OnChangeListener(swigCPtr, (int)type, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    // If there is no override, swigDelegate0 stays null and null is passed to the connect call.
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaDeviceChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.ILrdMediaDeviceChangeListener_director_connect( swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // The result is false unless a class derived from this one declares the (ChangeType, string)
    // overload.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaDeviceChangeListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The URI arrives as a UTF-16 pointer and is marshalled to a managed string before dispatch.
  /// </summary>
  private void SwigDirectorOnChangeListener(int type, [MarshalAs(UnmanagedType.LPWStr)] string uri) {
    OnChangeListener((ILrdMediaDeviceChangeListener.ChangeType)type, uri);
  }

  private SwigDelegateILrdMediaDeviceChangeListener_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(ILrdMediaDeviceChangeListener.ChangeType), typeof(string) };
  /// <summary>
  /// Implicit values run from 0 to 5; the int received from native code is cast straight to this
  /// enum.
  /// </summary>
  public enum ChangeType {
    Unknown,
    Found,
    Attach,
    Detach,
    Import,
    Update
  }

  public delegate void SwigDelegateILrdMediaDeviceChangeListener_0(int type, [MarshalAs(UnmanagedType.LPWStr)] string uri);
}
