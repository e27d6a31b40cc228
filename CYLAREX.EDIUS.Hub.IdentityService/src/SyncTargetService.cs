using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;


namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Service for sync target resources.
    /// </summary>
    public class SyncTargetService : ISyncTargetService
    {
        protected readonly ILogger<SyncTargetService> logger;
        protected IIdentityRepository repo;

        public SyncTargetService(ILogger<SyncTargetService> logger, IIdentityRepository repo)
        {
            this.logger = logger;
            this.repo = repo;

        }

        /// <summary>
        /// Get sync target by host.
        /// </summary>
        /// <param name="targetHost">target host</param>
        /// <returns>sync target</returns>
        public Task<SyncTarget> GetSyncTarget(string targetHost)
        {
            // Read-only passthrough; this service neither creates nor records changes for sync
            // targets.
            return repo.GetSyncTargetAsync(targetHost);
        }

        /// <summary>
        ///  Enum sync targets.
        /// </summary>
        /// <returns>list of sync targets</returns>
        public Task<List<SyncTarget>> GetSyncTargets()
        {
            return repo.EnumSyncTargetsAsync();
        }
    }
}
