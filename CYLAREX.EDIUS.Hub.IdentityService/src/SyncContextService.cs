/*
 * Exposes sync contexts stored in the identity repository and, when creating one, supplies the
 * callbacks the repository applies during sync. Those callbacks resolve User conflicts by
 * modification time and turn pulled users and sync context or target changes into change records
 * pushed to the shared change buffer. Reads and deletes go straight to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;


namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Service for sync context resources.
    /// </summary>
    public class SyncContextService: ISyncContextService
    {
        protected readonly ILogger<SyncContextService> logger;
        protected IIdentityRepository repo;
        protected IChangeBuffer changeBuffer;


        public SyncContextService(ILogger<SyncContextService> logger, IIdentityRepository repo, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.repo = repo;
            this.changeBuffer = changeBuffer;
        }

        /// <summary>
        /// Get sync context by host.
        /// </summary>
        /// <param name="targetHost">target host</param>
        /// <returns>sync context</returns>
        public Task<SyncContext> GetSyncContext(string targetHost)
        {
            return repo.GetSyncContextAsync(targetHost);
        }

        /// <summary>
        ///  Enum sync contexts.
        /// </summary>
        /// <returns>list of sync contexts</returns>
        public Task<List<SyncContext>> GetSyncContexts()
        {
            return repo.EnumSyncContextsAsync();
        }

        /// <summary>
        ///  Create sync context.
        /// </summary>
        /// <param name="syncReq">sync request</param>
        /// <returns>sync context</returns>
        public Task<SyncContext> CreateSyncContext(SyncRequest syncReq)
        {
            var options = new SyncContextParams(syncReq)
            {
                Filter = null,
                ResolveConflict = (local, remote) =>
                {
                    // A non-User local loses to the remote, which comes back as null if it is not
                    // a User either.
                    if( !(local is User localUser) )
                    {
                        return remote as User;
                    }

                    if( !(remote is User remoteUser) )
                    {
                        return local;
                    }

                    // Last write wins.
                    if( localUser.modified < remoteUser.modified )
                    {
                        return remoteUser;
                    }

                    // Reached when local is as new or newer: local 12 with remote 10, or both 10,
                    // keep the local user.
                    return localUser;
                },
                OnDocumentsPulled = (syncChg) =>
                {
                    // Pulled documents of other types push no changes.
                    if( syncChg.Type == typeof(User) )
                    {
                        // Entries that are not User become null in these lists; formerModels is
                        // null when the pull carried no former models.
                        var formerModels = syncChg.FormerModels?.Select(x => x as User).ToList();
                        var models = syncChg.Models?.Select(x => x as User).ToList();
                        var changes = models.GetChangesForDocuments(syncChg.Operation, null, formerModels);
                        this.changeBuffer.Push(changes);
                    }
                },
                OnSyncContextChanged = (syncCtx, chgOpe) =>
                {
                    // Context and target changes each become a single change tagged with that
                    // object's target host.
                    var changes = syncCtx.GetChangeOne(chgOpe, null, syncCtx.targetHost);
                    this.changeBuffer.Push(changes);
                },
                OnSyncTargetChanged = (syncTarget, chgOpe) =>
                {
                    var changes = syncTarget.GetChangeOne(chgOpe, null, syncTarget.targetHost);
                    this.changeBuffer.Push(changes);
                }
            };
            // The callbacks capture this service's change buffer, so each time the repository
            // invokes them they push into that same buffer.
            return this.repo.CreateSyncContextAsync(syncReq.targetHost, options);
        }

        /// <summary>
        /// Delete sync context.
        /// </summary>
        /// <param name="targetHost">target host</param>
        public Task DeleteSyncContext(string targetHost)
        {
            return repo.DeleteSyncContextAsync(targetHost);
        }
    }
}
