/*
 * Resolves associations, clips and markers by id for a bulk operation. It looks first in the
 * assets already held in assetMap, and only then asks the batch context to find the owning
 * document. A hit in the map marks that entry dirty. A miss that the context resolves registers
 * the found asset through AddAsset, so later lookups for ids in the same asset come from the map.
 * Each lookup throws ResourceNotFound when neither source has the id.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public class MarkerBulkOpeAssetMap : BulkOpeAssetMap
    {
        public MarkerBulkOpeAssetMap(IAssetRepository assetRepo, IBatchContext context)
        : base(assetRepo, context)
        {
        }

        /// <summary>
        /// Bundles what GetMarker found: the owning asset, the metadata holder and marker list that
        /// contain the marker, and its index in that list. It also carries the cached repository
        /// result when the marker came from the map.
        /// </summary>
        public class GetMarkerResult
        {
            public Asset model;
            public int markerIdx = -1;
            public IMetadataHolder mdh;
            public List<Marker>? markers;
            public IDbOperationResult? repoResult;
        }

        public (Asset asset, int assocIdx) GetAssociation(string associationId)
        {
            foreach (var (idstr, vt) in assetMap)
            {
                if (vt.model.associations.TryExtractAssociation(associationId, out var assocIdx))
                {
                    // Every hit marks the entry dirty, whether or not the caller goes on to change
                    // it.
                    vt.dirty = true;
                    return (vt.model, assocIdx);
                }
            }
            var sdr = context.FindSubDocument(SubDocType.Association, associationId);
            if (sdr.SubDocIdx < 0)
            {
                throw new EHubException(EHubError.ResourceNotFound, $"Association '{associationId}' is not found.");
            }
            // This method sets no dirty flag on this path; the found asset is only handed to
            // AddAsset.
            AddAsset(sdr.DbDoc, sdr.Asset);
            return (sdr.Asset, sdr.SubDocIdx);
        }

        public (Asset asset, int clipIdx) GetClip(string clipId)
        {
            foreach (var (idstr, vt) in assetMap)
            {
                if (vt.model.clips.TryExtractClip(clipId, out var clipIdx))
                {
                    vt.dirty = true;
                    return (vt.model, clipIdx);
                }
            }
            var sdr = context.FindSubDocument(SubDocType.Clip, clipId);
            if (sdr.SubDocIdx < 0)
            {
                throw new EHubException(EHubError.ResourceNotFound, $"Clip '{clipId}' is not found.");
            }
            AddAsset(sdr.DbDoc, sdr.Asset);
            return (sdr.Asset, sdr.SubDocIdx);
        }

        public GetMarkerResult GetMarker(string markerId, string? assetRev)
        {
            GetMarkerResult? ret = null;
            foreach (var (idstr, vt) in assetMap)
            {
                if (vt.model.TryExtractMarker(markerId, out var mdh, out var markers, out var markerIdx))
                {
                    vt.dirty = true;
                    ret = new GetMarkerResult
                    {
                        model = vt.model,
                        mdh = mdh,
                        markers = markers,
                        markerIdx = markerIdx,
                        repoResult = vt.repoResult
                    };
                    // Stops at the first asset holding the marker, so a duplicate marker id in a
                    // later asset is never reached.
                    break;
                }
            }
            if (ret == null)
            {
                var sdr = context.FindSubDocument(SubDocType.Marker, markerId);
                if (sdr.SubDocIdx < 0)
                {
                    throw new EHubException(EHubError.ResourceNotFound, $"Marker '{markerId}' is not found.");
                }
                AddAsset(sdr.DbDoc, sdr.Asset);
                ret = new GetMarkerResult
                {
                    model = sdr.Asset,
                    mdh = sdr.MetadataHolder!,
                    markers = sdr.Markers,
                    markerIdx = sdr.SubDocIdx,
                    repoResult = null
                };
            }
            // The revision is checked only after the lookup, so on a mismatch the asset has still
            // been added to or flagged in the map.
            assetRev.ThrowIfRevisionNotMatched(ret.model.rev);
            return ret;
        }
    }
}
