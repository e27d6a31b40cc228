/*
 * Resolves an association id to the asset that holds it, for use within a batch. It first searches
 * the assets already loaded in this map. If none holds the association, it loads the owning asset
 * through the batch context and adds it to the map. It then checks the caller's revision and
 * returns the asset, the association's index and the entry's repository result.
 */
using System.Text.Json;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class AssociationBulkOpeAssetMap: BulkOpeAssetMap
{
    public AssociationBulkOpeAssetMap( IAssetRepository assetRepo, IBatchContext context)
        : base(assetRepo, context) { }

    public (Asset asset, int assocIdx, IDbOperationResult repoResult) GetAssociation(string associationId, string assetRev)
    {
        var hit = (asset:(Asset)null!, repoResult:(IDbOperationResult)null!);

        // Find the existing item
        foreach (var (_, entry) in assetMap)
        {
            if (entry.model.associations?.Find(x => x.id == associationId) != null)
            {
                // The entry is flagged because the caller receives the asset in order to change
                // one of its associations.
                entry.dirty = true;   // Mark as been updated
                hit = (entry.model, entry.repoResult);
                break;
            }
        }

        // Only reached when no loaded asset holds the id. On this path repoResult stays null.
        if (hit.asset == null)
        {
            var subDoc = context.FindSubDocument(SubDocType.Association, associationId);

            if (subDoc.SubDocIdx < 0)
            {
                throw new EHubException(EHubError.NotFound, $"Association '{associationId}' is not found.");
            }

            AddAsset(subDoc.DbDoc, subDoc.Asset);

            // The model is read back from the map by asset id, so the caller works on the map's
            // instance.
            hit.asset = assetMap[subDoc.Asset.id].model;
        }

        // The revision is checked on both paths, whether the asset was already loaded or just
        // added.
        assetRev.ThrowIfRevisionNotMatched(hit.asset.rev);

        var assocIdx = hit.asset.associations.FindIndex(x => x.id == associationId);

        return (hit.asset, assocIdx, hit.repoResult);
    }
}
