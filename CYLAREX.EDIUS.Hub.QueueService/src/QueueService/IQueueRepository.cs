using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    /// <summary>
    /// Derives from IDisposable, so whoever creates the repository must dispose it; Initialize runs
    /// once at start-up, before any batch is run.
    /// </summary>
    public interface IQueueRepository : IDisposable
    {
        /// <summary>
        /// Performs the initialization work required on service start.
        /// </summary>
        Task Initialize(CancellationToken stoppingToken);

        /// <summary>
        /// Runs a Couchbase batch. All database actions inside of the batch will commit together
        /// </summary>
        /// <param name="action">Code to execute inside the batch</param>
        Task InBatchItem(Action<IBatchContext> action);
    }
}
