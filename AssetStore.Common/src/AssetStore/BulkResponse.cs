/*
 * Wraps a bulk response as one result per requested operation, in results.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    #region OperationResponse

    public class BulkResponse<T> where T : IIDHolder
    {
        public List<DocResult<T>>? results { get; set; }
    }

    #endregion
}
