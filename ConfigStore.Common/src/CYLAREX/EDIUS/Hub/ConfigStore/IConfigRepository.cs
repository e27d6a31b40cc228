/*
 * Declares the storage contract for configuration documents. It covers loading a document together
 * with its database handle, making writes inside a batch context, querying ids or models by a
 * QueryExpression with optional paging, and managing sync contexts and targets per host.
 * DocumentResult pairs the database document with its model and disposes the database document
 * along with it. The handle-based IBatchContext update and delete take the IDbDocument obtained
 * from a read, so that read comes first. IModelService declares the steps that prepare models
 * before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;


namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    /// <summary>
    /// Dispose releases only dbDoc and skips it when it is null; the model is not touched.
    /// </summary>
    public class DocumentResult<T> :IDisposable
    {
        public IDbDocument dbDoc;
        public T model;

        public void Dispose() { dbDoc?.Dispose(); }
    }

    public interface IConfigRepository : IDisposable
    {
        Task Initialize();

        DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, IConfigDocument;
        Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, bool allowNotFound = false) where T : class, IConfigDocument;

        /// <summary>
        /// Every write in the batch goes through the IBatchContext handed to action.
        /// </summary>
        Task InBatchAsync(Action<IBatchContext> action);

        /// <summary>
        /// start and count are nullable; only QueryModels defaults them to null, and the other
        /// query methods require both to be passed.
        /// </summary>
        List<string> QueryIds<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;
        Task<List<string>> QueryIdsAsync<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;
        List<T> QueryModels<T>(QueryExpression exp, int? start = null, int? count = null) where T : class, IConfigDocument;
        Task<List<T>> QueryModelsAsync<T>(QueryExpression exp, int? start, int? count) where T : class, IConfigDocument;

        #region SyncContext, SyncTarget

        Task<SyncContext> GetSyncContextAsync(string targetHost);
        Task<List<SyncContext>> EnumSyncContextsAsync();
        Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param);
        Task DeleteSyncContextAsync(string targetHost);
        Task<SyncTarget> GetSyncTargetAsync(string targetHost);
        Task<List<SyncTarget>> EnumSyncTargetsAsync();
        
        #endregion
    }

    public interface IBatchContext
    {
        DateTime Modified { get; set; }

        IDbOperationResult CreateDocument<T>(T model) where T : class, IConfigDocument;
        (IDbOperationResult dbOperationResult, T formerModel) UpdateDocument<T>(IDbDocument dbDoc, T model) where T: class, IConfigDocument;
        (IDbOperationResult result, T oldModel, T newModel) PatchDocument<T>(string docId, string docRev, System.Text.Json.JsonElement patch) where T: class, IConfigDocument;
        IDbOperationResult DeleteDocument<T>(IDbDocument dbDoc, T model) where T : class, IConfigDocument;
        (IDbOperationResult result, T model) DeleteDocument<T>(string docId) where T : class, IConfigDocument;
    }

    public interface IModelService
    {
        /// <summary>
        /// Both methods return the timestamp they actually applied, which is the current time when
        /// none is passed.
        /// </summary>
        DateTime SetupNewModel<T>(T model, DateTime? created, string user);
        DateTime MakeupModel<T>(T model, T sourceModel, DateTime? modified);
    }
}
