/*
 * Manages markers that live inside asset documents, either on an asset, on one of its associations
 * or on a clip. Each write runs inside `assetRepo.InBatchAsync`, and every write follows the same
 * steps: find the owning document, edit the holder's `Alternative` marker list, save the whole
 * asset with `UpdateDocument`, and push a change record built from the saved result. The
 * `Alternative` list sits on top of `Original`: an entry there replaces the original marker with
 * the same id, and an entry with `deleted = true` hides it. Queries either merge parent markers in
 * memory or hand the query to the repository. The bulk path edits cached models first and saves
 * each changed document once at the end.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub
{
    public class MarkerService : AttachmentServiceHelper, IMarkerService, IAttachmentHolderService
    {
        /// <summary>
        /// Stores the dependencies. The four overridden properties satisfy the abstract or virtual
        /// members declared by the base helper class.
        /// </summary>
        public MarkerService(
            ILogger<MarkerService> logger,
            Repository.IAssetRepository assetRepo,
            IAssetModelService modelSvc,
            IJsonPatchService jsonPatchSvc,
            IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.assetRepo = assetRepo;
            this.modelSvc = modelSvc;
            this.jsonPatchSvc = jsonPatchSvc;
            this.changeBuffer = changeBuffer;
        }

        /// <summary>
        /// Used by `PatchMarker` and by the bulk Patch case to turn a JSON patch plus an existing
        /// marker into a new marker instance.
        /// </summary>
        private IJsonPatchService jsonPatchSvc;

        protected override ILogger logger { get; }
        protected override Repository.IAssetRepository assetRepo { get; }
        protected override IAssetModelService modelSvc { get; }
        protected override IChangeBuffer changeBuffer { get; }

        //---------- Helper Methods
        private Repository.SubDocumentResult _GetMarker(Repository.IBatchContext context, string markerId)
        {
            var marker = context.FindSubDocument(Repository.SubDocType.Marker, markerId);
            if (marker.SubDocIdx < 0)
                throw new EHubException(EHubError.DocumentNotFound, $"Marker '{markerId}' is not found.");
            return marker;
        }
        /// <summary>
        /// Same lookup as `_GetMarker`, but it goes straight to the repository without a batch.
        /// Only `GetMarker` uses it.
        /// </summary>
        private async Task<Repository.SubDocumentResult> _GetMarkerAsync(string markerId)
        {
            var marker = await assetRepo.FindSubDocumentAsync(Repository.SubDocType.Marker, markerId).ConfigureAwait(false);
            if (marker.SubDocIdx < 0)
                throw new EHubException(EHubError.DocumentNotFound, $"Marker '{markerId}' is not found.");
            return marker;
        }
        /// <summary>
        /// Creates an empty `Alternative` and an empty marker list if either is missing. It returns
        /// the list stored on the holder itself, so callers can index into it or add to it and the
        /// holder sees the change.
        /// </summary>
        private List<Marker> _PrepareAlternative(IMetadataHolder mdh)
        {
            mdh.Alternative ??= new Metadata();
            var markers = mdh.Alternative.markers;
            markers ??= mdh.Alternative.markers = new List<Marker>();
            return mdh.Alternative.markers;
        }
        /// <summary>
        /// Inserts or replaces a marker in the holder's `Alternative` list by id, and returns the
        /// previous version for change records. If the id is already in `Alternative` and
        /// `createNew` is true, the existing entry may only be a deletion placeholder; it is
        /// overwritten and null is returned. If the id is in `Alternative` and `createNew` is
        /// false, the old entry is returned and replaced. If the id is not in `Alternative`, the
        /// marker is appended and the `Original` entry is returned, or null if there is none;
        /// creating over an `Original` entry throws. Example: creating `m1` over `{id:m1,
        /// deleted:true}` succeeds and returns null.
        /// </summary>
        private Marker? _UpdateMarker(IMetadataHolder mdh, Marker marker, bool createNew)
        {
            Marker? original = null;
            var markers = _PrepareAlternative(mdh);
            int idx = markers.FindIndex(x => x.id == marker.id);
            if (idx >= 0)
            {
                if (createNew)
                {
                    // A `deleted` value of null counts as "not deleted", so creating over such an
                    // entry is rejected.
                    if (!(markers[idx].deleted ?? false))
                        throw new EHubException(EHubError.DocumentAlreadyExist, $"Marker '{marker.id}' already exists.");
                }
                else 
                    original = markers[idx];
                markers[idx] = marker;
            }
            else
            {
                // A marker that exists only in `Original` is shadowed by a new `Alternative`
                // entry; `Original` itself is never edited here.
                original = mdh.Original?.markers?.FindById(marker.id);
                if (createNew && original != null)
                    throw new EHubException(EHubError.DocumentAlreadyExist, $"Marker '{marker.id}' already exists.");
                markers.Add(marker);
            }
            return original;
        }
        /// <summary>
        /// With `override` set, writes a placeholder `{id, deleted:true}` that replaces any
        /// `Alternative` entry or is appended, which hides a marker that lives in `Original`.
        /// Without it, only the `Alternative` entry is removed. An id that is not present changes
        /// nothing.
        /// </summary>
        private void _DeleteMarker(IMetadataHolder mdh, string markerId, bool @override)
        {
            var markers = _PrepareAlternative(mdh);
            int idx = markers.FindIndex(x => x.id == markerId);
            if (@override)
            {
                var toBeDeleted = new Marker() { id = markerId, deleted = true };
                if (idx >= 0)
                    markers[idx] = toBeDeleted;
                else
                    markers.Add(toBeDeleted);
            }
            else
            {
                if (idx >= 0)
                    markers.RemoveAt(idx);
            }
        }
        /// <summary>
        /// A placeholder is needed only when `Original` holds the marker. Otherwise removing the
        /// `Alternative` entry is enough to make it disappear.
        /// </summary>
        private void _DeleteMarker(IMetadataHolder mdh, string markerId)
        {
            var original = mdh.Original?.markers?.FindById(markerId);
            _DeleteMarker(mdh, markerId, original != null);
        }

        //---------- Marker
        public async Task<Marker> CreateMarkerInAsset(string assetId, Marker marker)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var asset = context.GetDocument<Asset>(assetId, Repository.GetDocFlags.None);
                // Setup runs before insertion, using the batch timestamp. The stored instance is
                // the caller's object, so anything setup assigns is both saved and returned.
                modelSvc.SetupNewMarker(marker, context.Modified);
                _UpdateMarker(asset.model, marker, true);
                // `Item1` of the save result is the repository result that goes into the change
                // record.
                var rr = context.UpdateDocument(asset.dbDoc, asset.model, Repository.SaveDocFlags.None).Item1;
                var changes = marker.AddAssetInfo(asset.model).GetChangeOne(ChangeOperation.Create, rr, marker.id);
                PushChanges(changes);
            }).ConfigureAwait(false);
            return marker;
        }
        /// <summary>
        /// An association is a subdocument. The marker is added to the association, and the whole
        /// owning asset is saved because the association is stored inside it.
        /// </summary>
        public async Task<Marker> CreateMarkerInAssociation(string associationId, Marker marker)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var an = context.FindSubDocument(Repository.SubDocType.Association, associationId);
                if (an.SubDocIdx < 0)
                    throw new EHubException(EHubError.DocumentNotFound, $"Association '{associationId}' is not found.");
                modelSvc.SetupNewMarker(marker, context.Modified);
                // A found subdocument index is used to read the association out of the asset's
                // list. The association's `modified` is set to the batch time.
                var association = an.Asset.associations![an.SubDocIdx];
                association.modified = context.Modified;
                _UpdateMarker(association, marker, true);
                var rr = context.UpdateDocument(an.DbDoc, an.Asset).Item1;
                var changes = marker.AddAssetInfo(an.Asset, association).GetChangeOne(ChangeOperation.Create, rr, marker.id);
                PushChanges(changes);
            }).ConfigureAwait(false);
            return marker;
        }
        /// <summary>
        /// Same flow as association creation, but it targets a clip within its owning asset.
        /// </summary>
        public async Task<Marker> CreateMarkerInClip(string clipId, Marker marker)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var clip = context.FindSubDocument(Repository.SubDocType.Clip, clipId);
                if (clip.SubDocIdx < 0)
                    throw new EHubException(EHubError.DocumentNotFound, $"Clip '{clipId}' is not found.");
                modelSvc.SetupNewMarker(marker, context.Modified);
                var clipModel = clip.Asset.clips![clip.SubDocIdx];
                clipModel.modified = context.Modified;
                _UpdateMarker(clipModel, marker, true);
                var rr = context.UpdateDocument(clip.DbDoc, clip.Asset).Item1;
                var changes = marker.AddAssetInfo(clip.Asset, clipModel).GetChangeOne(ChangeOperation.Create, rr, marker.id);
                PushChanges(changes);
            }).ConfigureAwait(false);
            return marker;
        }
        /// <summary>
        /// Reports presence without throwing; any non-negative index means the marker was found.
        /// </summary>
        public async Task<bool> ExistMarker(string markerId)
        {
            using var marker = await assetRepo.FindSubDocumentAsync(Repository.SubDocType.Marker, markerId).ConfigureAwait(false);
            return marker.SubDocIdx >= 0;
        }
        /// <summary>
        /// Reads outside a batch and attaches asset and holder information to the marker that is
        /// returned.
        /// </summary>
        public async Task<Marker> GetMarker(string markerId)
        {
            using var marker = await _GetMarkerAsync(markerId).ConfigureAwait(false);
            return marker.Markers[marker.SubDocIdx].AddAssetInfo(marker.Asset, marker.MetadataHolder);
        }
        /// <summary>
        /// Replaces a marker completely. The asset revision is checked before any edit, so a stale
        /// caller fails with nothing changed.
        /// </summary>
        public async Task<Marker> UpdateMarker(Marker marker)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var m = _GetMarker(context, marker.id);
                marker.assetRev.ThrowIfRevisionNotMatched(m.Asset.rev);
                modelSvc.SetupExistingMarker(marker, context.Modified);
                marker.modified = context.Modified;
                var mdh = m.MetadataHolder;
                mdh.modified = context.Modified;
                var original = _UpdateMarker(mdh, marker, false);
                var rr = context.UpdateDocument(m.DbDoc, m.Asset).Item1;
                // The previous version, taken from `Alternative` or from `Original`, goes into the
                // Replace change so the record carries both the old and the new marker.
                var changes = marker.AddAssetInfo(m.Asset, mdh).GetChangeOne(ChangeOperation.Replace, rr, marker.id, original?.AddAssetInfo(m.Asset, mdh));
                PushChanges(changes);
            }).ConfigureAwait(false);
            return marker;
        }
        /// <summary>
        /// Applies a JSON patch to the marker as it is currently stored, then saves the result like
        /// `UpdateMarker` does. `marker` is assigned inside the lambda, so it is non-null once the
        /// batch completes.
        /// </summary>
        public async Task<Marker> PatchMarker(string markerId, string rev, JsonElement patch)
        {
            Marker marker = null!;
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var m = _GetMarker(context, markerId);
                // The revision is checked before the patch is applied, so a mismatch leaves the
                // document untouched.
                rev.ThrowIfRevisionNotMatched(m.Asset.rev);
                var mdh = m.MetadataHolder;
                var existing = m.Markers[m.SubDocIdx];
                marker = jsonPatchSvc.ApplyJsonPatch(existing, patch);
                modelSvc.SetupExistingMarker(marker, context.Modified);
                marker.modified = context.Modified;
                mdh.modified = context.Modified;
                var original = _UpdateMarker(mdh, marker, false);
                var rr = context.UpdateDocument(m.DbDoc, m.Asset).Item1;
                var changes = marker.AddAssetInfo(m.Asset, mdh).GetChangeOne(ChangeOperation.Replace, rr, marker.id, original?.AddAssetInfo(m.Asset, mdh));
                PushChanges(changes);
            }).ConfigureAwait(false);
            return marker!;
        }
        /// <summary>
        /// Deletes a marker from the holder where it is found.
        /// </summary>
        public async Task DeleteMarker(string markerId)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var marker = _GetMarker(context, markerId);
                var mdh = marker.MetadataHolder;
                // A deep copy is taken first because `_DeleteMarker` replaces or removes the list
                // entry. The change record still needs the full marker content.
                var original = marker.Markers[marker.SubDocIdx].DeepClone().AddAssetInfo(marker.Asset, mdh);
                mdh.modified = context.Modified;
                _DeleteMarker(marker.MetadataHolder, markerId);
                var rr = context.UpdateDocument(marker.DbDoc, marker.Asset).Item1;
                var changes = original.GetChangeOne(ChangeOperation.Delete, rr, original.id);
                PushChanges(changes);
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// Deletes a marker as seen through an asset's merged view, where the primary association's
        /// markers appear together with the asset's own. If the marker lives in an association, it
        /// must belong to `assetId`, and a placeholder goes into the asset's own `Alternative`,
        /// leaving the association unchanged. A marker on the asset itself is deleted normally. A
        /// clip marker is rejected, and any other holder type raises `ImplementationFault`.
        /// Example: marker `m` sits in an association of asset A; calling with A adds `{m,
        /// deleted}` to A's `Alternative`.
        /// </summary>
        private void _DeleteMarkerInAsset(Asset asset, IMetadataHolder mdh, string assetId, string markerId)
        {
            if (mdh is Association assoc)
            {
                if (asset.id != assetId)
                    throw new EHubException(EHubError.InvalidArgument, $"Marker '{markerId}' is in association '{assoc.id}' of asset '{asset.id}', not in '{assetId}'.");
                _DeleteMarker(asset, markerId, true);
            }
            else if (mdh is Asset ass)
            {
                if (ass.id != assetId)
                    throw new EHubException(EHubError.InvalidArgument, $"Marker '{markerId}' is in asset '{ass.id}', not in '{assetId}'.");
                _DeleteMarker(mdh, markerId);
            }
            else if (mdh is Clip clip)
            {
                throw new EHubException(EHubError.InvalidArgument, $"Marker '{markerId}' is in clip '{clip.id}'.");
            }
            else
            {
                throw new EHubException(EHubError.ImplementationFault);
            }
        }
        /// <summary>
        /// A clip's merged view includes its source asset's markers. A marker in an association or
        /// in the asset must belong to `clip.sourceId`, and it is hidden by a placeholder in the
        /// clip's `Alternative`. A marker on the clip itself must be on this same clip and is
        /// deleted normally. Every branch writes to the clip.
        /// </summary>
        private void _DeleteMarkerInClip(Clip clip, Asset asset, IMetadataHolder mdh, string markerId)
        {
            if (mdh is Association assoc)
            {
                if (asset.id != clip.sourceId)
                    throw new EHubException(EHubError.InvalidArgument, $"Marker '{markerId}' is in association '{assoc.id}' of asset '{asset.id}', not in '{clip.sourceId}'.");
                _DeleteMarker(clip, markerId, true);
            }
            else if (mdh is Asset ass)
            {
                if (ass.id != clip.sourceId)
                    throw new EHubException(EHubError.InvalidArgument, $"Marker '{markerId}' is in asset '{ass.id}', not in '{clip.sourceId}'.");
                _DeleteMarker(clip, markerId, true);
            }
            else if (mdh is Clip c)
            {
                if (c.id != clip.id)
                    throw new EHubException(EHubError.InvalidArgument, $"Marker '{markerId}' is in clip '{c.id}', not in '{clip.id}'.");
                _DeleteMarker(clip, markerId);
            }
            else
            {
                throw new EHubException(EHubError.ImplementationFault);
            }
        }
        /// <summary>
        /// The change record uses the asset as the holder, whatever holder actually contained the
        /// marker, to match the merged-view deletion.
        /// </summary>
        public async Task DeleteMarkerInAsset(string assetId, string markerId)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var marker = _GetMarker(context, markerId);
                var mdh = marker.MetadataHolder;
                // The copy is taken before `_DeleteMarkerInAsset` edits the list, so the Delete
                // record keeps the marker's full content.
                var original = marker.Markers[marker.SubDocIdx].DeepClone().AddAssetInfo(marker.Asset, marker.Asset);
                _DeleteMarkerInAsset(marker.Asset, mdh, assetId, markerId);
                var rr = context.UpdateDocument(marker.DbDoc, marker.Asset).Item1;
                var changes = original.GetChangeOne(ChangeOperation.Delete, rr, original.id);
                PushChanges(changes);
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// The clip and the marker may come from different asset documents. Because
        /// `_DeleteMarkerInClip` writes only to the clip, only the clip's document is saved.
        /// </summary>
        public async Task DeleteMarkerInClip(string clipId, string markerId)
        {
            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                var clip = context.FindSubDocument(Repository.SubDocType.Clip, clipId);
                if (clip.SubDocIdx < 0)
                    throw new EHubException(EHubError.DocumentNotFound, $"Clip '{clipId}' is not found.");
                var clipModel = clip.Asset.clips![clip.SubDocIdx];
                using var marker = _GetMarker(context, markerId);
                var mdh = marker.MetadataHolder;
                // Asset info for the record comes from the clip and its owning asset, not from the
                // marker's own holder.
                var original = marker.Markers[marker.SubDocIdx].DeepClone().AddAssetInfo(clip.Asset, clipModel);
                _DeleteMarkerInClip(clipModel, marker.Asset, mdh, markerId);
                var rr = context.UpdateDocument(clip.DbDoc, clip.Asset).Item1;
                var changes = original.GetChangeOne(ChangeOperation.Delete, rr, original.id);
                PushChanges(changes);
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// Builds an asset's merged marker list: the primary association's markers unioned with the
        /// asset's own metadata markers. An asset whose type fails the filter yields an empty list.
        /// Passing a null `exp` skips the type filter.
        /// </summary>
        private IEnumerable<Marker> _GetMergedAssetMarkers(Repository.IBatchContext context, string assetId, QueryMarkersExpressionSet? exp)
        {
            var asset = context.GetModel<Asset>(assetId);
            if (exp != null && exp.AssetType.HasValue() && !exp.AssetType!.Match(asset.assetType))
            {
                return [];
            }

            var primary = asset.associations?.Find(x => x.type == AssociationType.Primary) ?? null;
            IEnumerable<Marker> mr = primary.FlattenMarkers().AddAssetInfo(asset, primary);
            return mr.UnionMarkers(asset.metadata?.markers.AddAssetInfo(asset, asset));
        }
        /// <summary>
        /// Only a marker-type filter is applied here. When that filter is set, markers with no type
        /// are dropped.
        /// </summary>
        private IEnumerable<Marker> _FilterMarkers(IEnumerable<Marker> markers, QueryMarkersExpressionSet exp)
        {
            if (exp.MarkerType.HasValue())
            {
                return markers.Where(x => x.markerType.HasValue && exp.MarkerType.values.Contains(x.markerType.Value));
            }
            return markers;
        }
        /// <summary>
        /// Only one selector is used, in the order asset ids, then association ids, then clip ids;
        /// with none of them, `InvalidArgument` is thrown. A missing association or clip throws. In
        /// count mode the totals are summed and returned as `(null, total)`. Otherwise pagination
        /// runs once over the markers collected from all ids, and the result is `(page, 0)`.
        /// </summary>
        private (List<Marker>?, int) _QueryMarkers(Repository.IBatchContext context, QueryMarkersExpressionSet exp, int? start, int? count, bool onlyCount)
        {
            var markers = new List<Marker>();
            int totalCount = 0;
            // AssetId --------
            if (exp.AssetId.HasValue())
            {
                foreach (var assetId in exp.AssetId!.values)
                {
                    var mr = _GetMergedAssetMarkers(context, assetId, exp);
                    mr = _FilterMarkers(mr, exp);
                    if (onlyCount)
                        totalCount += mr.Count();
                    else
                        markers.AddRange(mr);
                }
            }
            // AssociationId ------------
            else if (exp.AssociationId.HasValue())
            {
                foreach (var assId in exp.AssociationId!.values)
                {
                    var an = context.FindSubDocument(Repository.SubDocType.Association, assId);
                    if (an.SubDocIdx < 0)
                        throw new EHubException(EHubError.DocumentNotFound, $"Association '{assId}' is not found.");
                    // The asset-type filter is checked against the association's owning asset; an
                    // association that does not match adds nothing.
                    if (!exp.AssetType.HasValue() || exp.AssetType!.Match(an.Asset.assetType))
                    {
                        var association = an.Asset.associations![an.SubDocIdx];
                        var mr = association.FlattenMarkers().AddAssetInfo(an.Asset, association);
                        mr = _FilterMarkers(mr, exp);
                        if (onlyCount)
                            totalCount += mr.Count();
                        else
                            markers.AddRange(mr);
                    }
                }
            }
            // ClipId -------------
            else if (exp.ClipId.HasValue())
            {
                foreach (var clipId in exp.ClipId!.values)
                {
                    var clip = context.FindSubDocument(Repository.SubDocType.Clip, clipId);
                    if (clip.SubDocIdx < 0)
                        throw new EHubException(EHubError.DocumentNotFound, $"Clip '{clipId}' is not found.");
                    if (!exp.AssetType.HasValue() || exp.AssetType!.Match(clip.Asset.assetType))
                    {
                        var c = clip.Asset.clips![clip.SubDocIdx];
                        IEnumerable<Marker>? mr;
                        // A clip with a source asset shows that asset's merged markers, with no
                        // type filter, unioned with the clip's own metadata markers. Without a
                        // source, the clip's flattened markers are used.
                        if (!string.IsNullOrEmpty(c.sourceId))
                        {
                            var addition = _GetMergedAssetMarkers(context, c.sourceId!, null);
                            mr = addition.UnionMarkers(c.metadata?.markers.AddAssetInfo(clip.Asset, c));
                        }
                        else 
                            mr = c.FlattenMarkers().AddAssetInfo(clip.Asset, c);

                        mr = _FilterMarkers(mr, exp);
                        if (onlyCount)
                            totalCount += mr.Count();
                        else
                            markers.AddRange(mr);
                    }
                }
            }
            else
            {
                throw new EHubException(EHubError.InvalidArgument, "Either assetId, associationId, or clipId is need to be specified");
            }

            if (onlyCount)
                return (null, totalCount);
            return (markers.Pagenation(start, count), 0);
        }
        /// <summary>
        /// When `MergeWithParent` is on (falling back to the default constant), the query is merged
        /// in memory inside a batch; otherwise the repository query runs directly.
        /// </summary>
        public async Task<List<Marker>?> QueryMarkers(QueryMarkersExpressionSet exp, int? start, int? count)
        {
            if (exp.MergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent)
            {
                List<Marker>? result = null;
                await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
                {
                    result = _QueryMarkers(context, exp, start, count, false).Item1;
                }).ConfigureAwait(false);
                return result;
            }
            return await assetRepo.QueryMarkersAsync(exp.ToRepoQueryExpressionSet(), start, count);
        }
        /// <summary>
        /// Uses the same choice as `QueryMarkers`, but only counts. The merged path builds a
        /// `CountResult` from the summed total.
        /// </summary>
        public async Task<CountResult> CountMarkers(QueryMarkersExpressionSet exp)
        {
            if (exp.MergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent)
            {
                CountResult? result = null;
                await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
                {
                    result = new CountResult { total = _QueryMarkers(context, exp, null, null, true).Item2 };
                }).ConfigureAwait(false);
                return result!;
            }
            return await assetRepo.CountMarkersAsync(exp.ToRepoQueryExpressionSet());
        }
        /// <summary>
        /// Runs every operation in one batch. `assetMap` caches loaded assets and tracks which ones
        /// were changed. Each operation edits the cached models and adds exactly one result, or
        /// throws, so results line up with operations for the later `Zip`. Changed documents are
        /// saved once after the loop. Create, Update and Patch results are then refreshed from the
        /// map before the change records are pushed.
        /// </summary>
        public async Task<MarkerBulkResponse> BulkOperation(MarkerBulkRequest bulkReq)
        {
            var bulkRes = new MarkerBulkResponse() { results = new() };

            await assetRepo.InBatchAsync((Repository.IBatchContext context) =>
            {
                using var assetMap = new MarkerBulkOpeAssetMap(assetRepo, context);
                foreach (var operation in bulkReq.operations)
                {
                    var opeRes = new DocResult<Marker> { ope = operation.ope, id = operation.id };
                    switch (operation.ope)
                    {
                        case DocOperationType.Read:
                            // Read reports a missing marker by leaving `doc` null instead of
                            // throwing.
                            using (var marker = context.FindSubDocument(Repository.SubDocType.Marker, operation.id))
                                if (marker.SubDocIdx >= 0)
                                    opeRes.doc = marker.Markers[marker.SubDocIdx].AddAssetInfo(marker.Asset, marker.MetadataHolder);
                            break;
                        case DocOperationType.Create:
                            modelSvc.SetupNewMarker(operation.doc, context.Modified);
                            // The target is chosen by the first non-empty id, in the order asset,
                            // association, clip. Creation rejects ids that already exist.
                            if (!string.IsNullOrEmpty(operation.assetId))
                            {
                                var asset = assetMap.GetAsset(operation.assetId, false);
                                _UpdateMarker(asset, operation.doc, true);
                            }
                            else if (!string.IsNullOrEmpty(operation.associationId))
                            {
                                var assetInfo = assetMap.GetAssociation(operation.associationId);
                                var association = assetInfo.model.associations![assetInfo.association];
                                association.modified = context.Modified;
                                _UpdateMarker(association, operation.doc, true);
                            }
                            else if (!string.IsNullOrEmpty(operation.clipId))
                            {
                                var assetInfo = assetMap.GetClip(operation.clipId);
                                var clip = assetInfo.model.clips![assetInfo.clip];
                                clip.modified = context.Modified;
                                _UpdateMarker(clip, operation.doc, true);
                            }
                            else
                                throw new EHubException(EHubError.InvalidArgument, "Either assetId, associationId, or clipId is need to be specified in Create operation.");
                            // The id is reported after setup and insertion, so later lookups use
                            // the stored marker's id.
                            opeRes.id = operation.doc.id;
                            break;
                        case DocOperationType.Update:
                            {
                                // The marker is found through the map, so the cached model is the
                                // one edited.
                                var marker = assetMap.GetMarker(operation.doc.id, operation.rev);
                                modelSvc.SetupExistingMarker(operation.doc, context.Modified);
                                operation.doc.modified = context.Modified;
                                marker.mdh.modified = context.Modified;
                                operation.doc = _UpdateMarker(marker.mdh, operation.doc, false);
                                opeRes.id = operation.doc.id;
                            }
                            break;
                        case DocOperationType.Patch:
                            {
                                var marker = assetMap.GetMarker(operation.id, operation.rev);
                                var doc = jsonPatchSvc.ApplyJsonPatch(marker.markers[marker.markerIdx], operation.patch.Value);
                                modelSvc.SetupExistingMarker(doc, context.Modified);
                                doc.modified = context.Modified;
                                marker.mdh.modified = context.Modified;
                                operation.doc = _UpdateMarker(marker.mdh, doc, false);
                            }
                            break;
                        case DocOperationType.Delete:
                            {
                                var marker = assetMap.GetMarker(operation.id, operation.rev);
                                // A copy is kept in `operation.doc` so the content survives the
                                // deletion for change building.
                                operation.doc = marker.markers[marker.markerIdx].DeepClone();
                                marker.mdh.modified = context.Modified;
                                // With `mergeWithParent`, the deletion follows the merged-view
                                // rules for an asset or clip target. Otherwise the marker is
                                // removed from its own holder directly.
                                if (operation.mergeWithParent ?? false)
                                {
                                    if (!string.IsNullOrEmpty(operation.assetId))
                                    {
                                        operation.doc.AddAssetInfo(marker.model, marker.model);
                                        _DeleteMarkerInAsset(marker.model, marker.mdh, operation.assetId, operation.id);
                                    }
                                    else if (!string.IsNullOrEmpty(operation.clipId))
                                    {
                                        var clip = assetMap.GetClip(operation.clipId);
                                        var c = clip.model.clips![clip.clip];
                                        operation.doc.AddAssetInfo(clip.model, c);
                                        _DeleteMarkerInClip(c, marker.model, marker.mdh, operation.id);
                                    }
                                    else
                                        throw new EHubException(EHubError.InvalidArgument, "Either assetId or clipId is need to be specified when mergeWithParent is true.");
                                }
                                else
                                {
                                    operation.doc.AddAssetInfo(marker.model, marker.mdh);
                                    _DeleteMarker(marker.mdh, operation.id);
                                }
                            }
                            break;
                        case DocOperationType.Query:
                            {
                                // Builds a query from the operation's ids and marker type, then
                                // runs it either merged or through the repository, like
                                // `QueryMarkers` does but without pagination.
                                var exp = new QueryMarkersExpressionSet
                                {
                                    AssetId = operation.assetId.ToQueryOpeValue(),
                                    AssociationId = operation.associationId.ToQueryOpeValue(),
                                    ClipId = operation.clipId.ToQueryOpeValue(),
                                    MarkerType = operation.markerType.ToQueryOpeValue(),
                                };
                                if (operation.mergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent)
                                    opeRes.docs = _QueryMarkers(context, exp, null, null, false).Item1;
                                else
                                    opeRes.docs = context.QueryMarkers(exp.ToRepoQueryExpressionSet(), null, null);
                                // The ids list mirrors the returned docs in the same order.
                                opeRes.ids = opeRes.docs!.Select(x => x.id).ToList();
                            }
                            break;
                        default:
                            throw new EHubException(EHubError.InvalidArgument, "Operation Type '" + operation.ope.ToString() + "' is not supported.");
                    }
                    bulkRes.results.Add(opeRes);
                }

                // One save per changed document, so several operations on the same asset produce a
                // single write. Each map entry records its repository result.
                foreach (var v in assetMap.GetDirtyValues())
                    v.repoResult = context.UpdateDocument(v.dbDoc, v.model).Item1;

                foreach (var (operation, result) in bulkReq.operations.Zip(bulkRes.results))
                    if (operation.ope == DocOperationType.Create ||
                        operation.ope == DocOperationType.Update ||
                        operation.ope == DocOperationType.Patch)
                    {
                        // Looks up the marker by the result id that Create, Update or Patch set,
                        // so the returned doc reflects the saved model and carries its document's
                        // repository result.
                        var marker = assetMap.GetMarker(result.id!);
                        result.doc = marker.markers[marker.markerIdx].AddAssetInfo(marker.model, marker.mdh);
                        result.repoResult = marker.repoResult;
                    }
                var changes = bulkReq.GetBulkChanges(bulkRes);
                PushChanges(changes);
            }).ConfigureAwait(false);
            return bulkRes;
        }
        /// <summary>
        /// Adds an attachment to a marker inside a batch, using the caller's modified time and
        /// cancellation token.
        /// </summary>
        public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, (Repository.IBatchContext context) =>
            {
                using var marker = _GetMarker(context, resId);
                var m = marker.Markers[marker.SubDocIdx];
                // If the marker comes from `Original`, a deep copy is placed in `Alternative`
                // first. The attachment then goes onto that copy and `Original` stays unchanged.
                if (marker.originalMarker.Value)
                {
                    m = m.DeepClone();
                    _UpdateMarker(marker.MetadataHolder, m, false);
                }
                attachment = CreateAttachment(context, marker.Asset, m, marker.MetadataHolder, marker.DbDoc, attachment);
            }, updOpt.Cancellation).ConfigureAwait(false);
            return attachment;
        }
    }
}
