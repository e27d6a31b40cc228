using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Collections.Concurrent;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.CBL.Search;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.JsonPatch;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class CBLQueueRepositoryCore : IDisposable
    {
        protected const string syncTargetDbName = "eh-queue";
        public string SystemDocIdPrefix
        {
            get { return "system:"; }
        }
        protected string syncDocIdPrefix
        {
            get { return $"{SystemDocIdPrefix}sync:"; }
        }

        protected readonly ILogger _logger;
        protected ICBLLocationConfig _locCfg;
        protected ICBLFactory _factory;
        private IDateTimeService _dateTimeService;

        public CBLDatabase DB
        {
            get { return _queueDB; }
        }
        protected CBLDatabase _queueDB;
        protected IHashService _hashSvc;

        // Model name to index path list
        private ConcurrentDictionary<string, List<string>> _dict = new ConcurrentDictionary<string, List<string>>();

        public CBLQueueRepositoryCore(ILogger logger, ICBLLocationConfig locCfg, ICBLFactory factory, IHashService hashSvc, IDateTimeService dateTimeService)
        {
            _logger = logger;
            _locCfg = locCfg;
            _factory = factory;
            _hashSvc = hashSvc;
            this._dateTimeService = dateTimeService;
        }

        public void Dispose()
        {
            _queueDB?.Dispose();
        }

        public void Initialize(CancellationToken stoppingToken)
        {
            stoppingToken.ThrowIfCancellationRequested();
            _queueDB = _factory.GetDB("queue", _locCfg.GetDatabaseConfiguration());

            foreach (var n in _queueDB.CreateIndexes("rev1", Array.Empty<CBLDBIndexConfig>()))
            {
                _logger.LogInformation("Create Index: " + n);
            }

            stoppingToken.ThrowIfCancellationRequested();
            _CreateViews();

            // Views must exist before recovery, so this runs after _CreateViews.
            _queueDB.RecoverView(null, stoppingToken);
        }

        /// <summary>
        /// Create all views defined in this repository.
        /// </summary>
        private void _CreateViews()
        {
            // Any conversion failure is swallowed and yields null, so a malformed document is
            // treated as a non-Queue document rather than aborting view building.
            _queueDB.ConvertToModel = (doc) =>
            {
                try { return doc.CBLDocToModel<Queue>(); } catch { }
                return null;
            };

            var indexes = new List<CBLDBIndexConfig>();

            // The Queue index path list is built once per model type and cached; the view
            // definition hash below is derived from the same list, so adding a path changes the
            // hash.
            var paths = _dict.GetOrAdd(typeof(Queue).ToString(), MakeModelIndex<Queue>("").ToList());
            foreach (var e in paths)
            {
                indexes.Add(new CBLDBIndexConfig() { keys = new string[] { e } });
            }

            // The hash passed here is computed from the concatenated index paths, so the view
            // definition is tied to the index list; with one path, "name", the aggregate is just
            // that string.
            _factory.CreateView(_queueDB, "Queue", _locCfg, CBLMapView.Option.None,
                _hashSvc.GetHash(paths.Aggregate((n, emit) => emit + n), 0),
                indexes,
                new MapFunction((o, _, viewOpe) =>
                {
                    // Documents that failed conversion reach the map as null and are skipped, so
                    // they never appear in the Queue view or its counts.
                    if (o is Queue m)
                    {
                        // The view row reuses the model id as its key, which is what QueryDocIds
                        // later hands back to GetDocument.
                        using var newDoc = new MutableDocument(m.id);
                        newDoc.StoreAndIndex("name", m.name);
                        newDoc.SetString("_type", "Queue");
                        viewOpe.Save(newDoc);
                    }
                }));
        }

        private IEnumerable<string> MakeModelIndex<T>(string prefix)
        {
            var p = new List<string>();
            p.Add("name");

            return p;
        }

        //////////////////////////////////////////

        #region Ops - Document
        /// <summary>
        /// Get a model for document id.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId">Document id</param>
        /// <param name="allowNotFound">Ignore NotFound error.</param>
        /// <returns>Document and converted model</returns>
        public (Document dbDoc, T dbModel) GetDocument<T>(string docId, bool allowNotFound) where T : QueueDocument
        {
            if (string.IsNullOrEmpty(docId))
            {
                // Parameter for docId is null or empty.
                throw new EHubException(EHubError.InvalidArg);
            }

            var doc = _queueDB.GetDocument(docId);
            if (doc == null)
            {
                if (allowNotFound)
                {
                    // Both parts are null here, so callers must check before disposing or
                    // converting.
                    return (null, null);
                }
                // NotFound is not allowed.
                throw new EHubException(EHubError.NotFound);
            }

            var m = doc.CBLDocToModel<T>();
            return (doc, m);
        }
        #endregion

        #region Ops - Save a single document (allowing overwrite)
        /// <summary>
        /// Create a new document for the model without existing check.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="model"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns>Created model</returns>
        public (CBLRepoOperationResult, T) CreateDocument<T>(ICBLBatchContext context, T model) where T : QueueDocument
        {
            // Created and modified share one timestamp so a fresh document shows no modification
            // gap.
            model.modified = model.created = _dateTimeService.UtcNow;
            var muDoc = model.ToCBLDocument<T>();
            var r = _SaveDocument(context, muDoc, default, model);
            return (r.Item1, model);
        }

        /// <summary>
        /// Save a single document.
        /// </summary>
        /// <param name="muDoc"></param>
        /// <param name="formerModel">Model loaded before operation. Is null when new model.</param>
        /// <param name="model">Model that need to save. The Id and Rev will be replaced by response.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>Operation result and former model</returns>
        private (CBLRepoOperationResult, T) _SaveDocument<T>(ICBLBatchContext context, MutableDocument muDoc, T formerModel, T model) where T : QueueDocument
        {
            context.Save(muDoc, formerModel, model,
                (_) =>
                {
                    // Id and revision are taken from the saved document inside the callback, so
                    // they reflect the state after the context completes the save.
                    model.id = muDoc.Id;
                    model.rev = muDoc.RevisionID;
                }
            );

            // The returned model is formerModel, which is default for a new document.
            return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
        }
        #endregion

        #region Ops - Delete a single document with check of root
        /// <summary>
        /// Delete a document for document Id.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="docId">Document Id to be deleted.</param>
        /// <returns></returns>
        public (CBLRepoOperationResult, T) DeleteDocument<T>(ICBLBatchContext context, string docId) where T : QueueDocument
        {
            var (doc, m) = GetDocument<T>(docId, false);
            using (doc)
            {
                var r = DeleteDocument(context, doc, m);
                return (r, m);
            }
        }

        /// <summary>
        /// Delete a document.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="dbDoc">Document to be deleted.</param>
        /// <param name="model">Model for dbDoc</param>
        /// <returns></returns>
        public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : QueueDocument
        {

            // A null document cannot be deleted; callers going through the id overload get
            // DocumentNotFound first instead.
            if (dbDoc == null) throw new ArgumentException();

            context.Delete(dbDoc, model, null);

            return new CBLRepoOperationResult(true, dbDoc.Sequence);
        }
        #endregion

        #region Ops - Update a single document with check
        /// <summary>
        /// Update a document with the given model after checking its revision.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public (CBLRepoOperationResult, T) UpdateDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : QueueDocument
        {

            // Without a revision on the model the update overwrites the stored document
            // unconditionally.
            if (!string.IsNullOrEmpty(model.rev))
            {
                // Revision is specified.
                if (dbDoc.RevisionID != model.rev)
                {
                    // A mismatched revision is reported as ResourceExists, which callers see as a
                    // conflict.
                    throw new EHubException(EHubError.Conflict, $"Revision '{model.rev}' is not matched.");
                }
            }

            return _UpdateDocument(context, dbDoc, model);
        }

        /// <summary>
        /// Update a document model.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dbDoc"></param>
        /// <param name="model">Model before update.</param>
        /// <returns></returns>
        private (CBLRepoOperationResult, T) _UpdateDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : QueueDocument
        {
            // Createdate cannot be updated.
            var oldModel = dbDoc.CBLDocToModel<T>();
            // The stored creation time wins over whatever the caller sent; if the stored document
            // has none, the caller's value is kept.
            if (oldModel.created.HasValue)
            {
                model.created = oldModel.created;
            }

            model.modified = _dateTimeService.UtcNow;

            // The mutable copy starts from the stored document, so properties not written by the
            // model conversion are carried over.
            using var muDoc = model.ToCBLDocument<T>(dbDoc.ToMutable()!);
            return _SaveDocument(context, muDoc, oldModel, model);
        }
        #endregion

        #region Ops - Update a single document with Patch
        /// <summary>
        /// Patch a document with JsonPatch.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="docId">Document id of the patching document</param>
        /// <param name="docRev">Document revision of the patching document.</param>
        /// <param name="patch"></param>
        /// <returns>(Operation result, Revised model, Patched model)</returns>
        /// <exception cref="EHubException">Thrown when doc is not found or the revision is not matched.</exception>
        public (CBLRepoOperationResult, T, T) PatchDocument<T>(ICBLBatchContext context, string docId, string docRev, JsonPatchDocument<T> patch) where T : QueueDocument
        {
            var (doc, m) = GetDocument<T>(docId, false);
            using (doc)
            {
                // An empty or null revision skips the conflict check and the patch applies to
                // whatever revision is stored.
                if (!string.IsNullOrEmpty(docRev))
                {
                    // Revision is specified.
                    if (doc.RevisionID != docRev)
                    {
                        throw new EHubException(EHubError.Conflict, $"Revision '{docRev}' is not matched.");
                    }
                }

                // The patch is applied to the loaded model m in place, so the third returned value
                // is the same object as the revised model, not a pre-patch copy.
                var (r, m1) = _UpdateDocument(context, doc, ApplyPatch(m, patch));
                return (r, m1, m);
            }
        }

        /// <summary>
        /// Apply a patch with JSON-patch document.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model">Model to be patched.</param>
        /// <param name="patch">JSON-patch document.</param>
        /// <returns>Revised model</returns>
        /// <exception cref="EHubException">Thrown when patch likely change immutable value.</exception>
        private T ApplyPatch<T>(T model, JsonPatchDocument<T> patch) where T : QueueDocument
        {
            // The id is captured before patching so an operation that changes or removes it can be
            // rejected afterwards.
            var immutableId = model.id;

            // Do not check "rev" to make it changed.
            patch!.ApplyTo(model);

            // A null id is rejected too, since the patched model must still address the same
            // stored document.
            if (model.id != immutableId || model.id == null)
            {
                throw new EHubException(EHubError.InvalidArg);
            }

            return model;
        }
        #endregion


        #region Ops - Query
        internal (IEnumerable<(IDbDocument, T)>, int) QueryModels<T>(ParameterSet? searchParams) where T : QueueDocument
        {
            var view = _queueDB.GetView("Queue");
            var sip = new DefaultSearchInfoProvider();

            var query = searchParams?.query?.ToExpression(sip);

            // Ordering is applied only when orderBy holds a List<OrderBy>; otherwise results come
            // back in the view's own order.
            IOrdering[]? ordering = (searchParams != null && (searchParams!.orderBy is List<OrderBy> orderBy) ? orderBy.ToOrdering(sip) : null);
            // Documents are loaded lazily per returned id with NotFound disallowed, so a document
            // removed between the id query and enumeration throws DocumentNotFound during
            // iteration.
            var docs = view.QueryDocIds(query, ordering, null, searchParams?.startAt, searchParams?.maxResults)
                .Select(x => GetDocument<T>(x, false));
            // The count uses the same filter without startAt or maxResults, so it is the total
            // number of matches, not the page size.
            var count = view.CountRows(query);

            return (docs.Select(x => ((IDbDocument)new CBLRepoDocument(x.dbDoc), x.dbModel)), count);
        }

        /// <summary>
        /// Uses the same filter as QueryModels but skips loading documents, giving only the total
        /// match count.
        /// </summary>
        internal int QueryCount<T>(ParameterSet? searchParams) where T : RenderServiceDocument
        {
            var view = _queueDB.GetView("Queue");
            var sip = new DefaultSearchInfoProvider();

            var query = searchParams?.query?.ToExpression(sip);

            var count = view.CountRows(query);

            return count;
        }
        #endregion
    }
}
