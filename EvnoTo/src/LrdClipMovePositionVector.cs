/*
 * Gives a read-only view of a native vector of clip move positions. Count and the indexer call the
 * native size and getitem, and each throws any exception that native code left pending.
 * Enumeration uses the nested enumerator, which snapshots Count on creation and reads through the
 * indexer. Elements are non-owning wrappers over memory the vector holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class LrdClipMovePositionVector : IDisposable, IEnumerable, IEnumerable<LrdClipMovePosition> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdClipMovePositionVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdClipMovePositionVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdClipMovePositionVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdClipMovePositionVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// There is no setter; the index goes to native getitem as given, and anything native reports for
  /// it is rethrown.
  /// </summary>
  public LrdClipMovePosition this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdClipMovePosition> IEnumerable<LrdClipMovePosition>.GetEnumerator() {
    return new LrdClipMovePositionVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdClipMovePositionVectorEnumerator(this);
  }

  public LrdClipMovePositionVectorEnumerator GetEnumerator() {
    return new LrdClipMovePositionVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class LrdClipMovePositionVectorEnumerator : IEnumerator, IEnumerator<LrdClipMovePosition> {
    private LrdClipMovePositionVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Holds Count as taken at creation; MoveNext stops and Reset throws once the live Count
    /// differs.
    /// </summary>
    private int currentSize;

    public LrdClipMovePositionVectorEnumerator(LrdClipMovePositionVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdClipMovePosition Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // A failed MoveNext nulls the object but leaves the index on the last item, so past the
        // end this check is the one that throws. With 2 items the index stays 1, 1 > 1 is false,
        // and the object is null.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdClipMovePosition)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Steps only while the next index is below the live Count and Count equals the snapshot.
      // With a snapshot of 2, index 0 goes to 1; had an item been added, it stops.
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
      // Rewinding does not renew the snapshot, so after a size change MoveNext keeps returning
      // false and each Reset throws.
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  private uint size() {
    uint ret = DaysCorePINVOKE.LrdClipMovePositionVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private LrdClipMovePosition getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.LrdClipMovePositionVector_getitem(swigCPtr, index);
    LrdClipMovePosition ret = (cPtr == IntPtr.Zero) ? null : new LrdClipMovePosition(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
