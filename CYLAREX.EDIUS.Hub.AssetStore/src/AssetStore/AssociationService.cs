/*
 * Manages associations, which are stored as entries in an owning asset's associations list rather
 * than as separate documents. Each write runs inside an assetRepo.InBatchAsync callback: it finds
 * or loads the asset, edits the list, writes the whole asset back with UpdateDocument and pushes
 * the change records built from the write result. Single reads go to the repository directly,
 * outside a batch. Bulk requests first apply every operation to assets cached in a per-batch map,
 * then write each touched asset once, then fill in results and changes. BulkOpeAssetMap holds that
 * per-batch cache of loaded assets and their dirty flags.
 */
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class AssociationService : AttachmentServiceHelper, IAssociationService, IMetadataHolderService, IAttachmentHolderService
    {
        IJsonPatchService jsonPatchSvc;
        IMetadataNameResolver mdNameResolver;

        /// <summary>
        /// These overridden properties hand the injected services to the AttachmentServiceHelper
        /// base members, which the attachment and change-push calls below depend on.
        /// </summary>
        protected override IAssetRepository assetRepo { get; }

        protected override IAssetModelService modelSvc { get; }

        protected override ILogger logger { get; }

        protected override IChangeBuffer changeBuffer { get; }

        public AssociationService(ILogger<AssociationService> logger,
            IAssetRepository assetRepo, IAssetModelService modelSvc, IJsonPatchService jsonPatchSvc,
            IMetadataNameResolver mdNameResolver, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.assetRepo = assetRepo;
            this.modelSvc = modelSvc;
            this.jsonPatchSvc = jsonPatchSvc;
            this.changeBuffer = changeBuffer;
            this.mdNameResolver = mdNameResolver;
        }

        /// <summary>
        /// Looks the association up through the batch context. The result carries the owning asset,
        /// its database document and the index into associations, and callers dispose it with
        /// using. A negative index means no asset holds this id, and it becomes a NotFound error.
        /// </summary>
        private SubDocumentResult _GetAssociation(IBatchContext context, string associationId)
        {
            SubDocumentResult result = context.FindSubDocument(SubDocType.Association, associationId);
            if (result.SubDocIdx < 0)
                throw new EHubException(EHubError.NotFound, $"Association '{associationId}' is not found.");
            return result;
        }

        /// <summary>
        /// Same lookup as above but through the repository outside any batch, used by the read-only
        /// methods.
        /// </summary>
        private async Task<SubDocumentResult> _GetAssociationAsync(string associationId)
        {
            SubDocumentResult result = await assetRepo.FindSubDocumentAsync(SubDocType.Association, associationId).ConfigureAwait(false);
            if (result.SubDocIdx < 0)
                throw new EHubException(EHubError.NotFound, $"Association '{associationId}' is not found.");
            return result;
        }

        /// <summary>
        /// SetupNewAssociation receives the owning asset and the batch's modified time. The
        /// caller's association object is changed in place and returned after the batch commits.
        /// The list is created when the asset has none yet, and the change record has no former
        /// model because nothing existed before.
        /// </summary>
        public async Task<Association> CreateAssociation(string assetId, Association association, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
            {
                using var result = context.GetDocument<Asset>(assetId, GetDocFlags.None);
                modelSvc.SetupNewAssociation(association, result.model, context.Modified);
                result.model.associations ??= new List<Association>();
                result.model.associations.Add(association);
                // The whole asset document is rewritten, and its write result is what the change
                // record reports.
                IDbOperationResult repoResult = context.UpdateDocument(result.dbDoc, result.model).repoResult;
                List<Change> changes = association.AddAssetInfo(result.model).GetChangeOne(ChangeOperation.Create, repoResult,
                    id: association.id, formerModel: null);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);
            return association;
        }

        /// <summary>
        /// Unlike the other lookups, a missing id gives false here instead of a NotFound error.
        /// </summary>
        public async Task<bool> ExistAssociation(string associationId)
        {
            using SubDocumentResult result = await assetRepo.FindSubDocumentAsync(SubDocType.Association, associationId).ConfigureAwait(false);
            return result.SubDocIdx >= 0;
        }

        /// <summary>
        /// Metadata names are filled in according to getOpt before the owning asset's info is
        /// attached to the returned entry.
        /// </summary>
        public async Task<Association> GetAssociation(string associationId, GetDocumentOptions getOpt)
        {
            using SubDocumentResult result = await _GetAssociationAsync(associationId).ConfigureAwait(false);
            Association association = result.Asset.associations[result.SubDocIdx];
            mdNameResolver.GetNames(association, getOpt);
            return association.AddAssetInfo(result.Asset);
        }

        /// <summary>
        /// Replaces a stored association with the caller's version. The revision it checks is the
        /// owning asset's rev, not a value kept per association.
        /// </summary>
        public async Task<Association> UpdateAssociation(Association association, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
            {
                using var result = _GetAssociation(context, association.id);
                association.assetRev.ThrowIfRevisionNotMatched(result.Asset.rev);
                modelSvc.SetupExistingAssociation(association, result.Asset, context.Modified);
                // The stored entry is captured before it is overwritten, so it can serve as the
                // change's former model. Its created time is copied onto the incoming object, so
                // the caller cannot change it, and modified is set to the batch time.
                Association association0 = result.Asset.associations[result.SubDocIdx].AddAssetInfo(result.Asset);
                association.created = association0.created;
                association.modified = context.Modified;
                // The entry is replaced at the same index, so its position in the list stays the
                // same.
                result.Asset.associations[result.SubDocIdx] = association;
                IDbOperationResult repoResult = context.UpdateDocument(result.DbDoc, result.Asset).repoResult;
                List<Change> changes = association.AddAssetInfo(result.Asset).GetChangeOne(ChangeOperation.Update, repoResult,
                    id: association.id, formerModel: association0);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);
            return association;
        }

        /// <summary>
        /// The patched association is assigned inside the batch callback and captured by the
        /// closure, so the method can return it after InBatchAsync finishes.
        /// </summary>
        public async Task<Association> PatchAssociation(string associationId, string rev, JsonElement patch, UpdateDocumentOptions updOpt)
        {
            Association association = null;
            await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
            {
                using var result = _GetAssociation(context, associationId);
                rev.ThrowIfRevisionNotMatched(result.Asset.rev);
                // The JSON patch is applied to the stored entry, and the resulting object becomes
                // the replacement written at the same index.
                association = jsonPatchSvc.ApplyJsonPatch(result.Asset.associations[result.SubDocIdx], patch);
                modelSvc.SetupExistingAssociation(association, result.Asset, context.Modified);
                Association association0 = result.Asset.associations[result.SubDocIdx].AddAssetInfo(result.Asset);
                association.created = association0.created;
                association.modified = context.Modified;
                result.Asset.associations[result.SubDocIdx] = association;
                IDbOperationResult repoResult = context.UpdateDocument(result.DbDoc, result.Asset).repoResult;
                List<Change> changes = association.AddAssetInfo(result.Asset).GetChangeOne(ChangeOperation.Update, repoResult,
                    id: association.id, formerModel: association0);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);
            return association;
        }

        /// <summary>
        /// A copy carrying the asset info is taken before RemoveAt, so the delete change can still
        /// describe the association and its asset after the entry is gone.
        /// </summary>
        public async Task DeleteAssociation(string associationId, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
            {
                using var result = _GetAssociation(context, associationId);
                Association association = result.Asset.associations[result.SubDocIdx].AddAssetInfo(result.Asset);
                result.Asset.associations.RemoveAt(result.SubDocIdx);
                IDbOperationResult repoResult = context.UpdateDocument(result.DbDoc, result.Asset).repoResult;
                List<Change> changes = association.GetChangeOne(ChangeOperation.Delete, repoResult,
                    id: association.id, formerModel: null);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);
        }

        /// <summary>
        /// start and count are passed straight to the repository query for paging, and names are
        /// then resolved for every returned association.
        /// </summary>
        public async Task<List<Association>> QueryAssociations(QueryAssociationsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt)
        {
            QueryFromAssociation expSet = exp.ToRepoQueryExpressionSet();
            List<Association> associations = await assetRepo.QueryAssociationsAsync(expSet, start, count, getOpt.Cancellation).ConfigureAwait(false);
            mdNameResolver.GetNames(associations, getOpt);
            return associations;
        }

        /// <summary>
        /// Returns the repository task directly without awaiting it and does no name resolution,
        /// since only a count comes back.
        /// </summary>
        public Task<CountResult> CountAssociations(QueryAssociationsExpressionSet exp)
        {
            QueryFromAssociation expSet = exp.ToRepoQueryExpressionSet();
            return assetRepo.CountAssociationsAsync(expSet);
        }

        /// <summary>
        /// Runs all operations in one batch, in three phases: apply each operation to cached
        /// assets, write each dirty asset once, then read the final state back into the results.
        /// Each operation adds exactly one entry to results, in request order, and any exception
        /// aborts the whole callback. The per-operation cancellation check uses getOpt's token,
        /// which is also the token passed to InBatchAsync.
        /// </summary>
        public async Task<AssociationBulkResponse> BulkOperation(AssociationBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt)
        {
            var bulkRes = new AssociationBulkResponse() { results = new() };
            await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
            {
                using var assetMap = new AssociationBulkOpeAssetMap(assetRepo, context);
                foreach (AssociationDocOperation ope in bulkReq.operations)
                {
                    getOpt.Cancellation.ThrowIfCancellationRequested();
                    DocResult<Association> opeRes = new() { ope = ope.ope, id = ope.id };
                    switch (ope.ope)
                    {
                        // Get reads through the context rather than the asset map. A missing id
                        // leaves doc null instead of failing the batch.
                        case DocOperationType.Get:
                            {
                                using SubDocumentResult res = context.FindSubDocument(SubDocType.Association, ope.id);
                                if (res.SubDocIdx >= 0)
                                    opeRes.doc = res.Asset.associations[res.SubDocIdx].AddAssetInfo(res.Asset);
                                break;
                            }
                        // The asset is loaded or reused through the map and marked dirty, but it
                        // is not written until the second phase. The result id is read from the
                        // document after setup, so it reports any id assigned during
                        // SetupNewAssociation.
                        case DocOperationType.Create:
                            {
                                if (string.IsNullOrEmpty(ope.assetId))
                                    throw new EHubException(EHubError.InvalidArg, "assetId cannot be empty in Create operation.");
                                var asset = assetMap.GetAsset(ope.assetId);
                                modelSvc.SetupNewAssociation(ope.doc, asset, context.Modified);
                                asset.associations ??= new List<Association>();
                                asset.associations.Add(ope.doc);
                                opeRes.id = ope.doc.id;
                                break;
                            }
                        // assetMap.GetAssociation checks ope.rev and returns the owning asset, the
                        // entry index and its write result. After the new document is stored,
                        // ope.doc is overwritten with the former state, so the request itself
                        // carries the former model into GetBulkChanges.
                        case DocOperationType.Update:
                            {
                                var (asset, subDocIdx, _) = assetMap.GetAssociation(ope.doc.id, ope.rev);
                                modelSvc.SetupExistingAssociation(ope.doc, asset, context.Modified);
                                Association association0 = asset.associations[subDocIdx].AddAssetInfo(asset);
                                ope.doc.created = association0.created;
                                ope.doc.modified = context.Modified;
                                asset.associations[subDocIdx] = ope.doc;
                                ope.doc = association0;
                                opeRes.id = ope.doc.id;
                                break;
                            }
                        // The former state is deep-cloned into ope.doc before any patching. A JSON
                        // patch and metadata property patches are both optional and may both
                        // apply. Unlike Update, created is not copied from the stored entry here.
                        case DocOperationType.Patch:
                            {
                                var (asset, subDocIdx, _) = assetMap.GetAssociation(ope.id, ope.rev);
                                Association association = asset.associations[subDocIdx];
                                ope.doc = association.DeepClone().AddAssetInfo(asset);
                                if (ope.patch != null)
                                    association = jsonPatchSvc.ApplyJsonPatch(association, ope.patch.Value);
                                if (ope.metadataPropertyPatches != null)
                                    association.PatchMetadataProperties(null, ope.metadataPropertyPatches);
                                modelSvc.SetupExistingAssociation(association, asset, context.Modified);
                                association.modified = context.Modified;
                                asset.associations[subDocIdx] = association;
                                break;
                            }
                        // The owning asset id and the removed entry are kept on the request, so
                        // the third phase and change building can still reach them after RemoveAt.
                        case DocOperationType.Delete:
                            {
                                var (asset, subDocIdx, _) = assetMap.GetAssociation(ope.id, ope.rev);
                                ope.assetId = asset.id;
                                ope.doc = asset.associations[subDocIdx];
                                asset.associations.RemoveAt(subDocIdx);
                                break;
                            }
                        // Builds a query from whichever of the operation's fields are set and runs
                        // it through the batch context, returning both the documents and their
                        // ids.
                        case DocOperationType.Find:
                            {
                                QueryAssociationsExpressionSet exp = new()
                                {
                                    AssetId = ope.assetId.ToQueryOpeValue(),
                                    AssociationUri = ope.associationUri.ToQueryOpeValue(),
                                    AssociationType = ope.associationType.ToQueryOpeValue(),
                                    FileId = ope.fileId.ToQueryOpeValue(),
                                    DiskId = ope.diskId.ToQueryOpeValue(),
                                };
                                var expSet = exp.ToRepoQueryExpressionSet();
                                opeRes.docs = context.QueryAssociations(expSet, null, null);
                                opeRes.ids = opeRes.docs.Select(x => x.id).ToList();
                                break;
                            }
                        default:
                            throw new EHubException(EHubError.InvalidArg, $"Operation Type '{ope.ope}' is not supported.");
                    }
                    bulkRes.results.Add(opeRes);
                }

                // Writing happens only after all operations have run, so several operations on one
                // asset produce a single UpdateDocument. Each write result is stored on its cache
                // entry, where the third phase can read it.
                foreach (var assetMapValue in assetMap.GetDirtyValues())
                    assetMapValue.repoResult = context.UpdateDocument(assetMapValue.dbDoc, assetMapValue.model).repoResult;

                // Zip pairs each operation with its result by position, which works because the
                // first phase adds exactly one result per operation. Passing null as rev skips the
                // revision check. The lookup then returns the asset's final state, so if an
                // association is updated twice, both results show the second version.
                foreach (var (ope, opeRes) in bulkReq.operations.Zip(bulkRes.results))
                {
                    switch (ope.ope)
                    {
                        case DocOperationType.Create:
                        case DocOperationType.Update:
                        case DocOperationType.Patch:
                            {
                                var (asset, subDocIdx, repoResult) = assetMap.GetAssociation(opeRes.id, null);
                                opeRes.doc = asset.associations[subDocIdx].AddAssetInfo(asset);
                                opeRes.repoResult = repoResult;
                                break;
                            }
                        case DocOperationType.Delete:
                            {
                                // Find reads the cached asset by the id that the Delete step
                                // recorded, so the removed document gets the asset info it had
                                // before removal.
                                var asset = assetMap.Find(ope.assetId);
                                ope.doc.AddAssetInfo(asset);
                                break;
                            }
                    }
                }

                var changes = BulkChangeExtensions.GetBulkChanges(bulkReq, bulkRes);
                PushChanges(changes);
            }, getOpt.Cancellation).ConfigureAwait(false);

            // Name resolution runs after the batch has committed, on both the single document and
            // the query list of each result.
            if (getOpt.GetMetadataName)
            {
                foreach (var result in bulkRes.results)
                {
                    mdNameResolver.GetNames(result.doc);
                    mdNameResolver.GetNames(result.docs);
                }
            }

            return bulkRes;
        }

        /// <summary>
        /// Merging with parent metadata is not supported and is rejected before any lookup.
        /// </summary>
        public async Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, GetDocumentOptions getOpt)
        {
            if (getOpt.MergeWithParent)
                throw new EHubException(EHubError.NotImplemented);

            using SubDocumentResult result = await _GetAssociationAsync(resId).ConfigureAwait(false);
            Association association = result.Asset.associations[result.SubDocIdx];
            var arrayPatch = association.GetMetadataProperties(result.Asset, null);
            mdNameResolver.GetNames(arrayPatch.results, getOpt);
            return arrayPatch;
        }

        /// <summary>
        /// Explicit interface implementation. The deep clone is taken before setup and patching, so
        /// the change record holds the unmodified former state. The extension call writes the asset
        /// itself and returns the patch result through the out parameter, which is then read after
        /// the batch.
        /// </summary>
        async Task<MetadataPropArrayPatchResult> IMetadataHolderService.PatchMetadataProperties(string resId,
            MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt)
        {
            if (getOpt.MergeWithParent)
                throw new EHubException(EHubError.NotImplemented);

            MetadataPropArrayPatchResult result = null;
            await assetRepo.InBatchAsync(modified, (context) =>
            {
                using var value = _GetAssociation(context, resId);
                Association association = value.Asset.associations[value.SubDocIdx];
                Association association0 = association.DeepClone().AddAssetInfo(value.Asset);
                modelSvc.SetupExistingAssociation(association, value.Asset, context.Modified);
                association.modified = context.Modified;
                IDbOperationResult repoResult = association.PatchMetadataProperties(context, value.Asset, value.DbDoc, null, patchReq, out result).repoResult;
                List<Change> changes = association.AddAssetInfo(value.Asset).GetChangeOne(ChangeOperation.Update, repoResult,
                    id: association.id, formerModel: association0);
                PushChanges(changes);
            }, getOpt.Cancellation).ConfigureAwait(false);
            mdNameResolver.GetNames(result.results, getOpt);
            return result;
        }

        /// <summary>
        /// Delegates to the base helper overload with the batch context, owning asset, association
        /// and database document. The object it returns replaces the parameter and is returned to
        /// the caller.
        /// </summary>
        public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, (context) =>
            {
                using var result = _GetAssociation(context, resId);
                Association association = result.Asset.associations[result.SubDocIdx];
                attachment = CreateAttachment(context, result.Asset, association, result.DbDoc, attachment);
            }, updOpt.Cancellation).ConfigureAwait(false);
            return attachment;
        }

    }

    /// <summary>
    /// Caches asset documents loaded during one bulk batch, keyed by asset id, so every operation
    /// on the same asset edits the same model instance. The dirty flag marks which cached assets
    /// must be written back.
    /// </summary>
    public class BulkOpeAssetMap : IDisposable
    {
        protected IAssetRepository assetRepo;
        protected IBatchContext context;

        protected Dictionary<string, ValueType> assetMap = new();

        public BulkOpeAssetMap(IAssetRepository assetRepo, IBatchContext context)
        {
            this.assetRepo = assetRepo;
            this.context = context;
        }

        /// <summary>
        /// Disposes every cached database document, including those of assets that were only read.
        /// </summary>
        public void Dispose()
        {
            foreach (var (_, ev) in assetMap)
                ev.dbDoc?.Dispose();
        }

        /// <summary>
        /// Lazily filters entries, so it reflects dirty flags at the time the loop runs.
        /// </summary>
        public IEnumerable<ValueType> GetDirtyValues() => assetMap.Values.Where(x => x.dirty);

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an asset that was never loaded
        /// into the map.
        /// </summary>
        public Asset Find(string assetId) => assetMap[assetId].model;

        /// <summary>
        /// When the id is already cached, only the dirty flag is set, and the passed dbDoc and
        /// model are not stored.
        /// </summary>
        protected void AddAsset(IDbDocument dbDoc, Asset model)
        {
            ValueType v;
            if (assetMap.TryGetValue(model.id, out v))
            {
                v.dirty = true;
                return;
            }

            assetMap.Add(model.id, new ValueType() { dbDoc = dbDoc, model = model, dirty = true });
        }

        /// <summary>
        /// The first request loads the asset through the context. With forCache true the asset is
        /// cached without being marked dirty, but a later call without forCache marks it dirty, and
        /// an entry that is already dirty stays dirty.
        /// </summary>
        public Asset GetAsset(string assetId, bool forCache = false)
        {
            ValueType v;
            if (assetMap.TryGetValue(assetId, out v))
            {
                if (!forCache)
                    v.dirty = true;
                return v.model;
            }

            var result = context.GetDocument<Asset>(assetId, GetDocFlags.None);
            assetMap.Add(assetId, new ValueType() { dbDoc = result.dbDoc, model = result.model, dirty = !forCache });

            return result.model;
        }

        /// <summary>
        /// This is a class, so setting v.dirty on a value taken from TryGetValue changes the entry
        /// stored in the dictionary. repoResult is filled only after the write phase.
        /// </summary>
        public class ValueType
        {
            public IDbDocument dbDoc;
            public Asset model;
            public IDbOperationResult repoResult;
            public bool dirty;
        }
    }
}
