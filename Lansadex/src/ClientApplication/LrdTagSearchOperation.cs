/*
 * Searches the shared database for tags attached to a set of assets on a background task, then
 * hands that task to the global data object together with the method name and awaits the result.
 */
using System;
using System.Threading.Tasks;
using System.Reflection;
using Days.ClientApplication;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
    public class LrdTagSearchOperation
    {
        /// <summary>
        /// Shared singleton that provides both the database and the task runner.
        /// </summary>
        private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();


        /// <summary>
        /// タグ検索
        /// </summary>
        public async Task<System.Tuple<bool,ILrdTagIDVector>> GetTagList(ILrdAssetIDVector assetIDs, bool bCommon)
        {
            var param = new System.Tuple<ILrdAssetIDVector, bool>(assetIDs, bCommon);
            var task = Task.Factory.StartNew(arg =>
            {
                try
                {
                    var searchParam = arg as System.Tuple<ILrdAssetIDVector, bool>;

                    // When bCommon is true the asset IDs are combined with Or, otherwise with And.
                    LrdArrayOperatorType lrdOperatorType = searchParam.Item2? LrdArrayOperatorType.LrdArrayOperatorOr : LrdArrayOperatorType.LrdArrayOperatorAnd;
                    using (var creator = GD.DB.GetTagCriteriaCreator())
                    {
                        // Matches only tags of the Normal represent type, ordered by descending
                        // asset count; the using block disposes the criteria creator once the
                        // query returns.
                        return GD.DB.GetTagIDs(creator.And(creator.AssetIDs(searchParam.Item1, lrdOperatorType),creator.RepresentType(ILrdAssetTag.LrdAssetTagRepresentTypeID.Normal)),LrdAssetTagOrderSetting.LrdAssetTagOrderSettingAssetCount_Descending);
                    }
                }
                catch (ILrdCoreException) { }


                // Reached only after an ILrdCoreException, so the task yields the default value
                // instead of faulting.
                return default;
            }, param);

            return await GD.TaskStart(task, MethodBase.GetCurrentMethod().Name);
            
        }
    }



}
