/*
 * Wraps a native rebuild notifier whose Update can be overridden in a managed subclass. The public
 * constructor creates a native object that this wrapper owns, then connects a callback delegate.
 * The delegate is set only when the runtime type overrides Update; otherwise the field stays null
 * and null is passed to the native connect call. Dispose and getCPtr follow the same ownership and
 * zero-handle rules as the executer.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMetadataRebuildNotifier : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdMetadataRebuildNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdMetadataRebuildNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMetadataRebuildNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMetadataRebuildNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdMetadataRebuildNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdMetadataRebuildNotifier() : this(DaysCorePINVOKE.new_ILrdMetadataRebuildNotifier(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // swigMethodTypes0 is empty, so the lookup matches only the parameterless Update.
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMetadataRebuildNotifier_0(SwigDirectorUpdate);
    DaysCorePINVOKE.ILrdMetadataRebuildNotifier_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // For an overridden Update, GetMethod returns the override, so DeclaringType is a subclass
    // only when a subclass supplies Update.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMetadataRebuildNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    // The virtual call dispatches to the subclass override.
    Update();
  }

  /// <summary>
  /// Holding the delegate in a field keeps it reachable for as long as this wrapper lives.
  /// </summary>
  private SwigDelegateILrdMetadataRebuildNotifier_0 swigDelegate0;

  public delegate void SwigDelegateILrdMetadataRebuildNotifier_0();

  private static Type[] swigMethodTypes0 = new Type[] {  };
}
