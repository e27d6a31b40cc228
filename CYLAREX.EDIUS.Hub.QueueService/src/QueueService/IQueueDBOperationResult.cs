using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.QueueService {
    /// <summary>
    /// Result of one queue database operation, handed to the change helpers of CYLAREX.EDIUS.Hub (written
    /// from its callers: IBatchContext, CBLRepoOperationResult).
    /// </summary>
    public interface IQueueDBOperationResult : IDbOperationResult {
    }
}
