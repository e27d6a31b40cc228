/*
 * Wraps Couchbase Lite documents and write results for the repository layer, and exposes a generic
 * repository service that forwards each call to one CBLRenderServiceRepositoryCore built in its
 * constructor. Reads, queries and most sync calls run the core's synchronous methods on the thread
 * pool through Task.Run. The core is disposed when the host raises ApplicationStopped or when
 * Dispose is called. Sync contexts and targets are handled by the core's syncService, and batch
 * writes go through a CBLRepoBatchContext over the same core.
 */
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Couchbase.Lite;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLRepoDocument : IDbDocument
    {
        public Document Doc { get; }
        public CBLRepoDocument(Document dbDoc)
        {
            Doc = dbDoc;
        }

        public void Dispose()
        {
            // The null-conditional call means a wrapper built around a null document can still be
            // disposed without throwing.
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
            // The nullable ulong is unboxed to ulong and then cast to long, so a null input stays
            // null and a sequence such as 42 becomes 42L.
            SequenceNumber = sequenceNumber == null ? null : (long)(ulong)sequenceNumber;
        }

        /// <summary>
        /// Replaces change.cblSequenceNumbers with a list that runs parallel to results, so index i
        /// describes results[i]. For example, results of [CBL result with sequence 7, non-CBL
        /// result, CBL result with no sequence] give [7, null, null].
        /// </summary>
        public void PatchChange(IList<IDbOperationResult> results, Change change)
        {
            // 记录每一个文档的改变序列号
            // 空位置，代表这个文档未改变。

            change.cblSequenceNumbers = new List<long?>(results.Count());

            foreach (var rs in results)
            {
                if (rs is CBLRepoOperationResult cblSeq)
                {
                    change.cblSequenceNumbers.Add(cblSeq.SequenceNumber);
                }
                else
                {
                    change.cblSequenceNumbers.Add(null);
                }
            }
        }
    }

    /// <summary>
    /// Local Database management service
    /// The service provide operation on target couchbase-lite database
    /// and is able to sync with server...
    /// </summary>
    public class CBLRepositoryService<T> : IRepositoryService<T>, IDisposable where T : RenderServiceDocument
    {
        readonly ILogger<CBLRepositoryService<T>> _logger;

        private readonly CBLRenderServiceRepositoryCore _impl;
        private readonly CancellationTokenRegistration onStoppedRegist;
        public CBLRepositoryService(ILogger<CBLRepositoryService<T>> logger,
            IHostApplicationLifetime appLifetime,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            ICBLSyncService syncService,
            IDateTimeService dateTimeService, IHashService hashSvc)
        {
            _logger = logger;
            _impl = new CBLRenderServiceRepositoryCore(logger, locCfg, factory, syncService, dateTimeService, hashSvc);
            // The registration is kept so that Dispose can remove the ApplicationStopped callback
            // once the service has been disposed directly.
            onStoppedRegist = appLifetime.ApplicationStopped.Register(this.InternalDispose);
        }

        private void InternalDispose()
        {
            _impl?.Dispose();
        }

        public void Dispose()
        {
            this.InternalDispose();
            // InternalDispose runs before the registration is removed, so the core is released
            // even if the host never stops.
            onStoppedRegist.Dispose();
        }

        public CBLDatabase DB
        {
            get => _impl.DB;
        }

        public Task Initialize()
        {
            return Task.Run(() => _impl.Initialize());
        }

        public async Task<int> CountItems(ParameterSet searchParams)
        {
            var count = await Task.Run(() => _impl.QueryCount<T>(searchParams));
            return count;
        }

        public async Task<T> GetItem(string id)
        {
            // GetDocument returns a tuple, and only its second element, the typed model, is
            // returned to the caller.
            var item = await Task.Run(() => _impl.GetDocument<T>(id, true).Item2);
            return item;
        }

        public async Task<IEnumerable<T>> QueryItems(int? startAt, int? maxResults, Expression<Func<T, bool>>? expFilter = null,
                        Expression<Func<T, object>>? expOrder = null, bool bDecending = false)
        {
            var items = await Task.Run(() => _impl.QueryModels(startAt, maxResults, expFilter, expOrder, bDecending));
            return items;
        }

        public async Task<IEnumerable<T>> QueryItems(ParameterSet searchParams)
        {
            // QueryModels returns a tuple whose first element is a sequence of pairs, and the
            // Select keeps only the second element of each pair.
            var items = await Task.Run(() => _impl.QueryModels<T>(searchParams).Item1.Select(x => x.Item2));
            return items;
        }

        /// <summary>
        /// in batch operation
        /// </summary>
        public Task InBatchItem(Action<IBatchContext<T>> batchAction)
        {
            // A new batch context is created for each call, and InBatchAsync already returns a
            // Task, so it is not wrapped in Task.Run.
            var context = new CBLRepoBatchContext<T>(_impl);
            return context.InBatchAsync(batchAction);
        }

        /// <summary>
        /// Sync context access
        /// </summary>
        public Task<SyncContext?> GetSyncContextAsync(string targetHost)
        {
            return Task.Run(() => _impl.syncService.GetSyncContext(targetHost));
        }

        /// <summary>
        /// 获取所有已存在的同步上下文记录。
        /// </summary>
        public Task<List<SyncContext>> EnumSyncContextsAsync()
        {
            return Task.Run(() => _impl.syncService.EnumSyncContexts());
        }


        /// <summary>
        /// create a background sync context with peer
        /// </summary>
        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
        {
            // 附加过滤策略，排除掉SYSTEM文档及SystemDocIdPrefix开始的文档
            var newparam = (SyncContextParams)param.Clone();
            // A document with the id "SYSTEM", or one whose id starts with the core's
            // SystemDocIdPrefix, is rejected. Any other id goes to the caller's filter, and if no
            // filter was set it is accepted.
            newparam.Filter = (sfp) =>
            {
                if (sfp.DocId == "SYSTEM" || sfp.DocId.StartsWith(_impl.SystemDocIdPrefix))
                {
                    return false;
                }
                return param.Filter?.Invoke(sfp) ?? true;
            };
            // The sync service's method already returns a Task, so it is awaited directly rather
            // than run through Task.Run.
            return _impl.syncService.CreateSyncContextAsync(targetHost, newparam);
        }

        public Task DeleteSyncContextAsync(string targetHost)
        {
            return Task.Run(() => _impl.syncService.DeleteSyncContext(targetHost));
        }

        public Task<SyncTarget?> GetSyncTargetAsync(string targetHost)
        {
            return Task.Run(() => _impl.syncService.GetSyncTarget(targetHost));
        }

        /// <summary>
        /// 获取所有已存在的同步目标记录。
        /// </summary>
        public Task<List<SyncTarget>> EnumSyncTargetsAsync()
        {
            return Task.Run(() => _impl.syncService.EnumSyncTargets());
        }
    }
}
