using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.QueueService {
    /// <summary>
    /// Result of one queue database operation, handed to the change helpers of part 002 (written
    /// from its callers: IBatchContext, CBLRepoOperationResult).
    /// </summary>
    public interface IQueueDBOperationResult : IDbOperationResult {
    }
}
