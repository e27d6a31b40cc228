/*
 * Storyboard event callbacks that work in both directions. Managed code can invoke OnSave,
 * OnExecuteCommand and OnChangeAsset on the native object, and a subclass that overrides them is
 * called from native code through delegates that the public constructor registers. Pointers
 * arriving from native code become non-owning wrappers, or null when zero, before the override
 * runs.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCallbacks : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Owner flag: Dispose deletes the native callbacks object once, and only when this wrapper
  /// created it.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardCallbacks(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardCallbacks obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardCallbacks() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardCallbacks(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnSave() {
    DaysCorePINVOKE.ILrdStoryboardCallbacks_OnSave(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// callbackType crosses as its int value, so Network is sent as 0.
  /// </summary>
  public virtual void OnExecuteCommand(GarsavelStoryboardID sid, ILrdStoryboardCommand pCommand, ILrdStoryboardCallbacks.CallbackType callbackType) {
    DaysCorePINVOKE.ILrdStoryboardCallbacks_OnExecuteCommand(swigCPtr, GarsavelStoryboardID.getCPtr(sid), ILrdStoryboardCommand.getCPtr(pCommand), (int)callbackType);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeAsset(GarsavelStoryboardID sid, ILrdClipIDVector clipIDs) {
    DaysCorePINVOKE.ILrdStoryboardCallbacks_OnChangeAsset(swigCPtr, GarsavelStoryboardID.getCPtr(sid), ILrdClipIDVector.getCPtr(clipIDs));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates and owns a native object and registers director callbacks right away. The internal
  /// constructor wraps a pointer without registering any.
  /// </summary>
  public ILrdStoryboardCallbacks() : this(DaysCorePINVOKE.new_ILrdStoryboardCallbacks(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Only overridden methods get a delegate; the others are passed as null in the call to
  /// director_connect.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnSave", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdStoryboardCallbacks_0(SwigDirectorOnSave);
    if (SwigDerivedClassHasMethod("OnExecuteCommand", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdStoryboardCallbacks_1(SwigDirectorOnExecuteCommand);
    if (SwigDerivedClassHasMethod("OnChangeAsset", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateILrdStoryboardCallbacks_2(SwigDirectorOnChangeAsset);
    DaysCorePINVOKE.ILrdStoryboardCallbacks_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2);
  }

  /// <summary>
  /// Finds the method by exact parameter types on the runtime type. A DeclaringType that subclasses
  /// ILrdStoryboardCallbacks means a subclass overrode it; for example, a derived class defining
  /// OnSave makes the first check true.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdStoryboardCallbacks));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnSave() {
    OnSave();
  }

  /// <summary>
  /// Both pointers are wrapped without ownership, so disposing sid or pCommand inside the override
  /// frees nothing native. The int is cast to CallbackType as is.
  /// </summary>
  private void SwigDirectorOnExecuteCommand(IntPtr sid, IntPtr pCommand, int callbackType) {
    OnExecuteCommand((sid == IntPtr.Zero) ? null : new GarsavelStoryboardID(sid, false), (pCommand == IntPtr.Zero) ? null : new ILrdStoryboardCommand(pCommand, false), (ILrdStoryboardCallbacks.CallbackType)callbackType);
  }

  /// <summary>
  /// clipIDs becomes a non-owning ILrdClipIDVector, or null when native code passes zero.
  /// </summary>
  private void SwigDirectorOnChangeAsset(IntPtr sid, IntPtr clipIDs) {
    OnChangeAsset((sid == IntPtr.Zero) ? null : new GarsavelStoryboardID(sid, false), (clipIDs == IntPtr.Zero) ? null : new ILrdClipIDVector(clipIDs, false));
  }

  /// <summary>
  /// These fields keep the registered delegates reachable for the lifetime of this object.
  /// </summary>
  private SwigDelegateILrdStoryboardCallbacks_0 swigDelegate0;
  private SwigDelegateILrdStoryboardCallbacks_1 swigDelegate1;
  private SwigDelegateILrdStoryboardCallbacks_2 swigDelegate2;

  public delegate void SwigDelegateILrdStoryboardCallbacks_0();
  public delegate void SwigDelegateILrdStoryboardCallbacks_1(IntPtr sid, IntPtr pCommand, int callbackType);
  public delegate void SwigDelegateILrdStoryboardCallbacks_2(IntPtr sid, IntPtr clipIDs);

  /// <summary>
  /// Exact parameter lists that SwigDerivedClassHasMethod uses to locate each method; the empty
  /// array selects the parameterless OnSave.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] {  };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(GarsavelStoryboardID), typeof(ILrdStoryboardCommand), typeof(ILrdStoryboardCallbacks.CallbackType) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(GarsavelStoryboardID), typeof(ILrdClipIDVector) };

  /// <summary>
  /// Where a storyboard command came from; the client names only Network (a command received
  /// from another user), so no other value is listed.
  /// </summary>
  public enum CallbackType {
    Network
  }
}
