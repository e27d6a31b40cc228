/*
 * Manages clips stored as sub-documents in the clips list of their owning asset. Every write runs
 * inside assetRepo.InBatchAsync: it finds the owning asset, changes its clips list in memory,
 * writes the whole asset back with context.UpdateDocument, then builds a change record from that
 * write result and hands it to PushChanges. Reads use sub-document lookups or repository queries,
 * and mdNameResolver then fills in metadata names on the returned clips. Updates first compare a
 * caller-supplied revision with the owning asset's revision. BulkOperation applies many operations
 * to assets held in memory and writes each touched asset once at the end.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

using Microsoft.Extensions.Logging;

using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class ClipService : AttachmentServiceHelper, IClipService, IMetadataHolderService, IAttachmentHolderService
    {
        /// <summary>
        /// Applies JSON Patch documents to stored clips, both in PatchClip and in the Patch case of
        /// BulkOperation.
        /// </summary>
        IJsonPatchService jsonPatchSvc;
        /// <summary>
        /// Fills in metadata names on clips and on metadata property results before they are
        /// returned.
        /// </summary>
        IMetadataNameResolver mdNameResolver;

        /// <summary>
        /// These overrides give the base AttachmentServiceHelper the dependencies passed to the
        /// constructor, and they are set only there.
        /// </summary>
        protected override IAssetRepository assetRepo { get; }
        protected override IAssetModelService modelSvc { get; }
        protected override ILogger logger { get; }
        protected override IChangeBuffer changeBuffer { get; }

        public ClipService(ILogger<ClipService> logger, IAssetRepository assetRepo, IAssetModelService modelSvc,
            IJsonPatchService jsonPatchSvc, IMetadataNameResolver mdNameResolver, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.assetRepo = assetRepo;
            this.modelSvc = modelSvc;
            this.jsonPatchSvc = jsonPatchSvc;
            this.changeBuffer = changeBuffer;
            this.mdNameResolver = mdNameResolver;
        }

        /// <summary>
        /// The clip is set up against its parent asset using the batch's Modified time, appended to
        /// the end of the asset's clips, and saved with the asset. The same clip instance, as
        /// changed by SetupNewClip, is returned.
        /// </summary>
        public async Task<Clip> CreateClip(string assetId, Clip clip, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var assetRes = context.GetDocument<Asset>(assetId);
                modelSvc.SetupNewClip(clip, assetRes.model, context.Modified);
                // An asset that has no clips yet may have a null list, so the list is created on
                // the first clip.
                assetRes.model.clips ??= new List<Clip>();
                assetRes.model.clips.Add(clip);
                (IDbOperationResult opeResult, _) = context.UpdateDocument(assetRes.dbDoc, assetRes.model);

                // Asset info is attached to the clip before the Create change record is built, so
                // the record carries both the clip and its database write outcome.
                var changes =  clip.AddAssetInfo(assetRes.model).GetChangeOne(ChangeOperation.Create, opeResult, clip.id);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);

            return clip;
        }

        /// <summary>
        /// A negative SubDocIdx means no asset holds the clip, so this returns false and does not
        /// throw as _GetClip does.
        /// </summary>
        public async Task<bool> ExistClip(string clipId)
        {
            using var subDocRes = await assetRepo.FindSubDocumentAsync(SubDocType.Clip, clipId).ConfigureAwait(false);
            return subDocRes.SubDocIdx >= 0;
        }

        /// <summary>
        /// Lookup inside a batch that throws NotFound for a missing clip; callers dispose the
        /// result with using.
        /// </summary>
        SubDocumentResult _GetClip(IBatchContext context, string clipId)
        {
            var subDocRes = context.FindSubDocument(SubDocType.Clip, clipId);
            if (subDocRes.SubDocIdx < 0)
                throw new EHubException(EHubError.NotFound, $"Clip '{clipId}' is not found.");

            return subDocRes;
        }

        /// <summary>
        /// Same lookup as _GetClip, but run directly against the repository outside any batch.
        /// </summary>
        async Task<SubDocumentResult> _GetClipAsync(string clipId)
        {
            var subDocRes = await assetRepo.FindSubDocumentAsync(SubDocType.Clip, clipId).ConfigureAwait(false);
            if (subDocRes.SubDocIdx < 0)
                throw new EHubException(EHubError.NotFound, $"Clip '{clipId}' is not found.");

            return subDocRes;
        }

        public async Task<Clip> GetClip(string clipId, GetDocumentOptions getOpt)
        {
            using var subDocRes = await _GetClipAsync(clipId).ConfigureAwait(false);
            var result = subDocRes.Asset.clips[subDocRes.SubDocIdx].AddAssetInfo(subDocRes.Asset);

            mdNameResolver.GetNames(result, getOpt);
            return result;
        }

        /// <summary>
        /// Replaces the whole stored clip with the one supplied, keeping its position in the
        /// asset's list.
        /// </summary>
        public async Task<Clip> UpdateClip(Clip clip, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var resDoc = _GetClip(context, clip.id);

                // The revision checked is the owning asset's, not a per-clip one, and the check
                // runs before anything changes, so a mismatch leaves the asset untouched.
                clip.assetRev.ThrowIfRevisionNotMatched(resDoc.Asset.rev);
                modelSvc.SetupExistingClip(clip, resDoc.Asset, context.Modified);
                clip.modified = context.Modified;

                // The old clip is read before its slot is overwritten on the next line, so it can
                // go into the change record as formerModel.
                var savedOldClip = resDoc.Asset.clips[resDoc.SubDocIdx].AddAssetInfo(resDoc.Asset);
                resDoc.Asset.clips[resDoc.SubDocIdx] = clip;
                (var opeResult, _) = context.UpdateDocument(resDoc.DbDoc, resDoc.Asset);
                var changes = clip.AddAssetInfo(resDoc.Asset)
                    .GetChangeOne(ChangeOperation.Update, opeResult, clip.id, formerModel: savedOldClip);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);

            return clip;
        }

        /// <summary>
        /// Applies a JSON Patch to the stored clip and stores the patched result in the same slot.
        /// </summary>
        public async Task<Clip> PatchClip(string clipId, string rev, JsonElement patch, UpdateDocumentOptions updOpt)
        {   // json-patch
            // Assigned inside the batch callback and returned once the batch completes.
            Clip result = null;

            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var resDoc = _GetClip(context, clipId);
                rev.ThrowIfRevisionNotMatched(resDoc.Asset.rev);

                result = jsonPatchSvc.ApplyJsonPatch(resDoc.Asset.clips[resDoc.SubDocIdx], patch);
                modelSvc.SetupExistingClip(result, resDoc.Asset, context.Modified);
                result.modified = context.Modified;

                // The slot still holds the pre-patch object at this point, because the patched
                // result is only stored on the next line.
                var savedOldClip = resDoc.Asset.clips[resDoc.SubDocIdx].AddAssetInfo(resDoc.Asset);
                resDoc.Asset.clips[resDoc.SubDocIdx] = result;
                (var opeResult, _) = context.UpdateDocument(resDoc.DbDoc, resDoc.Asset);
                var changes = result.AddAssetInfo(resDoc.Asset)
                    .GetChangeOne(ChangeOperation.Update, opeResult, result.id, formerModel: savedOldClip);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// The change record is built from the snapshot, because the clip is no longer in the asset
        /// after RemoveAt.
        /// </summary>
        public async Task DeleteClip(string clipId, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var resDoc = _GetClip(context, clipId);

                var savedOldClip = resDoc.Asset.clips[resDoc.SubDocIdx].AddAssetInfo(resDoc.Asset);
                resDoc.Asset.clips.RemoveAt(resDoc.SubDocIdx);
                (var opeResult, _) = context.UpdateDocument(resDoc.DbDoc, resDoc.Asset);
                var changes = savedOldClip.GetChangeOne(ChangeOperation.Delete, opeResult, savedOldClip.id);
                PushChanges(changes);
            }, updOpt.Cancellation).ConfigureAwait(false);
        }

        /// <summary>
        /// start and count go to the repository unchanged, and names are resolved on the whole
        /// returned list.
        /// </summary>
        public async Task<List<Clip>> QueryClips(QueryClipsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt)
        {
            var queryFromClip = exp.ToRepoQueryExpressionSet();
            var result = await assetRepo.QueryClipsAsync(queryFromClip, start, count, getOpt.Cancellation).ConfigureAwait(false);

            mdNameResolver.GetNames(result, getOpt);
            return result;
        }

        /// <summary>
        /// Unlike QueryClips, this neither resolves names nor passes a cancellation token.
        /// </summary>
        public Task<CountResult> CountClips(QueryClipsExpressionSet exp)
        {
            var queryFromClip = exp.ToRepoQueryExpressionSet();
            return assetRepo.CountClipsAsync(queryFromClip);
        }

        /// <summary>
        /// All operations share one batch. Assets are read and changed through assetMap, writes
        /// happen only after the loop, once for each asset marked dirty, and a second pass then
        /// fills each result from the saved state. Results are appended in operation order so the
        /// later Zip pairs each operation with its own result.
        /// </summary>
        public async Task<ClipBulkResponse> BulkOperation(ClipBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt)
        {
            var bulkRes = new ClipBulkResponse() { results = new List<DocResult<Clip>>() };

            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var assetMap = new ClipBulkOpeAssetMap(assetRepo, context);

                foreach (var op in bulkReq.operations)
                {
                    // Cancellation is checked before each operation, using the get options' token,
                    // which is also the one passed to the batch.
                    getOpt.Cancellation.ThrowIfCancellationRequested();
                    var opResult = new DocResult<Clip>() { ope = op.ope, id = op.id };

                    switch (op.ope)
                    {
                        case DocOperationType.Get:

                            using (var subDocRes = context.FindSubDocument(SubDocType.Clip, op.id))
                            {
                                // A missing clip does not throw. This break leaves the switch, so
                                // a result with a null doc is still added.
                                if (subDocRes.SubDocIdx < 0) break;

                                opResult.doc = subDocRes.Asset.clips[subDocRes.SubDocIdx].AddAssetInfo(subDocRes.Asset);
                            }
                            break;

                        case DocOperationType.Create:
                            // Create is the only operation that needs an owning asset id, since
                            // the other cases locate the asset from the clip id.
                            if (string.IsNullOrEmpty(op.assetId)) throw new EHubException(EHubError.InvalidArg, "assetId cannot be empty in Create operation.");
                            var asset = assetMap.GetAsset(op.assetId, false);
                            modelSvc.SetupNewClip(op.doc, asset, context.Modified);
                            asset.clips ??= new List<Clip>();
                            asset.clips.Add(op.doc);
                            // The id is read from op.doc after setup, and the finishing pass looks
                            // the clip up again by this id.
                            opResult.id = op.doc.id;
                            break;

                        case DocOperationType.Update:
                            // Update finds the clip by op.doc.id, not op.id, and checks op.rev.
                            var ar = assetMap.GetClip(op.doc.id, op.rev);
                            modelSvc.SetupExistingClip(op.doc, ar.asset, context.Modified);
                            op.doc.modified = context.Modified;
                            var oldDoc = ar.asset.clips[ar.idx].AddAssetInfo(ar.asset);
                            ar.asset.clips[ar.idx] = op.doc;
                            // After the swap, op.doc holds the former clip while the asset's list
                            // holds the new one, and GetBulkChanges later receives the request
                            // with these values.
                            op.doc = oldDoc;
                            opResult.id = op.doc.id;
                            break;

                        case DocOperationType.Patch:
                            var ar2 = assetMap.GetClip(op.id, op.rev);
                            var clip = ar2.asset.clips[ar2.idx];
                            // A deep clone keeps the pre-patch state in op.doc even when the patch
                            // steps change the stored clip object.
                            op.doc = clip.DeepClone().AddAssetInfo(ar2.asset);

                            // Both patch kinds are optional. The JSON Patch is applied first, then
                            // the metadata property patches.
                            if (op.patch != null) clip = jsonPatchSvc.ApplyJsonPatch(clip, op.patch.Value);
                            if (op.metadataPropertyPatches != null)
                            {   // metadata-property-array-patch
                                // The parent source asset is read through assetMap, so changes
                                // made earlier in the same bulk request are visible.
                                var pp = GetParentMetadataProperties(clip, ar2.asset, new GetDocumentOptions(op.mergeWithParent), id => assetMap.GetAsset(id, true));
                                clip.PatchMetadataProperties(pp, op.metadataPropertyPatches);
                            }

                            modelSvc.SetupExistingClip(clip, ar2.asset, context.Modified);
                            clip.modified = context.Modified;
                            ar2.asset.clips[ar2.idx] = clip;
                            break;

                        case DocOperationType.Delete:
                            var ar3 = assetMap.GetClip(op.id, op.rev);
                            // The owning asset id is recorded because the finishing pass needs it
                            // to attach asset info to the removed clip.
                            op.assetId = ar3.asset.id;
                            op.doc = ar3.asset.clips[ar3.idx];
                            ar3.asset.clips.RemoveAt(ar3.idx);
                            break;

                        case DocOperationType.Find:
                            // Find matches clips by owning asset id and clip source id, and
                            // returns both the documents and their ids.
                            var exp = new QueryClipsExpressionSet()
                            {
                                AssetId = op.assetId.ToQueryOpeValue(),
                                SourceId = op.clipSourceId.ToQueryOpeValue(),
                            };
                            opResult.docs = context.QueryClips(exp.ToRepoQueryExpressionSet());
                            opResult.ids = opResult.docs.Select(x => x.id).ToList();
                            break;

                        default:
                            // Throwing here stops the whole bulk request before any asset has been
                            // written, since writes only happen after the loop.
                            throw new EHubException(EHubError.InvalidArg, $"Operation Type '{op.ope}' is not supported.");
                    }

                    ((List<DocResult<Clip>>)bulkRes.results).Add(opResult);
                }

                // Each dirty asset is written once, however many operations touched it, and its
                // write result is kept on the map entry.
                foreach (var v in assetMap.GetDirtyValues())
                    (v.repoResult, _) = context.UpdateDocument(v.dbDoc, v.model);

                // Zip pairs by position, which holds because every operation appended exactly one
                // result.
                foreach (var item in bulkReq.operations.Zip(bulkRes.results))
                {
                    var op = item.First;
                    var res = item.Second;

                    if (op.ope is DocOperationType.Create or DocOperationType.Update or DocOperationType.Patch)
                    {
                        // Results are re-read from the saved assets. For example, two Patch
                        // operations on one clip both return the state after the second patch,
                        // each with that asset's write result.
                        var clipInAssets = assetMap.GetClip(res.id);
                        res.doc = clipInAssets.asset.clips[clipInAssets.idx].AddAssetInfo(clipInAssets.asset);
                        res.repoResult = clipInAssets.opeResult;
                    }
                    else if (op.ope == DocOperationType.Delete)
                    {
                        // The removed clip is no longer in any asset, so its asset info comes from
                        // the owning asset looked up by the id recorded in the Delete case.
                        var asset = assetMap.Find(op.assetId);
                        op.doc.AddAssetInfo(asset);
                    }
                }

                // Change records are built from the request and the response together, including
                // the former clips left in op.doc by Update and Patch.
                var changes = bulkReq.GetBulkChanges(bulkRes);
                PushChanges(changes);
            }, getOpt.Cancellation).ConfigureAwait(false);

            // Names are resolved only after the batch finishes, and for both doc (Get, Create,
            // Update, Patch) and docs (Find).
            if (getOpt.GetMetadataName)
            {
                foreach (var res in bulkRes.results)
                {
                    mdNameResolver.GetNames(res.doc);
                    mdNameResolver.GetNames(res.docs);
                }
            }

            return bulkRes;
        }

        /// <summary>
        /// Returns the clip's metadata properties. When merging with the parent is requested and
        /// the clip has a sourceId, the properties of that source asset are merged in as the
        /// parent.
        /// </summary>
        public async Task<MetadataPropArrayPatchResult> GetMetadataProperties(string resId, GetDocumentOptions getOpt)
        {
            using var subDocRes = await _GetClipAsync(resId).ConfigureAwait(false);

            var clip = subDocRes.Asset.clips[subDocRes.SubDocIdx];

            IEnumerable<MetadataProperty> parentProperties = null;
            if (getOpt.MergeWithParent && !string.IsNullOrEmpty(clip.sourceId))
            {
                // sourceId names an asset, which is loaded directly from the repository outside
                // any batch.
                var source = await assetRepo.GetModelAsync<Asset>(clip.sourceId).ConfigureAwait(false);
                parentProperties = source.MergeAssetProperties();
            }

            var result = clip.GetMetadataProperties(subDocRes.Asset, parentProperties);
            mdNameResolver.GetNames(result.results, getOpt);

            return result;
        }

        /// <summary>
        /// Returns null unless merging is requested and the clip has a sourceId. getAsset lets each
        /// caller choose where the source asset is read from.
        /// </summary>
        private IReadOnlyList<MetadataProperty> GetParentMetadataProperties(Clip clip, Asset asset, GetDocumentOptions getOpt, System.Func<string, Asset> getAsset)
        {
            IReadOnlyList<MetadataProperty> parentProperties = null;

            if (getOpt.MergeWithParent && !string.IsNullOrEmpty(clip.sourceId))
            {
                var source = getAsset(clip.sourceId);
                // ToArray turns the merged sequence into the IReadOnlyList that callers take.
                parentProperties = source.MergeAssetProperties().ToArray();
            }

            return parentProperties;
        }

        /// <summary>
        /// The stored clip object is changed in place rather than replaced, so a deep clone is
        /// taken first to serve as the change record's formerModel.
        /// </summary>
        async Task<MetadataPropArrayPatchResult> IMetadataHolderService.PatchMetadataProperties(string resId, MetadataPropArrayPatchRequest patchReq, System.DateTime? modified, GetDocumentOptions getOpt)
        {
            MetadataPropArrayPatchResult result = null;

            await assetRepo.InBatchAsync(modified, context =>
            {
                using var resDoc = _GetClip(context, resId);

                var resource = resDoc.Asset.clips[resDoc.SubDocIdx];
                var oldDoc = resource.DeepClone().AddAssetInfo(resDoc.Asset);

                modelSvc.SetupExistingClip(resource, resDoc.Asset, context.Modified);
                resource.modified = context.Modified;

                // Parent assets are read through the batch context, so they belong to the same
                // batch as the write.
                var parentProperties = GetParentMetadataProperties(resource, resDoc.Asset, getOpt, asset =>
                    context.GetModel<Asset>(asset, GetDocFlags.None));

                (var opeResult, _) = resource.PatchMetadataProperties(context, resDoc.Asset, resDoc.DbDoc, parentProperties, patchReq, out result);
                var changes = resource.AddAssetInfo(resDoc.Asset)
                    .GetChangeOne(ChangeOperation.Update, opeResult, resource.id, formerModel: oldDoc);
                PushChanges(changes);

            }, getOpt.Cancellation).ConfigureAwait(false);

            // result is set through the out parameter inside the batch and is read only after the
            // batch completes.
            mdNameResolver.GetNames(result.results, getOpt);

            return result;
        }

        /// <summary>
        /// Finds the clip and its owning asset inside a batch and hands them to the base helper's
        /// CreateAttachment, whose return value replaces the attachment that is returned.
        /// </summary>
        public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using var resDoc = _GetClip(context, resId);
                var resource = resDoc.Asset.clips[resDoc.SubDocIdx];

                attachment = CreateAttachment(context, resDoc.Asset, resource, resDoc.DbDoc, attachment);

            }, updOpt.Cancellation).ConfigureAwait(false);

            return attachment;
        }

        public Task<List<SearchDataSchema>> GetClipSearchSchemas()
        {
            return assetRepo.GetClipSearchSchemasAsync();
        }

        /// <summary>
        /// The merge-with-parent flag goes to the repository search, and names are resolved on the
        /// returned clips.
        /// </summary>
        public async Task<ClipSearchResult> SearchClips(ParameterSet searchParams, GetDocumentOptions getOpt)
        {
            var result = await assetRepo.SearchClipsAsync(searchParams, getOpt.MergeWithParent, getOpt.Cancellation).ConfigureAwait(false);

            mdNameResolver.GetNames(result.clips, getOpt);

            return result;
        }

        public Task<ClipSearchGroupResult> ClipSearchGroupBy(ParameterSet searchParams, CancellationToken cancellation)
        {
            return assetRepo.SearchClipsGroupByAsync(searchParams, cancellation);
        }

        /// <summary>
        /// Moves the listed clips, in the order given, to just before destinationId, or to the end
        /// when destinationId is empty. All listed clips must belong to the asset that owns the
        /// first one.
        /// </summary>
        public Task ReorderClips(ReorderRequest reorder, CancellationToken cancellation)
        {
            // An empty or null list is rejected before the batch starts, because the first id is
            // needed to find the asset.
            if (reorder.sourceIds.IsNullOrEmpty())
                throw new EHubException(EHubError.InvalidArg);

            return assetRepo.InBatchAsync(context =>
            {
                using var subDocRes = _GetClip(context, reorder.sourceIds[0]);

                reorder.rev.ThrowIfRevisionNotMatched(subDocRes.Asset.rev);

                // The old order is captured as id-only clips, both to detect a no-op and to
                // compute the order changes.
                var old = subDocRes.Asset.clips.Select(x => new Clip() { id = x.id }).ToArray();
                // ToArray forces every removal to happen before the destination index is looked
                // up. An id that is absent or listed twice finds nothing and throws. For example,
                // clips [A,B,C,D] with sourceIds [D,A] leave [B,C] here.
                var requested = reorder.sourceIds
                    .Select(id => subDocRes.Asset.clips.FindAndRemove(x => x.id == id) ?? throw new EHubException(EHubError.InvalidArg, $"'{id}' not found"))
                    .ToArray();
                // Continuing the example with destination C gives index 1, and the insert yields
                // [B,D,A,C].
                var index = true switch
                {
                    true when string.IsNullOrEmpty(reorder.destinationId) => subDocRes.Asset.clips.Count,
                    _ => subDocRes.Asset.clips.FindIndex(x => x.id == reorder.destinationId),
                };
                // A destination that is itself among sourceIds has already been removed, so it
                // also ends up here.
                if (index < 0) throw new EHubException(EHubError.InvalidArg, $"'{reorder.destinationId}' not found");

                subDocRes.Asset.clips.InsertRange(index, requested);

                // When the ids are already in the same order, nothing is written and no changes
                // are pushed.
                if (old.SequenceEqual(subDocRes.Asset.clips, new IdEqComparer<Clip>())) return;

                (var opeResult, _) = context.UpdateDocument(subDocRes.DbDoc, subDocRes.Asset);

                var changes = subDocRes.Asset.GetClipOrderChanges(old).ToList();
                PushChanges(changes);
            }, cancellation);
        }
    }
}
