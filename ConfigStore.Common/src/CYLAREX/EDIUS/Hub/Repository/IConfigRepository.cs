/*
 * Declares the storage contract for configuration documents: single reads, filtered and paged
 * queries, grouped writes and per-host sync context and target management. Document writes are
 * exposed only through the IBatchContext passed to InBatchAsync's action. Every document method is
 * limited to reference types implementing IConfigDocument.
 */
using System;
using CYLAREX.EDIUS.Hub.Models;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Repository
{
    public interface IBatchContext
    {
        public DateTime Modified { get; set; }
        public IDbOperationResult CreateDocument<T>(T model) where T : class, IConfigDocument;

        /// <summary>
        /// Update and delete by document take the stored IDbDocument, such as the dbDoc of a
        /// DocumentResult from GetDocument, along with the model.
        /// </summary>
        public (IDbOperationResult, T) UpdateDocument<T>(IDbDocument dbDoc, T model) where T : class, IConfigDocument;

        /// <summary>
        /// The patch path needs only the ID, revision and JSON patch, and unlike the other writes
        /// its repository result is nullable.
        /// </summary>
        public (IDbOperationResult?, T, T) PatchDocument<T>(string docId, string docRev, JsonElement patch) where T : class, IConfigDocument;

        public IDbOperationResult DeleteDocument<T>(IDbDocument dbDoc, T model) where T : class, IConfigDocument;

        /// <summary>
        /// Deleting by ID alone returns a nullable model alongside the result.
        /// </summary>
        public (IDbOperationResult, T?) DeleteDocument<T>(string docId) where T : class, IConfigDocument;


    }

    public interface IConfigRepository : IDisposable
    {
        public Task Initialize();

        /// <summary>
        /// allowNotFound defaults to false. Each read returns a DocumentResult, which should be
        /// disposed to release its dbDoc.
        /// </summary>
        public DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, IConfigDocument;
        public Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, bool allowNotFound = false) where T : class, IConfigDocument;

        public Task InBatchAsync(Action<IBatchContext> action);


        /// <summary>
        /// start and count are nullable paging bounds; QueryIds returns only IDs, and QueryModels
        /// returns the models.
        /// </summary>
        public List<string> QueryIds<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;
        public Task<List<string>> QueryIdsAsync<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;

        public List<T> QueryModels<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;
        public Task<List<T>> QueryModelsAsync<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;

        // シンクコンテキスト
        public Task<SyncContext> GetSyncContextAsync(string targetHost);
        /// <summary>
        /// Sync contexts are keyed by target host: create takes SyncContextParams, while get and
        /// delete take only the host.
        /// </summary>
        public Task<List<SyncContext>> EnumSyncContextsAsync();
        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param);
        public Task DeleteSyncContextAsync(string targetHost);

        // シンク対象
        public Task<SyncTarget> GetSyncTargetAsync(string targetHost);
        /// <summary>
        /// Sync targets are read-only in this interface, fetched by host or enumerated.
        /// </summary>
        public Task<List<SyncTarget>> EnumSyncTargetsAsync();
    }

}
