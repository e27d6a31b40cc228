/*
 * Registers the Couchbase Lite identity repository and adapts it to the repository interfaces.
 * CBLIdentityRepository is a singleton facade: it forwards reads, queries and counts to one
 * CBLIdentityRepositoryImpl, moves blocking calls onto the thread pool, and disposes the impl when
 * the host stops. Writes go through CBLRepoBatchContext, which opens a database batch and passes
 * the batch handle and one shared timestamp to each impl call. Write results carry Couchbase
 * sequence numbers, which CBLRepoOperationResult copies onto a Change in the same order as the
 * operations.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

using Couchbase.Lite.Sync;
using Couchbase.Lite;
using Microsoft.Extensions.Hosting;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Repository;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public static class CBLIdentityExtensions
    {
        /// <summary>
        /// Wires the repository, the CBL config built from the identity service's schema versions,
        /// the factory, data migration and the sync service, and returns the same collection so
        /// calls can be chained.
        /// </summary>
        public static IServiceCollection AddCouchbaseLite(this IServiceCollection services, string serviceDataDirName)
        {
            services.AddSingleton<IIdentityRepository, CBLIdentityRepository>();

            // CBL
            services.AddCBLConfig(
                    serviceDataDirName: serviceDataDirName,
                    versions: DBSchemaVersionDefinition.IdentityService.CurrentDataVersions,
                    noBackupVersions: DBSchemaVersionDefinition.IdentityService.NoBackupVerions
                )
                .AddSingleton<ICBLFactory, CBLFactory>()
                .AddTransient<IDBDataMigration, CBLDBDataMigration>()
                .AddCBLSyncService();

            return services;
        }

        /// <summary>
        /// The type must carry IdentityDocTypeAttribute; if it does not, attr is null and reading
        /// DocType throws NullReferenceException.
        /// </summary>
        public static IdentityDocType GetIdentityDocType(this Type type)
        {
            IdentityDocTypeAttribute attr = (IdentityDocTypeAttribute)Attribute
                .GetCustomAttribute(type, typeof(IdentityDocTypeAttribute));

            return attr.DocType;
        }
    }

    /// <summary>
    /// Disposing this wrapper disposes the Couchbase document it holds, so whoever receives one
    /// from GetDocument must dispose it.
    /// </summary>
    public class CBLRepoDocument : IDbDocument, IDisposable
    {
        public Couchbase.Lite.Document Doc { get; }

        public CBLRepoDocument(Couchbase.Lite.Document dbDoc)
        {
            Doc = dbDoc;
        }

        public void Dispose()
        {
            Doc?.Dispose();
        }
    }

    public class CBLRepoOperationResult : IDbOperationResult
    {
        public bool Modified { get; }
        /// <summary>
        /// Couchbase gives an unsigned sequence, and this stores it as a signed long; null stays
        /// null when there is no sequence.
        /// </summary>
        public long? SequenceNumber { get; }

        public CBLRepoOperationResult(bool modified, ulong? sequenceNumber = null)
        {
            Modified = modified;
            SequenceNumber = sequenceNumber == null ? null : (long)sequenceNumber;
        }

        /// <summary>
        /// Ignores this instance's own values and rebuilds change.cblSequenceNumbers index by index
        /// from results; for example, a CBL result with sequence 5 followed by a non-CBL result
        /// gives [5, null].
        /// </summary>
        public void PatchChange(IList<IDbOperationResult> results, Change change)
        {
            change.cblSequenceNumbers = new List<long?>(results.Count());

            foreach (IDbOperationResult opRes in results)
            {
                if (opRes is CBLRepoOperationResult r)
                    change.cblSequenceNumbers.Add(r.SequenceNumber);
                else
                    change.cblSequenceNumbers.Add(null);
            }
        }
    }

    /// <summary>
    /// Holds per-batch state, so each batch needs its own instance, and the document methods work
    /// only inside the action passed to InBatch.
    /// </summary>
    public class CBLRepoBatchContext : IBatchContext
    {
        protected ICBLBatchContext context;
        private CBLIdentityRepositoryImpl impl;

        public CBLRepoBatchContext(CBLIdentityRepositoryImpl impl)
        {
            this.impl = impl;
        }

        public void InBatch(Action<IBatchContext> action)
        {
            // The batch handle and timestamp are set inside the callback because the handle exists
            // only while the batch runs; before InBatch, context is null.
            impl.DB.InBatch((context) =>
            {
                // Every document written in this batch gets this one UTC timestamp.
                this.Modified = DateTime.UtcNow;
                this.context = context;

                action.Invoke(this);
            });
        }

        public DateTime Modified { get; set; }

        public IDbOperationResult CreateDocument<T>(T model) where T : class, IIdentityDocument
            => impl.CreateDocument(context, Modified, model);

        public (IDbOperationResult, T) UpdateDocument<T>(IDbDocument dbDoc_, T model) where T : class, IIdentityDocument
        {
            // A dbDoc_ that is not a CBLRepoDocument reaches the impl as a null document.
            var doc = (dbDoc_ as CBLRepoDocument)?.Doc;
            var r = impl.UpdateDocument(context, Modified, doc, model);
            return (r.Item1, r.Item2);
        }

        public (IDbOperationResult, T, T) PatchDocument<T>(string docId, string docRev, JsonElement patch)
            where T : class, IIdentityDocument
        {
            var r = impl.PatchDocument<T>(context, Modified, docId, docRev, patch);
            return (r.Item1, r.Item2, r.Item3);
        }

        public (IDbOperationResult, T) DeleteDocument<T>(string docId) where T : class, IIdentityDocument
        {
            var r = impl.DeleteDocument<T>(context, docId);
            return (r.Item1, r.Item2);
        }
    }

    public class CBLIdentityRepository : IIdentityRepository, IDisposable
    {
        protected readonly ILogger<CBLIdentityRepository> logger;

        private CBLIdentityRepositoryImpl impl;

        /// <summary>
        /// Dispose removes this registration so the stop callback cannot run on an instance that is
        /// already disposed.
        /// </summary>
        private CancellationTokenRegistration onStoppedRegist;

        public CBLIdentityRepository(
            ILogger<CBLIdentityRepository> logger,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            IJsonPatchService jsonPatchSvc,
            ICBLSyncService syncSvc,
            IHostApplicationLifetime appLifetime)
        {
            this.logger = logger;

            this.impl = new CBLIdentityRepositoryImpl(logger, locCfg, factory, jsonPatchSvc, syncSvc);
            // Releases the database when the host stops, even if the container never disposes this
            // singleton.
            this.onStoppedRegist = appLifetime.ApplicationStopped.Register(this.InternalDispose);
        }

        private void InternalDispose()
        {
            impl?.Dispose();
        }

        public void Dispose()
        {
            this.InternalDispose();
            this.onStoppedRegist.Dispose();
        }

        public CBLDatabase DB { get => impl.DB; }

        /// <summary>
        /// Runs the blocking impl initialization on a thread pool thread so the caller can await
        /// it.
        /// </summary>
        public Task Initialize()
        {
            return Task.Run(() =>
            {
                impl.Initialize();
            });
        }

        public DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, IIdentityDocument
        {
            var r = impl.GetDocument<T>(docId, allowNotFound);
            // Wraps the raw document only when one was found; with allowNotFound, dbDoc can be
            // null.
            var doc = r.Item1 == null ? null : new CBLRepoDocument(r.Item1);

            return new DocumentResult<T>()
            {
                dbDoc = doc,
                model = r.Item2,
            };
        }

        public Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, bool allowNotFound = false)
            where T : class, IIdentityDocument
            => Task.Run(() => GetDocument<T>(docId, allowNotFound));

        public Task InBatchAsync(Action<IBatchContext> action)
        {
            // A new context per call keeps concurrent batches from overwriting each other's handle
            // and timestamp.
            var context = new CBLRepoBatchContext(impl);
            return Task.Run(() => context.InBatch(action));
        }


        public Task<List<T>> QueryModelsAsync<T>(QueryExpression qe, int? start, int? count)
           where T : class, IIdentityDocument
           => impl.QueryModelsAsync<T>(qe, start, count);


        public Task<CountResult> CountAsync<T>(QueryExpression qe) where T : class, IIdentityDocument
            => Task.Run(() => this.impl.Count<T>(qe));


        // ISyncService implementation
        public Task<SyncContext> GetSyncContextAsync(string targetHost)
            => Task.Run(() => this.impl.syncSvc.GetSyncContext(targetHost));

        public Task<List<SyncContext>> EnumSyncContextsAsync()
            => Task.Run(() => this.impl.syncSvc.EnumSyncContexts());

        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
        {
            // Works on a clone so the caller's params keep their own filter.
            var param2 = (SyncContextParams)param.Clone();
            param2.Filter = (sfp) =>
            {
                // Documents whose ids start with the system prefix are never replicated, whatever
                // the caller's filter says.
                if (sfp.DocId.StartsWith(impl.SystemDocIdPrefix))
                    return false;

                // Otherwise the caller's original filter decides, and with no filter every
                // document is accepted.
                return param.Filter?.Invoke(sfp) ?? true;
            };
            return this.impl.syncSvc.CreateSyncContextAsync(targetHost, param2);
        }

        public Task DeleteSyncContextAsync(string targetHost)
            => Task.Run(() => this.impl.syncSvc.DeleteSyncContext(targetHost));

        public Task<SyncTarget> GetSyncTargetAsync(string targetHost)
            => Task.Run(() => this.impl.syncSvc.GetSyncTarget(targetHost));

        public Task<List<SyncTarget>> EnumSyncTargetsAsync()
            => Task.Run(() => this.impl.syncSvc.EnumSyncTargets());
    }
}
