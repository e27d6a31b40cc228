/*
 * Gives a read-only view of a native vector of BGM move positions. Count and the indexer call the
 * native size and getitem, and each rethrows any exception the native side left pending. foreach
 * uses the nested enumerator, which records Count when it is created and then walks the indexer.
 * Each element is a non-owning wrapper over memory that the vector keeps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class LrdBGMClipMovePositionVector : IDisposable, IEnumerable, IEnumerable<LrdBGMClipMovePosition> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal LrdBGMClipMovePositionVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LrdBGMClipMovePositionVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LrdBGMClipMovePositionVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          DaysCorePINVOKE.delete_LrdBGMClipMovePositionVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The index reaches native getitem as given, and whatever native reports for it is rethrown
  /// here.
  /// </summary>
  public LrdBGMClipMovePosition this[int index]  {
    get {
      return getitem(index);
    }
  }

  public int Count {
    get {
      return (int)size();
    }
  }

  IEnumerator<LrdBGMClipMovePosition> IEnumerable<LrdBGMClipMovePosition>.GetEnumerator() {
    return new LrdBGMClipMovePositionVectorEnumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return new LrdBGMClipMovePositionVectorEnumerator(this);
  }

  public LrdBGMClipMovePositionVectorEnumerator GetEnumerator() {
    return new LrdBGMClipMovePositionVectorEnumerator(this);
  }

  // Type-safe enumerator
  /// The enumerator throws InvalidOperationException when the vector's size changed during the
  /// enumeration.
  public sealed class LrdBGMClipMovePositionVectorEnumerator : IEnumerator, IEnumerator<LrdBGMClipMovePosition> {
    private LrdBGMClipMovePositionVector collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Holds Count as it was at creation; any later difference makes MoveNext return false and
    /// Reset throw.
    /// </summary>
    private int currentSize;

    public LrdBGMClipMovePositionVectorEnumerator(LrdBGMClipMovePositionVector collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    public LrdBGMClipMovePosition Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        // MoveNext clears the object whenever it fails and leaves the index on the last item, so
        // past the end this check is the one that throws. With 3 items the index stays 2, 2 > 2 is
        // false, and the object is null.
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (LrdBGMClipMovePosition)currentObject;
      }
    }

    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Advances only while the next index is below the live Count and Count still equals the
      // snapshot. With a snapshot of 3, index 1 moves to 2; had Count become 4, it stops.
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
      // The snapshot is kept, so after a size change the enumerator stays stopped and Reset throws
      // each time.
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
    uint ret = DaysCorePINVOKE.LrdBGMClipMovePositionVector_size(swigCPtr);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private LrdBGMClipMovePosition getitem(int index) {
    IntPtr cPtr = DaysCorePINVOKE.LrdBGMClipMovePositionVector_getitem(swigCPtr, index);
    LrdBGMClipMovePosition ret = (cPtr == IntPtr.Zero) ? null : new LrdBGMClipMovePosition(cPtr, false);
    if (DaysCorePINVOKE.SWIGPendingException.Pending) throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
