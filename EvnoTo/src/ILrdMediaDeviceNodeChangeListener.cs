/*
 * Lets managed code receive native device-node change callbacks through a SWIG director. The
 * public constructor creates the native listener and then connects a delegate only when a subclass
 * overrides OnChangeListener, so native calls reach that override through
 * SwigDirectorOnChangeListener. Calling OnChangeListener on a plain instance runs the native
 * implementation instead.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native device-node change listener. Override OnChangeListener to receive the URI of the
/// node that changed (written like ILrdMediaDeviceChangeListener from its caller, DeviceNodeListener).
/// </summary>
public class ILrdMediaDeviceNodeChangeListener : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Private to this class, unlike the protected flag in the non-director wrappers. It controls
  /// whether Dispose deletes the native listener.
  /// </summary>
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceNodeChangeListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceNodeChangeListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceNodeChangeListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceNodeChangeListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ILrdMediaDeviceNodeChangeListener() : this(DaysCorePINVOKE.new_ILrdMediaDeviceNodeChangeListener(), true) {
    SwigDirectorConnect();
  }

  public virtual void OnChangeListener(string nodeUri) {
    DaysCorePINVOKE.ILrdMediaDeviceNodeChangeListener_OnChangeListener(swigCPtr, nodeUri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// With no override, swigDelegate0 keeps its default null, and null is what gets registered with
  /// native code.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnChangeListener", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaDeviceNodeChangeListener_0(SwigDirectorOnChangeListener);
    DaysCorePINVOKE.ILrdMediaDeviceNodeChangeListener_director_connect( swigCPtr, swigDelegate0);
  }

  /// <summary>
  /// Looks up the instance method OnChangeListener(string) on the runtime type. It counts as
  /// overridden only when the declaring type is a strict subclass of this class.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaDeviceNodeChangeListener));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnChangeListener([MarshalAs(UnmanagedType.LPWStr)] string nodeUri) {
    OnChangeListener(nodeUri);
  }

  /// <summary>
  /// Kept as a field so the delegate stays reachable for as long as the wrapper lives. Native code
  /// holds only a function pointer, which the garbage collector does not track.
  /// </summary>
  private SwigDelegateILrdMediaDeviceNodeChangeListener_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(string) };

  public delegate void SwigDelegateILrdMediaDeviceNodeChangeListener_0([MarshalAs(UnmanagedType.LPWStr)] string nodeUri);
}
