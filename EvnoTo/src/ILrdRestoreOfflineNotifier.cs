/*
 * A restore-progress listener with two pairs of overloads: one pair keyed by an LrdAssetID, the
 * other by a string asset id with item counts. Managed callers can call them down into the native
 * object. Native code calls back into a subclass's overrides through four delegates that the
 * public constructor registers, each only when that exact overload is overridden.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdRestoreOfflineNotifier : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Ownership flag: Dispose deletes the native notifier only while this is true, and clears it
  /// first so the delete happens once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdRestoreOfflineNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdRestoreOfflineNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdRestoreOfflineNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdRestoreOfflineNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// countOfExecutedItems and countOfTotalItems go to native code unchanged. Nothing here checks
  /// that the first stays within the second.
  /// </summary>
  public virtual void ExecuteNotifier(LrdAssetID id, uint countOfExecutedItems, uint countOfTotalItems) {
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_ExecuteNotifier(swigCPtr, LrdAssetID.getCPtr(id), countOfExecutedItems, countOfTotalItems);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetRestoreNotifier(LrdAssetID id) {
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_SetRestoreNotifier(swigCPtr, LrdAssetID.getCPtr(id));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// String overload of ExecuteNotifier; it goes to a separate native entry point with the __SWIG_1
  /// suffix.
  /// </summary>
  public virtual void ExecuteNotifier(string assetID, uint countOfExecutedItems, uint countOfTotalItems) {
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_ExecuteNotifier__SWIG_1(swigCPtr, assetID, countOfExecutedItems, countOfTotalItems);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// opType is sent as its int value, so for LRD_RESTORE_INIT native code receives 0.
  /// </summary>
  public virtual void SetRestoreNotifier(string assetID, uint countOfExecutedItems, uint countOfTotalItems, ILrdRestoreOfflineNotifier.OperationType opType) {
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_SetRestoreNotifier__SWIG_1(swigCPtr, assetID, countOfExecutedItems, countOfTotalItems, (int)opType);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ILrdRestoreOfflineNotifier() : this(DaysCorePINVOKE.new_ILrdRestoreOfflineNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// The overloads share names, so each check uses its own parameter list. swigMethodTypes0 and 2
  /// separate the LrdAssetID and string forms of ExecuteNotifier; 1 and 3 separate those of
  /// SetRestoreNotifier.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("ExecuteNotifier", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdRestoreOfflineNotifier_0(SwigDirectorExecuteNotifier);
    if (SwigDerivedClassHasMethod("SetRestoreNotifier", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdRestoreOfflineNotifier_1(SwigDirectorSetRestoreNotifier);
    if (SwigDerivedClassHasMethod("ExecuteNotifier", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateILrdRestoreOfflineNotifier_2(SwigDirectorExecuteNotifier__SWIG_1);
    if (SwigDerivedClassHasMethod("SetRestoreNotifier", swigMethodTypes3))
      swigDelegate3 = new SwigDelegateILrdRestoreOfflineNotifier_3(SwigDirectorSetRestoreNotifier__SWIG_1);
    DaysCorePINVOKE.ILrdRestoreOfflineNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3);
  }

  /// <summary>
  /// GetMethod with exact types returns the most derived matching declaration. If that type is not
  /// a subclass of this class, the overload was not overridden and no delegate is made.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdRestoreOfflineNotifier));
    return hasDerivedMethod;
  }

  /// <summary>
  /// id is wrapped without ownership and without a zero check, so a zero pointer still yields an
  /// LrdAssetID object rather than null.
  /// </summary>
  private void SwigDirectorExecuteNotifier(IntPtr id, uint countOfExecutedItems, uint countOfTotalItems) {
    ExecuteNotifier(new LrdAssetID(id, false), countOfExecutedItems, countOfTotalItems);
  }

  private void SwigDirectorSetRestoreNotifier(IntPtr id) {
    SetRestoreNotifier(new LrdAssetID(id, false));
  }

  /// <summary>
  /// Native code hands over the asset id as a wide-character string, which the LPWStr attribute
  /// converts to a managed string before the override runs.
  /// </summary>
  private void SwigDirectorExecuteNotifier__SWIG_1([MarshalAs(UnmanagedType.LPWStr)] string assetID, uint countOfExecutedItems, uint countOfTotalItems) {
    ExecuteNotifier(assetID, countOfExecutedItems, countOfTotalItems);
  }

  /// <summary>
  /// The int from native code is cast straight to OperationType, so a number with no named member
  /// still arrives as that raw value.
  /// </summary>
  private void SwigDirectorSetRestoreNotifier__SWIG_1([MarshalAs(UnmanagedType.LPWStr)] string assetID, uint countOfExecutedItems, uint countOfTotalItems, int opType) {
    SetRestoreNotifier(assetID, countOfExecutedItems, countOfTotalItems, (ILrdRestoreOfflineNotifier.OperationType)opType);
  }

  /// <summary>
  /// Kept in fields so each delegate handed to native code stays reachable while this object lives.
  /// Fields for overloads that were not overridden stay null.
  /// </summary>
  private SwigDelegateILrdRestoreOfflineNotifier_0 swigDelegate0;
  private SwigDelegateILrdRestoreOfflineNotifier_1 swigDelegate1;
  private SwigDelegateILrdRestoreOfflineNotifier_2 swigDelegate2;
  private SwigDelegateILrdRestoreOfflineNotifier_3 swigDelegate3;

  public delegate void SwigDelegateILrdRestoreOfflineNotifier_0(IntPtr id, uint countOfExecutedItems, uint countOfTotalItems);
  public delegate void SwigDelegateILrdRestoreOfflineNotifier_1(IntPtr id);
  public delegate void SwigDelegateILrdRestoreOfflineNotifier_2([MarshalAs(UnmanagedType.LPWStr)] string assetID, uint countOfExecutedItems, uint countOfTotalItems);
  public delegate void SwigDelegateILrdRestoreOfflineNotifier_3([MarshalAs(UnmanagedType.LPWStr)] string assetID, uint countOfExecutedItems, uint countOfTotalItems, int opType);

  private static Type[] swigMethodTypes0 = new Type[] { typeof(LrdAssetID), typeof(uint), typeof(uint) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(LrdAssetID) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(string), typeof(uint), typeof(uint) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(string), typeof(uint), typeof(uint), typeof(ILrdRestoreOfflineNotifier.OperationType) };

  /// <summary>
  /// Kind of a restore notification by asset-store id (SetRestoreNotifier): the client names only
  /// LRD_RESTORE_INIT, the first notification, which carries no per-asset result.
  /// </summary>
  public enum OperationType {
    LRD_RESTORE_INIT
  }
}
