/*
 * Lets managed code receive progress reports from media-device commands;
 * ILrdMediaDeviceCommand.Execute takes an instance of this class. The public constructor creates
 * an owned native listener. When a subclass overrides OnProgressChanged, the constructor hands
 * native code a delegate. Callbacks arrive in SwigDirectorOnProgressChanged, which casts the
 * progress type and dispatches to the override. Without an override, OnProgressChanged forwards to
 * the native implementation.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaDeviceCommandProgressListener : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMediaDeviceCommandProgressListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMediaDeviceCommandProgressListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaDeviceCommandProgressListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaDeviceCommandProgressListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remaining_time, string msg) {
    // The type is sent as an int, while the counters and the remaining time are unsigned 32-bit
    // values passed unchanged.
    DaysCorePINVOKE.ILrdMediaDeviceCommandProgressListener_OnProgressChanged(swigCPtr, (int)type, current, total, remaining_time, msg);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdMediaDeviceCommandProgressListener() : this(DaysCorePINVOKE.new_ILrdMediaDeviceCommandProgressListener(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // Detection needs all five parameter types to match exactly, so an overload with different
    // types does not count as an override.
    if (SwigDerivedClassHasMethod("OnProgressChanged", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaDeviceCommandProgressListener_0(SwigDirectorOnProgressChanged);
    DaysCorePINVOKE.ILrdMediaDeviceCommandProgressListener_director_connect( swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaDeviceCommandProgressListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// No range checks are made here, so an override that computes current/total must handle a total
  /// of 0 itself.
  /// </summary>
  private void SwigDirectorOnProgressChanged(int type, uint current, uint total, uint remaining_time, [MarshalAs(UnmanagedType.LPWStr)] string msg) {
    OnProgressChanged((LrdMediaDeviceCommandProgressType)type, current, total, remaining_time, msg);
  }

  private SwigDelegateILrdMediaDeviceCommandProgressListener_0 swigDelegate0;

  /// <summary>
  /// The order follows the OnProgressChanged signature that the reflection lookup needs.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdMediaDeviceCommandProgressType), typeof(uint), typeof(uint), typeof(uint), typeof(string) };

  public delegate void SwigDelegateILrdMediaDeviceCommandProgressListener_0(int type, uint current, uint total, uint remaining_time, [MarshalAs(UnmanagedType.LPWStr)] string msg);
}
