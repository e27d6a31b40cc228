/*
 * Contracts for the identity store and the user service. IIdentityRepository reads single
 * documents (synchronously or asynchronously), queries and counts them, and manages sync contexts
 * and sync targets keyed by target host. Writes go through InBatchAsync, which hands an
 * IBatchContext to a caller-supplied callback. Each write on that context returns an
 * IDbOperationResult, plus the previous model for update, patch and delete, and also the new model
 * for patch. IUserService exposes user operations over the same model types.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    /// <summary>
    /// Handed to the callback given to InBatchAsync. Create, update, patch and delete all work on
    /// IIdentityDocument models, and Modified is a settable timestamp on the batch.
    /// </summary>
    public interface IBatchContext
    {
        DateTime Modified { get; set; }

        /// <summary>
        /// Create returns only the operation result. The tuple-returning members after it also
        /// return the document as it was before the change.
        /// </summary>
        CYLAREX.EDIUS.Hub.Repository.IDbOperationResult CreateDocument<T>(T model) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;

        (CYLAREX.EDIUS.Hub.Repository.IDbOperationResult result, T prev) UpdateDocument<T>(IDbDocument dbDoc, T model) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;

        (CYLAREX.EDIUS.Hub.Repository.IDbOperationResult result, T prev, T cur) PatchDocument<T>(string docId, string docRev, JsonElement patch) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;

        (CYLAREX.EDIUS.Hub.Repository.IDbOperationResult result, T prev) DeleteDocument<T>(string docId) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;
    }

    /// <summary>
    /// Disposable, so whoever creates an implementation owns its disposal. Initialize is
    /// asynchronous and returns only a Task.
    /// </summary>
    public interface IIdentityRepository : IDisposable
    {
        Task Initialize();

        /// <summary>
        /// allowNotFound defaults to false. Callers pass true when a missing document is an
        /// acceptable outcome rather than an error case.
        /// </summary>
        DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;
        Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, bool allowNotFound = false) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;
        /// <summary>
        /// The callback is a synchronous Action even though the method itself returns a Task.
        /// </summary>
        Task InBatchAsync(Action<IBatchContext> action);
        /// <summary>
        /// start and count are nullable, so a caller can omit paging entirely.
        /// </summary>
        Task<List<T>> QueryModelsAsync<T>(QueryExpression exp, int? start, int? count) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;
        Task<CountResult> CountAsync<T>(QueryExpression qe) where T : class, CYLAREX.EDIUS.Hub.Models.IIdentityDocument;

        /// <summary>
        /// Sync contexts are addressed by target host. Create takes SyncContextParams, and delete
        /// takes only the host.
        /// </summary>
        Task<SyncContext> GetSyncContextAsync(string targetHost);

        Task<List<SyncContext>> EnumSyncContextsAsync();

        Task<SyncContext> CreateSyncContextAsync(string targetHost, CYLAREX.EDIUS.Hub.Repository.SyncContextParams param);

        Task DeleteSyncContextAsync(string targetHost);


        Task<SyncTarget> GetSyncTargetAsync(string targetHost);

        Task<List<SyncTarget>> EnumSyncTargetsAsync();

    }

    public interface IUserService
    {
        /// <summary>
        /// Takes only an id and a name at sign-in, unlike UpdateUserAsync which takes a whole User
        /// model.
        /// </summary>
        Task UpdateUserAtSignInAsync(string id, string name);
        Task<User> GetUserAsync(string id);
        Task<IEnumerable<User>> GetUsersAsync(int? startAt, int? maxResults);
        Task<User> UpdateUserAsync(string id, User model);
        /// <summary>
        /// rev is passed with the JSON patch alongside the id, matching the docRev argument of
        /// IBatchContext.PatchDocument.
        /// </summary>
        Task<User> PatchUserAsync(string id, string rev, JsonElement patch);
        Task DeleteUserAsync(string id);

        Task<CountResult> CountUsersAsync();
        Task<UserBulkResponse> UserBulkOperationAsync(UserBulkRequest bulkReq);
    }
}
