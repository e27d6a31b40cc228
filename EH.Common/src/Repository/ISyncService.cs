using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.Repository
{
    /// <summary>
    /// Sync context service interface
    /// WARN: This interface instance must be singleton in container
    /// </summary>
    public interface ISyncService : IDisposable
    {
        /// <summary>
        /// Init environment of the sync service
        /// </summary>
        /// <param name="stoppingToken"></param>
        /// <returns></returns>
        Task Initialize(CancellationToken stoppingToken);

        /// <summary>
        /// Create a sync context for the target resource server host
        /// </summary>
        /// <param name="targetHost">Target resource server host</param>
        /// <param name="param">Synchronization parameters</param>
        /// <returns>Created sync context</returns>
        Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param);

        /// <summary>
        /// Delete the sync context for the target resource server host
        /// </summary>
        /// <param name="targetHost">Target resource server host</param>
        /// <returns>Deleted sync context</returns>
        SyncContext DeleteSyncContext(string targetHost);

        /// <summary>
        /// Get the sync context for the target resource server host
        /// </summary>
        /// <param name="targetHost">Target resource server host</param>
        /// <returns>Sync context</returns>
        SyncContext GetSyncContext(string targetHost);

        /// <summary>
        /// Get a snapshot of all existing sync contexts
        /// </summary>
        /// <returns>All sync contexts</returns>
        List<SyncContext> EnumSyncContexts();

        /// <summary>
        /// Get the sync target for the target resource server host
        /// </summary>
        /// <param name="targetHost">Target resource server host</param>
        /// <returns>Sync target</returns>
        SyncTarget GetSyncTarget(string targetHost);

        /// <summary>
        /// Get a snapshot of all existing sync targets
        /// </summary>
        /// <returns>All sync targets</returns>
        List<SyncTarget> EnumSyncTargets();
    }
}
