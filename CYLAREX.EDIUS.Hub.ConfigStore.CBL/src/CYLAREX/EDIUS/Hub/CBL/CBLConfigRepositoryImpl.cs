/*
 * Stores configuration documents in a Couchbase Lite database and offers typed read, create,
 * update, patch, delete, query and count operations on them. Initialize must run before anything
 * else: it opens the database, creates indexes on the filtered properties, installs the converters
 * between documents and ConfigurationResource models, and hands the database to the sync service.
 * Every read goes through GetDocument, which rejects a document whose stored docType differs from
 * the requested model type. Writes go through a caller-supplied batch context, whose callback
 * copies the saved id and revision back onto the model. Queries turn a QueryExpression into a
 * where-clause, fetch matching ids, then load each model by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Couchbase.Lite;
using Couchbase.Lite.Sync;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CBLQuery = CYLAREX.EDIUS.Hub.CBL.Query;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLConfigRepositoryImpl : IDisposable
    {
        #region Basic API and Structures
        /// <summary>
        /// Target database name handed to the sync service in Initialize.
        /// </summary>
        protected const string syncTargetDbName = "eh-config";
        public string SystemDocIdPrefix => "system:";
        /// <summary>
        /// Evaluates to "system:sync:", the id prefix the sync service is given for its own
        /// documents.
        /// </summary>
        protected string syncDocIdPrefix => SystemDocIdPrefix + "sync:";
        protected readonly ILogger<CBLConfigRepository> logger;
        protected ICBLLocationConfig locCfg;
        protected ICBLFactory factory;
        protected IJsonPatchService jsonPatchSvc;
        /// <summary>
        /// Null until Initialize runs; the methods below dereference it without a check, so calling
        /// them earlier throws NullReferenceException.
        /// </summary>
        protected CBLDatabase? configDB;
        public ICBLSyncService syncSvc { get; }

        public CBLConfigRepositoryImpl(ILogger<CBLConfigRepository> logger, ICBLLocationConfig locCfg, ICBLFactory factory, IJsonPatchService jsonPatchSvc, ICBLSyncService syncSvc)
        {
            this.logger = logger;
            this.locCfg = locCfg;
            this.factory = factory;
            this.jsonPatchSvc = jsonPatchSvc;
            this.syncSvc = syncSvc;
        }
        /// <summary>
        /// The sync service is disposed before the database it was initialized with.
        /// </summary>
        public void Dispose()
        {
            syncSvc?.Dispose();
            configDB?.Dispose();
        }

        public void Initialize()
        {
            configDB = factory.GetDB("config1", locCfg.GetDatabaseConfiguration());
            // One single-key, non-full-text index for docType and for each property that
            // _BuildExpression can filter on.
            var indexConfigs = new CBLDBIndexConfig[]
            {
                new CBLDBIndexConfig
                {
                    fullText = false,
                    keys = new string[] { "docType" }
                },
                new CBLDBIndexConfig
                {
                    fullText = false,
                    keys = new string[] { "user" }
                },
                new CBLDBIndexConfig
                {
                    fullText = false,
                    keys = new string[] { "configurationType" }
                },
                new CBLDBIndexConfig
                {
                    fullText = false,
                    keys = new string[] { "classId" }
                },
                new CBLDBIndexConfig
                {
                    fullText = false,
                    keys = new string[] { "environment" }
                }
            };
            foreach (var index in configDB.CreateIndexes("rev1", indexConfigs))
            {
                logger.LogInformation("Create Index: " + index);
            }
			// A document becomes a ConfigurationResource only when its docType is Configuration;
			// any other type, or any exception during conversion, yields null.
			configDB.ConvertToModel = (doc) =>
			{
                try
                {
                    if (doc.GetNullableEnum<ConfigDocType>("docType") == ConfigDocType.Configuration)
                    {
                        return doc.CBLDocToModel<ConfigurationResource>();
                    }
                }
                catch { }
                return null;
			};
            // Only ConfigurationResource models are converted; any other model yields null.
            configDB.ConvertToDocument = (model) =>
            {
                if (model is ConfigurationResource con)
                {
                    return con.ToCBLDocument();
                }
                return null;
            };
            syncSvc.Initialize(configDB, syncDocIdPrefix, syncTargetDbName);
        }

        public CBLDatabase? DB { get => configDB; }

        /// <summary>
        /// Disposes the document straight away and returns only the model, or null when the id is
        /// missing and allowNotFound is true.
        /// </summary>
        public T? GetModel<T>(string docId, bool allowNotFound) where T : class, IConfigDocument
        {
            var doc = GetDocument<T>(docId, allowNotFound);
            using (doc.Item1)
            {
                return doc.Item2;
            }
        }
        /// <summary>
        /// The caller owns the returned Document and must dispose it. An empty id throws
        /// DocumentIdIsRequired; a missing document returns (null, null) when allowNotFound is set
        /// and otherwise throws ConfigIdNotFound.
        /// </summary>
        public (Document?, T?) GetDocument<T>(string docId, bool allowNotFound) where T : class, IConfigDocument
        {
            if (string.IsNullOrEmpty(docId))
            {
                throw new EHubException(EHubError.DocumentIdIsRequired);
            }
            var dbDoc = configDB.GetDocument(docId);
            if (dbDoc == null)
            {
                if (allowNotFound)
                {
                    return (null, null);
                }
                throw new EHubException(EHubError.ConfigIdNotFound, $"Configuration id '{docId}' is not found.");
            }
            var model = dbDoc.CBLDocToModel<T>();
            var docType = dbDoc.GetNullableEnum<ConfigDocType>("docType");
            // The model is built before this check, but on a docType mismatch the document is
            // disposed and IncorrectDocType is thrown, so the model never leaves this method.
            if (docType != typeof(T).GetConfigDocType())
            {
                using (dbDoc)
                {
                    throw new EHubException(EHubError.IncorrectDocType);
                }
            }
            return (dbDoc, model);
        }

		#region CRUD and Services
        /// <summary>
        /// A new document gets the same created and modified timestamp, and it has no former model.
        /// </summary>
        public CBLRepoOperationResult CreateDocument<T>(ICBLBatchContext context, DateTime ctxModified, T model) where T : class, IConfigDocument
        {
			model.modified = model.created = ctxModified;
			using var muDoc = model.ToCBLDocument();
            return _SaveDocument(context, muDoc, null, model).Item1;
        }

        /// <summary>
        /// The stored created time wins over the incoming one when present, so an update cannot
        /// rewrite it; modified is always the context time. The model is written onto a mutable
        /// copy of the stored document.
        /// </summary>
        private (CBLRepoOperationResult, T) _UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : class, IConfigDocument
        {
            var base_model = dbDoc.CBLDocToModel<T>();
			if (base_model.created != null) model.created = base_model.created;
			model.modified = ctxModified;
			using var muDoc = model.ToCBLDocument(dbDoc.ToMutable());
            return _SaveDocument(context, muDoc, base_model, model);
        }

        /// <summary>
        /// Returns the former model, not the new one; on a create it is null. The callback fills in
        /// the model's id and rev from the saved document, and the sequence is read from muDoc
        /// after Save returns.
        /// </summary>
        private (CBLRepoOperationResult, T) _SaveDocument<T>(ICBLBatchContext context, MutableDocument muDoc, T? formerModel, T model) where T : class, IConfigDocument
        {
            context.Save(muDoc, formerModel, model, (_) => {
				model.id = muDoc.Id;
				model.rev = muDoc.RevisionID;
			});
			return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
        }

        public (CBLRepoOperationResult, T) UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : class, IConfigDocument
        {
            // Optimistic concurrency check: a null or empty rev on the model skips it, while any
            // other value must equal the stored revision.
            if (!string.IsNullOrEmpty(model.rev) && dbDoc.RevisionID != model.rev)
            {
                throw new EHubException(EHubError.IncorrectRevision, $"Revision '{model.rev}' is not matched.");
            }
            return _UpdateDocument(context, ctxModified, dbDoc, model);
        }
        /// <summary>
        /// Returns the save result, the model as it was before the patch and the patched model.
        /// </summary>
        public (CBLRepoOperationResult, T, T) PatchDocument<T>(ICBLBatchContext context, DateTime ctxModified, string docId, string? docRev, JsonElement patch) where T : class, IConfigDocument
        {
            var doc = GetDocument<T>(docId, false);
            using (doc.Item1)
            {
                if (!string.IsNullOrEmpty(docRev) && doc.Item1.RevisionID != docRev)
                {
                    throw new EHubException(EHubError.IncorrectRevision, $"Revision '{docRev}' is not matched.");
                }
                // The JSON patch is applied to the stored model, not to the raw document.
                var newModel = JsonPatchExtensions.ApplyJsonPatch<T>(jsonPatchSvc, doc.Item2, patch);
                var res = _UpdateDocument(context, ctxModified, doc.Item1, newModel);
                return (res.Item1, res.Item2, newModel);
            }
        }

        public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : class, IConfigDocument
        {
            // A null document is rejected before the context is touched.
            if (dbDoc == null) throw new ArgumentException();
            context.Delete(dbDoc, model);
			return new CBLRepoOperationResult(true, dbDoc.Sequence);
        }
        /// <summary>
        /// Loads and type-checks the document first, so a missing id throws ConfigIdNotFound;
        /// returns the deleted model alongside the result.
        /// </summary>
        public (CBLRepoOperationResult, T) DeleteDocument<T>(ICBLBatchContext context, string docId) where T : class, IConfigDocument
        {
            var doc = GetDocument<T>(docId, false);
            using (doc.Item1)
            {
                return (DeleteDocument(context, doc.Item1, doc.Item2), doc.Item2);
            }
        }
		#endregion

		#region Query

        /// <summary>
        /// Each filter that is set adds one term, and the terms are ANDed. The user filter also
        /// matches documents without a user property, e.g. user "a" and environment "dev" give
        /// (user = 'a' OR user missing) AND environment = 'dev', then combined with the docType
        /// term.
        /// </summary>
        private IExpression? _BuildExpression<T>(QueryExpression? qe) where T : class, IConfigDocument
        {
            var arr = new List<IExpression>();
            if (!string.IsNullOrEmpty(qe?.user))
            {
                arr.Add(Expression.Property("user").EqualTo(Expression.String(qe.user)).ConcatOr(Expression.Property("user").IsNotValued()));
            }
            if (qe?.configurationType != null)
            {
                arr.Add(Expression.Property("configurationType").EqualTo(Expression.String(qe.configurationType.ToString())));
            }
            if (!string.IsNullOrEmpty(qe?.classId))
            {
                arr.Add(Expression.Property("classId").EqualTo(Expression.String(qe.classId)));
            }
            if (!string.IsNullOrEmpty(qe?.environment))
            {
                arr.Add(Expression.Property("environment").EqualTo(Expression.String(qe.environment)));
            }
            var exp = arr.Aggregate<IExpression, IExpression?>(null, (e, x) => e.ConcatAnd(x));
            // The docType term is added when some filter is set or qe is null; a non-null qe with
            // no filter set leaves exp null, which makes QueryIds and Count throw
            // ArgumentException.
            if (exp != null || qe == null)
            {
                exp = Expression.Property("docType").EqualTo(Expression.String(typeof(T).GetConfigDocType().ToString())).ConcatAnd(exp);
            }
            return exp;
        }
        private (IQuery?, CBLMapView?) _BuildQuery<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
        {
            var where_exp = _BuildExpression<T>(qe);
            if (where_exp != null)
            {
                // Selects ids only; count and start become LIMIT and OFFSET, with 1000 passed to
                // LimitExp. The map view is always null.
                return (QueryBuilder.Select(SelectResult.Expression(Meta.ID))
                    .From(configDB.Source)
                    .Where(where_exp)
                    .Limit(CBLQuery.CBLQueryExtensions.LimitExp(count, 1000), CBLQuery.CBLQueryExtensions.OffsetExp(start)), null);
            }
            return (null, null);
        }
        public List<string> QueryIds<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
        {
            var (query, mapView) = _BuildQuery<T>(qe, start, count);
            if (query != null)
            {
                using (query)
                {
                    var query_result = query.Execute();
                    var ids = new List<string>();
                    foreach (var row in query_result)
                    {
                        // The Meta.ID column is read back under the key "id".
                        ids.Add(row.GetString("id"));
                    }
					return ids;
                }
            }
            // Reached only when _BuildQuery found no where-clause.
            throw new ArgumentException();
        }

        public List<T> QueryModels<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
        {
            // Each id is loaded separately with allowNotFound false, so a document deleted between
            // the query and its load throws ConfigIdNotFound.
            return QueryIds<T>(qe, start, count).Select(x => GetModel<T>(x, false)).ToList();
        }
        public async Task<List<T>> QueryModelsAsync<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
        {
            // Each model is loaded in its own thread-pool task, and the loads are awaited
            // together.
            var query_result = await QueryIds<T>(qe, start, count).Select(x => Task.Run(() => GetModel<T>(x, false))).WhenAll().ConfigureAwait(false);
            return query_result.ToList();
        }

        public CountResult Count<T>(QueryExpression? qe) where T : class, IConfigDocument
        {
            var where_exp = _BuildExpression<T>(qe);
            if (where_exp != null)
            {
                // Same where-clause as QueryIds but without limit or offset; the total is the
                // first column of the single result row.
                var allRes = QueryBuilder.Select(CBLQuery.Select.Count)
                .From(configDB.Source)
                .Where(where_exp)
                .Execute().AllResults();
                return new CountResult
                {
                    total = allRes[0].GetInt(0)
                };
            }
            // As in QueryIds, a non-null qe with no filter set gives no where-clause and ends
            // here.
            throw new ArgumentException();
        }
        #endregion
		#endregion
    }

}
