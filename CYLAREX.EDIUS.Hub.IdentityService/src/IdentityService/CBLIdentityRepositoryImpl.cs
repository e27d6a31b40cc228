/*
 * Stores identity documents in a Couchbase Lite database and maps them to and from models, with
 * User as the only type the converters handle. Initialize must run first: it opens the database,
 * creates the docType and name indexes, installs the converters and starts the sync service, and
 * the data members dereference identityDB without a null check. Reads go through GetDocument,
 * which rejects a document whose stored docType does not match T. Writes hand a mutable document
 * to a batch context whose Save callback copies the saved id and revision onto the model. Queries
 * select ids filtered by docType and then load each model by id.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Query;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Query = Couchbase.Lite.Query;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class CBLIdentityRepositoryImpl : IDisposable
    {
        protected readonly ILogger<CBLIdentityRepository> logger;
        protected CBL.ICBLLocationConfig locCfg;
        protected CBL.ICBLFactory factory;
        protected IJsonPatchService jsonPatchSvc;
        protected CBL.CBLDatabase? identityDB;

        /// <summary>
        /// Sync bookkeeping documents use ids starting with "system:sync:", built from this prefix.
        /// </summary>
        public string SystemDocIdPrefix => "system:";
        protected const string syncTargetDbName = "eh-identity";
        protected string syncDocIdPrefix => SystemDocIdPrefix + "sync:";

        public CBL.ICBLSyncService syncSvc { get; }
        public CBLIdentityRepositoryImpl(
            ILogger<CBLIdentityRepository> logger,
            CBL.ICBLLocationConfig locCfg,
            CBL.ICBLFactory factory,
            IJsonPatchService jsonPatchSvc,
            CBL.ICBLSyncService syncSvc)
        {
            this.logger = logger;
            this.locCfg = locCfg;
            this.factory = factory;
            this.jsonPatchSvc = jsonPatchSvc;
            this.syncSvc = syncSvc;
        }

        /// <summary>
        /// The sync service is disposed before the database it was initialized with; identityDB is
        /// null until Initialize, and the null-conditional call allows Dispose before that.
        /// </summary>
        public void Dispose()
        {
            syncSvc?.Dispose();
            identityDB?.Dispose();
        }

        public void Initialize()
        {
            identityDB = factory.GetDB("identity", locCfg.GetDatabaseConfiguration());
            // Each entry the call returns is logged on its own line.
            var indexes = identityDB.CreateIndexes("rev1", [
                new Hub.CBL.CBLDBIndexConfig
                {
                    fullText = false,
                    keys = [ "docType" ]
                },
                new Hub.CBL.CBLDBIndexConfig
                {
                    fullText = false,
                    keys = [ "name" ]
                }
            ]);
            foreach (var idx in indexes)
            {
                logger.LogInformation($"Create Index: {idx}");
            }

            // A document whose docType is missing or is not User, or whose mapping throws, yields
            // null instead of an exception, because the catch swallows every failure.
            identityDB.ConvertToModel = (Document doc) =>
            {
                try
                {
                    var type = doc.GetNullableEnum<Hub.Models.IdentityDocType>("docType");
                    switch (type)
                    {
                        case Hub.Models.IdentityDocType.User:
                            return doc.CBLDocToModel<Hub.Models.User>();
                    }
                }
                catch { }
                return null;
            };
            // Only User models produce a document; any other model type yields null.
            identityDB.ConvertToDocument = (object model) =>
            {
                switch (model)
                {
                    case Hub.Models.User user:
                        return user.ToCBLDocument<Hub.Models.User>();
                }
                return null;
            };

            // Sync is started last, after the indexes and both converters are in place.
            syncSvc.Initialize(identityDB, syncDocIdPrefix, syncTargetDbName);
        }

        /// <summary>
        /// Before Initialize this yields null; the ! only silences the nullable warning.
        /// </summary>
        public CBL.CBLDatabase DB => identityDB!;

        public T? GetModel<T>(
            string docId,
            bool allowNotFound)
            where T : class, Hub.Models.IIdentityDocument
        {
            (var doc, var model) = GetDocument<T>(docId, allowNotFound);
            // The document is disposed here and only the model is returned; when allowNotFound
            // gives a null document, using on null is allowed.
            using (doc)
            {
                return model;
            }
        }

        public (Document? doc, T? model) GetDocument<T>(
            string docId,
            bool allowNotFound)
            where T : class, Hub.Models.IIdentityDocument
        {
            // A null or empty id is rejected before any lookup.
            if (string.IsNullOrEmpty(docId))
                throw new EHubException(EHubError.InvalidArg);
            var dbDoc = identityDB!.GetDocument(docId);
            if (dbDoc == null)
            {
                if (allowNotFound)
                    return (null, null);
                throw new EHubException(EHubError.NotFound, $"User id '{docId}' is not found.");
            }
            // On success the caller owns the returned document and must dispose it.
            var model = dbDoc.CBLDocToModel<T>();
            var type = dbDoc.GetNullableEnum<Hub.Models.IdentityDocType>("docType");
            // Example: GetDocument<User> on a document whose docType is missing gives null, which
            // differs from User, so the document is disposed and InvalidArg is thrown.
            if (type != typeof(T).GetIdentityDocType())
            {
                using (dbDoc)
                {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }
            return (dbDoc, model);
        }

        public CBLRepoOperationResult CreateDocument<T>(
            CBL.ICBLBatchContext context,
            DateTime ctxModified,
            T model) where T : class, Hub.Models.IIdentityDocument
        {
            // A new document gets created and modified set to the same batch timestamp.
            model.created = model.modified = ctxModified;
            using (var muDoc = model.ToCBLDocument())
            {
                return _SaveDocument(context, muDoc, null, model).operation;
            }
        }

        private (CBLRepoOperationResult operation, T? formerModel) _UpdateDocument<T>(
            CBL.ICBLBatchContext context,
            DateTime ctxModified,
            Document dbDoc,
            T model) where T: class, Hub.Models.IIdentityDocument
        {
            var formerModel = dbDoc.CBLDocToModel<T>();
            // The stored creation time wins when present; otherwise the caller's value on model is
            // kept.
            if (formerModel!.created.HasValue)
                model.created = formerModel.created;
            model.modified = ctxModified;
            // The new content is written over a mutable copy of the stored document, so the result
            // keeps its id.
            using (var muDoc = model.ToCBLDocument<T>(dbDoc.ToMutable()))
            {
                return _SaveDocument(context, muDoc, formerModel, model);
            }
        }

        private (CBLRepoOperationResult operation, T? formerModel) _SaveDocument<T>(
            CBL.ICBLBatchContext context,
            MutableDocument muDoc,
            T? formerModel,
            T model) where T : class, Hub.Models.IIdentityDocument
        {
            // The callback copies the saved document's id and revision onto the model passed in.
            context.Save(muDoc, formerModel, model, muDoc => {
                model.id = muDoc.Id;
                model.rev = muDoc.RevisionID;
            });
            // The sequence is read from the document after Save returns.
            return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
        }

        public (CBLRepoOperationResult operation, T? formerModel) UpdateDocument<T>(
            CBL.ICBLBatchContext context,
            DateTime ctxModified,
            Document dbDoc,
            T model)
            where T : class, Hub.Models.IIdentityDocument
        {
            // Revisions are compared only when the model carries one; an empty rev skips the
            // check. Example: model.rev "2-a" against a stored "3-b" throws Conflict.
            if (!string.IsNullOrEmpty(model.rev) && dbDoc.RevisionID != model.rev)
                throw new EHubException(EHubError.Conflict, $"Revision '{model.rev}' is not matched.");
            return _UpdateDocument(context, ctxModified, dbDoc, model);
        }

        public (CBLRepoOperationResult operation, T? formerModel, T model) PatchDocument<T>(
            CBL.ICBLBatchContext context,
            DateTime ctxModified,
            string docId,
            string? docRev,
            JsonElement patch) where T : class, Hub.Models.IIdentityDocument
        {
            (var dbDoc, var formerModel) = GetDocument<T>(docId, false);
            using(dbDoc)
            {
                // Same check as UpdateDocument, but against the revision the caller supplies
                // separately.
                if (!string.IsNullOrEmpty(docRev) && dbDoc!.RevisionID != docRev)
                    throw new EHubException(EHubError.Conflict, $"Revision '{docRev}' is not matched.");

                // The patch is applied to the stored model, and the result takes the normal update
                // path, so created is preserved and modified is restamped.
                var model = jsonPatchSvc.ApplyJsonPatch(formerModel!, patch);
                (var operation, formerModel) = _UpdateDocument(context, ctxModified, dbDoc!, model);
                return (operation, formerModel, model);
            }
        }

        public CBLRepoOperationResult DeleteDocument<T>(
            CBL.ICBLBatchContext context,
            Document dbDoc,
            T model)
            where T : class, Hub.Models.IIdentityDocument
        {
            if (dbDoc == null)
                throw new ArgumentException();
            // The deletion receives the model as well; the returned sequence is the one read with
            // the document.
            context.Delete(dbDoc, model, null);
            return new CBLRepoOperationResult(true, dbDoc.Sequence);
        }

        public (CBLRepoOperationResult operation, T? model) DeleteDocument<T>(
            CBL.ICBLBatchContext context, 
            string docId)
            where T : class, Hub.Models.IIdentityDocument
        {
            (var dbDoc, var model) = GetDocument<T>(docId, false);
            // The fetched document is disposed only after the deletion has been queued with it.
            using (dbDoc)
            {
                var operation = DeleteDocument<T>(context, dbDoc!, model!);
                return (operation, model);
            }
        }

        private Query.IExpression? _BuildExpression<T>(QueryExpression? qe) where T : class, Hub.Models.IIdentityDocument
        {
            var subExps = new List<Query.IExpression>();

            // The sub-expressions are folded with ConcatAnd from a null seed, and the docType
            // equality is then joined in front, so the filter always restricts to T's type; for
            // User it compares docType with the string "User".
            var subExp = subExps.Aggregate<Query.IExpression?, Query.IExpression?>(null, (e, x) => e.ConcatAnd(x));
            subExp = Query.Expression
                .Property("docType")
                .EqualTo(Query.Expression
                    .String(typeof(T).GetIdentityDocType().ToString()))
                .ConcatAnd(subExp);
            return subExp;
        }

        private Query.IQuery? _BuildQuery<T>(
            QueryExpression? qe,
            int? start,
            int? count)
            where T : class, Hub.Models.IIdentityDocument
        {
            var subExp = _BuildExpression<T>(qe);
            if (subExp != null)
            {
                // Only document ids are selected; count and start become the limit and offset,
                // with 1000 passed to LimitExp alongside count.
                return Query.QueryBuilder.Select(Query.SelectResult.Expression(Query.Meta.ID))
                    .From(identityDB!.Source)
                    .Where(subExp)
                    .Limit(count.LimitExp(1000), start.OffsetExp());
            }
            return null;
        }

        public List<string> QueryIds<T>(
            QueryExpression? qe,
            int? start,
            int? count)
            where T : class, Hub.Models.IIdentityDocument
        {
            var query = _BuildQuery<T>(qe, start, count);
            if (query != null)
            {
                var resultSet = query.Execute();
                var docIds = new List<string>();
                foreach (var result in resultSet)
                {
                    // Each row's id column holds the document id; the query is disposed once every
                    // row has been read.
                    docIds.Add(result.GetString("id")!);
                }
                using (query) return docIds;
            }
            // Reached only when no query could be built from the expression.
            throw new ArgumentException();
        }

        public async Task<List<T>> QueryModelsAsync<T>(
            QueryExpression? qe,
            int? start,
            int? count)
            where T : class, Hub.Models.IIdentityDocument
        {
            var docIds = QueryIds<T>(qe, start, count);
            // Each id is loaded in its own Task.Run with allowNotFound false, so a document
            // deleted after the id query makes its load throw NotFound.
            var models = await docIds.Select(x => Task.Run(() =>
            {
                return GetModel<T>(x, false);
            })).WhenAll().ConfigureAwait(false);
            return models!.ToList<T>();
        }

        public Hub.Models.CountResult Count<T>(
            QueryExpression? qe)
            where T : class, Hub.Models.IIdentityDocument
        {
            var subExp = _BuildExpression<T>(qe);
            if (subExp != null)
            {
                var query = Query.QueryBuilder.Select(CBL.Query.Select.Count)
                    .From(identityDB!.Source)
                    .Where(subExp);
                var result = query.Execute().AllResults();
                // A count query returns one row, whose first column is the total.
                return new Hub.Models.CountResult { total = result[0].GetInt(0) };
            }
            throw new ArgumentException();
        }
    }
}
