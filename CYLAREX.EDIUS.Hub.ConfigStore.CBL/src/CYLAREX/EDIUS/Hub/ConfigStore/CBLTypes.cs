/*
 * Adapts Couchbase Lite documents, write results and batches to the repository's database-neutral
 * interfaces. A batch context wraps the implementation, and InBatch opens a database batch, stamps
 * one UTC modification time and keeps the database's batch context. Create, update and patch calls
 * made by the action pass both values, while deletes pass only the context. As a result, all
 * writes in one batch share one timestamp.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public class CBLRepoDocument : IDbDocument, IDisposable
    {
        public Couchbase.Lite.Document Doc { get; }

        public CBLRepoDocument(Couchbase.Lite.Document dbDoc)
        {
            this.Doc = dbDoc;
        }

        public void Dispose()
        {
            Doc?.Dispose();
        }
    }

    public class CBLRepoOperationResult : IDbOperationResult
    {
        public bool Modified { get; }
        public long? SequenceNumber { get; }

        public CBLRepoOperationResult(bool modified, ulong? sequenceNumber = null)
        {
            Modified = modified;
            // The unsigned database sequence is cast to long. A value above long.MaxValue wraps to
            // negative in the default unchecked context.
            SequenceNumber = sequenceNumber == null ? null : (long)sequenceNumber.Value;
        }

        /// <summary>
        /// Builds one entry per result, in order, so the list lines up by index with results. A
        /// result that is not from this store gives null, so [CBL seq 5, other] becomes [5, null].
        /// </summary>
        public void PatchChange(IList<IDbOperationResult> results, Change change)
        {
            change.cblSequenceNumbers = new System.Collections.Generic.List<long?>(results.Count());

            foreach (var op_result in results)
            {
                var result = op_result as CBLRepoOperationResult;

                if (result != null)
                {
                    change.cblSequenceNumbers.Add(result.SequenceNumber);
                }
                else
                {
                    change.cblSequenceNumbers.Add(null);
                }
            }
        }
    }

    public class CBLRepoBatchContext : IBatchContext
    {
        protected CBL.ICBLBatchContext context;
        private CBLConfigRepositoryImpl impl;

        public CBLRepoBatchContext(CBLConfigRepositoryImpl impl)
        {
            this.impl = impl;
        }

        public void InBatch(Action<IBatchContext> action)
        {
            impl.DB.InBatch((context) =>
            {
                // The timestamp is taken once per batch, inside the database batch callback, so
                // every write in that batch carries the same Modified value.
                this.Modified = DateTime.UtcNow;
                // The document methods read this field, so they are meant to be called from within
                // the action. Before InBatch runs, it is null.
                this.context = context;

                action(this);
            });
        }

        public DateTime Modified { get; set; }

        public IDbOperationResult CreateDocument<T>(T model) where T : class, IConfigDocument
        {
            return impl.CreateDocument<T>(context, Modified, model);
        }

        public (IDbOperationResult dbOperationResult, T formerModel) UpdateDocument<T>(IDbDocument dbDoc_, T model)
            where T : class, IConfigDocument
        {
            // A document that is not a CBLRepoDocument becomes null here instead of throwing.
            var dbDoc = (((dbDoc_ as CBLRepoDocument)?.Doc));

            var result = impl.UpdateDocument<T>(context, Modified, dbDoc, model);

            return (result.result, result.model);
        }

        public (IDbOperationResult result, T oldModel, T newModel) PatchDocument<T>(string docId, string docRev, System.Text.Json.JsonElement patch)
            where T : class, IConfigDocument
        {
            var result = impl.PatchDocument<T>(context, Modified, docId, docRev, patch);

            return (result.result, result.oldModel, result.newModel);
        }

        public IDbOperationResult DeleteDocument<T>(IDbDocument dbDoc_, T model)
            where T : class, IConfigDocument
        {
            var dbDoc = (((dbDoc_ as CBLRepoDocument)?.Doc));

            return impl.DeleteDocument<T>(context, dbDoc, model);
        }

        public (IDbOperationResult result, T model) DeleteDocument<T>(string docId)
            where T : class, IConfigDocument
        {
            var result = impl.DeleteDocument<T>(context, docId);

            return (result.result, result.model);
        }
    }
}
