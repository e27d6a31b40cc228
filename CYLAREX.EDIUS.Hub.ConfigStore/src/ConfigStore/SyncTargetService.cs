/*
 * Read-only access to sync targets. A single target is looked up by host, or all targets are
 * listed, each call passing straight through to the config repository. The lookup by host can
 * return null.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ConfigStore;

public class SyncTargetService(ILogger<SyncTargetService> logger, IConfigRepository configRepo) : ISyncTargetService
{
    protected readonly ILogger<SyncTargetService> logger = logger;
    protected IConfigRepository configRepo = configRepo;

    public Task<SyncTarget?> GetSyncTarget(string targetHost)
    {
        return configRepo.GetSyncTargetAsync(targetHost);
    }

    public Task<List<SyncTarget>> GetSyncTargets()
    {
        return configRepo.EnumSyncTargetsAsync();
    }
}
