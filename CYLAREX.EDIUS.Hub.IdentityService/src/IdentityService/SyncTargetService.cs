/*
 * A read-only service that looks up one sync target by host or lists them all, forwarding each
 * call to the identity repository and adding no caching, filtering or writes of its own.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class SyncTargetService : ISyncTargetService
    {
        protected readonly ILogger<SyncTargetService> logger;
        protected IIdentityRepository repo;

        public SyncTargetService(ILogger<SyncTargetService> logger, IIdentityRepository repo)
        {
            this.logger = logger;
            this.repo = repo;
        }

        public Task<SyncTarget> GetSyncTarget(string targetHost) => repo.GetSyncTargetAsync(targetHost);
        public Task<List<SyncTarget>> GetSyncTargets() => repo.EnumSyncTargetsAsync();
    }
}
