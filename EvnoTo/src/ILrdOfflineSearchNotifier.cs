/*
 * A listener whose calls can run in either direction. Managed code can call OfflineNotifier and
 * Update down into the native object, and native code calls back into a subclass that overrides
 * them through delegates registered at construction. The public constructor creates an owned
 * native object and connects those delegates at once.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Progress listener of an offline search (director: LrdOfflineCheck overrides OfflineNotifier, called per asset, and Update).
/// </summary>
public class ILrdOfflineSearchNotifier : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdOfflineSearchNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdOfflineSearchNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdOfflineSearchNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdOfflineSearchNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OfflineNotifier(LrdAssetID id, bool criteriaMatch) {
    DaysCorePINVOKE.ILrdOfflineSearchNotifier_OfflineNotifier(swigCPtr, LrdAssetID.getCPtr(id), criteriaMatch);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdOfflineSearchNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Only this constructor connects callbacks; the internal one wraps an existing pointer and
  /// registers none.
  /// </summary>
  public ILrdOfflineSearchNotifier() : this(DaysCorePINVOKE.new_ILrdOfflineSearchNotifier(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // Each delegate is created only for an overridden method. Otherwise its field stays null, and
    // null is what director_connect receives for it.
    if (SwigDerivedClassHasMethod("OfflineNotifier", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdOfflineSearchNotifier_0(SwigDirectorOfflineNotifier);
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdOfflineSearchNotifier_1(SwigDirectorUpdate);
    DaysCorePINVOKE.ILrdOfflineSearchNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  /// <summary>
  /// Looks up the method with the exact parameter types on the runtime type. It counts as
  /// overridden only if the declaring type is a subclass, so a plain ILrdOfflineSearchNotifier
  /// returns false for both checks.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdOfflineSearchNotifier));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Native calls arrive with a raw pointer. It is wrapped without ownership, or turned into null
  /// when zero, before the virtual method runs.
  /// </summary>
  private void SwigDirectorOfflineNotifier(IntPtr id, bool criteriaMatch) {
    OfflineNotifier((id == IntPtr.Zero) ? null : new LrdAssetID(id, false), criteriaMatch);
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  /// <summary>
  /// Held in fields so that the delegates given to native code stay reachable for as long as this
  /// object does.
  /// </summary>
  private SwigDelegateILrdOfflineSearchNotifier_0 swigDelegate0;
  private SwigDelegateILrdOfflineSearchNotifier_1 swigDelegate1;

  public delegate void SwigDelegateILrdOfflineSearchNotifier_0(IntPtr id, bool criteriaMatch);
  public delegate void SwigDelegateILrdOfflineSearchNotifier_1();

  /// <summary>
  /// Parameter lists that GetMethod uses to pick the exact overload checked in
  /// SwigDerivedClassHasMethod.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdAssetID), typeof(bool) };
  private static Type[] swigMethodTypes1 = new Type[] {  };
}
