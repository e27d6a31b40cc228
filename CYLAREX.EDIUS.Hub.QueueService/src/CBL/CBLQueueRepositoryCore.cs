/*
 * Holds the queue database and carries out the repository's document work on it. Initialize must
 * run first: it opens the database, creates indexes and registers the "Queue" view, whose map
 * stores each queue's name for searching. Writes go through the caller's batch context and stamp
 * created and modified times, and update and patch first compare the caller's revision with the
 * stored one. Searches ask the view for matching ids and then load each document by id.
 */
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLQueueRepositoryCore : IDisposable
    {
        protected const string syncTargetDbName = "eh-queue";

        public string SystemDocIdPrefix => "system:";
        protected string syncDocIdPrefix => $"{SystemDocIdPrefix}sync:";
        protected readonly ILogger _logger;
        protected ICBLLocationConfig _locCfg;
        protected ICBLFactory _factory;
        protected CBLDatabase _queueDB;
        public CBLDatabase DB => _queueDB;
        protected IHashService _hashSvc;
        private IDateTimeService _dateTimeService;

        /// <summary>
        /// Caches the view's index key names per model type name, so the key list and the hash
        /// built from it stay as first built.
        /// </summary>
        private ConcurrentDictionary<string, List<string>> _dict = new ConcurrentDictionary<string, List<string>>();

        public CBLQueueRepositoryCore(ILogger logger, ICBLLocationConfig locCfg, ICBLFactory factory, IHashService hashSvc, IDateTimeService dateTimeService)
        {
            _logger = logger;
            _locCfg = locCfg;
            _factory = factory;
            _hashSvc = hashSvc;
            _dateTimeService = dateTimeService;
        }
        public void Dispose()
        {
            _queueDB?.Dispose();
        }
        public void Initialize(CancellationToken stoppingToken)
        {
            stoppingToken.ThrowIfCancellationRequested();
            // Every other member reads _queueDB, so none of them works before this assignment.
            _queueDB = _factory.GetDB("queue", _locCfg.GetDatabaseConfiguration());
            // Common Index
            var createIndexs = _queueDB.CreateIndexes("rev1", new CBLDBIndexConfig[]{
            });
            // Logs each entry returned for the "rev1" index set, whose config array is empty.
            foreach (var ret in createIndexs)
            {
                _logger.LogInformation("Create Index: " + ret);
            }
            stoppingToken.ThrowIfCancellationRequested();
            _CreateViews();
            _queueDB.RecoverView(null, stoppingToken);
        }
        private void _CreateViews()
        {
            // A document that fails to convert to a Queue maps to null instead of throwing out of
            // the view.
            _queueDB.ConvertToModel = doc =>
            {
                try
                {
                    return doc.CBLDocToModel<Models.Queue>();
                }
                catch { }
                return null;
            };
            // Models
            {
                var addIndex = new List<CBLDBIndexConfig>();
                // GetOrAdd receives an already built list, so MakeModelIndex runs on every call,
                // but once a list is cached under the type name that one wins.
                var emitNameQ = _dict.GetOrAdd(typeof(Models.Queue).ToString(), MakeModelIndex<Models.Queue>("").ToList());
                foreach (var n in emitNameQ)
                {
                    addIndex.Add(new CBLDBIndexConfig { keys = new string[] { n } });
                }

                // Aggregate puts each next name before the running text, so ["a", "b"] becomes
                // "ba" while the single key "name" stays "name"; changing the key list changes the
                // hash input, which is hashed with seed 0.
                var view = _factory.CreateView(_queueDB, "Queue",
                    _locCfg, CBLMapView.Option.None, _hashSvc.GetHash(emitNameQ.Aggregate((string n, string emit) => emit + n), 0), addIndex,
                    (Object o, Object _, CBLMapView.IOperator viewOpe) =>
                    {
                        // Only Queue models produce a view row; other objects emit nothing.
                        if (o is Models.Queue model)
                        {
                            using (var mutableModel = new Couchbase.Lite.MutableDocument(model.id))
                            {
                                // The row reuses the queue's id and holds its name as the indexed
                                // key, along with a _type marker.
                                mutableModel.StoreAndIndex("name", model.name);
                                mutableModel.SetString("_type", nameof(Models.Queue));
                                viewOpe.Save(mutableModel);
                            }
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Ignores both prefix and T and yields only "name", the single key the Queue view indexes.
        /// </summary>
        private IEnumerable<string> MakeModelIndex<T>(string prefix)
        {
            var ret = new List<string>();
            ret.Add("name");
            return ret;
        }

        public (Couchbase.Lite.Document, T) GetDocument<T>(string docId, bool allowNotFound) where T : QueueDocument
        {
            // A null or empty id is rejected before any lookup.
            if (string.IsNullOrEmpty(docId))
                throw new EHubException(EHubError.InvalidModel);
            var doc = _queueDB.GetDocument(docId);
            if (doc == null)
            {
                // With allowNotFound, a missing id yields (null, null) instead of DbNotFound.
                if (allowNotFound)
                    return (null, null);
                throw new EHubException(EHubError.DbNotFound);
            }
            var model = doc.CBLDocToModel<T>();
            return (doc, model);
        }
        public (CBLRepoOperationResult, T) CreateDocument<T>(ICBLBatchContext context, T model) where T : QueueDocument
        {
            // A new document gets identical created and modified stamps.
            model.created = model.modified = _dateTimeService.UtcNow;
            var cblDoc = model.ToCBLDocument();
            // The save's second item is the null former model, so the new model is returned in its
            // place.
            return (_SaveDocument(context, cblDoc, null, model).Item1, model);
        }
        /// <summary>
        /// The callback writes the saved id and revision back into model; the result carries
        /// muDoc's sequence and hands formerModel back so updates can report what they replaced.
        /// </summary>
        private (CBLRepoOperationResult, T) _SaveDocument<T>(ICBLBatchContext context, Couchbase.Lite.MutableDocument muDoc, T formerModel, T model) where T : QueueDocument
        {
            context.Save(
                muDoc,
                formerModel,
                model,
                (_) =>
                {
                    model.id = muDoc.Id;
                    model.rev = muDoc.RevisionID;
                }
            );
            return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
        }

        public (CBLRepoOperationResult, T) DeleteDocument<T>(ICBLBatchContext context, string docId) where T : QueueDocument
        {
            var docTuple = GetDocument<T>(docId, false);
            // The loaded document is disposed once the delete is done; a missing id throws
            // DbNotFound from GetDocument first.
            using (docTuple.Item1)
            {
                var result = DeleteDocument(context, docTuple.Item1, docTuple.Item2);
                return (result, docTuple.Item2);
            }
        }
        public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Couchbase.Lite.Document dbDoc, T model) where T : QueueDocument
        {
            if (dbDoc == null)
                throw new ArgumentException();
            context.Delete(dbDoc, model);
            return new CBLRepoOperationResult(true, dbDoc.Sequence);
        }
        public (CBLRepoOperationResult, T) UpdateDocument<T>(ICBLBatchContext context, Couchbase.Lite.Document dbDoc, T model) where T : QueueDocument
        {
            // An empty model.rev skips the check; any other value must equal the stored revision,
            // or DbConflict is thrown.
            if (!string.IsNullOrEmpty(model.rev) && dbDoc.RevisionID != model.rev)
                throw new EHubException(EHubError.DbConflict, $"Revision '{model.rev}' is not matched.");
            return _UpdateDocument(context, dbDoc, model);
        }
        private (CBLRepoOperationResult, T) _UpdateDocument<T>(ICBLBatchContext context, Couchbase.Lite.Document dbDoc, T model) where T : QueueDocument
        {
            // The stored version is read back first, so the original created time survives and the
            // caller gets the replaced model.
            var formerModel = dbDoc.CBLDocToModel<T>();
            if (formerModel.created != null)
                model.created = formerModel.created;
            model.modified = _dateTimeService.UtcNow;
            // The model is written through a mutable copy of the stored document, and that copy is
            // disposed after the save.
            using (var cblDoc = model.ToCBLDocument(dbDoc.ToMutable()))
            {
                return _SaveDocument(context, cblDoc, formerModel, model);
            }
        }

        public (CBLRepoOperationResult, T, T) PatchDocument<T>(ICBLBatchContext context, string docId, string docRev, JsonPatchDocument<T> patch) where T : QueueDocument
        {
            var docTuple = GetDocument<T>(docId, false);
            using (docTuple.Item1)
            {
                // Same revision rule as UpdateDocument, checked against docRev before the patch is
                // applied.
                if (!string.IsNullOrEmpty(docRev) && docTuple.Item1.RevisionID != docRev)
                    throw new EHubException(EHubError.DbConflict, $"Revision '{docRev}' is not matched.");
                // The patch edits the loaded model in place, but _UpdateDocument reads the stored
                // version again, so Item2 of the result is the model from before the patch and
                // newModel is the patched one.
                var newModel = ApplyPatch(docTuple.Item2, patch);
                var replaceTuple = _UpdateDocument(context, docTuple.Item1, newModel);

                return (replaceTuple.Item1, replaceTuple.Item2, newModel);
            }
        }
        private T ApplyPatch<T>(T model, JsonPatchDocument<T> patch) where T : QueueDocument
        {
            var orgId = model.id;
            patch.ApplyTo(model);
            // The patch may not change or clear the id; for example, a replace on /id raises
            // InvalidModel.
            if (model.id != orgId || model.id == null)
                throw new EHubException(EHubError.InvalidModel);
            return model;
        }
        internal (IEnumerable<(IDbDocument, T)>, int) QueryModels<T>(ParameterSet searchParams) where T : QueueDocument
        {
            // Every T is searched through the "Queue" view.
            var view = _queueDB.GetView("Queue");
            var provider = new DefaultSearchInfoProvider();
            // Null searchParams, query or orderBy yield a null filter or ordering, which is passed
            // on as is.
            var queryExpr = searchParams?.query?.ToExpression(provider);
            var orderings = searchParams?.orderBy?.ToOrdering(provider);
            var results = view.QueryDocIds(queryExpr, orderings, null, searchParams?.startAt, searchParams?.maxResults);
            // Ids are loaded at once with allowNotFound false, so an id whose document is gone by
            // load time throws DbNotFound.
            var docs = results.Select(x => GetDocument<T>(x, false)).ToList();
            // CountRows gets only the filter, not the ordering, startAt or maxResults.
            var totalCount = view.CountRows(queryExpr);
            // Each enumeration of this sequence makes new wrappers around the same loaded
            // documents.
            return (
                docs.Select(x => ((IDbDocument)new CBLRepoDocument(x.Item1), x.Item2)),
                totalCount);
        }

        /// <summary>
        /// T only has to be a RenderServiceDocument; the count comes from the Queue view, using the
        /// same filter as QueryModels.
        /// </summary>
        internal int QueryCount<T>(ParameterSet searchParams) where T : RenderServiceDocument
        {
            var view = _queueDB.GetView("Queue");
            var provider = new DefaultSearchInfoProvider();
            var queryExpr = searchParams?.query?.ToExpression(provider);
            return view.CountRows(queryExpr);
        }
    }
}
