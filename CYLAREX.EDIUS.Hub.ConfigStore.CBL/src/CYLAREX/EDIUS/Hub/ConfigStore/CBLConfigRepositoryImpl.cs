/*
 * Stores configuration documents in a local Couchbase Lite database and answers typed lookups,
 * writes and filtered queries. Initialize must run first: it opens the database, creates property
 * indexes, installs the model/document converters and starts sync. Until then configDB is null.
 * Reads go through GetDocument, which checks the stored docType against the requested model type.
 * Writes are queued on a caller-supplied batch context; updates keep the stored creation time and
 * can check the revision. The id query and Count share one filter builder.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ConfigStore;

public class CBLConfigRepositoryImpl : IDisposable
{
    /// <summary>
    /// Remote database name. Initialize passes it to the sync service together with the sync id
    /// prefix.
    /// </summary>
    protected const string syncTargetDbName = "eh-config";

    public string SystemDocIdPrefix => "system:";
    /// <summary>
    /// Derived from the system prefix: "system:" becomes "system:sync:".
    /// </summary>
    protected string syncDocIdPrefix => SystemDocIdPrefix + "sync:";

    protected readonly ILogger<CBLConfigRepository> logger;
    protected ICBLLocationConfig locCfg;
    protected ICBLFactory factory;
    protected IJsonPatchService jsonPatchSvc;

    public ICBLSyncService syncSvc { get; }
    /// <summary>
    /// Null until Initialize assigns it. The document and query methods dereference it without a
    /// check.
    /// </summary>
    protected CBLDatabase? configDB;



    public CBLConfigRepositoryImpl(ILogger<CBLConfigRepository> logger, ICBLLocationConfig locCfg, ICBLFactory factory, IJsonPatchService jsonPatchSvc, ICBLSyncService syncSvc)
    {
        this.logger = logger;
        this.locCfg = locCfg;
        this.factory = factory;
        this.jsonPatchSvc = jsonPatchSvc;
        this.syncSvc = syncSvc;
    }

    /// <summary>
    /// Disposes the sync service before the database it was given in Initialize. Each call is
    /// skipped when its reference is null.
    /// </summary>
    public void Dispose()
    {
        syncSvc?.Dispose();
        configDB?.Dispose();
    }

    /// <summary>
    /// Opens the "config1" database, then creates one non-full-text index for each property that
    /// _BuildExpression filters on.
    /// </summary>
    public void Initialize()
    {
        configDB = factory.GetDB("config1", locCfg.GetDatabaseConfiguration());

        CBLDBIndexConfig[] indexes = [
            new CBLDBIndexConfig { fullText = false, keys = [ "docType" ] },
            new CBLDBIndexConfig { fullText = false, keys = [ "user" ] },
            new CBLDBIndexConfig { fullText = false, keys = [ "configurationType" ] },
            new CBLDBIndexConfig { fullText = false, keys = [ "classId" ] },
            new CBLDBIndexConfig { fullText = false, keys = [ "environment" ] },
        ];

        foreach (var i in configDB.CreateIndexes("rev1", indexes))
        {
            logger.LogInformation("Create Index: " + i);
        }

        // Only documents whose docType is Config become ConfigurationResource models. Any other
        // docType yields null, and so does any exception while reading or converting, instead of
        // propagating.
        configDB.ConvertToModel = (doc) =>
        {
            try
            {
                if (doc.GetNullableEnum<ConfigDocType>("docType") == ConfigDocType.Config)
                {
                    return doc.CBLDocToModel<ConfigurationResource>();
                }
            }
            catch { }
            return null;
        };

        // Only ConfigurationResource models are turned into documents here. Other models produce
        // null.
        configDB.ConvertToDocument = (model) =>
        {
            if (model is ConfigurationResource configResource)
            {
                return configResource.ToCBLDocument();
            }
            return null;
        };

        // Runs last, so the sync service receives the database with its indexes and converters
        // already set.
        syncSvc.Initialize(configDB, syncDocIdPrefix, syncTargetDbName);
    }

    #region Document Interfaces

    public CBLDatabase DB => configDB;

    /// <summary>
    /// Only the model is needed, so the document is disposed before returning. When allowNotFound
    /// leads to a null document, the using block skips disposal and null is returned.
    /// </summary>
    public T? GetModel<T>(string docId, bool allowNotFound) where T : class, IConfigDocument
    {
        var doc = this.GetDocument<T>(docId, allowNotFound);
        using (doc.cblDocument)
        {
            return doc.model;
        }
    }

    /// <summary>
    /// Returns the open Document together with its model; the caller owns the Document and must
    /// dispose it. An empty id throws InvalidArg. A missing document throws NotFound unless
    /// allowNotFound is set, in which case both parts are null.
    /// </summary>
    public (Document? cblDocument, T? model) GetDocument<T>(string docId, bool allowNotFound) where T : class, IConfigDocument
    {
        if (string.IsNullOrEmpty(docId))
            throw new EHubException(EHubError.InvalidArg);

        var dbDoc = configDB.GetDocument(docId);
        if (dbDoc == null)
        {
            if (allowNotFound == true)
                return (null, null);
            throw new EHubException(EHubError.NotFound, $"Configuration id '{docId}' is not found.");
        }

        // The model is converted before the docType check, so conversion errors surface before a
        // type mismatch does.
        var model = dbDoc.CBLDocToModel<T>();
        var modelType = dbDoc.GetNullableEnum<ConfigDocType>("docType");
        // A document of another kind is disposed and rejected with InvalidArg rather than
        // returned.
        if (modelType != typeof(T).GetConfigDocType())
        {
            using (dbDoc)
            {
                throw new EHubException(EHubError.InvalidArg);
            }
        }

        return (dbDoc, model);
    }

    /// <summary>
    /// New documents get created and modified both set to the batch time. No former model is passed
    /// to the save.
    /// </summary>
    public CBLRepoOperationResult CreateDocument<T>(ICBLBatchContext context, DateTime ctxModified, T model) where T : class, IConfigDocument
    {
        model.created = model.modified = ctxModified;
        using var muDoc = model.ToCBLDocument();
        var (res, _) = _SaveDocument(context, muDoc, null, model);
        return res;
    }

    /// <summary>
    /// Reads the stored model first so the original creation time survives the update. If the
    /// stored document has none, the incoming created value is kept. The content is written onto a
    /// mutable copy of the stored document, so the id stays the same.
    /// </summary>
    private (CBLRepoOperationResult, T?) _UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : class, IConfigDocument
    {
        var formerModel = dbDoc.CBLDocToModel<T>();
        if (formerModel.created.HasValue)
        {
            model.created = formerModel.created;
        }
        model.modified = ctxModified;
        using var muDoc = model.ToCBLDocument(dbDoc.ToMutable());
        return _SaveDocument(context, muDoc, formerModel, model);
    }

    /// <summary>
    /// The callback copies the saved id and revision back into the model when the context invokes
    /// it. The result carries the mutable document's sequence, and the former model is passed
    /// through.
    /// </summary>
    private (CBLRepoOperationResult, T?) _SaveDocument<T>(ICBLBatchContext context, MutableDocument muDoc, T? formerModel, T model) where T : class, IConfigDocument
    {
        context.Save(muDoc, formerModel, model, (_) =>
        {
            model.id = muDoc.Id;
            model.rev = muDoc.RevisionID;
        });
        return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
    }

    /// <summary>
    /// A non-empty model.rev must equal the stored revision or Conflict is thrown. An empty rev
    /// skips the check and overwrites. The former model returned comes from the stored document.
    /// </summary>
    public (CBLRepoOperationResult result, T? model) UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : class, IConfigDocument
    {
        var rev = model.rev;
        if (!string.IsNullOrEmpty(rev) && dbDoc.RevisionID != rev)
        {
            throw new EHubException(EHubError.Conflict, $"Revision '{rev}' is not matched.");
        }
        return _UpdateDocument(context, ctxModified, dbDoc, model);
    }

    /// <summary>
    /// A missing document throws NotFound, and docRev is checked as in UpdateDocument. The patch is
    /// applied to the stored model and saved through the same update path. Returns the pre-patch
    /// model and the patched one, and the document is disposed on every exit.
    /// </summary>
    public (CBLRepoOperationResult result, T? oldModel, T newModel) PatchDocument<T>(ICBLBatchContext context, DateTime ctxModified, string docId, string? docRev, System.Text.Json.JsonElement patch) where T : class, IConfigDocument
    {
        var (dbDoc, model) = GetDocument<T>(docId, false);
        using (dbDoc!)
        {
            if (!string.IsNullOrEmpty(docRev) && dbDoc.RevisionID != docRev)
            {
                throw new EHubException(EHubError.Conflict, $"Revision '{docRev}' is not matched.");
            }
            var changedModel = jsonPatchSvc.ApplyJsonPatch(model!, patch);
            var (res, resModel) = _UpdateDocument(context, ctxModified, dbDoc, changedModel);
            return (res, resModel, changedModel);
        }
    }

    /// <summary>
    /// Works on an already loaded document and reports that document's current sequence.
    /// </summary>
    public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : class, IConfigDocument
    {
        if (dbDoc == null)
            throw new ArgumentException();
        context.Delete(dbDoc, model);
        return new CBLRepoOperationResult(true, dbDoc.Sequence);
    }

    /// <summary>
    /// Loads, deletes and disposes in one step, returning the deleted model.
    /// </summary>
    public (CBLRepoOperationResult result, T? model) DeleteDocument<T>(ICBLBatchContext context, string docId) where T : class, IConfigDocument
    {
        var (dbDoc, model) = GetDocument<T>(docId, false);
        using (dbDoc!)
        {
            return (this.DeleteDocument(context, dbDoc!, model!), model);
        }
    }

    /// <summary>
    /// ANDs the conditions for each non-empty filter field. The docType condition is added when any
    /// filter exists or when qe is null (all documents of T's type). A non-null qe with every field
    /// empty yields null, which makes QueryIds and Count throw ArgumentException. Example: user
    /// "u1" and classId "c1" give docType = T's type AND (user = "u1" OR user unset) AND classId =
    /// "c1".
    /// </summary>
    private IExpression? _BuildExpression<T>(QueryExpression? qe) where T : class, IConfigDocument
    {
        var exps = new List<IExpression>();

        if (!string.IsNullOrEmpty(qe?.user))
        {
            // Documents with no user value also match any user filter.
            exps.Add(Expression.Property("user").EqualTo(Expression.String(qe.user)).ConcatOr(Expression.Property("user").IsNotValued()));
        }
        if (qe?.configurationType != null)
        {
            // The enum is compared by its ToString() name.
            exps.Add(Expression.Property("configurationType").EqualTo(Expression.String(qe.configurationType.ToString())));
        }
        if (!string.IsNullOrEmpty(qe?.classId))
        {
            exps.Add(Expression.Property("classId").EqualTo(Expression.String(qe.classId)));
        }
        if (!string.IsNullOrEmpty(qe?.environment))
        {
            exps.Add(Expression.Property("environment").EqualTo(Expression.String(qe.environment)));
        }

        // Folds from a null seed, so an empty list leaves exp null.
        IExpression? exp = exps.Aggregate((IExpression?)null, (e, x) => e.ConcatAnd(x));
        if (exp != null || qe == null)
        {
            exp = Expression.Property("docType").EqualTo(Expression.String(typeof(T).GetConfigDocType().ToString())).ConcatAnd(exp);
        }

        return exp;
    }

    /// <summary>
    /// Selects only document ids. count and start become LIMIT and OFFSET through LimitExp, given
    /// 1000, and OffsetExp. The map view element is always null, and both elements are null when
    /// there is no filter.
    /// </summary>
    private (IQuery? query, CBLMapView? mapView) _BuildQuery<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
    {
        // Select id where user = qe.user and classId = qe.classId and configurationType = qe.configurationType, environment = qe.environment
        var exp = _BuildExpression<T>(qe);
        if (exp != null)
        {
            var query = QueryBuilder
              .Select(
                SelectResult.Expression(Meta.ID)
              )
              .From(configDB!.Source)
              .Where(exp);
            return (query.Limit(count.LimitExp(1000), start.OffsetExp()), null);
        }
        return (null, null);
    }

    public List<string> QueryIds<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
    {
        var (query, _) = _BuildQuery<T>(qe, start, count);
        if (query != null)
        {
            using (query)
            {
                var results = query.Execute();
                List<string> ids = new();
                foreach (var result in results)
                {
                    // The projected Meta.ID column is read by the name "id".
                    ids.Add(result.GetString("id")!);
                }
                return ids;
            }
        }
        // Reached only when a non-null filter had no fields set.
        throw new ArgumentException();
    }

    /// <summary>
    /// Each id is loaded by its own GetModel call that does not allow missing documents. A document
    /// removed after the id query therefore throws NotFound.
    /// </summary>
    public List<T> QueryModels<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
    {
        return QueryIds<T>(qe, start, count).Select(x => this.GetModel<T>(x, false)).ToList();
    }

    /// <summary>
    /// Same as QueryModels, but each lookup runs on the thread pool via Task.Run and all lookups
    /// are awaited together.
    /// </summary>
    public async Task<List<T>> QueryModelsAsync<T>(QueryExpression? qe, int? start, int? count) where T : class, IConfigDocument
    {
        return (await QueryIds<T>(qe, start, count).Select(x => Task.Run(() => GetModel<T>(x, false))).WhenAll().ConfigureAwait(false)).ToList();
    }

    /// <summary>
    /// Counts with the same filter as QueryIds, but without limit or offset. The empty-filter case
    /// throws ArgumentException here too.
    /// </summary>
    public CountResult Count<T>(QueryExpression? qe) where T : class, IConfigDocument
    {
        // Select id where user = qe.user and classId = qe.classId and configurationType = qe.configurationType and environment = qe.environment
        var exp = _BuildExpression<T>(qe);
        if (exp != null)
        {
            var query = QueryBuilder
              .Select(
                CBL.Query.Select.Count
              )
              .From(configDB!.Source)
              .Where(exp);

            var result = query.Execute().AllResults();

            // The count query returns one row, whose first column is the total.
            return new()
            {
                total = result[0].GetInt(0)
            };
        }
        throw new ArgumentException();
    }

    #endregion

}
