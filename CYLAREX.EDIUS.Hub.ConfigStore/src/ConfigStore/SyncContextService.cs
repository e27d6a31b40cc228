/*
 * Thin layer over the config repository for sync contexts. Get, enumerate and delete pass straight
 * through. CreateSyncContext builds SyncContextParams whose callbacks resolve conflicts. Its other
 * callbacks turn pulled documents, sync context changes and sync target changes into Change
 * records and push them into the shared change buffer.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ConfigStore;

public class SyncContextService(ILogger<SyncContextService> logger, IConfigRepository configRepo, IChangeBuffer changeBuffer) : ISyncContextService
{
    protected readonly ILogger<SyncContextService> logger = logger;
    protected IConfigRepository configRepo = configRepo;
    protected IChangeBuffer changeBuffer = changeBuffer;

    public Task<SyncContext?> GetSyncContext(string targetHost)
    {
        return configRepo.GetSyncContextAsync(targetHost);
    }

    public Task<List<SyncContext>> GetSyncContexts()
    {
        return configRepo.EnumSyncContextsAsync();
    }

    public Task<SyncContext> CreateSyncContext(SyncRequest syncReq)
    {
        SyncContextParams options = new(syncReq)
        {
            Filter = null,
            // local == null => sync
            // remote == null => conflict
            ResolveConflict = (local, remote) =>
            {
                // When one side is missing, the other side wins; otherwise the copy with the later
                // modified value wins, and a tie keeps the local copy. For example, local modified
                // 10 against remote 12 returns remote, while both at 10 returns local. Anything
                // that is not a ConfigurationResource casts to null and is treated as missing.
                ConfigurationResource? localResource = local as ConfigurationResource;
                ConfigurationResource? remoteResource = remote as ConfigurationResource;
                if (localResource is null) return remoteResource;
                if (remoteResource is null) return localResource;

                if (localResource.modified < remoteResource.modified)
                    return remoteResource;
                else
                    return localResource;
            },
            OnDocumentsPulled = syncChg =>
            {
                // Only pulls of ConfigurationResource produce changes; pulls of any other type are
                // ignored.
                if (syncChg.Type == typeof(ConfigurationResource))
                {
                    List<ConfigurationResource>? formerModels = syncChg.FormerModels?.Select(x => x as ConfigurationResource).ToList();
                    List<ConfigurationResource>? models = syncChg.Models?.Select(x => x as ConfigurationResource).ToList();
                    // A pulled delete has no Models; its deleted documents come as formerModels.
                    List<Change> changes = models!.GetChangesForDocuments<ConfigurationResource>(syncChg.Operation, null, formerModels, null);
                    changeBuffer.Push(changes);
                }
            },
            OnSyncContextChanged = (syncCtx, chgOpe) =>
            {
                // The context's own change is built with its targetHost, then pushed the same way
                // as document changes.
                var changes = syncCtx.GetChangeOne(chgOpe, null, syncCtx.targetHost);
                changeBuffer.Push(changes);
            },
            OnSyncTargetChanged = (syncTarget, chgOpe) =>
            {
                var changes = syncTarget.GetChangeOne(chgOpe, null, syncTarget.targetHost);
                changeBuffer.Push(changes);
            },
        };
        // The request also reaches SyncContextParams through its constructor, and the context is
        // keyed by the request's targetHost.
        return configRepo.CreateSyncContextAsync(syncReq.targetHost, options);
    }

    public Task DeleteSyncContext(string targetHost)
    {
        return configRepo.DeleteSyncContextAsync(targetHost);
    }
}
