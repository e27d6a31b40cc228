/*
 * Holds the criteria of the current view as a shared_ref. getCurrentCriteria returns the target
 * through shared_copy unless the reference is null or its ref_count is zero;
 * releaseCurrentCriteria disposes it.
 */
namespace Days.ClientApplication
{
    /// <summary>
    /// 現在表示中の検索条件を保持するクラス
    /// </summary>
    public class LrdCriteriaClass
    {
        internal global::ILrdAssetCriteria getCurrentCriteria()
        {
            if(CurrentViewCriteria == null || CurrentViewCriteria.ref_count == 0)   return null;
            else                                                                                return CurrentViewCriteria.shared_copy().get;
        }

        internal void releaseCurrentCriteria()
        {
            // Disposes but keeps the field, so later reads depend on ref_count reaching zero to
            // return null.
            if(CurrentViewCriteria != null)   CurrentViewCriteria.Dispose();
        }
        internal LrdUtility.shared_ref<global::ILrdAssetCriteria> CurrentViewCriteria = null;
    }
}
