/*
 * Reads and patches the relation list of a relation holder and reports it together with the owning
 * asset's revision. The generic PatchRelations checks the revision, applies the patches, writes
 * the document through the batch context and then builds its result from the updated state, while
 * the list overload does the in-memory edit alone.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public static class RelationServiceExtensions
{
    public static RelationArrayPatchResult GetRelations(this IRelationHolder relh, IAssetDocument asset)
    {
        // An empty list stands in for null relations, so callers always receive a list.
        return new RelationArrayPatchResult
        {
            rev = asset.rev,
            modified = relh.modified,
            results = relh.relations ?? []
        };
    }

    /// <summary>
    /// (軽量化のためPatch APIと共通化しない)
    /// </summary>
    public static (IDbOperationResult result, T doc) PatchRelations<T>(this IRelationHolder relh,
        IBatchContext context, T asset, IDbDocument dbDoc, RelationArrayPatchRequest patchReq,
        out RelationArrayPatchResult patchResult)
        where T : class, IAssetDocument
    {
        // The revision check runs before any change, so a mismatched request leaves the relations
        // untouched.
        patchReq.rev.ThrowIfRevisionNotMatched(asset.rev);
        relh.PatchRelations(patchReq.patches, context.Modified);

        var result = context.UpdateDocument(dbDoc, asset); 
        // Built after UpdateDocument, so it reads asset.rev and the relations as the update leaves
        // them.
        patchResult = new RelationArrayPatchResult
        {
            rev = asset.rev,
            modified = relh.modified,
            results = relh.relations ?? []
        };

        return result;
    }

    /// <summary>
    /// modifiedの更新はこの関数内ではやらないためDB直接更新時などは親モデルの更新処理が必要
    /// </summary>
    public static void PatchRelations(this IRelationHolder relh, List<ArrayPatch<Relation>> patches, DateTime? modified)
    {
        foreach (var patch in patches)
        {
            // Insert_tail acts as an upsert keyed by uri: an existing entry is replaced in place,
            // otherwise the value is appended. For example, [a, b] patched with b' gives [a, b'],
            // and then c gives [a, b', c].
            if (patch.ope == ArrayPatchOperation.Insert_tail)
            {
                relh.relations ??= [];
                patch.value!.modified = modified;
                var index = relh.relations.FindIndex(x => x.uri == patch.value!.uri);
                if (index >= 0)
                {
                    relh.relations[index] = patch.value;
                }
                else
                {
                    relh.relations.Add(patch.value);
                }
            }
            else if (patch.ope == ArrayPatchOperation.Remove)
            {
                // Removes every entry with that uri and leaves a null list null; operations other
                // than Insert_tail and Remove are ignored.
                relh.relations?.RemoveAll(x => x.uri == patch.value!.uri);
            }
        }
        // Set even when patches is empty.
        relh.modified = modified;
    }
}
