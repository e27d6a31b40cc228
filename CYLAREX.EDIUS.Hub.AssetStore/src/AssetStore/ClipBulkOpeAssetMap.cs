/*
 * Finds the asset that holds a given clip, first among assets already held in assetMap and
 * otherwise through the batch context's sub-document lookup. It then checks the requested revision
 * and returns the asset with the clip's position in its clips list.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.AssetStore;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using static CYLAREX.EDIUS.Hub.EHCommonModelsExtensions;

public class ClipBulkOpeAssetMap : BulkOpeAssetMap {
    public
    ClipBulkOpeAssetMap( IAssetRepository? assetRepo, IBatchContext context )
    : base( assetRepo, context ) {
    }

    public
    (Asset asset, int idx, IDbOperationResult opeResult)
    GetClip( string clipId, string? assetRev = null ) {
        (Asset? model, IDbOperationResult repoResult) = (null, null!);
        // The first cached asset whose clips contain clipId wins and is flagged dirty.
        foreach( (string id, ValueType vt) in assetMap ) {
            if( vt.model.clips?.Find( x => x.id == clipId ) != null ) {
                vt.dirty = true;
                (model, repoResult) = (vt.model, vt.repoResult);
                break;
            }
        }
        // On this path repoResult stays null, so the returned opeResult is null.
        if( model == null ) {
            // subdoc not found in assetMap, search the context
            SubDocumentResult subdoc = context.FindSubDocument( SubDocType.Clip, clipId );
            if( subdoc.SubDocIdx < 0 ) {
                // should never happen! because the given subdocId comes from the subdoc's (asset.clips[...].id)
                throw new EHubException( EHubError.NotFound, $"Clip '{clipId}' is not found." );
            }
            AddAsset( subdoc.DbDoc, subdoc.Asset );
            // AddAsset registers the loaded asset, so the map is keyed by its id.
            model = assetMap[ subdoc.Asset.id ].model;
        }
        EHCommonModelsExtensions.ThrowIfRevisionNotMatched( assetRev, model.rev );
        int clipIdx = model.clips.FindIndex( x => x.id == clipId );
        return (model, clipIdx, repoResult!);
    }
}
