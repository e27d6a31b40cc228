/*
 * Wraps a native duplicate-search notifier and lets a .NET subclass receive its callbacks. The
 * public constructor creates an owned native object and then connects it. Connecting uses
 * reflection to find which of Update and DuplicateNotifier the runtime type overrides, and it
 * passes a delegate to the native side only for those methods. When the native search calls back,
 * the delegate invokes the override. Base methods that are not overridden call the native
 * implementation.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Progress listener of a duplicate search (director: Dupsearch_Notify overrides Update and DuplicateNotifier, which receives each group of duplicates).
/// </summary>
public class ILrdDuplicateSearchNotifier : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdDuplicateSearchNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdDuplicateSearchNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdDuplicateSearchNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdDuplicateSearchNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdDuplicateSearchNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DuplicateNotifier(ILrdAssetIDVector ids) {
    DaysCorePINVOKE.ILrdDuplicateSearchNotifier_DuplicateNotifier(swigCPtr, ILrdAssetIDVector.getCPtr(ids));
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native object is created first, because director_connect needs its handle. Ownership is
  /// true, so Dispose deletes the object.
  /// </summary>
  public ILrdDuplicateSearchNotifier() : this(DaysCorePINVOKE.new_ILrdDuplicateSearchNotifier(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// A subclass that overrides only Update gets swigDelegate0 set and swigDelegate1 left null. Both
  /// are passed to the native side, where null stands for no override.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdDuplicateSearchNotifier_0(SwigDirectorUpdate);
    if (SwigDerivedClassHasMethod("DuplicateNotifier", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdDuplicateSearchNotifier_1(SwigDirectorDuplicateNotifier);
    DaysCorePINVOKE.ILrdDuplicateSearchNotifier_director_connect(swigCPtr, swigDelegate0, swigDelegate1);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // This looks up the method with exactly the given parameter types on the runtime type. It
    // returns true only when that method is declared in a class derived from this one, which means
    // an override exists.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdDuplicateSearchNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  private void SwigDirectorDuplicateNotifier(IntPtr ids) {
    // The vector is wrapped without ownership, so disposing this wrapper never deletes the native
    // vector. A zero pointer is passed on as null.
    DuplicateNotifier((ids == IntPtr.Zero) ? null : new ILrdAssetIDVector(ids, false));
  }

  /// <summary>
  /// These fields keep the delegates handed to the native side reachable for as long as this object
  /// lives.
  /// </summary>
  private SwigDelegateILrdDuplicateSearchNotifier_0 swigDelegate0;
  private SwigDelegateILrdDuplicateSearchNotifier_1 swigDelegate1;

  public delegate void SwigDelegateILrdDuplicateSearchNotifier_0();
  public delegate void SwigDelegateILrdDuplicateSearchNotifier_1(IntPtr ids);

  private static Type[] swigMethodTypes0 = new Type[] {  };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ILrdAssetIDVector) };
}
