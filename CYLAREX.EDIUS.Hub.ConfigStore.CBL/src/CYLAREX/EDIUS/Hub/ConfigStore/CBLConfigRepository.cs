/*
 * Exposes the config repository interface over a single Couchbase Lite implementation object,
 * forwarding reads, queries, batches and sync calls to it. Most async variants just move the
 * synchronous call onto the thread pool with Task.Run. Document results are rewrapped so callers
 * see CBLRepoDocument instead of the raw database document. The implementation is disposed when
 * the host's ApplicationStopped fires or when Dispose is called.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public class CBLConfigRepository : IConfigRepository, IDisposable
    {
        protected readonly ILogger<CBLConfigRepository> logger;
        
        private CBLConfigRepositoryImpl impl;

        private CancellationTokenRegistration onStoppedRegist;

        public CBLConfigRepository(ILogger<CBLConfigRepository> logger, 
            ICBLLocationConfig locCfg, 
            ICBLFactory factory,
            IJsonPatchService jsonPatchSvc,
            ICBLSyncService syncSvc,
            IHostApplicationLifetime appLifetime)
        {
            this.logger = logger;
            // All work below goes through this one implementation instance, including its sync
            // service.
            impl = new CBLConfigRepositoryImpl(logger, locCfg, factory, jsonPatchSvc, syncSvc);

            // Tying disposal to ApplicationStopped releases the implementation at host shutdown
            // even if the container never calls Dispose.
            onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
        }

        private void InternalDispose()
        {
            impl?.Dispose();
        }

        public void Dispose()
        {
            InternalDispose();
            // Disposing the registration unhooks the stopped callback after a manual disposal.
            onStoppedRegist.Dispose();
        }

        public CBL.CBLDatabase DB { get => impl.DB; }

        public Task Initialize()
        {
            return Task.Run(() => impl.Initialize());
        }

        public DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, IConfigDocument
        {
            var result = impl.GetDocument<T>(docId, allowNotFound);
            // When the implementation returns no database document, dbDoc stays null instead of
            // becoming a wrapper around null.
            CBLRepoDocument doc = result.cblDocument != null ? new CBLRepoDocument(result.cblDocument) : null;

            return new DocumentResult<T>() { dbDoc = doc, model = result.model };
        }

        public Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, bool allowNotFound = false) where T : class, IConfigDocument
        {
            return Task.Run(() => this.GetDocument<T>(docId, allowNotFound));
        }

        public Task InBatchAsync(Action<IBatchContext> action)
        {
            // The context is built on the caller's thread. Only InBatch, and so the whole action,
            // runs on the thread pool.
            var batch_context = new CBLRepoBatchContext(impl);
            return Task.Run(() => batch_context.InBatch(action));
        }

        public List<string> QueryIds<T>(QueryExpression qe, int? start, int? count) where T : class, IConfigDocument
        {
            return impl.QueryIds<T>(qe, start, count);
        }

        public Task<List<string>> QueryIdsAsync<T>(QueryExpression qe, int? start, int? count) where T : class, IConfigDocument
        {
            return Task.Run(() => impl.QueryIds<T>(qe, start, count));
        }

        public List<T> QueryModels<T>(QueryExpression qe, int? start, int? count) where T : class, IConfigDocument
        {
            return impl.QueryModels<T>(qe, start, count);
        }

        public Task<List<T>> QueryModelsAsync<T>(QueryExpression qe, int? start, int? count) where T : class, IConfigDocument
        {
            // Unlike the other async methods, this one is passed straight through because the
            // implementation already offers an async query.
            return impl.QueryModelsAsync<T>(qe, start, count);
        }

        public Task<SyncContext> GetSyncContextAsync(string targetHost)
        {
            return Task.Run(() => impl.syncSvc.GetSyncContext(targetHost));
        }

        public Task<List<SyncContext>> EnumSyncContextsAsync()
        {
            return Task.Run(() => impl.syncSvc.EnumSyncContexts());
        }

        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
        {
            // The filter is replaced on a clone so the caller's params keep their own filter,
            // which the new filter still consults.
            var copy_param = (SyncContextParams)param.Clone();

            // filter system doc
            copy_param.Filter = sfp =>
            {
                // A document whose id starts with the system prefix is never synced, whatever the
                // caller's filter says, because false is returned before param.Filter runs.
                if (sfp.DocId.StartsWith(impl.SystemDocIdPrefix))
                {
                    return false;
                }

                // Without a caller filter, every non-system document passes.
                return param.Filter?.Invoke(sfp) ?? true;
            };

            return impl.syncSvc.CreateSyncContextAsync(targetHost, copy_param);
        }

        public Task DeleteSyncContextAsync(string targetHost)
        {
            return Task.Run(() => impl.syncSvc.DeleteSyncContext(targetHost));
        }

        public Task<SyncTarget> GetSyncTargetAsync(string targetHost)
        {
            return Task.Run(() => impl.syncSvc.GetSyncTarget(targetHost));
        }

        public Task<List<SyncTarget>> EnumSyncTargetsAsync()
        {
            return Task.Run(() => impl.syncSvc.EnumSyncTargets());
        }
    }
}
