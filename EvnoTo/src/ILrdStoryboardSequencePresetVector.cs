/*
 * Read-only wrapper over a native vector of sequence presets. It has no Add and no public
 * constructor, so instances come from native results such as
 * ILrdStoryboardPresetManager.GetPresets. Callers read Count, index into it or use foreach. Every
 * item is a non-owning ILrdStoryboardSequencePreset wrapper, while the vector deletes its native
 * storage on Dispose only when it owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ILrdStoryboardSequencePresetVector : IDisposable, IEnumerable, IEnumerable<ILrdStoryboardSequencePreset> {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set true when GetPresets wraps its result, so that vector's Dispose or finalizer deletes the
  /// native storage once.
  /// </summary>
  protected bool swigCMemOwn;

  internal ILrdStoryboardSequencePresetVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ILrdStoryboardSequencePresetVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ILrdStoryboardSequencePresetVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_ILrdStoryboardSequencePresetVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each access builds a new wrapper for the element, so two reads of the same index give
  /// different managed objects.
  /// </summary>
  public ILrdStoryboardSequencePreset this[int index]  {
    get {
      return getitem(index);
    }
  }

  /// <summary>
  /// Queried on each read; the uint size is cast to int without a check.
  /// </summary>
  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<ILrdStoryboardSequencePreset> IEnumerable<ILrdStoryboardSequencePreset>.GetEnumerator() {
    return new ILrdStoryboardSequencePresetVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new ILrdStoryboardSequencePresetVectorEnumerator(this);
  }

  public ILrdStoryboardSequencePresetVectorEnumerator GetEnumerator() {
    return new ILrdStoryboardSequencePresetVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class ILrdStoryboardSequencePresetVectorEnumerator : IEnumerator, IEnumerator<ILrdStoryboardSequencePreset> {
    private ILrdStoryboardSequencePresetVector collectionRef;
    private int currentIndex;
    private object currentObject;
    private int currentSize;

    public ILrdStoryboardSequencePresetVectorEnumerator(ILrdStoryboardSequencePresetVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      // Current also compares against this snapshot. For an empty vector it is 0, and the first
      // MoveNext returns false.
      currentSize = collectionRef.Count;
    }

    /// <summary>
    /// Order of checks: not started at -1, then past the snapshot, then a null currentObject, which
    /// MoveNext leaves behind after a failed step.
    /// </summary>
    public ILrdStoryboardSequencePreset Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (ILrdStoryboardSequencePreset)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    /// <summary>
    /// With 3 presets and no change, the steps land on 0, 1 and 2, and the fourth returns false. If
    /// the live Count differs from the snapshot, the step fails at once.
    /// </summary>
    public bool MoveNext() {
      int size = collectionRef.Count;
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Only clears the position; disposing the enumerator does not dispose the vector.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.ILrdStoryboardSequencePresetVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private ILrdStoryboardSequencePreset getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.ILrdStoryboardSequencePresetVector_getitem(swigCPtr, index);
    // Non-owning, so disposing the returned preset frees nothing; a zero pointer gives null.
    ILrdStoryboardSequencePreset ret = (cPtr == IntPtr.Zero) ? null : new ILrdStoryboardSequencePreset(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
