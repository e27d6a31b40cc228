/*
 * Stores render service jobs and config in a Couchbase Lite database and answers searches over
 * them. Initialize opens the database, installs model/document converters and a map view named
 * "Job", and only then starts the sync service, so every other member depends on it having run
 * first. The view's map function flattens each Job or Config into a view document with
 * slash-separated keys via reflection. The CRUD methods load, create, update, patch and delete
 * documents through a caller-supplied batch context, stamping timestamps and checking revisions.
 * Query methods translate search parameters into view expressions using the nested
 * SearchInfoProvider.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Text.Json;


namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLRenderServiceRepositoryCore
{
    public string SystemDocIdPrefix => "system:";
    protected const string syncTargetDbName = "eh-render";
    /// <summary>
    /// Evaluates to "system:sync:"; handed to the sync service in Initialize together with the
    /// "eh-render" target name.
    /// </summary>
    protected string syncDocIdPrefix => SystemDocIdPrefix + "sync:";

    #region Members.
    protected readonly ILogger _logger;
    protected ICBLLocationConfig _locCfg;
    protected ICBLFactory _factory;
    public ICBLSyncService syncService { get; }
    protected IDateTimeService _dateTimeService;
    protected CBLDatabase _renderDB;
    protected IHashService _hashSvc;
    #endregion

    #region Construction
    /// <summary>
    /// Caches the view's index key list per model type's full name; GetOrAdd keeps the first list
    /// stored, so later calls reuse that list.
    /// </summary>
    private ConcurrentDictionary<string, List<string>> _dict = new ConcurrentDictionary<string, List<string>>();

    /// <summary>
    /// Only stores dependencies; the database is opened later by Initialize, so _renderDB stays
    /// null until then.
    /// </summary>
    public CBLRenderServiceRepositoryCore(ILogger logger, ICBLLocationConfig locCfg, ICBLFactory factory, ICBLSyncService syncService, IDateTimeService dateTimeService, IHashService hashSvc)
    {
        _logger = logger;
        _locCfg = locCfg;
        _factory = factory;
        this.syncService = syncService;
        _dateTimeService = dateTimeService;
        _hashSvc = hashSvc;
    }
    #endregion

    #region Lifecycle
    /// <summary>
    /// Disposes the sync service before the database it was initialized with; the null-conditional
    /// on _renderDB lets this run even if Initialize never did.
    /// </summary>
    public void Dispose()
    {
        syncService?.Dispose();
        _renderDB?.Dispose();
    }

    public void Initialize()
    {
        // Assigns _renderDB, which every CRUD and query method reads; indexes, views and sync
        // below all need it to exist first.
        _renderDB = _factory.GetDB("render", _locCfg.GetDatabaseConfiguration());

        // Create indexes.
        foreach (var indexName in _renderDB.CreateIndexes("rev1", new CBLDBIndexConfig[0]))
            _logger.LogInformation("Create Index: {0}", indexName);

        // Create views.
        _CreateViews();

        // Recover otimization view.
        _renderDB.RecoverView(null, CancellationToken.None);

        // Initialize sync service.
        syncService.Initialize(_renderDB, syncDocIdPrefix, syncTargetDbName);
    }
    #endregion

    #region Databse actions.

    /// <summary>
    /// Member names double as the view name ("Job") and as the _type value written into each view
    /// document, which queries filter on.
    /// </summary>
    private enum ViewDocType
    {
        Job,
        ExportPreset,
        ProjectTemplate,
        Config,
    }

    void _CreateViews()
    {
        #region Initialize View.
        // Only documents whose docType is Job or Config become models; any other type, or any
        // exception during conversion, yields null.
        _renderDB.ConvertToModel = (doc) =>
        {
            try
            {
                var docType = doc.GetNullableEnum<RenderServiceDocType>("docType");
                if (docType == RenderServiceDocType.Job)
                    return doc.CBLDocToModel<Job>();

                if (docType == RenderServiceDocType.Config)
                    return doc.CBLDocToModel<Config>();
            }
            catch { }

            return null;
        };

        // Inverse of ConvertToModel: Job and Config become documents, any other model yields null.
        _renderDB.ConvertToDocument = (model) =>
        {
            if (model is Job job)
                return job.ToCBLDocument();

            if (model is Config config)
                return config.ToCBLDocument();

            return null;
        };

        // Builds one single-key index per view key, e.g. the six keys from MakeModelIndex give six
        // index configs such as keys = {"jobName"}.
        List<CBLDBIndexConfig> idxCfgs = new List<CBLDBIndexConfig>();
        var keys = _dict.GetOrAdd(typeof(Job).ToString(), MakeModelIndex<Job>("").ToList());
        foreach (var k in keys)
        {
            idxCfgs.Add(new CBLDBIndexConfig
            {
                keys = new[] { k },
            });
        }

        // The hash input concatenates keys in reverse order ("a","b","c" gives "cba"), so adding,
        // removing or reordering keys in MakeModelIndex changes the value passed to CreateView.
        // The map callback writes one view document per Job or Config, reusing the model's id and
        // tagging it with _type; any other object produces no row. Aggregate needs a non-empty key
        // list.
        var view = _factory.CreateView(_renderDB, nameof(ViewDocType.Job), _locCfg, CBLMapView.Option.None, _hashSvc.GetHash(
            keys.Aggregate((n, emit) => emit + n), 18
        ), idxCfgs, (o, rev, viewOpe) =>
        {
            if (o is Job job)
            {
                using (var viewDoc = new MutableDocument(job.id))
                {
                    MakeViewDocument<Job>(viewDoc, "", job);
                    viewDoc.SetString(CBLConst._type, ViewDocType.Job.ToString());
                    viewOpe.Save(viewDoc);
                }
            }
            else if (o is Config config)
            {
                using (var viewDoc = new MutableDocument(config.id))
                {
                    MakeViewDocument<Config>(viewDoc, "", config);
                    viewDoc.SetString(CBLConst._type, ViewDocType.Config.ToString());
                    viewOpe.Save(viewDoc);
                }
            }
        });


        #endregion
    }

    /// <summary>
    /// Ignores both T and prefix and returns the same six keys; they use the slash form that
    /// MakeViewDocument writes, e.g. "source/displayUri".
    /// </summary>
    IEnumerable<string> MakeModelIndex<T>(string prefix)
    {
        List<string> lst = new List<string>();

        lst.Add("jobName");
        lst.Add("priority");
        lst.Add("state");
        lst.Add("source/displayUri");
        lst.Add("channel");
        lst.Add("remote");

        return lst;
    }

    /// <summary>
    /// Walks the public properties of T, not of obj's runtime type, and writes each supported
    /// property under prefix + name. Null values and unsupported property types are skipped rather
    /// than removed. Nested objects recurse with a longer prefix, e.g. a Job's
    /// source.projectTemplate fields land under "source/projectTemplate/…".
    /// </summary>
    private MutableDocument MakeViewDocument<T>(MutableDocument muDoc, string prefix, object obj)
    {
        var tType = typeof(T);

        foreach (var p in tType.GetProperties())
        {
            if (p.DeclaringType == null)
                continue;

            if (p.PropertyType == typeof(string))
            {
                if (p.GetValue(obj) is string jobName)
                    muDoc.StoreAndIndex(prefix + p.Name, jobName);
            }
            else if (p.PropertyType == typeof(Priority))
            {
                var x = p.GetValue(obj);
                // Priority is stored as its integer value, whereas State below goes through
                // SetOrRemoveEnum.
                if (x is Priority value)
                    muDoc.SetInt(prefix + p.Name, (int)value);
            }
            else if (p.PropertyType == typeof(State))
            {
                var x = p.GetValue(obj);
                if (x is State value)
                    muDoc.SetOrRemoveEnum(prefix + p.Name, value);
            }
            else if (p.PropertyType == typeof(Fraction))
            {
                if (p.GetValue(obj) is Fraction fraction)
                    muDoc.StoreAndIndex(prefix + p.Name, fraction);
            }
            else if (p.PropertyType == typeof(Source))
            {
                if (p.GetValue(obj) is Source source)
                {
                    // Each setter returns the document, which is what allows the four source
                    // fields to be chained.
                    muDoc.SetJsonElement(prefix + p.Name + "/edl", source.edl)
                        .StoreAndIndex(prefix + p.Name + "/uri", source.uri)
                        .StoreAndIndex(prefix + p.Name + "/displayUri", source.displayUri)
                        .StoreAndIndex(prefix + p.Name + "/closedCaptionFile", source.closedCaptionFile)
                        ;

                    if (source.projectTemplate != null)
                        MakeViewDocument<ProjectTemplate>(muDoc, prefix + p.Name + "/projectTemplate/", source.projectTemplate);
                }
            }
            else if (p.PropertyType == typeof(List<Destination>))
            {
                // Only the first destination is flattened; later entries never reach the view, so
                // searches on destinations.* match only destinations[0].
                var destinations = p.GetValue(obj) as List<Destination>;
                if (destinations != null && destinations.Any())
                {
                    var d0 = destinations.First();
                    muDoc
                        .StoreAndIndex(prefix + p.Name + "/uri", d0.uri)
                        .StoreAndIndex(prefix + p.Name + "/displayUri", d0.displayUri);

                    if (d0.exportInfo != null)
                        MakeViewDocument<ExportInfo>(muDoc, prefix + p.Name + "/exportInfo/", d0.exportInfo);

                    // Likewise only the first extra destination is written, under
                    // "destinations/extraDestinations/".
                    if (d0.extraDestinations != null && d0.extraDestinations.Count() > 0)
                        MakeViewDocument<ExtraDestination>(muDoc, prefix + p.Name + "/extraDestinations/", d0.extraDestinations.First());
                }
            }
            else if (p.PropertyType == typeof(DateTime))
            {
                var x = p.GetValue(obj);
                if (x is DateTime time)
                    muDoc.SetDate(prefix + p.Name, time);
            }
            else if (p.PropertyType == typeof(DateTime?))
            {
                // A nullable with a value boxes to the underlying DateTime, so the cast succeeds;
                // a null value is skipped. The same pattern applies to bool?, int? and long?
                // below.
                var x = p.GetValue(obj);
                if (x != null)
                    muDoc.SetDate(prefix + p.Name, (DateTime)x);
            }
            else if (p.PropertyType == typeof(Result))
            {
                // The prefix is the literal "result/" rather than p.Name, so the key does not
                // follow the property's name.
                if (p.GetValue(obj) is Result result)
                    MakeViewDocument<Result>(muDoc, prefix + "result/", result);
            }
            else if (p.PropertyType == typeof(bool))
            {
                var x = p.GetValue(obj);
                if (x is bool value)
                    muDoc.SetBoolean(prefix + p.Name, value);
            }
            else if (p.PropertyType == typeof(bool?))
            {
                var x = p.GetValue(obj);
                if (x != null)
                    muDoc.SetBoolean(prefix + p.Name, (bool)x);
            }
            else if (p.PropertyType == typeof(int))
            {
                var x = p.GetValue(obj);
                if (x is int value)
                    muDoc.SetInt(prefix + p.Name, value);
            }
            else if (p.PropertyType == typeof(int?))
            {
                var x = p.GetValue(obj);
                if (x != null)
                    muDoc.SetInt(prefix + p.Name, (int)x);
            }
            else if (p.PropertyType == typeof(UnfinishedJobBehavior))
            {
                var x = p.GetValue(obj);
                if (x is UnfinishedJobBehavior value)
                    muDoc.SetOrRemoveEnum(prefix + p.Name, value);
            }
            else if (p.PropertyType == typeof(long))
            {
                var x = p.GetValue(obj);
                if (x is long value)
                    muDoc.SetLong(prefix + p.Name, value);
            }
            else if (p.PropertyType == typeof(long?))
            {
                var x = p.GetValue(obj);
                if (x != null)
                    muDoc.SetLong(prefix + p.Name, (long)x);
            }
            else if (p.PropertyType == typeof(JsonElement?) && p.Name.Equals("labels", StringComparison.OrdinalIgnoreCase))
            {
                var x = p.GetValue(obj);
                if (x != null)
                {
                    var jsonElement = (JsonElement)x;
                    foreach (var jsonProp in jsonElement.EnumerateObject())
                    {
                        if (jsonProp.Value.ValueKind == JsonValueKind.String)
                        {
                            string key = jsonProp.Name;
                            string value = jsonProp.Value.GetString();
                            // Store plain string in the Job document
                            muDoc.StoreAndIndex(prefix + p.Name + "/" + key, value);
                        }
                    }
                }
            }
        }
        return muDoc;
    }

    /// <summary>
    /// Reads the doc type from the RenderServiceDocTypeAttribute on the type; the type must carry
    /// that attribute, because the result is dereferenced without a null check.
    /// </summary>
    private RenderServiceDocType GetRenderServiceDocType(Type type)
    {
        var attribute = Attribute.GetCustomAttribute(type, typeof(RenderServiceDocTypeAttribute)) as RenderServiceDocTypeAttribute;
        return attribute.DocType;
    }
    #endregion

    #region CRUD

    /// <summary>
    /// Null until Initialize has run.
    /// </summary>
    public CBLDatabase DB => _renderDB;

    /// <summary>
    /// Disposes the loaded Document and returns only the model; when allowNotFound is set and the
    /// id is missing, both parts are null and the result is null.
    /// </summary>
    public T GetModel<T>(string docId, bool allowNotFound) where T : RenderServiceDocument
    {
        var t = GetDocument<T>(docId, allowNotFound);

        using (t.Item1)
        {
            return t.Item2;
        }
    }

    /// <summary>
    /// Null or empty ids throw InvalidArgumentException. A missing document returns (null, null) or
    /// throws DocumentNotFound. A stored docType that differs from T's attribute disposes the
    /// document and throws InvalidDocumentType. On success the caller owns the returned Document
    /// and must dispose it.
    /// </summary>
    public (Document, T) GetDocument<T>(string docId, bool allowNotFound) where T: RenderServiceDocument
    {
        if (string.IsNullOrEmpty(docId))
            throw new EHubException(EHubError.InvalidArgumentException);

        var dbDoc = _renderDB.GetDocument(docId);
        if (dbDoc == null)
        {
            if (allowNotFound)
                return (null, null);

            throw new EHubException(EHubError.DocumentNotFound);
        }

        var model = dbDoc.CBLDocToModel<T>();
        var docType = dbDoc.GetNullableEnum<RenderServiceDocType>(CBLConst.docType);
        if (docType != GetRenderServiceDocType(typeof(T)))
        {
            using(dbDoc)
            {
                throw new EHubException(EHubError.InvalidDocumentType);
            }
        }

        return (dbDoc, model);
    }

    /// <summary>
    /// created and modified get the same UtcNow value. The returned tuple carries the passed model,
    /// whose id and rev are filled by the callback registered in _SaveDocument.
    /// </summary>
    public (CBLRepoOperationResult, T) CreateDocument<T>(ICBLBatchContext context, T model) where T : RenderServiceDocument
    {
        var ctxModified = _dateTimeService.UtcNow;

        model.modified =
            model.created = ctxModified;

        var muDoc = model.ToCBLDocument();
        return (_SaveDocument(context, muDoc, default(T), model).Item1, model);
    }

    /// <summary>
    /// Hands the document and both model states to the batch context, registering a callback that
    /// copies the document's id and revision back onto the model. The tuple returns formerModel,
    /// not the saved model: default(T) for creates and the stored state for updates.
    /// </summary>
    private (CBLRepoOperationResult, T) _SaveDocument<T>(ICBLBatchContext context, MutableDocument muDoc, T formerModel, T model) where T : RenderServiceDocument
    {
        context.Save(muDoc, formerModel, model, (x) =>
        {
            model.id = muDoc.Id;
            model.rev = muDoc.RevisionID;
        });

        return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
    }

    /// <summary>
    /// Throws DocumentNotFound rather than allowing a missing id, and disposes the loaded document
    /// after the delete is queued. The model that was deleted is returned.
    /// </summary>
    public (CBLRepoOperationResult, T) DeleteDocument<T>(ICBLBatchContext context, string docId) where T : RenderServiceDocument
    {
        var (dbDoc, model) = GetDocument<T>(docId, false);
        using (dbDoc)
        {
            var result = DeleteDocument<T>(context, dbDoc, model);
            return (result, model);
        }
    }

    /// <summary>
    /// A null document raises ArgumentException. The returned sequence is read from the document as
    /// it was loaded.
    /// </summary>
    public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : RenderServiceDocument
    {
        if (dbDoc == null)
            throw new ArgumentException();

        context.Delete(dbDoc, model, null);
        return new CBLRepoOperationResult(true, dbDoc.Sequence);
    }

    /// <summary>
    /// Revision check: a null or empty model.rev skips it entirely, so the write replaces whatever
    /// is stored; otherwise the stored revision must match exactly or Conflict is thrown.
    /// </summary>
    public (CBLRepoOperationResult, T) UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : RenderServiceDocument
    {
        // validate revision.
        if (!string.IsNullOrEmpty(model.rev) && dbDoc.RevisionID != model.rev)
            throw new EHubException(EHubError.Conflict, $"Revision '{model.rev}' is not matched.");

        return _UpdateDocument(context, ctxModified, dbDoc, model);
    }

    /// <summary>
    /// Re-reads the stored state as formerModel so the original created time survives updates that
    /// omit it, while modified is always replaced. The new fields are written onto a mutable copy
    /// of the stored document.
    /// </summary>
    private (CBLRepoOperationResult, T) _UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : RenderServiceDocument
    {
        var formerModel = dbDoc.CBLDocToModel<T>();

        if (formerModel.created != null)
            model.created = formerModel.created;
        model.modified = ctxModified;

        using (var muDoc = model.ToCBLDocument(dbDoc.ToMutable()))
        {
            return _SaveDocument(context, muDoc, formerModel, model);
        }
    }

    /// <summary>
    /// Returns (result, former model as stored, patched model). Revision checking follows
    /// UpdateDocument's rule, using docRev instead of model.rev. The patch mutates the loaded model
    /// in place, so newModel is that same instance; the former state is recovered from dbDoc inside
    /// _UpdateDocument.
    /// </summary>
    public (CBLRepoOperationResult, T, T) PatchDocument<T>(ICBLBatchContext context, DateTime ctxModified, string docId, string docRev, JsonPatchDocument<T> patch) where T : RenderServiceDocument
    {
        var (dbDoc, model) = GetDocument<T>(docId, false);

        using (dbDoc)
        {
            // validate revision.
            if (!string.IsNullOrEmpty(docRev) && dbDoc.RevisionID != docRev)
                throw new EHubException(EHubError.Conflict, $"Revision '{docRev}' is not matched.");

            var newModel = ApplyPatch<T>(model, patch);
            var result = _UpdateDocument(context, ctxModified, dbDoc, newModel);
            return (result.Item1, result.Item2, newModel);
        }
    }

    /// <summary>
    /// Applies the patch in place and rejects any patch that changes or clears the id, e.g. a
    /// replace on /id throws InvalidArgumentException.
    /// </summary>
    private T ApplyPatch<T>(T model, JsonPatchDocument<T> patch) where T : RenderServiceDocument
    {
        var oldId = model.id;
        patch.ApplyTo(model);

        if (model.id != oldId || model.id == null)
            throw new EHubException(EHubError.InvalidArgumentException);

        return model;
    }

    /// <summary>
    /// Always searches the "Job" view and adds _type == "Job", so Config rows in the same view are
    /// excluded; any T other than Job throws NotSupportedException. The count uses the same
    /// expression without startAt or maxResults, so it is the total number of matches rather than
    /// the page size.
    /// </summary>
    internal (IEnumerable<(IDbDocument, T)>, int) QueryModels<T>(Models.Search.ParameterSet searchParams) where T : RenderServiceDocument
    {
        var view = _renderDB.GetView(nameof(ViewDocType.Job));
        var info = new SearchInfoProvider(this, view);
        IExpression exp = searchParams?.query?.ToExpression(info);

        IOrdering[] orderings = searchParams?.orderBy?.ToOrdering(info);


        if (typeof(T) == typeof(Job))
        {
            exp = exp.ConcatAnd(Expression.Property(CBLConst._type).EqualTo(Expression.String(ViewDocType.Job.ToString())));
        }
        else
            throw new NotSupportedException();

        var docIds = view.QueryDocIds(exp, orderings, null, searchParams?.startAt, searchParams?.maxResults);

        // Deferred: GetDocument runs only when the caller enumerates, once per enumeration, and
        // throws DocumentNotFound if a matched id has since been deleted.
        var p = docIds.Select(x => GetDocument<T>(x, false));
        var count = view.CountRows(exp);

        return (p.Select(x => ((IDbDocument)new CBLRepoDocument(x.Item1), x.Item2)), count);
    }

    /// <summary>
    /// Unlike QueryModels, a non-Job T does not throw and no _type filter is added, so the count
    /// covers every view row matching the expression, Config rows included.
    /// </summary>
    internal int QueryCount<T>(Models.Search.ParameterSet searchParams) where T : RenderServiceDocument
    {
        var view = _renderDB.GetView(nameof(ViewDocType.Job));
        var info = new SearchInfoProvider(this, view);
        IExpression exp = searchParams?.query?.ToExpression(info);

        if (typeof(T) == typeof(Job))
        {
            exp = exp.ConcatAnd(Expression.Property(CBLConst._type).EqualTo(Expression.String(ViewDocType.Job.ToString())));
        }

        var count = view.CountRows(exp);
        return count;
    }

    /// <summary>
    /// Supplies key-to-field mappings and schemas for translating search parameters into
    /// expressions over the view.
    /// </summary>
    class SearchInfoProvider : ISearchInfoProvider
    {
        CBLRenderServiceRepositoryCore core;
        CBLMapView view;

        public SearchInfoProvider(CBLRenderServiceRepositoryCore core, CBLMapView view)
        {
            this.core = core;
            this.view = view;
        }

        /// <summary>
        /// Converts a dotted search key to the slash form used in view documents, e.g.
        /// "source.displayUri" becomes "source/displayUri". The schema is null for keys
        /// GetSchemaByKey does not list.
        /// </summary>
        SearchInfo ISearchInfoProvider.GetSearchInfo(string key)
        {
            SearchInfo info = null;

            info = new SearchInfo
            {
                schemaKey = key,
                docKey = key.Replace(".", "/"),
                schema = GetSchemaByKey(key),
            };

            return info;
        }

        /// <summary>
        /// Declares, per search key, its data type, whether it is sortable and whether exact
        /// matching can be chosen. Enum-backed keys list their member names as choices. Any
        /// "labels.&lt;name&gt;" key is treated as a sortable string; every other unlisted key
        /// yields null.
        /// </summary>
        SearchDataSchema GetSchemaByKey(string key)
        {
            switch (key)
            {
                case "jobName":
                case "contextId":
                case "processBy":
                case "comments":
                case "sentFrom":
                case "sentBy":
                case "result.message":
                case "segment.segmentId":
                case "source.displayUri":
                case "segment.tlsequenceId":
                case "segment.destinationUri":
                case "source.projectTemplate.uri":
                case "source.uri":
                case "source.closedCaptionFile":
                case "destinations.displayUri":
                case "destinations.uri":
                    return new SearchDataSchema
                    {
                        isExactMatchSelectable = true,
                        defaultExactMatch = false,
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                    };
                case "priority":
                    return new SearchDataSchema
                    {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                        choices = Enum.GetNames(typeof(Priority)).ToList()
                    };
                case "state":
                    return new SearchDataSchema
                    {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                        choices = Enum.GetNames(typeof(State)).ToList()
                    };
                case "progress":
                    return new SearchDataSchema
                    {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.Number,
                    };
                case "result.code":
                    return new SearchDataSchema
                    {
                        key = key,
                        type = SearchDataType.Integer,
                    };
                case "endTime":
                case "created":
                case "startTime":
                case "modified":
                    return new SearchDataSchema
                    {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.Date,
                    };
                case "interrupt":
                case "remote":
                case "deleteDestinationOnFailure":
                case "destination.ignoreError":
                case "deleteSource":
                    return new SearchDataSchema
                    {
                        key = key,
                        type = SearchDataType.Boolean,
                    };

                case "actionIfDestinationExists":
                    return new SearchDataSchema
                    {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                        choices = Enum.GetNames(typeof(ActionIfDestinationExists)).ToList()
                    };

                default:
                    if (key.StartsWith("labels.", StringComparison.OrdinalIgnoreCase))
                    {
                        return new SearchDataSchema
                        {
                            isExactMatchSelectable = true,
                            defaultExactMatch = false,
                            isSortable = true,
                            key = key,
                            type = SearchDataType.String,
                        };
                    }

                    return null;
            }
        }

        /// <summary>
        /// The key "job" is mapped to the document id metadata, reported under MetaResult.ID; every
        /// other key returns null with a null result name.
        /// </summary>
        IExpression ISearchInfoProvider.GetSpecialPropertyExpression(SearchInfo info, out string resultName)
        {
            if (info.schemaKey == "job")
            {
                resultName = MetaResult.ID;
                return Meta.ID;
            }

            resultName = null;
            return null;
        }
    }
    #endregion
}
