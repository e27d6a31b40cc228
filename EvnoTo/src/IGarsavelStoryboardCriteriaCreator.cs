/// <summary>
/// Builds native criteria objects and hands each back as a new IGarsavelStoryboardCriteria wrapper
/// constructed with true. Text and BetweenLastWriteDate create criteria from a string or from two
/// year, month and day triples. And combines two existing criteria by passing their handles. Every
/// method returns null when the native call gives a zero pointer and throws when the call leaves an
/// exception pending.
/// </summary>
public class IGarsavelStoryboardCriteriaCreator : System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    private bool swigCMemOwnBase;
    internal IGarsavelStoryboardCriteriaCreator(nint cPtr, bool cMemoryOwn) {
        swigCMemOwnBase = cMemoryOwn;
        swigCPtr = new System.Runtime.InteropServices.HandleRef((object)this, cPtr);
    }
    internal static System.Runtime.InteropServices.HandleRef getCPtr(IGarsavelStoryboardCriteriaCreator obj) {
        if (obj != null) {
            return obj.swigCPtr;
        }
        return new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
    }
    ~IGarsavelStoryboardCriteriaCreator() {
        Dispose();
    }
    public virtual void Dispose() {
        lock (this) {
            if (swigCPtr.Handle != System.IntPtr.Zero) {
                if (swigCMemOwnBase) {
                    swigCMemOwnBase = false;
                    DaysCorePINVOKE.delete_IGarsavelStoryboardCriteriaCreator(swigCPtr);
                }
                swigCPtr = new System.Runtime.InteropServices.HandleRef((object)null, System.IntPtr.Zero);
            }
            System.GC.SuppressFinalize((object)this);
        }
    }
    public virtual IGarsavelStoryboardCriteria Text(string text) {
        nint cPtr = DaysCorePINVOKE.IGarsavelStoryboardCriteriaCreator_Text(swigCPtr, text);
        // A zero pointer becomes null. Otherwise the result is wrapped with true as the ownership
        // flag, so its Dispose deletes the native criteria.
        IGarsavelStoryboardCriteria ret = cPtr == System.IntPtr.Zero ? null : new IGarsavelStoryboardCriteria(cPtr, true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual IGarsavelStoryboardCriteria BetweenLastWriteDate(int year1, int month1, int day1, int year2, int month2, int day2) {
        // The six integers go to the native call unchanged, and no date range or order check
        // happens in this method.
        nint cPtr = DaysCorePINVOKE.IGarsavelStoryboardCriteriaCreator_BetweenLastWriteDate(swigCPtr, year1, month1, day1, year2, month2, day2);
        IGarsavelStoryboardCriteria ret = cPtr == System.IntPtr.Zero ? null : new IGarsavelStoryboardCriteria(cPtr, true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
    public virtual IGarsavelStoryboardCriteria And(IGarsavelStoryboardCriteria pGarsavelStoryboardCriteria1, IGarsavelStoryboardCriteria pGarsavelStoryboardCriteria2) {
        // getCPtr turns a null argument into a zero handle instead of throwing. This method
        // changes neither argument's ownership flag and does not dispose them.
        nint cPtr = DaysCorePINVOKE.IGarsavelStoryboardCriteriaCreator_And(swigCPtr, IGarsavelStoryboardCriteria.getCPtr(pGarsavelStoryboardCriteria1), IGarsavelStoryboardCriteria.getCPtr(pGarsavelStoryboardCriteria2));
        IGarsavelStoryboardCriteria ret = cPtr == System.IntPtr.Zero ? null : new IGarsavelStoryboardCriteria(cPtr, true);
        if (DaysCorePINVOKE.SWIGPendingException.Pending) {
            throw DaysCorePINVOKE.SWIGPendingException.Retrieve();
        }
        return ret;
    }
}
