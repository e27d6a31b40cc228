using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class MarkerBulkOpeAssetMap: BulkOpeAssetMap
{
	public MarkerBulkOpeAssetMap(IAssetRepository assetRepo, IBatchContext context): base(assetRepo, context) { }

	/// <summary>
	/// Cached assets are searched first; only a miss goes to the repository, and a miss there
	/// throws NotFound.
	/// </summary>
	public (Asset asset, int idx) GetAssociation(string associationId)
	{
		// Look for in the asset map
		foreach(var (assetId, vt) in this.assetMap)
		{
			// The cached asset is marked dirty because the caller is expected to change it once
			// the association is found.
			if (vt.model.associations.TryExtractAssociation(associationId, out var position))
			{
				vt.dirty = true;
				return (vt.model, position);
			}
		}

		// Nothing found, search all assets for the one that owns the association
		SubDocumentResult repoResult = context.FindSubDocument(SubDocType.Association, associationId);

		// A negative index means no stored asset owns the association.
		if (repoResult.SubDocIdx < 0)
		{
			throw new EHubException(EHubError.NotFound, $"Association '{associationId}' is not found.");
		}

		// The asset found in the repository is cached so later lookups in this batch find it
		// without another repository search.
		this.AddAsset(repoResult.DbDoc, repoResult.Asset);

		return (repoResult.Asset, repoResult.SubDocIdx);
	}

	public (Asset asset, int idx) GetClip(string clipId)
	{
		// Look for in the asset map
		foreach(var (assetId, vt) in this.assetMap)
		{
			if (vt.model.clips.TryExtractClip(clipId, out var position))
			{
				vt.dirty = true;
				return (vt.model, position);
			}
		}

		// Nothing found, search all assets for the one that owns the clip
		SubDocumentResult repoResult = context.FindSubDocument(SubDocType.Clip, clipId);

		if (repoResult.SubDocIdx < 0)
		{
			throw new EHubException(EHubError.NotFound, $"Clip '{clipId}' is not found.");
		}

		this.AddAsset(repoResult.DbDoc, repoResult.Asset);

		return (repoResult.Asset, repoResult.SubDocIdx);
	}

	/// <summary>
	/// Like the other lookups, but the owning asset's revision must equal assetRev or this throws,
	/// even on a cache hit.
	/// </summary>
	public GetMarkerResult GetMarker(string markerId, string assetRev = null)
	{
		GetMarkerResult? defaultReturn = null;

		// Look for in the asset map
		foreach(var (assetId, vt) in this.assetMap)
		{
			if (vt.model.TryExtractMarker(markerId, out var holder, out var markers, out var markerIdx))
			{
				vt.dirty = true;
				// A cache hit keeps the repository result stored with the cached entry; an asset
				// found by repository search returns a null repoResult.
				defaultReturn = new GetMarkerResult { model = vt.model, mdh = holder, markers = markers, markerIdx = markerIdx, repoResult = vt.repoResult };
				break;
			}
		}

		if (defaultReturn == null) // Nothing found, search all assets for the one that owns the marker
		{
			SubDocumentResult repoResult = context.FindSubDocument(SubDocType.Marker, markerId);
			if (repoResult.SubDocIdx < 0)
			{
				throw new EHubException(EHubError.NotFound, $"Marker '{markerId}' is not found.");
			}

			AddAsset(repoResult.DbDoc, repoResult.Asset);
			defaultReturn = new GetMarkerResult { model = repoResult.Asset, mdh = repoResult.MetadataHolder, markers = repoResult.Markers!, markerIdx = repoResult.SubDocIdx, repoResult = null};
		}

		// The revision is checked after the lookup, so the asset has already been cached and
		// marked dirty when a mismatch throws.
		assetRev.ThrowIfRevisionNotMatched(defaultReturn.model.rev);

		return defaultReturn;
	}

	public class GetMarkerResult
	{
		public Asset model;
		public IMetadataHolder mdh;
		public List<Marker> markers;
		public int markerIdx = -1;
		public IDbOperationResult? repoResult = null;
	}
}
