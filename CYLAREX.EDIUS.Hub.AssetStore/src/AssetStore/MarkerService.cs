/*
 * Creates, reads, updates, deletes, queries and bulk-processes markers kept inside asset
 * documents, where each marker belongs to a metadata holder: the asset itself, one of its
 * associations or one of its clips. Every mutation runs inside a repository batch. It finds the
 * owning asset document, edits the holder's Alternative marker list through _UpdateMarker or
 * _DeleteMarker, writes the whole asset back with UpdateDocument, and pushes a change record built
 * from that write result. The helpers here write only to Alternative; deleting a marker that also
 * exists in Original stores a marker flagged deleted instead of removing anything. Queries either
 * merge markers from parents in process or hand the converted filter to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System.Text.Json;
using static CYLAREX.EDIUS.Hub.AssetStoreConstants;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    /// <summary>
    /// Serves both the marker API and the attachment-holder API; the attachment part resolves the
    /// marker, then delegates to the inherited CreateAttachment overload.
    /// </summary>
    public class MarkerService
        : AttachmentServiceHelper
        , IMarkerService
        , IAttachmentHolderService
    {
        /// <summary>
        /// Applies JSON patch documents to stored markers, for PatchMarker and for the bulk Patch
        /// operation.
        /// </summary>
        private IJsonPatchService jsonPatchSvc;

        /// <summary>
        /// These overrides hand the injected dependencies to AttachmentServiceHelper, which
        /// declares them as overridable members.
        /// </summary>
        protected override IAssetRepository assetRepo { get; }
        protected override IAssetModelService modelSvc { get; }
        protected override ILogger logger { get; }
        protected override IChangeBuffer changeBuffer { get; }

        public MarkerService(ILogger<MarkerService> logger, IAssetRepository assetRepo,
            IAssetModelService modelSvc, IJsonPatchService jsonPatchSvc, IChangeBuffer changeBuffer)
        {
            this.logger = logger;
            this.assetRepo = assetRepo;
            this.modelSvc = modelSvc;
            this.jsonPatchSvc = jsonPatchSvc;
            this.changeBuffer = changeBuffer;
        }

        #region Member functions

        /// <summary>
        /// Looks up a marker inside the current batch and turns a negative SubDocIdx, the lookup's
        /// not-found signal, into a NotFound error, so callers can index Markers[SubDocIdx] without
        /// checking again. The result is disposable, so callers wrap it in using.
        /// </summary>
        private SubDocumentResult _GetMarker(IBatchContext context, string markerId)
        {
            var mkrRes = context.FindSubDocument(SubDocType.Marker, markerId);
            if (mkrRes.SubDocIdx < 0)
            {
                throw new EHubException(EHubError.NotFound, $"Marker '{markerId}' is not found.");
            }

            return mkrRes;
        }

        /// <summary>
        /// Same lookup and NotFound rule as _GetMarker, but it goes through the repository
        /// directly, for reads that run outside a batch.
        /// </summary>
        private async Task<SubDocumentResult> _GetMarkerAsync(string markerId)
        {
            var mkrRes = await assetRepo.FindSubDocumentAsync(SubDocType.Marker, markerId).ConfigureAwait(false);
            if (mkrRes.SubDocIdx < 0)
            {
                throw new EHubException(EHubError.NotFound, $"Marker '{markerId}' is not found.");
            }

            return mkrRes;
        }

        /// <summary>
        /// Ensures the holder has an Alternative metadata object with a non-null marker list,
        /// creating either on demand, and returns that list. Every marker write in this class goes
        /// through it, so the holder's Original metadata is left as loaded.
        /// </summary>
        private List<Marker> _PrepareAlternative(IMetadataHolder mdh)
        {
            if (mdh.Alternative == null)
            {
                mdh.Alternative = new Metadata() {};
            }

            if (mdh.Alternative.markers == null)
            {
                mdh.Alternative.markers = new List<Marker>();
            }

            return mdh.Alternative.markers;
        }

        /// <summary>
        /// Writes the marker into the holder's Alternative list, replacing an entry with the same
        /// id or appending one, and returns the version it replaces for change tracking, or null
        /// when there is none. On create, a live Alternative entry or any Original entry with that
        /// id is a Conflict. Example: id m1 exists only in Original; an update appends m1 to
        /// Alternative and returns the Original copy, while a create with m1 throws Conflict.
        /// </summary>
        private Marker _UpdateMarker(IMetadataHolder mdh, Marker marker, bool createNew)
        {
            Marker? origMarker = null;

            var markers = _PrepareAlternative(mdh);
            var idx = markers.FindIndex(x => x.id == marker.id);
            if (idx >= 0)
            {
                if (createNew)
                {
                    // When a deleted entry is replaced this way, origMarker stays null, so the
                    // create reports no previous version and reuses the deleted entry's slot.
                    if (markers[idx].deleted != true) // Override by deleted marker is OK.
                        throw new EHubException(EHubError.Conflict, $"Marker '{marker.id}' already exists.");
                }
                else
                {
                    // Only updates report the entry being replaced; creates leave origMarker null.
                    origMarker = markers[idx];
                }

                markers[idx] = marker;
            }
            else
            {
                // Backup
                origMarker = mdh.Original?.markers?.FindById(marker.id);
                
                // In create operation, existing marker should not be overridden
                if (createNew && origMarker != null)
                {
                    throw new EHubException(EHubError.Conflict, $"Marker '{marker.id}' already exists.");
                }

                // An id found in neither list is appended, and the returned previous version is
                // the Original copy, if any.
                markers.Add(marker);
            }

            return origMarker;
        }

        private void _DeleteMarker(IMetadataHolder mdh, string markerId, bool @override)
        {
            var markers = _PrepareAlternative(mdh);
            var idx = markers.FindIndex(x => x.id == markerId);
            if (@override)
            {
                var marker = new Marker() { id = markerId, deleted = true };
                if (idx >= 0)
                {
                    markers[idx] = marker;
                }
                else
                {
                    markers.Add(marker);
                }
            }
            else
            {
                if (idx >= 0)
                {
                    markers.RemoveAt(idx);
                }
            }
        }

        /// <summary>
        /// Writes a deletion marker only when the id exists in the holder's Original markers,
        /// because removing an Alternative entry alone would leave that Original marker in place.
        /// Otherwise the Alternative entry is simply removed. Example: a marker created through
        /// this service lives only in Alternative, so deleting it removes it outright.
        /// </summary>
        private void _DeleteMarker(IMetadataHolder mdh, string markerId)
        {
            _DeleteMarker(mdh, markerId, mdh.Original?.markers?.FindById(markerId) != null);
        }

        #endregion

        #region ImarkerService member functions

        #region Create

        /// <summary>
        /// Creates a marker at asset level. SetupNewMarker prepares it with the batch's Modified
        /// time, _UpdateMarker adds it under the create rules, the asset document is written, and a
        /// Create change carrying the write result is pushed. The same marker instance passed in is
        /// returned after this preparation.
        /// </summary>
        public async Task<Marker> CreateMarkerInAsset(string assetId, Marker marker)
        {
            await assetRepo.InBatchAsync(context =>
            {
                // GetDocument yields both the stored db document and its model; the model is
                // edited, then written back through dbDoc.
                using (var assetRes = context.GetDocument<Asset>(assetId))
                {
                    modelSvc.SetupNewMarker(marker, context.Modified);
                    _UpdateMarker(assetRes.model, marker, true);
                    IDbOperationResult dbRes = context.UpdateDocument(assetRes.dbDoc, assetRes.model).repoResult;
                    // The change is built from the marker after AddAssetInfo with the owning
                    // asset, and it carries the result of the write above.
                    var changes = marker.AddAssetInfo(assetRes.model)
                        .GetChangeOne(ChangeOperation.Create, dbRes, marker.id);
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);

            return marker;
        }

        /// <summary>
        /// Same flow as CreateMarkerInAsset, but the owner is the association found by id, and that
        /// association's modified time is set to the batch time before the marker is added.
        /// </summary>
        public async Task<Marker> CreateMarkerInAssociation(string associationId, Marker marker)
        {
            await assetRepo.InBatchAsync(context =>
            {
                using (SubDocumentResult res = context.FindSubDocument(SubDocType.Association, associationId))
                {
                    // FindSubDocument reports a missing association with a negative index instead
                    // of throwing.
                    if (res.SubDocIdx < 0)
                    {
                        throw new EHubException(EHubError.NotFound, $"Association '{associationId}' is not found.");
                    }

                    modelSvc.SetupNewMarker(marker, context.Modified);

                    // The association is edited in place inside the loaded asset, so writing
                    // res.Asset persists the new marker.
                    var assoc = res.Asset.associations[res.SubDocIdx];
                    assoc.modified = context.Modified;
                    _UpdateMarker(assoc, marker, true);
                    IDbOperationResult dbRes = context.UpdateDocument(res.DbDoc, res.Asset).repoResult;

                    var changes = marker.AddAssetInfo(res.Asset, assoc)
                        .GetChangeOne(ChangeOperation.Create, dbRes, marker.id);
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);

            return marker;
        }

        /// <summary>
        /// Clip variant of the create flow. The clip's modified time is set, and the whole asset
        /// containing the clip is rewritten.
        /// </summary>
        public async Task<Marker> CreateMarkerInClip(string clipId, Marker marker)
        {
            await assetRepo.InBatchAsync(context =>
            {
                using (SubDocumentResult cpRes = context.FindSubDocument(SubDocType.Clip, clipId))
                {
                    if (cpRes.SubDocIdx < 0)
                    {
                        throw new EHubException(EHubError.NotFound, $"Clip '{clipId}' is not found.");
                    }

                    modelSvc.SetupNewMarker(marker, context.Modified);

                    var clip = cpRes.Asset.clips[cpRes.SubDocIdx];
                    clip.modified = context.Modified;
                    _UpdateMarker(clip, marker, true);
                    IDbOperationResult dbRes = context.UpdateDocument(cpRes.DbDoc, cpRes.Asset).repoResult;

                    var changes = marker.AddAssetInfo(cpRes.Asset, clip)
                        .GetChangeOne(ChangeOperation.Create, dbRes, marker.id);
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);

            return marker;
        }

        #endregion

        #region Read

        /// <summary>
        /// Reports existence from the lookup's index alone and disposes the lookup result.
        /// </summary>
        public async Task<bool> ExistMarker(string markerId)
        {
            using (var res = await assetRepo.FindSubDocumentAsync(SubDocType.Marker, markerId).ConfigureAwait(false))
            {
                return res.SubDocIdx >= 0;
            }
        }

        /// <summary>
        /// Reads a marker outside any batch. A missing id raises NotFound from _GetMarkerAsync, and
        /// the returned marker gets AddAssetInfo with its asset and holder.
        /// </summary>
        public async Task<Marker> GetMarker(string markerId)
        {
            using (var mkrRes = await _GetMarkerAsync(markerId).ConfigureAwait(false))
            {
                return mkrRes.Markers[mkrRes.SubDocIdx]
                    .AddAssetInfo(mkrRes.Asset, mkrRes.MetadataHolder);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Replaces an existing marker with the given one. ThrowIfRevisionNotMatched compares the
        /// caller's assetRev with the asset's current rev before anything changes. The previous
        /// version returned by _UpdateMarker, or null, goes into the Update change next to the new
        /// one.
        /// </summary>
        public async Task<Marker> UpdateMarker(Marker marker)
        {
            await assetRepo.InBatchAsync(context =>
            {
                using (var markerRes = _GetMarker(context, marker.id))
                {
                    marker.assetRev.ThrowIfRevisionNotMatched(markerRes.Asset.rev);

                    modelSvc.SetupExistingMarker(marker, context.Modified);
                    marker.modified = context.Modified;

                    var mdh = markerRes.MetadataHolder;
                    // Both the marker and its holder get the batch timestamp.
                    mdh.modified = context.Modified;
                    Marker? origMarker = _UpdateMarker(mdh, marker, false);
                    IDbOperationResult dbRes = context.UpdateDocument(markerRes.DbDoc, markerRes.Asset).repoResult;

                    var changes = marker.AddAssetInfo(markerRes.Asset, mdh)
                        .GetChangeOne(ChangeOperation.Update, dbRes, marker.id,
                            origMarker?.AddAssetInfo(markerRes.Asset, mdh));
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);

            return marker;
        }

        /// <summary>
        /// Applies a JSON patch to the stored marker and saves the outcome as an update, after rev
        /// is checked against the asset revision. _UpdateMarker writes the patched object, and the
        /// version it replaces is reported as the previous one in the change.
        /// </summary>
        public async Task<Marker> PatchMarker(string markerId, string rev, JsonElement patch)
        {
            // Declared outside the lambda so the value assigned inside the batch can be returned
            // after it completes.
            Marker? updatedMarker = null;

            await assetRepo.InBatchAsync(context =>
            {
                using (var markerRes = _GetMarker(context, markerId))
                {
                    rev.ThrowIfRevisionNotMatched(markerRes.Asset.rev);

                    var mdh = markerRes.MetadataHolder;
                    var orgMarker = markerRes.Markers[markerRes.SubDocIdx];
                    updatedMarker = jsonPatchSvc.ApplyJsonPatch(orgMarker, patch);

                    modelSvc.SetupExistingMarker(updatedMarker, context.Modified);
                    updatedMarker.modified = context.Modified;
                    mdh.modified = context.Modified;
                    Marker? origMarker = _UpdateMarker(mdh, updatedMarker, false);
                    IDbOperationResult dbRes = context.UpdateDocument(markerRes.DbDoc, markerRes.Asset).repoResult;

                    var changes = updatedMarker.AddAssetInfo(markerRes.Asset, mdh)
                        .GetChangeOne(ChangeOperation.Update, dbRes, updatedMarker.id,
                            origMarker?.AddAssetInfo(markerRes.Asset, mdh));
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);

            return updatedMarker;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes a marker from whichever holder contains it, leaving a deletion marker when it
        /// also exists in Original. A deep clone is taken first because the list entry may be
        /// removed or replaced, and the Delete change must describe the marker as it was.
        /// </summary>
        public async Task DeleteMarker(string markerId)
        {
            await assetRepo.InBatchAsync(context =>
            {
                using (var markerRes = _GetMarker(context, markerId))
                {
                    var mdh = markerRes.MetadataHolder;
                    var orgMarker = markerRes.Markers[markerRes.SubDocIdx].DeepClone()
                        .AddAssetInfo(markerRes.Asset, mdh);
                    mdh.modified = context.Modified;
                    _DeleteMarker(markerRes.MetadataHolder, markerId);
                    IDbOperationResult dbRes = context.UpdateDocument(markerRes.DbDoc, markerRes.Asset).repoResult;

                    var changes = orgMarker
                        .GetChangeOne(ChangeOperation.Delete, dbRes, orgMarker.id);
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes a marker in the scope of assetId. A marker owned by an association of that asset
        /// is not removed from the association; a deletion marker goes into the asset's own
        /// Alternative list instead. A marker owned by the asset itself is deleted normally.
        /// Markers in clips, or owners under another asset, are rejected with InvalidArg, and any
        /// other holder type is an Internal error.
        /// </summary>
        private void _DeleteMarkerInAsset(Asset asset, IMetadataHolder mdh, string assetId, string markerId)
        {
            if (mdh is Association assoc)
            {
                if (asset.id != assetId)
                {
                    throw new EHubException(EHubError.InvalidArg,
                            $"Marker '{markerId}' is in association '{assoc.id}' of asset '{asset.id}', not in '{assetId}'.");
                }
                
                _DeleteMarker(asset, markerId, true);
            }
            else if (mdh is Asset a_)
            {
                if (a_.id != assetId)
                {
                    throw new EHubException(EHubError.InvalidArg,
                            $"Marker '{markerId}' is in asset '{a_.id}', not in '{assetId}'.");
                }
                
                _DeleteMarker(mdh, markerId);
            }
            else if (mdh is Clip clip)
            {
                throw new EHubException(EHubError.InvalidArg,
                        $"Marker '{markerId}' is in clip '{clip.id}'.");
            }
            else
            {
                throw new EHubException(EHubError.Internal);
            }
        }

        /// <summary>
        /// Deletes a marker in the scope of clip. When the marker belongs to the clip's source
        /// asset, directly or through one of its associations, the source is left untouched and a
        /// deletion marker goes into the clip's Alternative list. A marker in the clip itself is
        /// deleted normally. A marker in another clip, or in an asset other than clip.sourceId, is
        /// rejected with InvalidArg.
        /// </summary>
        private void _DeleteMarkerInClip(Clip clip, Asset asset, IMetadataHolder mdh, string markerId)
        {
            if (mdh is Association assoc)
            {
                if (asset.id != clip.sourceId)
                {
                    throw new EHubException(EHubError.InvalidArg,
                            $"Marker '{markerId}' is in association '{assoc.id}' of asset '{asset.id}', not in '{clip.sourceId}'.");
                }
                
                _DeleteMarker(clip, markerId, true);
            }
            else if (mdh is Asset a_)
            {
                if (a_.id != clip.sourceId)
                {
                    throw new EHubException(EHubError.InvalidArg,
                            $"Marker '{markerId}' is in asset '{a_.id}', not in '{clip.sourceId}'.");
                }

                _DeleteMarker(clip, markerId, true);
            }
            else if (mdh is Clip clip_)
            {
                if (clip_.id != clip.id)
                {
                    throw new EHubException(EHubError.InvalidArg,
                            $"Marker '{markerId}' is in clip '{clip_.id}', not in '{clip.id}'.");
                }
                
                _DeleteMarker(clip, markerId);
            }
            else
            {
                throw new EHubException(EHubError.Internal);
            }
        }

        /// <summary>
        /// Asset-scoped delete. The cloned original gets AddAssetInfo with the asset as both asset
        /// and holder, so the change is reported at asset level even when the marker sits in an
        /// association.
        /// </summary>
        public async Task DeleteMarkerInAsset(string assetId, string markerId)
        {
            await assetRepo.InBatchAsync(context =>
            {
                using (var markerRes = _GetMarker(context, markerId))
                {
                    var mdh = markerRes.MetadataHolder;
                    var orgMarker = markerRes.Markers[markerRes.SubDocIdx].DeepClone()
                        .AddAssetInfo(markerRes.Asset, markerRes.Asset);

                    _DeleteMarkerInAsset(markerRes.Asset, mdh, assetId, markerId);
                    // Only the marker's asset document is written; every accepted branch of
                    // _DeleteMarkerInAsset edits that asset or part of it.
                    IDbOperationResult dbRes = context.UpdateDocument(markerRes.DbDoc, markerRes.Asset).repoResult;

                    var changes = orgMarker
                        .GetChangeOne(ChangeOperation.Delete, dbRes, orgMarker.id);
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Clip-scoped delete. The clip and the marker may live in different asset documents. The
        /// clip's asset is the one edited and written, since every branch of _DeleteMarkerInClip
        /// that succeeds edits the clip.
        /// </summary>
        public async Task DeleteMarkerInClip(string clipId, string markerId)
        {
            await assetRepo.InBatchAsync(context =>
            {
                // At first open clip document.
                var clipRes = context.FindSubDocument(SubDocType.Clip, clipId);
                if (clipRes.SubDocIdx < 0)
                {
                    throw new EHubException(EHubError.NotFound, $"Clip '{clipId}' is not found.");
                }
                var clip = clipRes.Asset.clips[clipRes.SubDocIdx];

                // Second open desired marker document
                using (var markerRes = _GetMarker(context, markerId))
                {
                    var mdh = markerRes.MetadataHolder;
                    // Tagged with the clip and its asset, so the Delete change is reported against
                    // the clip even when the marker came from the source asset.
                    var orgMarker = markerRes.Markers[markerRes.SubDocIdx].DeepClone()
                        .AddAssetInfo(clipRes.Asset, clip);

                    _DeleteMarkerInClip(clip, markerRes.Asset, mdh, markerId);
                    IDbOperationResult dbRes = context.UpdateDocument(clipRes.DbDoc, clipRes.Asset).repoResult;

                    var changes = orgMarker
                        .GetChangeOne(ChangeOperation.Delete, dbRes, orgMarker.id);
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);
        }

        #endregion

        #region Query

        /// <summary>
        /// Builds the merged marker view of one asset: the markers of its Original-type
        /// association, tagged with that association, combined by UnionMarkers with the asset's own
        /// metadata markers, tagged with the asset. If exp sets an asset type that this asset
        /// doesn't match, the result is empty; a null exp skips that check.
        /// </summary>
        IEnumerable<Marker> _GetMergedAssetMarkers(IBatchContext context, string assetId, QueryMarkersExpressionSet? exp)
        {
            var asset = context.GetModel<Asset>(assetId);
            if (exp != null && exp.AssetType.HasValue() && !exp.AssetType.Match(asset.assetType))
            {
                return Enumerable.Empty<Marker>();
            }

            Association? assoc = asset.associations?.Find(x => x.type == AssociationType.Original);
            return assoc
                    .FlattenMarkers()
                    .AddAssetInfo(asset, assoc)
                    .UnionMarkers(asset.metadata?.markers
                        .AddAssetInfo(asset, asset));
        }

        /// <summary>
        /// Applies only the marker-type part of exp; when that part is set, markers with no
        /// markerType are dropped. Ids and asset type are handled by the callers.
        /// </summary>
        IEnumerable<Marker> _FilterMarkers(IEnumerable<Marker> markers, QueryMarkersExpressionSet exp)
        {
            if (exp.MarkerType.HasValue())
            {
                markers = markers.Where(x => x.markerType.HasValue && exp.MarkerType.values.Contains(x.markerType.Value));
            }

            return markers;
        }

        (List<Marker>, int) _QueryMarkers(IBatchContext context, QueryMarkersExpressionSet exp,
                                    int? start, int? count, bool onlyCount)
        {
            // Collects markers for one id kind only, checked in the order asset ids, association
            // ids, clip ids; if several are set, only the first is used. Each id is expanded and
            // filtered separately, and the results are concatenated in id order. In count mode the
            // first tuple item is null. Otherwise the whole list is paged once at the end, so
            // start and count apply across all ids, and the count item is 0. Example: two asset
            // ids yielding 3 and 4 markers count as 7.
            var retval = new List<Marker>();
            int counted = 0;

            if (exp.AssetId.HasValue())
            {
                foreach (var assetId in exp.AssetId.values)
                {
                    // The asset-type filter for this branch is applied inside
                    // _GetMergedAssetMarkers.
                    var markers = _GetMergedAssetMarkers(context, assetId, exp);
                    markers = _FilterMarkers(markers, exp);
                    if (onlyCount)
                    {
                        counted += markers.Count();
                    }
                    else
                    {
                        retval.AddRange(markers);
                    }
                }
            }
            else if (exp.AssociationId.HasValue())
            {
                foreach (var associationId in exp.AssociationId.values)
                {
                    using (var assocRes = context.FindSubDocument(SubDocType.Association, associationId))
                    {
                        // An unknown association or clip id aborts the whole query with NotFound
                        // instead of being skipped.
                        if (assocRes.SubDocIdx < 0)
                        {
                            throw new EHubException(EHubError.NotFound, $"Association '{associationId}' is not found.");
                        }
                        // An asset whose type fails the filter contributes nothing, without an
                        // error.
                        if (!exp.AssetType.HasValue() || exp.AssetType.Match(assocRes.Asset.assetType))
                        {
                            var assoc = assocRes.Asset.associations[assocRes.SubDocIdx];
                            var markers = assoc.FlattenMarkers().AddAssetInfo(assocRes.Asset, assoc);
                            markers = _FilterMarkers(markers, exp);
                            if (onlyCount)
                            {
                                counted += markers.Count();
                            }
                            else
                            {
                                retval.AddRange(markers);
                            }
                        }
                    }
                }
            }
            else if (exp.ClipId.HasValue())
            {
                foreach (var clipId in exp.ClipId.values)
                {
                    using (var clipRes = context.FindSubDocument(SubDocType.Clip, clipId))
                    {
                        if (clipRes.SubDocIdx < 0)
                        {
                            throw new EHubException(EHubError.NotFound, $"Clip '{clipId}' is not found.");
                        }
                        if (!exp.AssetType.HasValue() || exp.AssetType.Match(clipRes.Asset.assetType))
                        {
                            var clip = clipRes.Asset.clips[clipRes.SubDocIdx];

                            IEnumerable<Marker>? markers = null;
                            // A clip with a sourceId shows its source asset's merged markers
                            // combined with the clip's own markers. null is passed as exp so the
                            // source asset's type is not filtered again; the clip's own asset
                            // already passed the check above.
                            if (!string.IsNullOrEmpty(clip.sourceId))
                            {
                                // We need to patch duplicator because the clip is copy of someone.

                                markers = _GetMergedAssetMarkers(context, clip.sourceId, null)
                                    .UnionMarkers(clip.metadata?.markers
                                        .AddAssetInfo(clipRes.Asset, clip));
                            }
                            else
                            {
                                // A clip without a source uses only its own markers.
                                markers = clip.FlattenMarkers()
                                    .AddAssetInfo(clipRes.Asset, clip);
                            }
                            markers = _FilterMarkers(markers, exp);
                            if (onlyCount)
                            {
                                counted += markers.Count();
                            }
                            else
                            {
                                retval.AddRange(markers);
                            }
                        }
                    }
                }
            }
            else
            {
                throw new EHubException(EHubError.InvalidArg, "Either assetId, associationId, or clipId is need to be specified");
            }

            return onlyCount ? (null, counted) : (retval.Pagenation(start, count), 0);
        }

        /// <summary>
        /// MergeWithParent, falling back to DefaultMergeWithParent, chooses between the in-process
        /// merge of _QueryMarkers run inside a batch and the repository's QueryMarkersAsync on the
        /// converted expression.
        /// </summary>
        public async Task<List<Marker>> QueryMarkers(QueryMarkersExpressionSet exp, int? start, int? count)
        {
            if (exp.MergeWithParent ?? DefaultMergeWithParent)
            {
                // Assigned inside the batch callback and returned once the batch completes.
                List<Marker>? result = null;
                await assetRepo.InBatchAsync(context =>
                {
                    result = _QueryMarkers(context, exp, start, count, false).Item1;
                }).ConfigureAwait(false);

                return result;
            }
            else
            {
                var repoExp = exp.ToRepoQueryExpressionSet();
                return await assetRepo.QueryMarkersAsync(repoExp, start, count);
            }
        }

        /// <summary>
        /// Counting counterpart of QueryMarkers with the same branch choice. The merge path runs
        /// _QueryMarkers in count mode, so no page is built.
        /// </summary>
        public async Task<CountResult> CountMarkers(QueryMarkersExpressionSet exp)
        {
            if (exp.MergeWithParent ?? DefaultMergeWithParent)
            {
                CountResult? result = null;
                await assetRepo.InBatchAsync(context =>
                {
                    result = new CountResult() { total = _QueryMarkers(context, exp, null, null, true).Item2 };
                }).ConfigureAwait(false);

                return result;
            }
            else
            {
                var repoExp = exp.ToRepoQueryExpressionSet();
                return await assetRepo.CountMarkersAsync(repoExp);
            }
        }

        #endregion

        #region Bulk

        /// <summary>
        /// Runs every operation of the request in one batch, sharing a MarkerBulkOpeAssetMap whose
        /// assets are written from GetDirtyValues only after the loop, so edits stay in memory
        /// until then. Results are produced in request order, one per operation. An unsupported
        /// type or any thrown error ends the batch. After the writes, created, updated and patched
        /// markers are re-read to fill in their final documents and write results, and one change
        /// set is pushed.
        /// </summary>
        public async Task<MarkerBulkResponse> BulkOperation(MarkerBulkRequest bulkReq)
        {
            MarkerBulkResponse bulkRes = new MarkerBulkResponse() { results = new List<DocResult<Marker>>() };
            await assetRepo.InBatchAsync(context =>
            {
                using (var assetMap = new MarkerBulkOpeAssetMap(assetRepo, context))
                {
                    foreach (var ope in bulkReq.operations)
                    {
                        // Each result starts with the request's type and id; Create and Update
                        // overwrite the id below.
                        DocResult<Marker> result = new DocResult<Marker>()
                        {
                            ope = ope.ope, id = ope.id
                        };
                        switch (ope.ope)
                        {
                            // Single operations

                            case DocOperationType.Get:
                            {                            
                                // Get reads through the batch context, not the asset map, and a
                                // missing marker leaves doc null instead of failing the request.
                                using (var mkrRes = context.FindSubDocument(SubDocType.Marker, ope.id))
                                {
                                    if (mkrRes.SubDocIdx >= 0)
                                    {
                                        result.doc = mkrRes.Markers[mkrRes.SubDocIdx]
                                            .AddAssetInfo(mkrRes.Asset, mkrRes.MetadataHolder);
                                    }
                                }
                            }
                            break;

                            case DocOperationType.Create:
                            {
                                // Create picks the owner by the first non-empty of assetId,
                                // associationId and clipId.
                                modelSvc.SetupNewMarker(ope.doc, context.Modified);
                                
                                if (!string.IsNullOrEmpty(ope.assetId))
                                {
                                    var asset = assetMap.GetAsset(ope.assetId, false);
                                    _UpdateMarker(asset, ope.doc, true);
                                }
                                else if (!string.IsNullOrEmpty(ope.associationId))
                                {
                                    var t_ = assetMap.GetAssociation(ope.associationId);
                                    var assoc = t_.asset.associations[t_.idx];
                                    assoc.modified = context.Modified;
                                    _UpdateMarker(assoc, ope.doc, true);
                                }
                                else if (!string.IsNullOrEmpty(ope.clipId))
                                {
                                    var t_ = assetMap.GetClip(ope.clipId);
                                    var clip = t_.asset.clips[t_.idx];
                                    clip.modified = context.Modified;
                                    _UpdateMarker(clip, ope.doc, true);
                                }
                                else
                                {
                                    throw new EHubException(EHubError.InvalidArg,
                                        $"Either assetId, associationId, or clipId is need to be specified in Create operation.");
                                }

                                // The id on the prepared doc becomes the result id, which the
                                // final pass uses to find the stored marker.
                                result.id = ope.doc.id;
                            }
                            break;

                            case DocOperationType.Update:
                            {
                                // Update finds the marker by the id inside ope.doc, passing
                                // ope.rev along.
                                var t_ = assetMap.GetMarker(ope.doc.id, ope.rev);

                                modelSvc.SetupExistingMarker(ope.doc, context.Modified);
                                ope.doc.modified = context.Modified;
                                t_.mdh.modified = context.Modified;
                                // ope.doc receives the previous version returned by _UpdateMarker;
                                // the new version stays in the holder's list and is read back in
                                // the final pass.
                                ope.doc = _UpdateMarker(t_.mdh, ope.doc, false);

                                result.id = ope.doc.id;
                            }
                            break;

                            case DocOperationType.Patch:
                            {

                                // Patch targets ope.id; the stored marker is patched, then written
                                // with the same steps as Update.
                                var t_ = assetMap.GetMarker(ope.id, ope.rev);
                                ope.doc = jsonPatchSvc.ApplyJsonPatch(t_.markers[t_.markerIdx], ope.patch.Value);
                                
                                modelSvc.SetupExistingMarker(ope.doc, context.Modified);
                                ope.doc.modified = context.Modified;
                                t_.mdh.modified = context.Modified;
                                ope.doc = _UpdateMarker(t_.mdh, ope.doc, false);
                            }
                            break;

                            case DocOperationType.Delete:
                            {
                                var t_ = assetMap.GetMarker(ope.id, ope.rev);
                                // Cloned before deletion so ope.doc keeps the marker's content
                                // after the list entry is removed or replaced.
                                ope.doc = t_.markers[t_.markerIdx].DeepClone();
                                t_.mdh.modified = context.Modified;

                                // With mergeWithParent, the delete is scoped to an asset or a clip
                                // and may leave a deletion marker there instead of touching the
                                // owner; assetId is used when both are set.
                                if (ope.mergeWithParent == true)
                                {
                                    if (!string.IsNullOrEmpty(ope.assetId))
                                    {
                                        ope.doc.AddAssetInfo(t_.model, t_.model);
                                        _DeleteMarkerInAsset(t_.model, t_.mdh, ope.assetId, ope.id);
                                    }
                                    else if (!string.IsNullOrEmpty(ope.clipId))
                                    {
                                        var c_ = assetMap.GetClip(ope.clipId);
                                        var clip = c_.asset.clips[c_.idx];
                                        ope.doc.AddAssetInfo(c_.asset, clip);
                                        _DeleteMarkerInClip(clip, t_.model, t_.mdh, ope.id);
                                    }
                                    else
                                    {
                                        throw new EHubException(EHubError.InvalidArg,
                                            $"Either assetId or clipId is need to be specified when mergeWithParent is true.");
                                    }
                                }
                                else
                                {
                                    ope.doc.AddAssetInfo(t_.model, t_.mdh);
                                    _DeleteMarker(t_.mdh, ope.id);
                                }
                            }
                            break;

                            // Query
                            case DocOperationType.Find:
                            {
                                // Find turns the operation's fields into a query expression; on
                                // the merge path _QueryMarkers decides which single id kind takes
                                // effect.
                                QueryMarkersExpressionSet exp = new QueryMarkersExpressionSet()
                                {
                                    AssetId = ope.assetId.ToQueryOpeValue(),
                                    AssociationId = ope.associationId.ToQueryOpeValue(),
                                    ClipId = ope.clipId.ToQueryOpeValue(),
                                    MarkerType = ope.markerType.ToQueryOpeValue(),
                                };

                                if (ope.mergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent)
                                {
                                    // The merge path passes null start and count, so no page is
                                    // applied.
                                    result.docs = _QueryMarkers(context, exp, null, null, false).Item1;
                                }
                                else
                                {
                                    result.docs = context.QueryMarkers(exp.ToRepoQueryExpressionSet());
                                }
                                // ids lists the ids of docs in the same order.
                                result.ids = result.docs.Select(x => x.id).ToList();
                            }
                            break;

                            default:
                                throw new EHubException(EHubError.InvalidArg,
                                    $"Operation Type '{ope.ope.ToString()}' is not supported.");
                        }

                        bulkRes.results.Add(result);
                    }

                    // Update dirty assets.

                    foreach (var asset in assetMap.GetDirtyValues())
                    {
                        // Each dirty asset is written once however many operations touched it, and
                        // the write result is kept on the map entry for the pass below.
                        asset.repoResult = context.UpdateDocument(asset.dbDoc, asset.model).repoResult;
                    }

                    // Assign documents and repo results.

                    foreach (var (ope, result) in bulkReq.operations.Zip(bulkRes.results))
                    {
                        // Zip pairs operations with results by position, which matches because
                        // each operation added exactly one result, in order.
                        switch (ope.ope)
                        {
                            case DocOperationType.Create:
                            case DocOperationType.Update:
                            case DocOperationType.Patch:
                            {
                                // Re-reads the stored marker by result.id, so the response holds
                                // the saved version, tagged with its asset and holder, plus the
                                // result of that asset's write. Other operation types keep what
                                // the loop set.
                                var t_ = assetMap.GetMarker(result.id);
                                result.doc = t_.markers[t_.markerIdx].AddAssetInfo(t_.model, t_.mdh);
                                result.repoResult = t_.repoResult;
                            }
                            break;
                        }
                    }

                    // Update changes.

                    var changes = bulkReq.GetBulkChanges(bulkRes);
                    // The change set is derived from the request and the completed response only
                    // after all writes.
                    PushChanges(changes);
                }
            }).ConfigureAwait(false);

            return bulkRes;
        }

        #endregion

        #region Attachment

        /// <summary>
        /// Adds an attachment to a marker inside a batch that uses the caller's modified time and
        /// cancellation token. When res.originalMarker is true, a deep copy is first written into
        /// the holder's Alternative list through _UpdateMarker, and the attachment is added to that
        /// copy. The inherited overload then does the attachment work with the asset, holder and db
        /// document.
        /// </summary>
        public async Task<Attachment> CreateAttachment(string resId, Attachment attachment, UpdateDocumentOptions updOpt)
        {
            await assetRepo.InBatchAsync(updOpt.Modified, context =>
            {
                using (var res = _GetMarker(context, resId))
                {
                    var marker = res.Markers[res.SubDocIdx];
                    if (res.originalMarker.Value)
                    {
                        marker = marker.DeepClone();
                        _UpdateMarker(res.MetadataHolder, marker, false);
                    }

                    attachment = CreateAttachment(context, res.Asset, marker, res.MetadataHolder, res.DbDoc, attachment);
                }
            }, updOpt.Cancellation).ConfigureAwait(false);

            return attachment;
        }

        #endregion

        #endregion
    }
}
