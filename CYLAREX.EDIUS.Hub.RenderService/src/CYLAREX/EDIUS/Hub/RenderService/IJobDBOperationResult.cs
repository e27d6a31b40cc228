namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Result of one render-job database operation: what EH.Models' change helpers read, plus the
    /// database sequence number of the saved document (written from its callers: IBatchContext,
    /// CBLRepoOperationResult).
    /// </summary>
    public interface IJobDBOperationResult : IDbOperationResult
    {
        long? SequenceNumber { get; }
    }
}
