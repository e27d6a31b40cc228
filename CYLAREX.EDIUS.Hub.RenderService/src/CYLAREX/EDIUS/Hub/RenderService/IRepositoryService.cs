/*
 * Defines storage contracts for render service documents: an asynchronous repository for counting,
 * fetching and querying items and managing sync contexts and targets per target host, plus a batch
 * context whose synchronous document operations run inside the action passed to InBatchItem.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    using Atlas.Service.Utility;
    using Microsoft.AspNetCore.JsonPatch;

    public interface IRepositoryService<T> where T: RenderServiceDocument
    {
        /// <summary>
        /// Takes the same ParameterSet as QueryItems, so one set of search parameters can drive
        /// both a count and a query.
        /// </summary>
        Task<int> CountItems(ParameterSet searchParams);
        Task<T> GetItem(string id);
        Task<IEnumerable<T>> QueryItems(ParameterSet searchParams);
        /// <summary>
        /// Runs the action inside one batch against the document store.
        /// </summary>
        Task InBatchItem(Action<IBatchContext<T>> action);
        Task Initialize();
        Task<SyncContext> GetSyncContextAsync(string targetHost);
        Task<List<SyncContext>> EnumSyncContextsAsync();
        Task<SyncContext> CreateSyncContextAsync(string targetHost, CYLAREX.EDIUS.Hub.Repository.SyncContextParams param);
        Task DeleteSyncContextAsync(string targetHost);
        Task<SyncTarget> GetSyncTargetAsync(string targetHost);
        Task<List<SyncTarget>> EnumSyncTargetsAsync();

    }

    public interface IBatchContext<T> where T: RenderServiceDocument
    { 
        DateTime Modified { get; set; }
        /// <summary>
        /// Methods return an operation result together with the documents involved.
        /// </summary>
        IJobDBOperationResult CreateDocument(T model);
        (IJobDBOperationResult, T) UpdateDocument(IDbDocument dbDoc, T model);
        (IJobDBOperationResult, T oldModel, T newModel) PatchDocument(string docId, string docRev, JsonPatchDocument<T> patch);
        /// <summary>
        /// This overload needs the stored document and model already in hand, while the other
        /// overload looks the document up by id and returns a model too.
        /// </summary>
        IJobDBOperationResult DeleteDocument(IDbDocument dbDoc, T model);
        (IJobDBOperationResult, T) DeleteDocument(string docId);
        (IDbDocument Document, T Model) GetDocument(string docid);
        (IEnumerable<(IDbDocument Document, T Model)>, int) SearchDocument(ParameterSet searchParams);
        /// <summary>
        /// Synchronous counterpart of the repository's CountItems, over the same ParameterSet.
        /// </summary>
        int CountDocument(ParameterSet searchParams);
    }
}
