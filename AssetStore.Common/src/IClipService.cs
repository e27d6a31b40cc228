/*
 * Follows the association contract for clips: creation under an asset, reads, updates, JSON
 * patches, deletes, queries, counts and bulk work. It adds clip search with schema discovery,
 * grouped search and reordering.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public interface IClipService : IMetadataHolderService, IAttachmentHolderService
    {
        Task<Clip> CreateClip(string assetId, Clip clip, UpdateDocumentOptions updOpt);
        Task<bool> ExistClip(string clipId);
        Task<Clip> GetClip(string clipId, GetDocumentOptions getOpt);
        Task<Clip> UpdateClip(Clip clip, UpdateDocumentOptions updOpt);
        Task<Clip> PatchClip(string clipId, string rev, JsonElement patch, UpdateDocumentOptions updOpt);
        Task DeleteClip(string clipId, UpdateDocumentOptions updOpt);

        Task<List<Clip>> QueryClips(QueryClipsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt);
        Task<CountResult> CountClips(QueryClipsExpressionSet exp);

        Task<ClipBulkResponse> BulkOperation(ClipBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt);

        Task<List<SearchDataSchema>> GetClipSearchSchemas();
        Task<ClipSearchResult> SearchClips(ParameterSet searchParams, GetDocumentOptions getOpt);
        /// <summary>
        /// Only grouped search and reordering take a cancellation token here, and it defaults to
        /// none.
        /// </summary>
        Task<ClipSearchGroupResult> ClipSearchGroupBy(ParameterSet searchParams, CancellationToken cancellation = default);

        Task ReorderClips(ReorderRequest reorder, CancellationToken cancellation = default);
    }
}
