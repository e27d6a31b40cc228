/*
 * Callback object for copy progress that native code can call into. The constructor creates a
 * native notifier, then checks by reflection which of Update and CopyFinished a derived class
 * declares. Only those methods get delegates, which are handed to native code so its calls run the
 * managed overrides. Calling Update or CopyFinished from managed code on an instance that does not
 * override them forwards to the native implementation.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdCopyNotifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ILrdCopyNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdCopyNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdCopyNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdCopyNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdCopyNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void CopyFinished(string uri) {
    DaysCorePINVOKE.ILrdCopyNotifier_CopyFinished(swigCPtr, uri);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The director connection has to follow creation of the native object, because it passes
  /// swigCPtr.
  /// </summary>
  public ILrdCopyNotifier() : this(DaysCorePINVOKE.new_ILrdCopyNotifier(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdCopyNotifier_0(SwigDirectorUpdate);
    if (SwigDerivedClassHasMethod("CopyFinished", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdCopyNotifier_1(SwigDirectorCopyFinished);
    // Delegates for methods that are not overridden are still null when passed here.
    DaysCorePINVOKE.ILrdCopyNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // GetMethod finds the most-derived declaration with this exact signature. If that declaration
    // is still on ILrdCopyNotifier, IsSubclassOf is false and no delegate is made. For example, a
    // subclass that overrides only Update gets swigDelegate0, while swigDelegate1 stays null.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdCopyNotifier));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Entry point for native calls; the virtual dispatch in Update lands in the derived override.
  /// </summary>
  private void SwigDirectorUpdate() {
    Update();
  }

  /// <summary>
  /// The native string arrives as a wide-character pointer and is marshalled to a managed string
  /// before dispatch.
  /// </summary>
  private void SwigDirectorCopyFinished([MarshalAs(UnmanagedType.LPWStr)]string uri) {
    CopyFinished(uri);
  }

  /// <summary>
  /// Stored in fields so the garbage collector cannot collect the delegates while this proxy is
  /// alive.
  /// </summary>
  private SwigDelegateILrdCopyNotifier_0 swigDelegate0;
  private SwigDelegateILrdCopyNotifier_1 swigDelegate1;

  public delegate void SwigDelegateILrdCopyNotifier_0();
  public delegate void SwigDelegateILrdCopyNotifier_1([MarshalAs(UnmanagedType.LPWStr)]string uri);

  /// <summary>
  /// Parameter signatures for the reflection lookup; they must match Update() and
  /// CopyFinished(string) exactly.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] {  };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(string) };
}
