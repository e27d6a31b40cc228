using System;
using System.Runtime.InteropServices;

public class ILrdStoryboardCallbacks : IDisposable {
  private HandleRef swigCPtr;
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

  public ILrdStoryboardCallbacks() : this(DaysCorePINVOKE.new_ILrdStoryboardCallbacks(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnSave", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdStoryboardCallbacks_0(SwigDirectorOnSave);
    DaysCorePINVOKE.ILrdStoryboardCallbacks_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdStoryboardCallbacks));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnSave() {
    OnSave();
  }

  private SwigDelegateILrdStoryboardCallbacks_0 swigDelegate0;

  public delegate void SwigDelegateILrdStoryboardCallbacks_0();

  private static Type[] swigMethodTypes0 = new Type[] {  };
}
