/*
 * Helpers for per-document metadata: reading a holder's properties merged with inherited ones,
 * applying add and delete patches to the holder's Alternative property list, and merging two
 * schema documents by id. The generic PatchMetadataProperties checks the revision and applies the
 * patches through the list overload. It then writes the document in the batch and reports the
 * merged properties.
 */
using System.Data;
using System.Text.Json;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public static class MetadataServiceExtensions
    {
        public static MetadataPropArrayPatchResult GetMetadataProperties(this IMetadataHolder mdh, IAssetDocument asset, IEnumerable<MetadataProperty>? parent)
        {
            MetadataPropArrayPatchResult ret = new()
            {
                rev = asset.rev!,
                modified = mdh.modified,
                results = parent.MergeProperties(mdh).ToList()
            };
            return ret;
        }

        public static (IDbOperationResult, T) PatchMetadataProperties<T>(this IMetadataHolder mdh, IBatchContext context, T asset, IDbDocument dbDoc, IReadOnlyList<MetadataProperty>? parent, MetadataPropArrayPatchRequest patchReq, out MetadataPropArrayPatchResult patchResult) where T : class, IAssetDocument
        {
            // The revision check runs first, so when it throws nothing has been patched or
            // written.
            patchReq.rev.ThrowIfRevisionNotMatched(asset.rev);
            mdh.PatchMetadataProperties(parent, patchReq.patches);
            var ret = context.UpdateDocument(dbDoc, asset);
            // Built after UpdateDocument, so rev and modified are read as they stand after the
            // write.
            patchResult = new()
            {
                rev = asset.rev!,
                modified = mdh.modified,
                results = parent.MergeProperties(mdh).ToList()
            };
            return ret;
        }

        /// <summary>
        /// Only Add and Delete are handled; any other operation passes through the switch with no
        /// effect.
        /// </summary>
        public static void PatchMetadataProperties(this IMetadataHolder mdh, IReadOnlyList<MetadataProperty>? parent, List<ArrayPatch<MetadataProperty>> patches)
        {
            foreach (var ope in patches)
            {
                switch (ope.ope)
                {
                    case ArrayPatchOperation.Add:
                        {
                            // Add is an upsert into Alternative: an entry with the same key is
                            // replaced in place, otherwise the value is appended, and the holder
                            // and list are created on first use.
                            mdh.Alternative ??= new();
                            mdh.Alternative.properties ??= new();
                            var altindex = mdh.Alternative.properties.FindIndex(x => x.key == ope.value.key);
                            if (altindex >= 0)
                            {
                                mdh.Alternative.properties[altindex] = ope.value;
                            }
                            else
                            {
                                mdh.Alternative.properties.Add(ope.value);
                            }
                        }
                        break;
                    case ArrayPatchOperation.Delete:
                        {
                            // Delete looks for the value to fall back to in Original first and
                            // only then in parent.
                            var parentValue = mdh.Original?.properties?.Find(x => x.key == ope.value.key);
                            if (parentValue == null && parent != null)
                            {
                                parentValue = parent.FirstOrDefault(x => x.key == ope.value.key);
                            }
                            var altindex = mdh.Alternative?.properties?.FindIndex(x => x.key == ope.value.key) ?? -1;
                            // When a fallback exists, the override is not removed but replaced by
                            // a property carrying only the key and the fallback's type. For
                            // example, deleting key k whose parent entry has type t leaves {key k,
                            // type t} in Alternative. Without a fallback the override entry is
                            // simply removed, and deleting an absent key does nothing.
                            if (parentValue != null)
                            {
                                var newv = new MetadataProperty { key = ope.value.key, type = parentValue.type };
                                if (altindex >= 0)
                                {
                                    mdh.Alternative!.properties![altindex] = newv;
                                }
                                else
                                {
                                    mdh.Alternative ??= new();
                                    mdh.Alternative.properties ??= new();
                                    mdh.Alternative.properties.Add(newv);
                                }
                            }
                            else if (altindex >= 0)
                            {
                                mdh.Alternative!.properties!.RemoveAt(altindex);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Combines two schema documents. Schemas found on only one side are kept as they are, and
        /// for an id present in both the one with the later modified value wins, with doc1 winning
        /// ties. The result lists doc1-only, then doc2-only, then shared schemas, and is stamped
        /// with the current UTC time.
        /// </summary>
        public static MetadataSchemaDocument Merge(this MetadataSchemaDocument doc1, MetadataSchemaDocument doc2)
        {
            MetadataSchemaDocument result = new()
            {
                schemas = [],
                modified = DateTime.UtcNow
            };
            var cmp = new IdEqComparer<MetadataSchema>();
            // A null list of schemas on either side counts as empty.
            var x = ((MetadataSchemaList)doc1)?.schemas ?? [];
            var y = ((MetadataSchemaList)doc2)?.schemas ?? [];
            var x_only = x.Except(y, cmp);
            var y_only = y.Except(x, cmp);
            var mutual = x.Intersect(y, cmp).Select(x => x.id);
            result.schemas.AddRange(x_only);
            result.schemas.AddRange(y_only);
            foreach (var id in mutual)
            {
                var schemaInX = x.Find(x => x.id == id)!;
                var schemaInY = y.Find(x => x.id == id)!;
                if (schemaInX.modified.ValueOrMin() >= schemaInY.modified.ValueOrMin())
                {
                    result.schemas.Add(schemaInX);
                }
                else
                {
                    result.schemas.Add(schemaInY);
                }
            }
            return result;
        }
    }
}
