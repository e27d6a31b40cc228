/*
 * Declares the storage contracts for identity documents: a repository that reads, queries and
 * counts them and manages sync contexts per target host, and a batch context handed to the
 * InBatchAsync callback for create, update, patch and delete calls.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Repository
{
    public interface IBatchContext
    {
        DateTime Modified { get; set; }
        IDbOperationResult CreateDocument<T>(T model) where T : class, IIdentityDocument;
        (IDbOperationResult result, T model) UpdateDocument<T>(IDbDocument dbDoc, T model) where T : class, IIdentityDocument;
        (IDbOperationResult result, T oldModel, T newModel) PatchDocument<T>(string docId, string docRev, JsonElement patch) where T : class, IIdentityDocument;
        (IDbOperationResult result, T oldModel) DeleteDocument<T>(string docId) where T : class, IIdentityDocument;
    }

    public interface IIdentityRepository : IDisposable
    {
        Task Initialize();

        /// <summary>
        /// Both lookups take an allowNotFound flag that defaults to false when omitted.
        /// </summary>
        DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, IIdentityDocument;
        Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, bool allowNotFound = false) where T : class, IIdentityDocument;
        Task InBatchAsync(Action<IBatchContext> action);

        /// <summary>
        /// Start and count are nullable, so paging can be left unspecified.
        /// </summary>
        Task<List<T>> QueryModelsAsync<T>(QueryExpression exp, int? start, int? count) where T : class, IIdentityDocument;
        Task<CountResult> CountAsync<T>(QueryExpression qe) where T : class, IIdentityDocument;

        /// <summary>
        /// Sync contexts and targets are keyed by the target host string.
        /// </summary>
        Task<SyncContext> GetSyncContextAsync(string targetHost);
        Task<List<SyncContext>> EnumSyncContextsAsync();
        Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param);
        Task DeleteSyncContextAsync(string targetHost);
        Task<SyncTarget> GetSyncTargetAsync(string targetHost);
        Task<List<SyncTarget>> EnumSyncTargetsAsync();
    }
}
