/*
 * Manages markers. A marker can be created inside an asset, an association or a clip, and deleted
 * by its id alone or scoped to an asset or a clip. None of the calls declared here take get or
 * update options, unlike the other services.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IMarkerService : IAttachmentHolderService
    {
        Task<Marker> CreateMarkerInAsset(string assetId, Marker marker);
        Task<Marker> CreateMarkerInAssociation(string associationId, Marker marker);
        Task<Marker> CreateMarkerInClip(string clipId, Marker marker);
        Task<bool> ExistMarker(string markerId);
        Task<Marker> GetMarker(string markerId);
        Task<Marker> UpdateMarker(Marker marker);
        Task<Marker> PatchMarker(string markerId, string rev, JsonElement patch);
        Task DeleteMarker(string markerId);
        Task DeleteMarkerInAsset(string assetId, string markerId);
        Task DeleteMarkerInClip(string clipId, string markerId);

        Task<List<Marker>> QueryMarkers(QueryMarkersExpressionSet exp, int? start, int? count);
        Task<CountResult> CountMarkers(QueryMarkersExpressionSet exp);

        Task<MarkerBulkResponse> BulkOperation(MarkerBulkRequest bulkReq);
    }
}
