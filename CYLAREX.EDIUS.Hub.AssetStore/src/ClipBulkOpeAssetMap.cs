/*
 * Finds a clip by id for a bulk operation, first among the assets already held in the shared asset
 * map and otherwise through the batch context, which adds the owning asset to the map. The
 * caller's revision is then checked against the asset's before the clip's position within the
 * asset is returned.
 */
using EH;
using EH.Dao;
using EH.Dao.CBL;
using EH.Models;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.IdentityModel.Tokens;
using System.Linq;
using System.Net.Sockets;
using static EH.EHConstants;
using static EH.EHLib;
using static EH.EHubError;

namespace CYLAREX.EDIUS.Hub;

public class ClipBulkOpeAssetMap : BulkOpeAssetMap
{
    public ClipBulkOpeAssetMap(IAssetRepository assetRepo, IBatchContext context)
             : base(assetRepo, context) { }

    /// <summary>
    /// Get the clip with the given id from the currently modified assets or the database.
    /// </summary>
    /// <returns>(asset, clipIdx, repoResult)</returns>
    public (Asset, int, IDbOperationResult) GetClip(string clipId, string assetRev)
    {
        IDbOperationResult? clipRes = null;
        Asset? asset = null;

        // The first entry whose clips contain the id wins.
        foreach (var (_, value) in assetMap)
        {
            if (value.model.clips?.Find(x => x.id == clipId) is not null)
            {
                value.dirty = true;
                (asset, clipRes) = (value.model, value.repoResult);
                break;
            }
        }

        if (asset is null)
        {
            var subDocRes = context.FindSubDocument(SubDocType.Clip, clipId);
            // A negative sub-document index means no stored asset holds the clip.
            if (subDocRes.SubDocIdx < 0)
                throw new EHubException(ClipNotFound, $"Clip '{clipId}' is not found.");

            AddAsset(subDocRes.DbDoc, subDocRes.Asset);
            asset = assetMap[subDocRes.Asset.id].model;
        }

        // Applies to both found and loaded assets.
        assetRev.ThrowIfRevisionNotMatched(asset.rev);

        var clipIdx = asset.clips.FindIndex(x => x.id == clipId);

        // The third value stays null when the asset was loaded rather than found in the map.
        return (asset, clipIdx, clipRes);
    }
}
