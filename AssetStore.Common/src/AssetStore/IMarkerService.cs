/*
 * Declares the marker service. Markers can be created under an asset, an association or a clip,
 * and are then read, updated, patched and deleted by marker id. Unlike the clip and association
 * services, none of its methods take update options.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// マーカーサービスのインターフェース
	/// </summary>
	public interface IMarkerService : IAttachmentHolderService
	{
		Task<Marker?>	                CreateMarkerInAsset( string assetId, Marker marker );
		Task<Marker?>	                CreateMarkerInAssociation( string associationId, Marker marker );
		Task<Marker?>	                CreateMarkerInClip( string clipId, Marker marker );
		Task<bool>                      ExistMarker( string markerId );
		Task<Marker?>	                GetMarker( string markerId );
		Task<Marker>	                UpdateMarker( Marker marker );
		Task<Marker>	                PatchMarker(string markerId, string rev, JsonElement patch);
		/// <summary>
		/// A marker is deleted by its own id, or through the asset or clip that holds it.
		/// </summary>
		Task				            DeleteMarker( string markerId );
		Task				            DeleteMarkerInAsset( string assetId, string markerId );
		Task				            DeleteMarkerInClip( string clipId, string markerId );
		/// <summary>
		/// The criteria include asset, association and clip ids, asset type, marker type and a
		/// MergeWithParent switch.
		/// </summary>
		Task<List<Marker>>              QueryMarkers( QueryMarkersExpressionSet exp, int? start, int? count );
		Task<CountResult>               CountMarkers( QueryMarkersExpressionSet exp );

		/// <summary>
		/// Carries out many marker operations in one request.
		/// </summary>
		Task<MarkerBulkResponse>	    BulkOperation( MarkerBulkRequest bulkReq );
	}
}
