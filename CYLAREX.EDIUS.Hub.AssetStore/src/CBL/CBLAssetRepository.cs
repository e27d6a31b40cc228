using System.Text.Json;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.AssetStore;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// The asset store kept in one Couchbase Lite database ("asset"). Every asset, project element
    /// and alias is an Asset document; clips, associations, markers and attachments live inside it.
    /// Each asset document carries its search index ("s"), and each clip has a system document
    /// "system:clip:&lt;clipId&gt;" with its own index, so search and group-by run as queries.
    /// The blocking database work of the async members runs on the thread pool.
    /// </summary>
    public class CBLAssetRepository : IAssetRepository
    {
        protected const string dbName = "asset";
        protected const string syncTargetDbName = "eh-asset";
        protected const string clipIndexDocIdPrefix = "system:clip:";
        protected const string clipIndexDocType = "ClipIndex";

        protected readonly ILogger<CBLAssetRepository> logger;
        protected readonly ICBLLocationConfig locCfg;
        protected readonly ICBLFactory factory;
        protected readonly ICBLSyncService syncSvc;
        protected readonly IMetadataSchemaHelper schemaHelper;
        protected readonly IAssetSearchDataSchemaHelper searchSchemaHelper;
        protected readonly IMetadataValidator mdValidator;
        protected readonly IMetadataNameResolver mdNameResolver;
        protected readonly IUriService uriSvc;
        protected readonly CBLAssetRepositorySettings settings;
        private CancellationTokenRegistration onStoppedRegist;

        protected CBLDatabase? db;
        protected CBLConvertContext convCtx = CBLConvertContext.Default;

        public CBLAssetRepository(ILogger<CBLAssetRepository> logger,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            ICBLSyncService syncSvc,
            IMetadataSchemaHelper schemaHelper,
            IAssetSearchDataSchemaHelper searchSchemaHelper,
            IMetadataValidator mdValidator,
            IMetadataNameResolver mdNameResolver,
            IUriService uriSvc,
            IOptions<CBLAssetRepositorySettings> settings,
            IHostApplicationLifetime appLifetime)
        {
            this.logger = logger;
            this.locCfg = locCfg;
            this.factory = factory;
            this.syncSvc = syncSvc;
            this.schemaHelper = schemaHelper;
            this.searchSchemaHelper = searchSchemaHelper;
            this.mdValidator = mdValidator;
            this.mdNameResolver = mdNameResolver;
            this.uriSvc = uriSvc;
            this.settings = settings.Value;
            // The database is closed when the application stops, even if Dispose is never called.
            // Dispose also unregisters this callback.
            onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
        }

        private void InternalDispose()
        {
            syncSvc?.Dispose();
            db?.Dispose();
            // After disposal, DB throws NotAcceptable just as it does before Initialize.
            db = null;
        }

        public void Dispose()
        {
            InternalDispose();
            onStoppedRegist.Dispose();
        }

        public CBLDatabase DB => db ?? throw new EHubException(EHubError.NotAcceptable, "The asset repository is not initialized.");

        #region Initialize

        public Task Initialize(InitializeParams param)
        {
            return Task.Run(() =>
            {
                param.OnProgress?.Invoke("Opening database", 0, 0);
                db = factory.GetDB(dbName, locCfg.GetDatabaseConfiguration());
                convCtx = new CBLConvertContext { Options = new CBLAssetConvertOptions(db.RawDB.Path) };

                CBLDBIndexConfig[] indexes = [
                    new CBLDBIndexConfig { fullText = false, keys = [ "docType" ] },
                    new CBLDBIndexConfig { fullText = false, keys = [ "assetType" ] },
                    new CBLDBIndexConfig { fullText = false, keys = [ "aliasOf" ] },
                ];
                foreach (var i in db.CreateIndexes("rev1", indexes))
                {
                    logger.LogInformation("Create Index: " + i);
                }

                // Only Asset documents convert to a model; every other document type yields null.
                db.ConvertToModel = (doc) => doc.GetString("docType") == nameof(AssetStoreDocType.Asset) ? _ToModel<Asset>(doc) : null;
                db.ConvertToDocument = (model) => model is Asset asset ? asset.ToCBLDocument() : null;

                param.CancelToken.ThrowIfCancellationRequested();
                param.OnProgress?.Invoke("Loading metadata schemas", 0, 0);

                // The custom schemas are kept in the database; the built-in ones come from the
                // schema files.
                MetadataSchemaDocument custom;
                using (var doc = db.GetDocument(AssetRepositoryDefs.MetadataSchemaDocId))
                {
                    custom = doc != null
                        ? doc.CBLDocToModel<MetadataSchemaDocument>(convCtx)
                        : new MetadataSchemaDocument { id = AssetRepositoryDefs.MetadataSchemaDocId, schemas = [] };
                }
                // The stored document may lack an id or schemas, so both are forced before use.
                custom.id = AssetRepositoryDefs.MetadataSchemaDocId;
                custom.schemas ??= [];
                // The asset and clip search lists are passed in the order of assetSchemaIndex (0)
                // and clipSchemaIndex (1), which the search members use.
                var all = schemaHelper.Initialize(param.Schemas ?? [], custom, [
                    searchSchemaHelper.InitAssetSearchDataSchemaList,
                    searchSchemaHelper.InitClipSearchDataSchemaList]);
                // The validator and the name resolver both take the combined list.
                // _PatchCustomMetadataSchemas repeats this after every patch.
                mdValidator.SetSchema(all);
                mdNameResolver.SetSchema(all);

                syncSvc.Initialize(db, AssetRepositoryDefs.SyncDocIdPrefix, syncTargetDbName);
                param.OnProgress?.Invoke("Ready", 1, 1);
            }, param.CancelToken);
        }

        #endregion

        #region Batch

        public Task InBatchAsync(Action<IBatchContext> action, CancellationToken cancellation = default)
        {
            return Task.Run(() =>
            {
                cancellation.ThrowIfCancellationRequested();
                DB.InBatch(cblContext =>
                {
                    // One context per batch, with one UtcNow, so every document saved in the batch
                    // gets the same modified time. An exception from the action leaves InBatch and
                    // nothing is kept.
                    action(new CBLAssetBatchContext(this, cblContext) { Modified = DateTime.UtcNow });
                });
            }, cancellation);
        }

        #endregion

        #region Documents

        internal T _ToModel<T>(Document doc) where T : class
        {
            var model = doc.CBLDocToModel<T>(convCtx);
            if (model is IIDRevHolder holder)
            {
                // The id and revision come from the database document, not from its stored body.
                holder.id = doc.Id;
                holder.rev = doc.RevisionID;
            }
            if (model is Asset asset)
            {
                // Aliases are found by query on every load. aliasIds is null, not empty, when
                // there are none.
                var aliasIds = _QueryIdsWhere(_DocTypeIs(nameof(AssetStoreDocType.Asset))
                    .And(Expression.Property("aliasOf").EqualTo(Expression.String(doc.Id))), null, null);
                asset.aliasIds = aliasIds.Count > 0 ? aliasIds : null;
            }
            return model;
        }

        internal DocumentResult<T> _GetDocument<T>(string docId, GetDocFlags flags) where T : class, IDocument
        {
            if (string.IsNullOrEmpty(docId))
                throw new EHubException(EHubError.InvalidArg, "Document id is required.");

            // System ids and documents of any other docType are reported as not found.
            var doc = docId.StartsWith(AssetRepositoryDefs.SystemDocIdPrefix) ? null : DB.GetDocument(docId);
            if (doc != null && doc.GetString("docType") != nameof(AssetStoreDocType.Asset))
            {
                doc.Dispose();
                doc = null;
            }
            if (doc == null)
            {
                if (flags.HasFlag(GetDocFlags.NoThrowNotFound))
                    return new DocumentResult<T>();
                throw new EHubException(EHubError.NotFound, $"Document '{docId}' is not found.");
            }

            // An alias stands for the asset it was merged into.
            var aliasOf = doc.GetString("aliasOf");
            if (!string.IsNullOrEmpty(aliasOf) && !flags.HasFlag(GetDocFlags.IgnoreAlias))
            {
                doc.Dispose();
                // IgnoreAlias is added so only one hop is followed: an alias of an alias stops at
                // the second document, and a cycle cannot recurse.
                return _GetDocument<T>(aliasOf, flags | GetDocFlags.IgnoreAlias);
            }

            // The document now belongs to the result; callers dispose the result (see _GetModel).
            return new DocumentResult<T> { dbDoc = new CBLAssetRepoDocument(doc), model = _ToModel<T>(doc) };
        }

        internal T? _GetModel<T>(string docId, GetDocFlags flags) where T : class, IDocument
        {
            using var res = _GetDocument<T>(docId, flags);
            return res.model;
        }

        public Task<DocumentResult<T>> GetDocumentAsync<T>(string docId, GetDocFlags flags = GetDocFlags.None, CancellationToken cancellation = default) where T : class, IDocument
            => Task.Run(() => _GetDocument<T>(docId, flags), cancellation);

        public Task<List<DocumentResult<T>>> GetDocumentsAsync<T>(IList<string> docIds, GetDocFlags flags = GetDocFlags.None, CancellationToken cancellation = default) where T : class, IDocument
            => Task.Run(() => docIds.Select(x => _GetDocument<T>(x, flags)).ToList(), cancellation);

        /// <summary>
        /// Attachment content sent inline (base64) becomes a blob of the document.
        /// </summary>
        static void _PrepareAttachments(Asset asset)
        {
            foreach (var att in CBLAssetSearchIndex.AllAttachments(asset))
            {
                if (att.content != null)
                {
                    // Content that is not valid base64 throws a FormatException and aborts the
                    // save.
                    var bytes = Convert.FromBase64String(att.content);
                    att.contentType ??= "application/octet-stream";
                    att.contentLength = bytes.Length;
                    att.blobHolder = new CreatingBlobHolder(att.contentType, bytes);
                    // Clearing the content keeps the bytes out of the document body; they are
                    // stored only as the blob.
                    att.content = null;
                }
            }
        }

        internal MutableDocument _ToDocument<T>(T model, T? former, Document? current) where T : class
        {
            if (model is Asset asset)
                _PrepareAttachments(asset);
            var muDoc = model.ToCBLDocument(former, current?.ToMutable(), convCtx);
            if (model is Asset a)
            {
                muDoc.SetString("aliasOf", a.aliasOf);
                // The search index is rebuilt from the model on every save, so it matches the
                // stored asset.
                muDoc.SetDictionary(CBLAssetSearchIndex.Root, CBLAssetSearchIndex.AssetIndex(a));
            }
            return muDoc;
        }

        /// <summary>
        /// Brings the clip index documents of an asset up to date: one per clip of the saved model,
        /// none for a deleted one.
        /// </summary>
        internal void _UpdateClipIndex(Asset? saved, Asset? former)
        {
            // An alias keeps no clip index, because its clips now belong to the main asset. Clips
            // without an id get no index document.
            var keep = saved?.aliasOf == null ? (saved?.clips ?? []).Where(x => x.id != null).ToList() : [];
            foreach (var old in former?.clips ?? [])
            {
                // Former clips still present are rewritten below; only the others lose their index
                // document.
                if (old.id == null || keep.Any(x => x.id == old.id))
                    continue;
                using var oldDoc = DB.GetDocument(clipIndexDocIdPrefix + old.id);
                if (oldDoc != null)
                    DB.Purge(oldDoc);
            }
            foreach (var clip in keep)
            {
                using var cur = DB.GetDocument(clipIndexDocIdPrefix + clip.id);
                using var muDoc = cur?.ToMutable() ?? new MutableDocument(clipIndexDocIdPrefix + clip.id);
                muDoc.SetString("docType", clipIndexDocType);
                muDoc.SetString("assetId", saved!.id);
                muDoc.SetString("clipId", clip.id);
                muDoc.SetDictionary(CBLAssetSearchIndex.Root, CBLAssetSearchIndex.ClipIndex(saved, clip));
                // The index document is derived wholly from the asset, so the last write simply
                // wins.
                DB.SaveDocument(muDoc, ConcurrencyControl.LastWriteWins);
            }
        }

        #endregion

        #region Queries

        internal static IExpression _DocTypeIs(string docType) => Expression.Property("docType").EqualTo(Expression.String(docType));

        internal static IExpression? _Contains(QueryOpeValue<string>? q, string indexKey)
        {
            IExpression? exp = null;
            foreach (var v in q?.values ?? [])
                exp = exp.ConcatOr(ArrayFunction.Contains(Expression.Property(CBLAssetSearchIndex.DocKey(indexKey)), Expression.String(v)));
            // NotEqual negates the whole OR, so none of the values may be present. No values gives
            // null.
            return exp != null && q!.ope == QueryOpe.NotEqual ? Expression.Not(exp) : exp;
        }

        internal static QueryOpeValue<string>? _Str<T>(QueryOpeValue<T>? q) where T : struct, Enum
            => q == null ? null : new QueryOpeValue<string> { ope = q.ope, values = q.values?.Select(x => x.ToString()).ToArray() };

        internal static bool _Match<T>(QueryOpeValue<T>? q, T? value) where T : struct
            => _MatchAny(q, x => value.HasValue && Equals(x, value.Value));

        internal static bool _Match(QueryOpeValue<string>? q, string? value)
            => _MatchAny(q, x => x == value);

        static bool _MatchAny<T>(QueryOpeValue<T>? q, Func<T, bool> eq)
        {
            // A missing or empty condition matches everything.
            if (q == null || q.empty)
                return true;
            var contains = q.values!.Any(eq);
            // NotEqual means the value equals none of the listed values. A null struct value never
            // equals one, so it passes NotEqual.
            return q.ope == QueryOpe.NotEqual ? !contains : contains;
        }

        /// <summary>
        /// The asset-level condition of a QueryFrom* expression; conditions that must hold for one
        /// and the same sub-document are checked again on the loaded models (_MatchAsset).
        /// </summary>
        internal IExpression _AssetWhere(QueryExpressionSet? exp)
        {
            // Aliases never appear in QueryFrom* results.
            IExpression where = _DocTypeIs(nameof(AssetStoreDocType.Asset))
                .And(Expression.Property("aliasOf").IsNotValued());
            where = where.ConcatAnd(exp?.DocId.ToExpression(Meta.ID))!;
            where = where.ConcatAnd(exp?.AssetType.ToExpression("assetType"))!;
            switch (exp)
            {
                case QueryFromAsset qa when qa.Edl != null:
                    where = where.And(Expression.Property(CBLAssetSearchIndex.DocKey(SearchDataSchemaKey.AssetEdl))
                        .EqualTo(Expression.String(qa.Edl.SerializeToJsonString())));
                    break;
                case QueryFromRelation qr:
                    where = where.ConcatAnd(_Contains(qr.RelationUri, CBLAssetSearchIndex.RelationTo))!;
                    where = where.ConcatAnd(_Contains(_Str(qr.RelationType), SearchDataSchemaKey.RelationType))!;
                    break;
                case QueryFromAssociation qas:
                    where = where.ConcatAnd(_Contains(qas.AssociationId, CBLAssetSearchIndex.AssociationIds))!;
                    break;
                case QueryFromClip qc:
                    where = where.ConcatAnd(_Contains(qc.ClipId, CBLAssetSearchIndex.ClipIds))!;
                    where = where.ConcatAnd(_Contains(qc.ClipSourceId, CBLAssetSearchIndex.ClipSourceIds))!;
                    break;
                case QueryFromMarker qm:
                    where = where.ConcatAnd(_Contains(qm.MarkerId, CBLAssetSearchIndex.MarkerIds))!;
                    where = where.ConcatAnd(_Contains(qm.AssociationId, CBLAssetSearchIndex.AssociationIds))!;
                    where = where.ConcatAnd(_Contains(qm.ClipId, CBLAssetSearchIndex.ClipIds))!;
                    break;
            }
            return where;
        }

        internal static IEnumerable<Association> _MatchAssociations(Asset a, QueryFromAssociation q)
            => (a.associations ?? []).Where(x =>
                _Match(q.AssociationId, x.id) && _Match(q.AssociationUri, x.uri) && _Match(q.AssociationType, x.type)
                && _Match(q.FileId, x.fileId) && _Match(q.DiskId, x.diskId));

        internal static IEnumerable<Clip> _MatchClips(Asset a, QueryFromClip q)
            => (a.clips ?? []).Where(x => _Match(q.ClipId, x.id) && _Match(q.ClipSourceId, x.sourceId) && _Match(q.ClipType, x.clipType));

        internal static IEnumerable<(Marker marker, IMetadataHolder mdh)> _MatchMarkers(Asset a, QueryFromMarker q)
        {
            IEnumerable<(Marker, IMetadataHolder, string?, string?)> all =
                (a.metadata?.markers ?? []).Select(m => (m, (IMetadataHolder)a, (string?)null, (string?)null))
                .Concat((a.associations ?? []).SelectMany(x => (x.original?.markers ?? []).Concat(x.alternative?.markers ?? [])
                    .Select(m => (m, (IMetadataHolder)x, x.id, (string?)null))))
                .Concat((a.clips ?? []).SelectMany(x => (x.metadata?.markers ?? []).Select(m => (m, (IMetadataHolder)x, (string?)null, x.id))));
            return all.Where(x => _Match(q.MarkerId, x.Item1.id) && _Match(q.MarkerType, x.Item1.markerType)
                                && _Match(q.AssociationId, x.Item3) && _Match(q.ClipId, x.Item4))
                      .Select(x => (x.Item1, x.Item2));
        }

        /// <summary>
        /// Whether the asset itself matches the sub-document conditions of the expression.
        /// </summary>
        internal static bool _MatchAsset(Asset a, QueryExpressionSet? exp) => exp switch
        {
            QueryFromAssociation q => _MatchAssociations(a, q).Any(),
            QueryFromClip q => _MatchClips(a, q).Any(),
            QueryFromMarker q => _MatchMarkers(a, q).Any(),
            QueryFromRelation q => q.RelationUri?.empty != false && q.RelationType?.empty != false
                || (a.relations ?? []).Any(r => _Match(q.RelationUri, r.uri) && _Match(q.RelationType, r.type)),
            _ => true,
        };

        /// <summary>
        /// Whether the conditions can be decided by the query alone (no check on the models).
        /// </summary>
        internal static bool _QueryOnly(QueryExpressionSet? exp) => exp switch
        {
            QueryFromAssociation q => q.AssociationUri == null && q.AssociationType == null && q.FileId == null && q.DiskId == null,
            QueryFromClip q => q.ClipType == null && q.ClipSourceId == null,
            QueryFromMarker q => q.MarkerType == null && q.MarkerId == null && q.AssociationId == null && q.ClipId == null,
            QueryFromRelation q => q.RelationUri == null || q.RelationType == null,
            _ => true,
        };

        internal List<string> _QueryIdsWhere(IExpression where, int? start, int? count)
        {
            var qp = new QueryBuilderParams
            {
                DB = DB,
                Source = DB.Source,
                Selects = [SelectResult.Expression(Meta.ID)],
                Where = where,
                Orders = [Ordering.Expression(Meta.ID).Ascending()],
                Offset = start,
                Limit = count ?? int.MaxValue,
            };
            return qp.ExecuteQuery(null).Select(x => (string)x[0]).ToList();
        }

        /// <summary>
        /// Every asset the query finds is loaded; callers page afterwards.
        /// </summary>
        internal List<Asset> _QueryAssets(QueryExpressionSet? exp)
            => _QueryIdsWhere(_AssetWhere(exp), null, null)
                .Select(id => _GetModel<Asset>(id, GetDocFlags.NoThrowNotFound | GetDocFlags.IgnoreAlias))
                .Where(x => x != null && _MatchAsset(x, exp))
                .ToList()!;

        internal List<string> _QueryIds(QueryExpressionSet exp, int? start, int? count)
        {
            if (_QueryOnly(exp))
                return _QueryIdsWhere(_AssetWhere(exp), start, count ?? AssetRepositoryDefs.DefaultQueryLimit);
            // Paging follows the model check, so start and count refer to matching assets.
            return _QueryAssets(exp).Select(x => x.id!).Skip(start ?? 0).Take(count ?? AssetRepositoryDefs.DefaultQueryLimit).ToList();
        }

        internal List<T> _QueryModels<T>(QueryExpressionSet exp, int? start, int? count) where T : class, IAssetDocument
            => _QueryIds(exp, start, count).Select(x => _GetModel<T>(x, GetDocFlags.IgnoreAlias)!).ToList();

        internal CountResult _Count(QueryExpressionSet exp)
        {
            if (_QueryOnly(exp))
            {
                var qp = new QueryBuilderParams { DB = DB, Source = DB.Source, Where = _AssetWhere(exp) };
                return new CountResult { total = qp.CountRows() };
            }
            return new CountResult { total = _QueryAssets(exp).Count };
        }

        internal List<Association> _QueryAssociations(QueryFromAssociation exp, int? start, int? count)
            => _QueryAssets(exp).SelectMany(a => _MatchAssociations(a, exp).Select(x => x.AddAssetInfo(a)!))
                .Skip(start ?? 0).Take(count ?? AssetRepositoryDefs.DefaultQueryLimit).ToList();

        internal List<Clip> _QueryClips(QueryFromClip exp, int? start, int? count)
            => _QueryAssets(exp).SelectMany(a => _MatchClips(a, exp).Select(x => x.AddAssetInfo(a)!))
                .Skip(start ?? 0).Take(count ?? AssetRepositoryDefs.DefaultQueryLimit).ToList();

        internal List<Marker> _QueryMarkers(QueryFromMarker exp, int? start, int? count)
            => _QueryAssets(exp).SelectMany(a => _MatchMarkers(a, exp).Select(x => x.marker.AddAssetInfo(a, x.mdh)))
                .Skip(start ?? 0).Take(count ?? AssetRepositoryDefs.DefaultQueryLimit).ToList();

        public Task<List<string>> QueryIdsAsync<T>(QueryExpressionSet exp, int? start, int? count, CancellationToken cancellation = default) where T : class, IAssetDocument
            => Task.Run(() => _QueryIds(exp, start, count), cancellation);

        public Task<List<T>> QueryModelsAsync<T>(QueryExpressionSet exp, int? start, int? count, CancellationToken cancellation = default) where T : class, IAssetDocument
            => Task.Run(() => _QueryModels<T>(exp, start, count), cancellation);

        public Task<CountResult> CountAsync<T>(QueryExpressionSet exp, CancellationToken cancellation = default) where T : class, IAssetDocument
            => Task.Run(() => _Count(exp), cancellation);

        public Task<List<Association>> QueryAssociationsAsync(QueryFromAssociation exp, int? start, int? count, CancellationToken cancellation = default)
            => Task.Run(() => _QueryAssociations(exp, start, count), cancellation);

        public Task<CountResult> CountAssociationsAsync(QueryFromAssociation exp, CancellationToken cancellation = default)
            => Task.Run(() => new CountResult { total = _QueryAssociations(exp, 0, int.MaxValue).Count }, cancellation);

        public Task<List<Clip>> QueryClipsAsync(QueryFromClip exp, int? start, int? count, CancellationToken cancellation = default)
            => Task.Run(() => _QueryClips(exp, start, count), cancellation);

        public Task<CountResult> CountClipsAsync(QueryFromClip exp, CancellationToken cancellation = default)
            => Task.Run(() => new CountResult { total = _QueryClips(exp, 0, int.MaxValue).Count }, cancellation);

        public Task<List<Marker>> QueryMarkersAsync(QueryFromMarker exp, int? start, int? count, CancellationToken cancellation = default)
            => Task.Run(() => _QueryMarkers(exp, start, count), cancellation);

        public Task<CountResult> CountMarkersAsync(QueryFromMarker exp, CancellationToken cancellation = default)
            => Task.Run(() => new CountResult { total = _QueryMarkers(exp, 0, int.MaxValue).Count }, cancellation);

        #endregion

        #region Search

        const int assetSchemaIndex = 0;
        const int clipSchemaIndex = 1;

        /// <summary>
        /// A maxResults of zero or less falls back to the setting, then to DefaultQueryLimit.
        /// </summary>
        int _Limit(ParameterSet p) => p.maxResults > 0 ? p.maxResults : settings.DefaultSearchLimit ?? AssetRepositoryDefs.DefaultQueryLimit;

        QueryBuilderParams _SearchParams(ParameterSet p, int schemaIndex, IExpression baseWhere, ISelectResult[] selects)
        {
            var provider = new CBLAssetSearchInfoProvider(schemaHelper, schemaIndex);
            return new QueryBuilderParams
            {
                DB = DB,
                Source = DB.Source,
                Selects = selects,
                Where = baseWhere.ConcatAnd(p.query.ToExpression(provider)),
                Orders = [.. p.orderBy?.ToOrdering(provider) ?? [], Ordering.Expression(Meta.ID).Ascending()],
                Offset = p.startAt,
                Limit = _Limit(p),
            };
        }

        static IExpression _AssetSearchBase => _DocTypeIs(nameof(AssetStoreDocType.Asset)).And(Expression.Property("aliasOf").IsNotValued());
        static IExpression _ClipSearchBase => _DocTypeIs(clipIndexDocType);

        internal (List<string> ids, int total) _SearchIds(ParameterSet p, int schemaIndex, IExpression baseWhere, string idColumn)
        {
            // "id" selects the document id; any other name is a property, such as "clipId" of a
            // clip index document.
            var qp = _SearchParams(p, schemaIndex, baseWhere, [SelectResult.Expression(idColumn == "id" ? Meta.ID : Expression.Property(idColumn))]);
            var ids = qp.ExecuteQuery(null).Select(x => (string)x[0]).ToList();
            var total = qp.CountRows();
            return (ids, total);
        }

        internal List<string> _SearchAssetIds(ParameterSet p) => _SearchIds(p, assetSchemaIndex, _AssetSearchBase, "id").ids;

        internal SearchGroupResult _SearchGroupBy(ParameterSet p, int schemaIndex, IExpression baseWhere, IExpression? having)
        {
            var provider = new CBLAssetSearchInfoProvider(schemaHelper, schemaIndex);
            if (p.groupBy == null || p.groupBy.Count == 0)
                throw new EHubException(EHubError.InvalidArg, "'groupBy' is required.");
            var keys = p.groupBy.FlattenGroupBy(provider);
            var exps = keys.Select(x => (IExpression)Expression.Property(x.key)).ToArray();
            var qp = new QueryBuilderParams
            {
                DB = DB,
                Source = DB.Source,
                Selects = exps.Select(x => (ISelectResult)SelectResult.Expression(x)).ToArray(),
                Where = baseWhere.ConcatAnd(p.query.ToExpression(provider)),
                GroupBys = exps,
                Having = having ?? p.having.ToExpression(provider),
                Orders = exps.Select(x => (IOrdering)Ordering.Expression(x).Ascending()).ToArray(),
                Offset = p.startAt,
                Limit = _Limit(p),
            };
            var groups = qp.CountGroup("_count", out var total);
            return new SearchGroupResult
            {
                startAt = p.startAt,
                total = total,
                results = groups.Select(g => new SearchGroupItem { value = p.groupBy.ReturnGroupBy(g.result!, provider), count = g.count }).ToList(),
            };
        }

        public Task<List<SearchDataSchema>> GetAssetSearchSchemasAsync()
            => Task.FromResult(schemaHelper.GetSearchSchemas(assetSchemaIndex));

        public Task<List<SearchDataSchema>> GetClipSearchSchemasAsync()
            => Task.FromResult(schemaHelper.GetSearchSchemas(clipSchemaIndex));

        public Task<AssetSearchResult> SearchAssetsAsync(ParameterSet searchParams, CancellationToken cancellation = default)
            => Task.Run(() =>
            {
                var (ids, total) = _SearchIds(searchParams, assetSchemaIndex, _AssetSearchBase, "id");
                return new AssetSearchResult
                {
                    startAt = searchParams.startAt,
                    total = total,
                    assets = ids.Select(x => _GetModel<Asset>(x, GetDocFlags.NoThrowNotFound | GetDocFlags.IgnoreAlias)).Where(x => x != null).ToList()!,
                };
            }, cancellation);

        public Task<AssetSearchGroupResult> SearchAssetsGroupByAsync(ParameterSet searchParams, CancellationToken cancellation = default)
            => Task.Run(() => _ToGroupResult<AssetSearchGroupResult>(_SearchGroupBy(searchParams, assetSchemaIndex, _AssetSearchBase, null)), cancellation);

        public Task<ClipSearchResult> SearchClipsAsync(ParameterSet searchParams, bool? mergeWithParent = default, CancellationToken cancellation = default)
            => Task.Run(() =>
            {
                var (ids, total) = _SearchIds(searchParams, clipSchemaIndex, _ClipSearchBase, "clipId");
                var clips = new List<Clip>();
                foreach (var clipId in ids)
                {
                    // The clip is located again through its asset. It is skipped when no main
                    // asset holds it any longer.
                    using var sub = _FindSubDocument(SubDocType.Clip, clipId);
                    if (sub.SubDocIdx < 0)
                        continue;
                    var clip = sub.Asset!.clips![sub.SubDocIdx].AddAssetInfo(sub.Asset)!;
                    // The clip takes the metadata of its source asset beneath its own.
                    if ((mergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent) && clip.sourceId != null)
                    {
                        // A missing source is ignored; an aliased source resolves to its main
                        // asset.
                        var source = _GetModel<Asset>(clip.sourceId, GetDocFlags.NoThrowNotFound);
                        if (source?.metadata?.properties != null)
                        {
                            clip.metadata ??= new Metadata();
                            clip.metadata.properties = source.metadata.properties
                                .Where(x => !(clip.metadata.properties ?? []).Any(y => y.key == x.key))
                                .Concat(clip.metadata.properties ?? []).ToList();
                        }
                    }
                    clips.Add(clip);
                }
                return new ClipSearchResult { startAt = searchParams.startAt, total = total, clips = clips };
            }, cancellation);

        public Task<ClipSearchGroupResult> SearchClipsGroupByAsync(ParameterSet searchParams, CancellationToken cancellation = default)
            => Task.Run(() => _ToGroupResult<ClipSearchGroupResult>(_SearchGroupBy(searchParams, clipSchemaIndex, _ClipSearchBase, null)), cancellation);

        /// <summary>
        /// Original URIs held by more than one asset, each with the number of assets holding it.
        /// </summary>
        public Task<SearchGroupResult> SearchUriConflictsAsync(ParameterSet searchParams, CancellationToken cancellation = default)
            => Task.Run(() =>
            {
                // The caller's groupBy is overwritten.
                searchParams.groupBy = [SearchDataSchemaKey.AssocUri];
                var uri = Expression.Property(CBLAssetSearchIndex.DocKey(SearchDataSchemaKey.AssocUri));
                // Only assets with an original URI are grouped, and a group is kept only when more
                // than one asset holds that URI.
                return _SearchGroupBy(searchParams, assetSchemaIndex, _AssetSearchBase.And(uri.IsValued()),
                    Function.Count(Expression.All()).GreaterThan(Expression.Int(1)));
            }, cancellation);

        static T _ToGroupResult<T>(SearchGroupResult r) where T : SearchGroupResult, new()
            => new() { startAt = r.startAt, total = r.total, results = r.results };

        /// <summary>
        /// Aliases matching the search that no asset refers to by relation.
        /// </summary>
        internal (List<string>, int) _SearchUnusedAliasIds(ParameterSet p)
        {
            var provider = new CBLAssetSearchInfoProvider(schemaHelper, assetSchemaIndex);
            var where = _DocTypeIs(nameof(AssetStoreDocType.Asset)).And(Expression.Property("aliasOf").IsValued())
                .ConcatAnd(p.query.ToExpression(provider))!;
            // All matching aliases are filtered before paging, so the total counts unused aliases
            // only.
            var unused = _QueryIdsWhere(where, null, null).Where(id => !_IsReferred(id, null)).ToList();
            return (unused.Skip(p.startAt).Take(_Limit(p)).ToList(), unused.Count);
        }

        internal bool _IsReferred(string docId, string? except)
        {
            var where = _DocTypeIs(nameof(AssetStoreDocType.Asset)).And(
                ArrayFunction.Contains(Expression.Property(CBLAssetSearchIndex.DocKey(CBLAssetSearchIndex.RelationTo)), Expression.String(uriSvc.AssetIdToUri(docId))));
            // At most two rows sorted by id are read. The document itself and except are not
            // counted as referrers.
            return _QueryIdsWhere(where, 0, 2).Any(x => x != docId && x != except);
        }

        /// <summary>
        /// The ids among sourceIds that no clip of another asset uses as its source.
        /// </summary>
        internal List<string> _SearchUnusedGeneratorIds(IList<string> sourceIds)
            => sourceIds.Where(id =>
            {
                var where = _DocTypeIs(nameof(AssetStoreDocType.Asset)).And(
                    ArrayFunction.Contains(Expression.Property(CBLAssetSearchIndex.DocKey(CBLAssetSearchIndex.ClipSourceIds)), Expression.String(id)));
                // A source used only by assets within sourceIds, or by itself, counts as unused,
                // so a set removed together does not block itself.
                return !_QueryIdsWhere(where, 0, 2).Any(x => x != id && !sourceIds.Contains(x));
            }).ToList();

        #endregion

        #region Sub documents

        internal SubDocumentResult _FindSubDocument(SubDocType subDocType, string subDocId)
        {
            var result = new SubDocumentResult { SubDocType = subDocType };
            if (string.IsNullOrEmpty(subDocId))
                return result;

            var indexKey = subDocType switch
            {
                SubDocType.Association => CBLAssetSearchIndex.AssociationIds,
                SubDocType.Clip => CBLAssetSearchIndex.ClipIds,
                SubDocType.Marker => CBLAssetSearchIndex.MarkerIds,
                _ => CBLAssetSearchIndex.AttachmentIds,
            };
            // An alias keeps the sub-documents it had before the merge; the main asset holds them now.
            var where = _DocTypeIs(nameof(AssetStoreDocType.Asset)).And(Expression.Property("aliasOf").IsNotValued()).And(
                ArrayFunction.Contains(Expression.Property(CBLAssetSearchIndex.DocKey(indexKey)), Expression.String(subDocId)));
            // If several assets hold the same sub-document id, the first by id is used.
            var assetId = _QueryIdsWhere(where, 0, 1).FirstOrDefault();
            if (assetId == null)
                return result;

            // IgnoreAlias is enough because the query has already excluded aliases.
            var doc = _GetDocument<Asset>(assetId, GetDocFlags.NoThrowNotFound | GetDocFlags.IgnoreAlias);
            if (doc.model == null)
                return result;
            var asset = doc.model;
            // The result owns the database document; callers dispose the result.
            result.DbDoc = doc.dbDoc;
            result.Asset = asset;

            switch (subDocType)
            {
                case SubDocType.Association:
                    // -1 when the list is missing or lacks the id, even though Asset is set.
                    result.SubDocIdx = asset.associations?.FindIndex(x => x.id == subDocId) ?? -1;
                    if (result.SubDocIdx >= 0)
                        result.MetadataHolder = asset.associations![result.SubDocIdx];
                    break;
                case SubDocType.Clip:
                    result.SubDocIdx = asset.clips?.FindIndex(x => x.id == subDocId) ?? -1;
                    if (result.SubDocIdx >= 0)
                        result.MetadataHolder = asset.clips![result.SubDocIdx];
                    break;
                case SubDocType.Marker:
                    // Search order is asset markers, then each association's original and
                    // alternative markers, then clip markers; the first hit wins. original is true
                    // only for an association's original markers.
                    foreach (var (mdh, markers, original) in _MarkerLists(asset))
                    {
                        var idx = markers.FindIndex(x => x.id == subDocId);
                        if (idx >= 0)
                        {
                            result.SubDocIdx = idx;
                            result.Markers = markers;
                            result.MetadataHolder = mdh;
                            result.originalMarker = original;
                            // This break leaves only the foreach; the case ends at the next break.
                            break;
                        }
                    }
                    break;
                default:
                    foreach (var (atth, mdh) in _AttachmentHolders(asset))
                    {
                        var idx = atth.attachments?.FindIndex(x => x.id == subDocId) ?? -1;
                        if (idx >= 0)
                        {
                            result.SubDocIdx = idx;
                            result.AttachmentHolder = atth;
                            result.MetadataHolder = mdh;
                            result.Attachment = atth.attachments![idx];
                            break;
                        }
                    }
                    break;
            }
            return result;
        }

        static IEnumerable<(IMetadataHolder mdh, List<Marker> markers, bool original)> _MarkerLists(Asset a)
        {
            if (a.metadata?.markers != null)
                yield return (a, a.metadata.markers, false);
            foreach (var x in a.associations ?? [])
            {
                if (x.original?.markers != null)
                    yield return (x, x.original.markers, true);
                if (x.alternative?.markers != null)
                    yield return (x, x.alternative.markers, false);
            }
            foreach (var x in a.clips ?? [])
            {
                if (x.metadata?.markers != null)
                    yield return (x, x.metadata.markers, false);
            }
        }

        static IEnumerable<(IAttachmentHolder atth, IMetadataHolder? mdh)> _AttachmentHolders(Asset a)
        {
            // The asset holds its own metadata, so it has no separate metadata holder.
            yield return (a, null);
            foreach (var x in a.associations ?? [])
                yield return (x, x);
            foreach (var x in a.clips ?? [])
                yield return (x, x);
            foreach (var (mdh, markers, _) in _MarkerLists(a))
                foreach (var m in markers)
                    yield return (m, mdh);
        }

        public Task<SubDocumentResult> FindSubDocumentAsync(SubDocType subDocType, string subDocId, CancellationToken cancellation = default)
            => Task.Run(() => _FindSubDocument(subDocType, subDocId), cancellation);

        #endregion

        #region Metadata schemas

        internal MetadataSchemaList schemaHelperList(bool? custom) => schemaHelper.GetMetadataSchemaList(custom);

        public Task<MetadataSchemaList> GetMetadataSchemasAsync(bool? custom)
            => Task.FromResult(schemaHelper.GetMetadataSchemaList(custom));

        internal MetadataSchemaList _PatchCustomMetadataSchemas(ICBLBatchContext context, MetadataSchemaArrayPatchRequest patchReq, bool? custom)
        {
            return schemaHelper.PatchCustomMetadataSchemas(patchReq, custom, (doc, all) =>
            {
                using var cur = DB.GetDocument(AssetRepositoryDefs.MetadataSchemaDocId);
                using var muDoc = doc.ToCBLDocument(null, cur?.ToMutable() ?? new MutableDocument(AssetRepositoryDefs.MetadataSchemaDocId), convCtx);
                // The schema document is saved through the caller's batch.
                context.Save(muDoc, null, doc, saved => doc.rev = saved.RevisionID, null);
                // The validator and resolver switch to the new list at once.
                mdValidator.SetSchema(all);
                mdNameResolver.SetSchema(all);
            });
        }

        #endregion

        #region Sync

        public Task<SyncContext> GetSyncContextAsync(string targetHost)
            => Task.Run(() => syncSvc.GetSyncContext(targetHost));

        public Task<List<SyncContext>> EnumSyncContextsAsync()
            => Task.Run(() => syncSvc.EnumSyncContexts());

        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
        {
            // System documents other than the metadata schemas are never replicated.
            var copy_param = (SyncContextParams)param.Clone();
            // A document is replicated only if both the repository filter and the caller's filter,
            // when given, accept it.
            copy_param.Filter = sfp => AssetRepositoryDefs.SyncFilter(sfp.DocId) && (param.Filter?.Invoke(sfp) ?? true);
            return syncSvc.CreateSyncContextAsync(targetHost, copy_param);
        }

        public Task DeleteSyncContextAsync(string targetHost)
            => Task.Run(() => syncSvc.DeleteSyncContext(targetHost));

        public Task<SyncTarget> GetSyncTargetAsync(string targetHost)
            => Task.Run(() => syncSvc.GetSyncTarget(targetHost));

        public Task<List<SyncTarget>> EnumSyncTargetsAsync()
            => Task.Run(() => syncSvc.EnumSyncTargets());

        #endregion
    }
}
