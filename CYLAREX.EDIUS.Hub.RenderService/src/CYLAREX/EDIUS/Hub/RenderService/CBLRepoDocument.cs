/*
 * Adapts a Couchbase Lite database to the hub's repository interfaces. CBLRepositoryService<T>
 * creates a CBLRenderServiceRepositoryCore in its constructor and forwards every count, read,
 * query and sync-management call to it, mostly wrapped in Task.Run so the core's synchronous work
 * runs on the thread pool. Writes go through a CBLRepoBatchContext bound to that same core.
 * CBLRepoDocument lets a single database Document be disposed through IDbDocument, and
 * CBLRepoOperationResult carries a write's modified flag and sequence number. The core is disposed
 * when the host raises ApplicationStopped or when Dispose is called.
 */
using Couchbase.Lite;
using Couchbase.Lite.Sync;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Expression = System.Linq.Expressions.Expression;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class CBLRepoDocument : IDbDocument, IDisposable
    {
        public Document Doc { get; }

        public CBLRepoDocument(Document dbDoc)
        {
            Doc = dbDoc;
        }

        public void Dispose()
        {
            Doc?.Dispose();
        }
    }

    public class CBLRepoOperationResult : IJobDBOperationResult
    {
        public bool Modified { get; }

        public long? SequenceNumber { get; }

        public CBLRepoOperationResult(bool modified, ulong? sequenceNumber = null)
        {
            Modified = modified;
            // A null sequence number stays null; any other value is converted from ulong to long.
            SequenceNumber = (long?)sequenceNumber;
        }

        /// <summary>
        /// Builds one entry per result, in the same order, and ignores this instance's own values:
        /// results [CBL result with sequence 5, some other result type] give [5, null].
        /// </summary>
        public void PatchChange(IList<IDbOperationResult> results, Change change)
        {
            change.cblSequenceNumbers = new List<long?>(results.Count());
            foreach(var item in results)
            {
                if(item is CBLRepoOperationResult r)
                    change.cblSequenceNumbers.Add(r.SequenceNumber);
                else
                    change.cblSequenceNumbers.Add(null);
            }
        }
    }

    public class CBLRepositoryService<T> : IRepositoryService<T>, IDisposable
        where T : RenderServiceDocument
    {
        readonly private Microsoft.Extensions.Logging.ILogger<CBLRepositoryService<T>> _logger;
        readonly private CBLRenderServiceRepositoryCore _impl;
        readonly private CancellationTokenRegistration onStoppedRegist;

        public CBLRepositoryService(
            Microsoft.Extensions.Logging.ILogger<CBLRepositoryService<T>> logger,
            IHostApplicationLifetime appLifetime,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            ICBLSyncService syncService,
            IDateTimeService dateTimeService,
            IHashService hashSvc
            )
        {
            _logger = logger;
            _impl = new(logger, locCfg, factory, syncService, dateTimeService, hashSvc);
            // Disposal is tied to host shutdown; Dispose below calls InternalDispose and then
            // removes this registration, so the core can be disposed through either path.
            this.onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
        }

        private void InternalDispose()
        {
            _impl?.Dispose();
        }

        public void Dispose()
        {
            InternalDispose();
            onStoppedRegist.Dispose();
        }

        public CBLDatabase DB => _impl.DB;

        public Task Initialize()
        {
            // This util needs to block for a while.
            return Task.Run(() =>
            {
                _impl.Initialize();
            });
        }

        public async Task<int> CountItems(ParameterSet searchParams)
        {
            var ret = await Task.Run(() =>
            {
                return _impl.QueryCount<T>(searchParams);
            });
            return ret;
        }

        public async Task<T> GetItem(string id)
        {
            var ret = await Task.Run(() =>
            {
                // Only the model in Item2 of the returned pair is handed back; the other item is
                // dropped.
                return _impl.GetDocument<T>(id, true).Item2;
            });
            return ret;
        }

        public async Task<IEnumerable<T>> QueryItems(ParameterSet searchParams)
        {
            var ret = await Task.Run(() =>
            {
                var r = _impl.QueryModels<T>(searchParams);
                // Item1 of the query result is a sequence of pairs, and only each pair's model
                // (Item2) is kept.
                return r.Item1.Select(x=>x.Item2).AsEnumerable();
            });
            return ret;
        }

        public Task InBatchItem(Action<IBatchContext<T>> batchAction)
        {
            // Each call gets a new batch context, but every context shares the one core.
            var ret = new CBLRepoBatchContext<T>(_impl);
            return ret.InBatchAsync(batchAction);
        }

        public Task<SyncContext> GetSyncContextAsync(string targetHost)
        {
            // The sync-service calls are synchronous, so each one is moved onto the thread pool.
            return Task.Run(() => _impl.syncService.GetSyncContext(targetHost));
        }
        public Task<List<SyncContext>> EnumSyncContextsAsync()
        {
            return Task.Run(() => _impl.syncService.EnumSyncContexts());
        }
        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
        {
            // Some filtering processes are necessary here. For example, system documents must not be synchronized.
            var newParam = (SyncContextParams)param.Clone();

            newParam.Filter = (SyncFilterParams sfp) =>
            {
                // The document named "SYSTEM" and any id starting with the core's system prefix
                // are rejected before the caller's filter is consulted.
                if (sfp.DocId == "SYSTEM" || sfp.DocId.StartsWith(_impl.SystemDocIdPrefix))
                {
                    return false;
                }

                // If the client has specified a filter, then it must also be tested.
                return param.Filter?.Invoke(sfp) ?? true;
            };

            // Returned directly without Task.Run because the sync service already provides an
            // async method.
            return _impl.syncService.CreateSyncContextAsync(targetHost, newParam);
        }

        public Task DeleteSyncContextAsync(string targetHost)
        {
            return Task.Run(() => _impl.syncService.DeleteSyncContext(targetHost));
        }

        public Task<SyncTarget> GetSyncTargetAsync(string targetHost)
        {
            return Task.Run(() => _impl.syncService.GetSyncTarget(targetHost));
        }

        public Task<List<SyncTarget>> EnumSyncTargetsAsync()
        {
            return Task.Run(() => _impl.syncService.EnumSyncTargets());
        }
    }
}
