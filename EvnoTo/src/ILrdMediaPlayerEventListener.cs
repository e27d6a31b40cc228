/*
 * Wraps a native media-player event listener so managed code can both call its handlers and
 * receive them by subclassing. Each wrapper holds a native pointer and an ownership flag, and
 * Dispose and the finalizer delete the native object only when that flag is set. The public
 * constructor creates and owns a native listener, then uses reflection to find which handlers the
 * runtime type overrides. It hands native code one delegate per overridden handler, so native
 * events reach the override through the private forwarding methods. Called directly, each public
 * handler runs the native implementation and rethrows any exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

public class ILrdMediaPlayerEventListener : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper; HandleRef keeps the wrapper reachable during each
  /// native call that receives it. Dispose resets it to a zero handle.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; cleared before deletion so a repeated
  /// Dispose cannot delete twice.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Wraps an existing native pointer; cMemoryOwn decides whether Dispose deletes it or only
  /// detaches.
  /// </summary>
  internal ILrdMediaPlayerEventListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null listener becomes a zero pointer instead of throwing, so native calls receive a null
  /// listener.
  /// </summary>
  internal static HandleRef getCPtr(ILrdMediaPlayerEventListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdMediaPlayerEventListener() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock keeps Dispose from the finalizer and from user code apart. Example: the first call
    // on an owning wrapper deletes the native object and zeroes the handle; a second call finds a
    // zero handle and only suppresses finalization again.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          DaysCorePINVOKE.delete_ILrdMediaPlayerEventListener(swigCPtr);
        }
        // The handle is cleared for non-owning wrappers too, so later calls pass a zero pointer.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Forwards to the native implementation, then rethrows on the managed side any exception
  /// recorded during that call; hr passes through unchanged.
  /// </summary>
  public virtual void OnOpen(int hr) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnOpen(swigCPtr, hr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnPlay() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnPlay(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnShuttle(float rate) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnShuttle(swigCPtr, rate);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnPause() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnPause(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnStop() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnStop(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// internal_pos is forwarded as given; no unit conversion happens here.
  /// </summary>
  public virtual void OnChangeCurrentFrame(int internal_pos) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeCurrentFrame(swigCPtr, internal_pos);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeAudioVolume() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeAudioVolume(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeAudioMonitoringCh() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeAudioMonitoringCh(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeVideoQuality() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeVideoQuality(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnError(int hr) {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnError(swigCPtr, hr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangeSegment() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangeSegment(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void OnChangePreviewColorSpace() {
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_OnChangePreviewColorSpace(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The base constructor must store the new native pointer before SwigDirectorConnect runs,
  /// because the connect call passes swigCPtr to native code; this wrapper owns that object.
  /// </summary>
  public ILrdMediaPlayerEventListener() : this(DaysCorePINVOKE.new_ILrdMediaPlayerEventListener(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// One delegate type per handler, numbered in the same order as the handlers and the
  /// swigMethodTypes arrays; each signature must match its handler (0, 5 and 9 take int, 2 takes
  /// float, the rest take nothing).
  /// </summary>
  public delegate void SwigDelegateILrdMediaPlayerEventListener_0(int hr);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_1();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_2(float rate);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_3();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_4();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_5(int internal_pos);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_6();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_7();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_8();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_9(int hr);
  public delegate void SwigDelegateILrdMediaPlayerEventListener_10();
  public delegate void SwigDelegateILrdMediaPlayerEventListener_11();

  /// <summary>
  /// Kept in fields so the delegates given to native code stay reachable as long as this wrapper;
  /// each stays null for a handler the runtime type does not override.
  /// </summary>
  private SwigDelegateILrdMediaPlayerEventListener_0 swigDelegate0;
  private SwigDelegateILrdMediaPlayerEventListener_1 swigDelegate1;
  private SwigDelegateILrdMediaPlayerEventListener_2 swigDelegate2;
  private SwigDelegateILrdMediaPlayerEventListener_3 swigDelegate3;
  private SwigDelegateILrdMediaPlayerEventListener_4 swigDelegate4;
  private SwigDelegateILrdMediaPlayerEventListener_5 swigDelegate5;
  private SwigDelegateILrdMediaPlayerEventListener_6 swigDelegate6;
  private SwigDelegateILrdMediaPlayerEventListener_7 swigDelegate7;
  private SwigDelegateILrdMediaPlayerEventListener_8 swigDelegate8;
  private SwigDelegateILrdMediaPlayerEventListener_9 swigDelegate9;
  private SwigDelegateILrdMediaPlayerEventListener_10 swigDelegate10;
  private SwigDelegateILrdMediaPlayerEventListener_11 swigDelegate11;

  /// <summary>
  /// For a plain instance of this class nothing is overridden, so all twelve arguments are null.
  /// The argument order must match the native slots, or events reach the wrong handler.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnOpen", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateILrdMediaPlayerEventListener_0(SwigDirectorOnOpen);
    if (SwigDerivedClassHasMethod("OnPlay", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateILrdMediaPlayerEventListener_1(SwigDirectorOnPlay);
    if (SwigDerivedClassHasMethod("OnShuttle", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateILrdMediaPlayerEventListener_2(SwigDirectorOnShuttle);
    if (SwigDerivedClassHasMethod("OnPause", swigMethodTypes3))
      swigDelegate3 = new SwigDelegateILrdMediaPlayerEventListener_3(SwigDirectorOnPause);
    if (SwigDerivedClassHasMethod("OnStop", swigMethodTypes4))
      swigDelegate4 = new SwigDelegateILrdMediaPlayerEventListener_4(SwigDirectorOnStop);
    if (SwigDerivedClassHasMethod("OnChangeCurrentFrame", swigMethodTypes5))
      swigDelegate5 = new SwigDelegateILrdMediaPlayerEventListener_5(SwigDirectorOnChangeCurrentFrame);
    if (SwigDerivedClassHasMethod("OnChangeAudioVolume", swigMethodTypes6))
      swigDelegate6 = new SwigDelegateILrdMediaPlayerEventListener_6(SwigDirectorOnChangeAudioVolume);
    if (SwigDerivedClassHasMethod("OnChangeAudioMonitoringCh", swigMethodTypes7))
      swigDelegate7 = new SwigDelegateILrdMediaPlayerEventListener_7(SwigDirectorOnChangeAudioMonitoringCh);
    if (SwigDerivedClassHasMethod("OnChangeVideoQuality", swigMethodTypes8))
      swigDelegate8 = new SwigDelegateILrdMediaPlayerEventListener_8(SwigDirectorOnChangeVideoQuality);
    if (SwigDerivedClassHasMethod("OnError", swigMethodTypes9))
      swigDelegate9 = new SwigDelegateILrdMediaPlayerEventListener_9(SwigDirectorOnError);
    if (SwigDerivedClassHasMethod("OnChangeSegment", swigMethodTypes10))
      swigDelegate10 = new SwigDelegateILrdMediaPlayerEventListener_10(SwigDirectorOnChangeSegment);
    if (SwigDerivedClassHasMethod("OnChangePreviewColorSpace", swigMethodTypes11))
      swigDelegate11 = new SwigDelegateILrdMediaPlayerEventListener_11(SwigDirectorOnChangePreviewColorSpace);
    DaysCorePINVOKE.ILrdMediaPlayerEventListener_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4, swigDelegate5, swigDelegate6, swigDelegate7, swigDelegate8, swigDelegate9, swigDelegate10, swigDelegate11);
  }

  /// <summary>
  /// Looks up the method by name and exact parameter types on the runtime type, including
  /// non-public instance methods, and reports whether its declaring type is a subclass. Example: if
  /// a subclass overrides OnPlay, the match is declared in the subclass and the result is true;
  /// otherwise the declaring type is this class and the result is false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ILrdMediaPlayerEventListener));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Parameter lists for the reflection lookup; GetMethod matches on them, so each must equal its
  /// handler's signature exactly.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{ typeof(int) };
  /// <summary>
  /// Delegate targets: each calls the virtual handler, so the native event reaches the subclass
  /// override.
  /// </summary>
  private void SwigDirectorOnOpen(int hr) {
    OnOpen(hr);
  }

  private static Type[] swigMethodTypes1 = new Type[]{  };
  private void SwigDirectorOnPlay() {
    OnPlay();
  }

  private static Type[] swigMethodTypes2 = new Type[]{ typeof(float) };
  private void SwigDirectorOnShuttle(float rate) {
    OnShuttle(rate);
  }

  private static Type[] swigMethodTypes3 = new Type[]{  };
  private void SwigDirectorOnPause() {
    OnPause();
  }

  private static Type[] swigMethodTypes4 = new Type[]{  };
  private void SwigDirectorOnStop() {
    OnStop();
  }

  private static Type[] swigMethodTypes5 = new Type[]{ typeof(int) };
  private void SwigDirectorOnChangeCurrentFrame(int internal_pos) {
    OnChangeCurrentFrame(internal_pos);
  }

  private static Type[] swigMethodTypes6 = new Type[]{  };
  private void SwigDirectorOnChangeAudioVolume() {
    OnChangeAudioVolume();
  }

  private static Type[] swigMethodTypes7 = new Type[]{  };
  private void SwigDirectorOnChangeAudioMonitoringCh() {
    OnChangeAudioMonitoringCh();
  }

  private static Type[] swigMethodTypes8 = new Type[]{  };
  private void SwigDirectorOnChangeVideoQuality() {
    OnChangeVideoQuality();
  }

  private static Type[] swigMethodTypes9 = new Type[]{ typeof(int) };
  private void SwigDirectorOnError(int hr) {
    OnError(hr);
  }

  private static Type[] swigMethodTypes10 = new Type[]{  };
  private void SwigDirectorOnChangeSegment() {
    OnChangeSegment();
  }

  private static Type[] swigMethodTypes11 = new Type[]{  };
  private void SwigDirectorOnChangePreviewColorSpace() {
    OnChangePreviewColorSpace();
  }

}
