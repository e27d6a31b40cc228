using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// CBL repository batch script context.
    /// </summary>
    /// <typeparam name="T">Type of database documents</typeparam>
    public class CBLRepoBatchContext<T> : IBatchContext<T> where T : RenderServiceDocument
    {
        /// <summary>
        /// Set anew on each InBatchAsync call and handed to the core for every document operation,
        /// so the operations below belong inside the action passed to InBatchAsync.
        /// </summary>
        protected ICBLBatchContext context;

        private CBLRenderServiceRepositoryCore core;

        public CBLRepoBatchContext(CBLRenderServiceRepositoryCore core)
        {
            this.core = core;
        }

        /// <summary>
        /// Create repository batch script context.
        /// </summary>
        /// <param name="action">Batch of operate database documents</param>
        public Task InBatchAsync(Action<IBatchContext<T>> action)
        {
            // The batch context, the shared Modified stamp and the action all run inside one
            // database batch; overlapping InBatchAsync calls on the same instance would overwrite
            // these fields for each other.
            return core.DB.InBatchAsync((ICBLBatchContext context) =>
            {
                // One timestamp per batch, taken before the action runs, so every update and patch
                // in the same batch carries the same modified time.
                Modified = DateTime.UtcNow;
                this.context = context;
                action(this);
            });
        }

        /// <summary>
        /// Modified.
        /// </summary>
        public DateTime Modified { get; set; }

        /// <summary>
        /// Create document.
        /// </summary>
        /// <param name="model">document model</param>
        public IJobDBOperationResult CreateDocument(T model)
        {
            IJobDBOperationResult result;

            // Only the operation result is returned; the second item of the core's tuple is
            // dropped.
            result = core.CreateDocument(context, model).Item1;

            return result;
        }

        /// <summary>
        /// Update document.
        /// </summary>
        /// <param name="dbDoc_">document model</param>
        /// <param name="model">document model</param>
        /// <returns>Document update result and updated document model</returns>
        public (IJobDBOperationResult, T) UpdateDocument(IDbDocument dbDoc_, T model)
        {
            // Documents that are not a CBLRepoDocument come through as a null doc, and the core
            // decides what a null doc means.
            var dbDoc = dbDoc_ as CBLRepoDocument;
            var doc = dbDoc?.Doc;

            var result = core.UpdateDocument(context, Modified, doc, model);

            return (result.Item1, result.Item2);
        }

        /// <summary>
        /// Partial update document. Documents to update use a patch document.
        /// </summary>
        /// <param name="docId">docId</param>
        /// <param name="docRev">docRev</param>
        /// <param name="patch">Document patch</param>
        /// <returns>Document update result, document model before update, updated document model</returns>
        public (IJobDBOperationResult, T oldModel, T newModel) PatchDocument(string docId, string docRev, JsonPatchDocument<T> patch)
        {
            // Modified and the batch context are passed so the patch takes the batch timestamp;
            // docRev goes to the core with the id.
            var result = core.PatchDocument(context, Modified, docId, docRev, patch);

            return (result.Item1, result.Item2, result.Item3);
        }

        /// <summary>
        /// If your doc exists, you can delete it. If there is no doc, it will not be processed.
        /// </summary>
        /// <param name="dbDoc_">Document to be deleted</param>
        /// <param name="model">oldModel</param>
        /// <returns>
        /// Database document operation result.
        /// Only DeleteFatality is used for delete document.
        /// </returns>
        public IJobDBOperationResult DeleteDocument(IDbDocument dbDoc_, T model)
        {
            // As with UpdateDocument, a foreign IDbDocument becomes a null doc, which the summary
            // says is left unprocessed.
            var dbDoc = dbDoc_ as CBLRepoDocument;
            var doc = dbDoc?.Doc;

            return core.DeleteDocument(context, doc, model);
        }

        /// <summary>
        /// Delete document.
        /// </summary>
        /// <param name="docId">document id</param>
        /// <returns>Document delete result and deleted document model</returns>
        public (IJobDBOperationResult, T) DeleteDocument(string docId)
        {
            var result = core.DeleteDocument<T>(context, docId);

            return (result.Item1, result.Item2);
        }

        /// <summary>
        /// Get one document from the document key.
        /// </summary>
        /// <param name="docId">document id</param>
        /// <returns>An information of document found by docId and Document Model converted document</returns>
        public (IDbDocument Document, T Model) GetDocument(string docId)
        {
            // This read takes no batch context, unlike the writes above, and always wraps the doc
            // in a new CBLRepoDocument even when the lookup finds nothing.
            var result = core.GetDocument<T>(docId, false);
            var doc = result.Item1;
            var model = result.Item2;

            return (new CBLRepoDocument(doc), model);
        }

        /// <summary>
        /// Search the document by parameters and return list.
        /// </summary>
        /// <param name="searchParams">search parameters</param>
        /// <returns>Search results (document pair and number of data)</returns>
        public (IEnumerable<(IDbDocument Document, T Model)>, int) SearchDocument(ParameterSet searchParams)
        {
            return core.QueryModels<T>(searchParams);
        }

        /// <summary>
        /// Search the document by parameters and return count.
        /// </summary>
        /// <param name="searchParams">search parameters</param>
        /// <returns>Number of data</returns>
        public int CountDocument(ParameterSet searchParams)
        {
            return core.QueryCount<T>(searchParams);
        }
    }
}
