/*
 * Stores render jobs and config records in a Couchbase Lite database and keeps a "Job" map view
 * that flattens each model into a searchable view document. Initialize must run before any other
 * call: it opens the database, installs the model/document converters and the view, recovers view
 * rows, and then hands the prepared database to the sync service. The document methods read
 * records, check each one's docType against the model type's attribute, and write through an
 * ICBLBatchContext, stamping created/modified times and checking revisions. The query methods turn
 * a ParameterSet into Couchbase Lite expressions through the nested SearchInfoProvider, query the
 * view for ids, and load each matching document.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Logging;
using static CYLAREX.EDIUS.Hub.CBL.CBLConvertExtensions;
using static CYLAREX.EDIUS.Hub.CBL.CBLExtensions;
using static CYLAREX.EDIUS.Hub.CBL.Query.CBLQueryExtensions;
using static CYLAREX.EDIUS.Hub.CBL.Query.CBLQuerySearchExtensions;
using static CYLAREX.EDIUS.Hub.CBL.Search.CBLSearchExtensions;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Result = CYLAREX.EDIUS.Hub.Models.Result;

namespace CYLAREX.EDIUS.Hub.RenderService;

public class CBLRenderServiceRepositoryCore {
    /// <summary>
    /// Target name passed to the sync service together with the "system:sync:" document id prefix
    /// during Initialize.
    /// </summary>
    protected const string syncTargetDbName = "eh-render";

    protected readonly ILogger _logger;
    protected ICBLLocationConfig _locCfg;
    protected ICBLFactory _factory;
    protected IDateTimeService _dateTimeService;
    /// <summary>
    /// Stays null until Initialize runs; Dispose and the null-forgiving accessors depend on that
    /// order.
    /// </summary>
    protected CBLDatabase? _renderDB = null;
    protected IHashService _hashSvc;

    public string SystemDocIdPrefix => "system:";
    /// <summary>
    /// Built from SystemDocIdPrefix, so it evaluates to "system:sync:".
    /// </summary>
    protected string syncDocIdPrefix => $"{SystemDocIdPrefix}sync:";

    public ICBLSyncService syncService { get; }

    /// <summary>
    /// Caches index key lists by model type name. GetOrAdd receives an already-built list, so
    /// MakeModelIndex runs on every call, but only the first list stored for a key is kept and
    /// returned.
    /// </summary>
    private ConcurrentDictionary<string, List<string>> _dict = new();

    /// <summary>
    /// Names written into each view document's "_type" field; the query methods filter view rows on
    /// the Job value.
    /// </summary>
    enum ViewDocType {
        Job,
        ExportPreset,
        ProjectTemplate,
        Config,
    }

    /// <summary>
    /// Only stores the dependencies; no database is opened here, which is why Initialize is a
    /// separate step.
    /// </summary>
    public CBLRenderServiceRepositoryCore(
            ILogger logger,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            ICBLSyncService syncService,
            IDateTimeService dateTimeService,
            IHashService hashSvc) {
        _logger = logger;
        _locCfg = locCfg;
        _factory = factory;
        this.syncService = syncService;
        _dateTimeService = dateTimeService;
        _hashSvc = hashSvc;

    }

    /// <summary>
    /// The null-conditional calls let this run even when Initialize never opened the database.
    /// </summary>
    public void Dispose() {
        syncService?.Dispose();
        _renderDB?.Dispose();
    }


    /// <summary>
    /// Order matters: the converters and view from _CreateViews must exist before RecoverView
    /// rebuilds rows, and the sync service receives the database only after both steps.
    /// </summary>
    public void Initialize() {

        _renderDB = _factory.GetDB("render", _locCfg.GetDatabaseConfiguration());

        // The "rev1" index set is created from an empty config list; each name that comes back is
        // logged.
        var dbIndexes = _renderDB.CreateIndexes("rev1", new CBLDBIndexConfig[] {
        }
        );
        foreach (var dbIndex in dbIndexes) {
            _logger.LogInformation("Create Index: " + dbIndex);
        }

        _CreateViews();

        // Recover view rows
        _renderDB.RecoverView(null, CancellationToken.None);

        // Initialize Sync Service
        syncService.Initialize(_renderDB, syncDocIdPrefix, syncTargetDbName);

    }


    private void _CreateViews() {

        // Picks the model class from the docType field. A docType other than Job or Config, or any
        // exception while reading or converting, yields null instead of propagating.
        _renderDB.ConvertToModel = doc => {
            try {
                RenderServiceDocType? docType = doc.GetNullableEnum<RenderServiceDocType>("docType");
                switch (docType) {
                    case RenderServiceDocType.Job:
                        return doc.CBLDocToModel<Job>();
                    case RenderServiceDocType.Config:
                        return doc.CBLDocToModel<Config>();
                }
            }
            catch {
            }
            return null;
        };

        // Converts in the other direction: a Job is tried first, then a Config; any other model
        // gives null.
        _renderDB.ConvertToDocument = model => {
            switch (model as Job) {
                case Job job:
                    return job.ToCBLDocument();

            }
            switch (model as Config) {
                case Config config:
                    return config.ToCBLDocument();

            }
            return null;
        };

        // Builds one single-key index per view key; for example, "jobName" and "source/displayUri"
        // become two indexes with one key each.
        var indexList = new List<CBLDBIndexConfig> { };
        var keys = _dict.GetOrAdd(typeof(Job).ToString(), MakeModelIndex<Job>("").ToList());
        foreach (var key in keys) {
            indexList.Add(new CBLDBIndexConfig() { keys = new[] { key } });
        }
        // The hash argument comes from concatenating the key list; Aggregate puts each new key
        // before the accumulated text, so ["a","b","c"] becomes "ba" and then "cba". Changing the
        // key list therefore changes the hash given to CreateView. The map callback emits one view
        // document for each Job or Config, tagged with its _type.
        var view = _factory.CreateView(_renderDB, "Job", _locCfg, CBLMapView.Option.None, _hashSvc.GetHash(keys.Aggregate((n, emit) => emit + n), 18), indexList, (o, _, viewOpe) => {
            switch (o as Job) {
                case Job job: {
                        // The view document reuses the model id, so the ids that QueryDocIds
                        // returns can be loaded directly with GetDocument.
                        using var muDoc = new MutableDocument(job.id);
                        MakeViewDocument<Job>(muDoc, "", job);
                        muDoc.SetString("_type", ViewDocType.Job.ToString());
                        viewOpe.Save(muDoc);
                    }
                    break;

            }
            switch (o as Config) {
                case Config config: {
                        using var muDoc = new MutableDocument(config.id);
                        MakeViewDocument<Config>(muDoc, "", config);
                        muDoc.SetString("_type", ViewDocType.Config.ToString());
                        viewOpe.Save(muDoc);
                    }
                    break;

            }

        });
    }

    /// <summary>
    /// Returns the same fixed list for every T and ignores prefix. The keys use "/" paths that
    /// match the field names MakeViewDocument writes; for example, "source/displayUri" comes from
    /// the Source branch.
    /// </summary>
    private IEnumerable<string> MakeModelIndex<T>(string prefix) {
        var keys = new List<string>();

        keys.Add($"jobName");
        keys.Add($"priority");
        keys.Add($"state");
        keys.Add($"source/displayUri");
        keys.Add($"channel");
        keys.Add($"remote");
        return keys;
    }

    /// <summary>
    /// Flattens an object by reflection over the public properties of T, writing each one under
    /// prefix + property name according to its type; properties of any other type are skipped.
    /// Nested objects recurse with a prefix ending in "/", so a Job's source project template uri
    /// lands at a path like "source/projectTemplate/uri". Returns the same muDoc it was given.
    /// </summary>
    MutableDocument MakeViewDocument<T>(MutableDocument muDoc, string prefix, object obj) {
        var type = typeof(T);
        foreach (var property in type.GetProperties()) {
            if (property.DeclaringType != null) {
                if (property.PropertyType == typeof(string)) {
                    // A null string does not match the string pattern, so null properties write
                    // nothing.
                    switch (property.GetValue(obj) as string) {
                        case string value:
                            muDoc.StoreAndIndex(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(Priority)) {
                    switch (property.GetValue(obj)) {
                        case Priority value:
                            // Priority is stored as its integer value, not its name.
                            muDoc.SetInt(prefix + property.Name, (int)value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(State)) {
                    switch (property.GetValue(obj)) {
                        case State value:
                            muDoc.SetOrRemoveEnum<State>(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(Fraction)) {
                    switch (property.GetValue(obj) as Fraction) {
                        case Fraction value:
                            muDoc.StoreAndIndex(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(Source)) {
                    switch (property.GetValue(obj) as Source) {
                        case Source value:
                            // The Source sub-fields go under the property name as a path: edl is
                            // written as a JSON element, and the other fields use StoreAndIndex.
                            // The project template is flattened only when present.
                            muDoc.SetJsonElement(prefix + property.Name + "/edl", value.edl)
                                .StoreAndIndex(prefix + property.Name + "/uri", value.uri)
                                .StoreAndIndex(prefix + property.Name + "/displayUri", value.displayUri)
                                .StoreAndIndex(prefix + property.Name + "/closedCaptionFile", value.closedCaptionFile);
                            if (value.projectTemplate != null) {
                                MakeViewDocument<ProjectTemplate>(muDoc, prefix + property.Name + "/projectTemplate/", value.projectTemplate);
                            }
                            break;
                    }
                }
                else if (property.PropertyType == typeof(List<Destination>)) {
                    switch (property.GetValue(obj) as List<Destination>) {
                        // Only the first destination, and only the first of its extra
                        // destinations, are flattened. With three destinations, just the first
                        // one's uri and displayUri are written; a null or empty list writes
                        // nothing.
                        case List<Destination> value when value.Any():
                            var dv = value.First();
                            muDoc.StoreAndIndex(prefix + property.Name + "/uri", dv.uri)
                                .StoreAndIndex(prefix + property.Name + "/displayUri", dv.displayUri);
                            if (dv.exportInfo != null) {
                                MakeViewDocument<ExportInfo>(muDoc, prefix + property.Name + "/exportInfo/", dv.exportInfo);
                            }
                            if (dv.extraDestinations != null && dv.extraDestinations!.Count() > 0) {
                                MakeViewDocument<ExtraDestination>(muDoc, prefix + property.Name + "/extraDestinations/", dv.extraDestinations.First());
                            }
                            break;
                    }
                }
                else if (property.PropertyType == typeof(DateTime)) {
                    switch (property.GetValue(obj)) {
                        case DateTime value:
                            // new DateTimeOffset(DateTime) takes its offset from the value's Kind:
                            // Utc values get a zero offset, while Local or Unspecified values get
                            // the local machine offset.
                            muDoc.SetDate(prefix + property.Name, new DateTimeOffset(value));
                            break;
                    }
                }
                else if (property.PropertyType == typeof(DateTime?)) {
                    // A nullable property boxes to null when it has no value and otherwise to the
                    // underlying type, so the cast succeeds. The bool?, int? and long? branches
                    // below follow the same pattern.
                    var value = property.GetValue(obj);
                    if (value != null) {
                        muDoc.SetDate(prefix + property.Name, new DateTimeOffset((DateTime)value));
                    }
                }
                else if (property.PropertyType == typeof(Result)) {
                    switch (property.GetValue(obj) as Result) {
                        case Result value:
                            // The nested Result goes under the literal "result/" segment rather
                            // than the property name.
                            MakeViewDocument<Result>(muDoc, prefix + "result/", value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(bool)) {
                    switch (property.GetValue(obj)) {
                        case bool value:
                            muDoc.SetBoolean(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(bool?)) {
                    var value = property.GetValue(obj);
                    if (value != null) {
                        muDoc.SetBoolean(prefix + property.Name, (bool)value);
                    }
                }
                else if (property.PropertyType == typeof(int)) {
                    switch (property.GetValue(obj)) {
                        case int value:
                            muDoc.SetInt(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(int?)) {
                    var value = property.GetValue(obj);
                    if (value != null) {
                        muDoc.SetInt(prefix + property.Name, (int)value);
                    }
                }
                else if (property.PropertyType == typeof(UnfinishedJobBehavior)) {
                    switch (property.GetValue(obj)) {
                        case UnfinishedJobBehavior value:
                            muDoc.SetOrRemoveEnum<UnfinishedJobBehavior>(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(long)) {
                    switch (property.GetValue(obj)) {
                        case long value:
                            muDoc.SetLong(prefix + property.Name, value);
                            break;
                    }
                }
                else if (property.PropertyType == typeof(long?)) {
                    var value = property.GetValue(obj);
                    if (value != null) {
                        muDoc.SetLong(prefix + property.Name, (long)value);
                    }
                }
                else if (property.PropertyType == typeof(JsonElement?) && property.Name.Equals("labels", StringComparison.OrdinalIgnoreCase)) {
                    var value = property.GetValue(obj);
                    if (value != null) {
                        var jsonElement = (JsonElement)value;
                        foreach (var child in jsonElement.EnumerateObject()) {
                            if (child.Value.ValueKind == JsonValueKind.String) {
                                var key = child.Name;
                                var v = child.Value.GetString();
                                muDoc.StoreAndIndex(prefix + property.Name + "/" + key, v);
                            }
                        }
                    }
                }
            }
        }
        return muDoc;
    }

    /// <summary>
    /// Reads the RenderServiceDocTypeAttribute from the model type. A type without the attribute
    /// gets null here, and the dereference then throws.
    /// </summary>
    RenderServiceDocType GetRenderServiceDocType(Type type) {
        RenderServiceDocTypeAttribute attr = Attribute.GetCustomAttribute(type,
                    typeof(RenderServiceDocTypeAttribute)) as RenderServiceDocTypeAttribute;
        return attr!.DocType;
    }

    /// <summary>
    /// Uses the null-forgiving operator, so before Initialize it hands back null.
    /// </summary>
    public CBLDatabase DB => _renderDB!;

    /// <summary>
    /// Disposes the document and keeps only the model. When the record is not found and
    /// allowNotFound is true, both are null; disposing null in a using block is a no-op, so the
    /// method returns null.
    /// </summary>
    public T GetModel<T>(string docId, bool allowNotFound) where T : RenderServiceDocument {
        var (doc, model) = GetDocument<T>(docId, allowNotFound);
        using (doc) {
            return model;
        }
    }

    /// <summary>
    /// An empty id throws InvalidArg. A missing document returns (null, null) or throws NotFound,
    /// depending on allowNotFound. A docType that differs from T's attribute throws Internal after
    /// disposing the document. On success the caller owns the returned Document and must dispose
    /// it.
    /// </summary>
    public (Document?, T) GetDocument<T>(string docId, bool allowNotFound) where T : RenderServiceDocument {
        if (string.IsNullOrEmpty(docId)) {
            throw new EHubException(EHubError.InvalidArg);
        }
        var doc = _renderDB!.GetDocument(docId);
        if (doc == null) {
            return allowNotFound
                ? (null, null!)
                : throw new EHubException(EHubError.NotFound);
        }
        var model = doc.CBLDocToModel<T>();
        var docType = doc.GetNullableEnum<RenderServiceDocType>("docType");
        var expect = GetRenderServiceDocType(typeof(T));
        if (docType != expect) {
            using (doc) {
                throw new EHubException(EHubError.Internal);
            }
        }
        return (doc, model);
    }

    public (CBLRepoOperationResult, T) CreateDocument<T>(
            ICBLBatchContext context, T model) where T : RenderServiceDocument {
        // created and modified share a single clock reading. Passing default as the former model
        // tells the save that there was no previous version.
        model.modified = model.created = _dateTimeService.UtcNow;
        var muDoc = model.ToCBLDocument();
        return (_SaveDocument(context, muDoc, default, model).Item1, model);
    }

    (CBLRepoOperationResult, T) _SaveDocument<T>(
            ICBLBatchContext context, MutableDocument muDoc, T? formerModel, T model) where T : RenderServiceDocument {
        // The callback given to context.Save copies muDoc's Id and RevisionID into the model; the
        // returned sequence is read from muDoc after the Save call.
        context.Save(muDoc, formerModel,
                model,
                _ => {
                    model.id = muDoc.Id;
                    model.rev = muDoc.RevisionID;
                }
                );
        return (new CBLRepoOperationResult(true, muDoc!.Sequence), formerModel!);
    }

    public (CBLRepoOperationResult, T) DeleteDocument<T>(
            ICBLBatchContext context, string docId) where T : RenderServiceDocument {

        // allowNotFound is false, so a missing id throws NotFound before any delete is attempted.
        // The loaded document is disposed once the delete has been recorded.
        var (doc, model) = GetDocument<T>(docId, false);
        using (doc) {
            var result = DeleteDocument(context, doc!, model);
            return (result, model);
        }
    }

    public CBLRepoOperationResult DeleteDocument<T>(
            ICBLBatchContext context, Document? dbDoc, T model) where T : RenderServiceDocument {
        // A null document is rejected with ArgumentException before the context is touched.
        if (dbDoc == null) {
            throw new ArgumentException();
        }
        context.Delete(dbDoc, model, null);
        return new CBLRepoOperationResult(true, dbDoc.Sequence);
    }

    public (CBLRepoOperationResult, T) UpdateDocument<T>(
            ICBLBatchContext context, DateTime ctxModified, Document? dbDoc, T model) where T : RenderServiceDocument {
        // The check runs only when the model carries a revision. For example, model.rev "2-a"
        // against a stored "3-b" throws Conflict, while an empty or null rev overwrites whatever
        // revision is stored.
        if (!string.IsNullOrEmpty(model.rev) && dbDoc!.RevisionID != model.rev) {
            throw new EHubException(
                    EHubError.Conflict,
                    $"Revision '{model.rev}' is not matched.");
        }
        return _UpdateDocument(context, ctxModified, dbDoc!, model);
    }

    (CBLRepoOperationResult, T) _UpdateDocument<T>(
            ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model) where T : RenderServiceDocument {
        // Reads the stored version so that its created time survives the update. modified comes
        // from the caller's ctxModified rather than the clock, and the mutable copy is disposed in
        // the finally block after the save.
        var formerModel = dbDoc.CBLDocToModel<T>();
        if (formerModel.created != null) {
            model.created = formerModel.created;
        }
        model.modified = ctxModified;
        var muDoc = model.ToCBLDocument(dbDoc.ToMutable());
        try {
            return _SaveDocument(context, muDoc,
                    formerModel, model);
        }
        finally {
            muDoc?.Dispose();
        }
    }

    public (CBLRepoOperationResult, T, T) PatchDocument<T>(
                ICBLBatchContext context,
                DateTime ctxModified,
                string docId,
                string? docRev,
                JsonPatchDocument<T> patch) where T : RenderServiceDocument {
        // Same rule as UpdateDocument, with docRev as the expected revision. The patch is applied
        // to the model read from this document. The second returned item comes from
        // _UpdateDocument, which rebuilds the pre-change model from the stored document.
        var (doc, model) = GetDocument<T>(docId, false);
        using (doc) {
            if (!string.IsNullOrEmpty(docRev) && doc!.RevisionID != docRev) {
                throw new EHubException(
                        EHubError.Conflict,
                        $"Revision '{docRev}' is not matched.");
            }
            T changedModel = ApplyPatch(model, patch);
            var (result, oldModel) = _UpdateDocument(context, ctxModified, doc!, changedModel);
            return (result, oldModel, changedModel);

        }

    }

    /// <summary>
    /// Mutates the given model in place and returns that same instance. A patch that changes or
    /// clears id throws InvalidArg; for example, a replace on /id fails. A model whose id was
    /// already null also fails.
    /// </summary>
    T ApplyPatch<T>(T model, JsonPatchDocument<T> patch) where T : RenderServiceDocument {
        var formerId = model.id;
        patch.ApplyTo(model);
        if (model.id != formerId || model.id == null) {
            throw new EHubException(EHubError.InvalidArg);
        }
        return model;
    }

    /// <summary>
    /// The user filter is ANDed with _type = "Job", and any other T throws NotSupportedException.
    /// startAt and maxResults page the id query, while CountRows applies the same filter without
    /// paging to give the total. Documents load lazily: GetDocument runs only when the caller
    /// enumerates the result, it runs again on each enumeration, and each open Document is wrapped
    /// in a CBLRepoDocument.
    /// </summary>
    internal (IEnumerable<(IDbDocument, T)>, int) QueryModels<T>(ParameterSet? searchParams) where T : RenderServiceDocument {

        var view = _renderDB!.GetView("Job")!;

        var si = new SearchInfoProvider(this, view);
        IExpression? exp = searchParams?.query?.ToExpression(si);
        IOrdering[]? order = searchParams?.orderBy?.ToOrdering(si);
        if (typeof(T) == typeof(Job)) {
            exp = exp.ConcatAnd(Expression.Property("_type").EqualTo(Expression.String(ViewDocType.Job.ToString())));
        }
        else {
            throw new NotSupportedException();
        }
        var docIds = view.QueryDocIds(exp, order, null, searchParams?.startAt, searchParams?.maxResults);
        var result = docIds.Select(x => GetDocument<T>(x, false));

        var total = view.CountRows(exp);
        return (result.Select(x => ((IDbDocument)new CBLRepoDocument(x.Item1), x.Item2)), total);
    }

    /// <summary>
    /// Uses the same filter as QueryModels, without ordering or paging. For a T other than Job, no
    /// type filter is added and no exception is thrown.
    /// </summary>
    internal int QueryCount<T>(ParameterSet? searchParams) where T : RenderServiceDocument {
        var view = _renderDB!.GetView("Job")!;
        var si = new SearchInfoProvider(this, view);
        IExpression? exp = searchParams?.query?.ToExpression(si);
        if (typeof(T) == typeof(Job)) {
            exp = exp.ConcatAnd(Expression.Property("_type").EqualTo(Expression.String(ViewDocType.Job.ToString())));
        }
        return view.CountRows(exp);
    }

    /// <summary>
    /// Translates search keys into view field names and schemas for the query extension methods.
    /// </summary>
    class SearchInfoProvider : ISearchInfoProvider {
        CBLRenderServiceRepositoryCore core;
        CBLMapView view;
        public SearchInfoProvider(CBLRenderServiceRepositoryCore core, CBLMapView view) {
            this.core = core;
            this.view = view;
        }

        /// <summary>
        /// Every key gets a SearchInfo, with dots turned into slashes: "source.displayUri" maps to
        /// docKey "source/displayUri", the field the Source branch writes. An unknown key gets a
        /// null schema rather than null info.
        /// </summary>
        public SearchInfo? GetSearchInfo(string key) {

            SearchInfo? si = null;
            si = new SearchInfo() {
                schemaKey = key,
                docKey = key.Replace(".", "/"),
                schema = GetSchemaByKey(key),
            };
            return si;
        }

        /// <summary>
        /// Fixed schema table keyed by dotted search keys. Enum-backed keys list their enum names
        /// as choices. Keys starting with "labels." (in any case), such as "labels.team", get a
        /// sortable string schema matching the fields written by the labels branch; anything else
        /// returns null.
        /// </summary>
        SearchDataSchema? GetSchemaByKey(string key) {
            switch (key) {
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
                    return new SearchDataSchema() {
                        isExactMatchSelectable = true,
                        defaultExactMatch = false,
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                    };
                case "priority":
                    return new SearchDataSchema() {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                        choices = Enum.GetNames(typeof(Priority)).ToList(),
                    };
                case "state":
                    return new SearchDataSchema() {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                        choices = Enum.GetNames(typeof(State)).ToList(),
                    };
                case "progress":
                    return new SearchDataSchema() {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.Double,
                    };
                case "result.code":
                    return new SearchDataSchema() {
                        key = key,
                        type = SearchDataType.Int32,
                    };
                case "endTime":
                case "created":
                case "startTime":
                case "modified":
                    return new SearchDataSchema() {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.DateTime,
                    };
                case "interrupt":
                case "remote":
                case "deleteDestinationOnFailure":
                case "destination.ignoreError":
                case "deleteSource":
                    return new SearchDataSchema() {
                        key = key,
                        type = SearchDataType.Boolean,
                    };
                case "actionIfDestinationExists":
                    return new SearchDataSchema() {
                        isSortable = true,
                        key = key,
                        type = SearchDataType.String,
                        choices = Enum.GetNames(typeof(ActionIfDestinationExists)).ToList(),
                    };
                default:
                    if (key.StartsWith("labels.", StringComparison.OrdinalIgnoreCase)) {
                        return new SearchDataSchema() {
                            isExactMatchSelectable = true,
                            defaultExactMatch = false,
                            isSortable = true,
                            key = key,
                            type = SearchDataType.String,
                        };
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Only the key "job" is special: it maps to the document id meta expression under
        /// MetaResult.ID. Every other key returns null with a null result name.
        /// </summary>
        public IExpression? GetSpecialPropertyExpression(SearchInfo info, out string? resultName) {
            if (info.schemaKey == "job") {
                resultName = MetaResult.ID;
                return Meta.ID;
            }
            resultName = null;
            return null;
        }
    }
}
