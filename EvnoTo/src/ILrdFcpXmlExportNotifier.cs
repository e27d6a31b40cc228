/*
 * Wraps a native FCP XML export notifier so that a .NET subclass can receive Update callbacks. The
 * public constructor creates an owned native object and then connects it. Reflection decides
 * whether the runtime type overrides Update. If it does, a delegate is handed to the native side
 * and calls back into the override; if not, a null delegate is passed.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Progress listener of an FCP XML export (director: ExportFCPXMLForStoryboard overrides Update).
/// </summary>
public class ILrdFcpXmlExportNotifier : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  internal ILrdFcpXmlExportNotifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdFcpXmlExportNotifier obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdFcpXmlExportNotifier() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdFcpXmlExportNotifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void Update() {
    DaysCorePINVOKE.ILrdFcpXmlExportNotifier_Update(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creation and connection must happen in this order, because director_connect needs the new
  /// native handle.
  /// </summary>
  public ILrdFcpXmlExportNotifier() : this(DaysCorePINVOKE.new_ILrdFcpXmlExportNotifier(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("Update", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdFcpXmlExportNotifier_0(SwigDirectorUpdate);
    // swigDelegate0 stays null unless Update is overridden.
    DaysCorePINVOKE.ILrdFcpXmlExportNotifier_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // This is true only when the runtime type's parameterless Update is declared in a class
    // derived from this one.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdFcpXmlExportNotifier));
    return hasDerivedMethod;
  }

  private void SwigDirectorUpdate() {
    Update();
  }

  /// <summary>
  /// The delegate is kept in a field so it stays reachable while the native side can call it.
  /// </summary>
  private SwigDelegateILrdFcpXmlExportNotifier_0 swigDelegate0;

  public delegate void SwigDelegateILrdFcpXmlExportNotifier_0();

  private static Type[] swigMethodTypes0 = new Type[] {  };
}
