using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.AssetStore;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// The synchronous repository handed to the action of InBatchAsync: every write goes through
    /// the database batch, so a failing action leaves nothing behind.
    /// </summary>
    public class CBLAssetBatchContext : IBatchContext
    {
        readonly CBLAssetRepository repo;
        readonly ICBLBatchContext context;

        public CBLAssetBatchContext(CBLAssetRepository repo, ICBLBatchContext context)
        {
            this.repo = repo;
            this.context = context;
        }

        public DateTime Modified { get; set; }

        /// <summary>
        /// Only documents handed out by this repository carry a Couchbase Lite document. Any other
        /// IDbDocument gives null, which UpdateDocument and DeleteDocument turn into an
        /// ArgumentException.
        /// </summary>
        static Document? _Doc(IDbDocument? dbDoc) => (dbDoc as CBLAssetRepoDocument)?.Doc;

        public DocumentResult<T> GetDocument<T>(string docId, GetDocFlags flags = GetDocFlags.None) where T : class, IDocument
            => repo._GetDocument<T>(docId, flags);

        public List<DocumentResult<T>> GetDocuments<T>(IList<string> docIds, GetDocFlags flags) where T : class, IDocument
            => docIds.Select(x => repo._GetDocument<T>(x, flags)).ToList();

        public void PreprocessToBatch<T>(IList<(string, IDbDocument, T)> toBeUpdated) where T : class, IDocument
            => context.PreprocessToBatch(toBeUpdated.Select(x => (x.Item1, _Doc(x.Item2), (object?)x.Item3)).ToList());

        /// <summary>
        /// Refuses when another asset still refers to the document by relation.
        /// </summary>
        public void CheckRelationTo(string docId)
        {
            // _IsReferred does not count the document itself, so an asset that relates to itself
            // can still be deleted.
            if (repo._IsReferred(docId, null))
                throw new EHubException(EHubError.Conflict, $"Asset '{docId}' cannot be deleted because it's being referred from another asset.");
        }

        public CountResult PurgeTombstones() => new CountResult { total = repo.DB.PurgeTombstones() };

        /// <summary>
        /// One entry per requested item, in order: null when the caller's revision is the current
        /// one, else the current id, revision and modified time (no revision for a deleted asset).
        /// </summary>
        public CheckAssetUpdateResult CheckAssetUpdate(CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation = default)
        {
            var result = new CheckAssetUpdateResult { assets = [] };
            foreach (var item in checkRequest.assets ?? [])
            {
                cancellation.ThrowIfCancellationRequested();
                var id = item.id;
                // With no id, the asset is looked up by its original URI. If several assets hold
                // that URI, the first by id wins.
                if (string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(item.uri))
                {
                    id = repo._QueryIds(QueryExpressionSet.Association(item.uri, AssociationType.Original, null, null), 0, 1).FirstOrDefault();
                }
                // Without IgnoreAlias, an alias id resolves to its main asset. The entry then
                // reports the main asset's id, not the requested one.
                var asset = string.IsNullOrEmpty(id) ? null : repo._GetModel<Asset>(id, GetDocFlags.NoThrowNotFound);
                // A null modified in the request means only the revision is compared.
                if (asset != null && asset.rev == item.rev && (item.modified == null || item.modified == asset.modified))
                {
                    result.assets.Add(null);
                    continue;
                }
                result.assets.Add(new CheckAssetUpdateResultItem
                {
                    id = asset?.id ?? id ?? item.id,
                    ids = asset?.aliasIds,
                    uri = retrieveUri ? asset?.associations?.FirstOrDefault(x => x.type == AssociationType.Original)?.uri ?? item.uri : item.uri,
                    rev = asset?.rev,
                    modified = asset?.modified,
                });
            }
            return result;
        }

        public List<string> QueryIds<T>(QueryExpressionSet exp, int? start, int? count) where T : class, IAssetDocument
            => repo._QueryIds(exp, start, count);

        public List<T> QueryModels<T>(QueryExpressionSet exp, int? start, int? count = null) where T : class, IAssetDocument
            => repo._QueryModels<T>(exp, start, count);

        public CountResult Count<T>(QueryExpressionSet exp) where T : class, IAssetDocument
            => repo._Count(exp);

        public List<string> SearchAssetIds(ParameterSet searchParams) => repo._SearchAssetIds(searchParams);

        public (List<string>, int) SearchUnusedAliasIds(ParameterSet searchParams) => repo._SearchUnusedAliasIds(searchParams);

        public List<string> SearchUnusedGeneratorIds(IList<string> sourceIds) => repo._SearchUnusedGeneratorIds(sourceIds);

        public SubDocumentResult FindSubDocument(SubDocType subDocType, string subDocId) => repo._FindSubDocument(subDocType, subDocId);

        public List<Association> QueryAssociations(QueryFromAssociation exp, int? start, int? count) => repo._QueryAssociations(exp, start, count);

        public List<Clip> QueryClips(QueryFromClip exp, int? start = null, int? count = null) => repo._QueryClips(exp, start, count);

        public List<Marker> QueryMarkers(QueryFromMarker exp, int? start = null, int? count = null) => repo._QueryMarkers(exp, start, count);

        /// <summary>
        /// A saved document takes the batch time as its modified time, unless PreserveModified keeps
        /// the one it carries.
        /// </summary>
        void _Stamp<T>(T model, SaveDocFlags flags) where T : class, IDocument
        {
            // PreserveModified only keeps a non-null modified. A model without one still gets the
            // batch time.
            if (!flags.HasFlag(SaveDocFlags.PreserveModified) || model.modified == null)
                model.modified = Modified;
            // Set only when the model has no created time, so the first save fixes it.
            model.created ??= Modified;
        }

        CBLAssetRepoOperationResult _Save<T>(T model, T? former, Document? current) where T : class, IDocument
        {
            using var muDoc = repo._ToDocument(model, former, current);
            // The callback copies the saved id and revision back into the model, so the caller
            // sees the new revision.
            context.Save(muDoc, former, model, saved =>
            {
                if (model is IIDRevHolder holder)
                {
                    holder.id = saved.Id;
                    holder.rev = saved.RevisionID;
                }
            }, null);
            // The clip index stores saved.id, so it is rebuilt only after Save has given a new
            // model its id.
            if (model is Asset asset)
                repo._UpdateClipIndex(asset, former as Asset);
            // Sequence is read before muDoc is disposed at the end of the method.
            return new CBLAssetRepoOperationResult(true, muDoc.Sequence);
        }

        public IDbOperationResult CreateDocument<T>(T model, SaveDocFlags flags = SaveDocFlags.None) where T : class, IDocument
        {
            // Only a caller-supplied id is checked; a model without one gets its id when saved.
            var id = (model as IIDRevHolder)?.id;
            if (!string.IsNullOrEmpty(id))
            {
                // This reads the raw database, so a document of any type with this id counts as a
                // conflict.
                using var existing = repo.DB.GetDocument(id);
                if (existing != null)
                    throw new EHubException(EHubError.Conflict, $"Document '{id}' already exists.");
            }
            _Stamp(model, flags);
            return _Save<T>(model, null, null);
        }

        public (IDbOperationResult repoResult, T savedDoc) UpdateDocument<T>(IDbDocument dbDoc, T model, SaveDocFlags flags = SaveDocFlags.None) where T : class, IDocument
        {
            var doc = _Doc(dbDoc) ?? throw new ArgumentException(nameof(dbDoc));
            var rev = (model as IIDRevHolder)?.rev;
            // An empty revision skips the optimistic check; any other value must equal the stored
            // revision.
            if (!string.IsNullOrEmpty(rev) && rev != doc.RevisionID)
                throw new EHubException(EHubError.Conflict, $"Revision '{rev}' is not matched.");
            var former = repo._ToModel<T>(doc);
            _Stamp(model, flags);
            var result = _Save(model, former, doc);
            // The former model is returned, not the saved one, so the caller can compare old and
            // new.
            return (result, former);
        }

        public IDbOperationResult DeleteDocument<T>(IDbDocument dbDoc, T model, DeleteDocFlags flags) where T : class, IDocument
        {
            var doc = _Doc(dbDoc) ?? throw new ArgumentException(nameof(dbDoc));
            // Purge removes the document outright; Delete leaves a tombstone, which
            // PurgeTombstones can later remove.
            if (flags.HasFlag(DeleteDocFlags.Purge))
                context.Purge(doc, model, null, null);
            else
                context.Delete(doc, model, null, null);
            // A deleted asset keeps no clip index documents.
            if (model is Asset asset)
                repo._UpdateClipIndex(null, asset);
            return new CBLAssetRepoOperationResult(true, doc.Sequence);
        }

        public (IDbOperationResult, T?) DeleteDocument<T>(string docId, DeleteDocFlags flags) where T : class, IDocument
        {
            // IgnoreAlias makes an alias id delete the alias itself, not its main asset. Without
            // NoThrowNotFound, a missing id throws NotFound.
            using var res = repo._GetDocument<T>(docId, GetDocFlags.IgnoreAlias);
            return (DeleteDocument(res.dbDoc!, res.model!, flags), res.model);
        }

        /// <summary>
        /// Returns the assets that any of the expressions finds, untouched; when none is found the
        /// model is created and returned as the only entry, with no former model.
        /// </summary>
        public List<(IDbOperationResult, T, T)> FindOrCreate<T>(IList<QueryExpressionSet> qes, T model, SaveDocFlags flags = SaveDocFlags.None) where T : class, IAssetDocument
        {
            // int.MaxValue lifts the default query limit. Distinct keeps an asset found by several
            // expressions only once.
            var ids = qes.SelectMany(x => repo._QueryIds(x, null, int.MaxValue)).Distinct().ToList();
            if (ids.Count == 0)
            {
                var created = CreateDocument(model, flags);
                // A null former marks the entry as newly created.
                return [(created, null!, model)];
            }
            return ids.Select(id => repo._GetModel<T>(id, GetDocFlags.IgnoreAlias)!)
                      .Select(found => ((IDbOperationResult)new CBLAssetRepoOperationResult(false), found, found))
                      .ToList();
        }

        public MetadataSchemaList GetMetadataSchemas(bool? custom) => repo.schemaHelperList(custom);

        public MetadataSchemaList PatchCustomMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq, bool? custom)
            => repo._PatchCustomMetadataSchemas(context, patchReq, custom);
    }
}
