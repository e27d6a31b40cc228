/*
 * Serves metadata schemas and per-holder metadata property overrides. MetadataService reads
 * schemas through the repository and patches the custom ones inside one batch, diffing the list
 * before and after and pushing the changes through the inherited helper. The extension methods
 * patch a holder's Alternative property list against its Original list and a parent list, write
 * the asset back and report the merged properties. They also merge two schema documents by id,
 * keeping the newer copy of each shared schema.
 */
using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class MetadataService : ChangeNotifyHelper, IMetadataService
{
    protected IAssetRepository assetRepo;

    protected override ILogger logger { get; }

    protected override IChangeBuffer changeBuffer { get; }

    public MetadataService(ILogger<MetadataService> logger, IAssetRepository assetRepo, IChangeBuffer changeBuffer)
    {
        this.logger = logger;
        this.assetRepo = assetRepo;
        this.changeBuffer = changeBuffer;
    }

    public Task<MetadataSchemaList?> GetMetadataSchemas(bool? isCustom)
    {
        return assetRepo.GetMetadataSchemasAsync(isCustom);
    }

    public async Task<MetadataSchemaList> PatchMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq)
    {
        MetadataSchemaList? schema = null;
        // The snapshot, the patch and the change push all use one batch context, so they see the
        // same state.
        await this.assetRepo.InBatchAsync(context =>
        {
            bool isCustom = true;

            var beforeSchema = context.GetMetadataSchemas(isCustom);
            // Each schema is cloned before the patch, so beforeSchema keeps its own objects to
            // compare against the patched list.
            beforeSchema.schemas = beforeSchema.schemas.Select(x => x.Clone() as MetadataSchema)!.ToList();

            schema = context.PatchCustomMetadataSchemas(patchReq, isCustom);

            // GetChanges diffs the patched list against the snapshot, and the resulting changes go
            // out through the inherited PushChanges.
            List<Change>? changeList = schema.GetChanges(beforeSchema, new List<Change>());
            this.PushChanges(changeList);
        }).ConfigureAwait(false);

        return schema!;
    }
}

public static class MetadataServiceExtensions
{
    /// <summary>
    /// Read-only counterpart of the patch below: it reports rev, the holder's modified time and the
    /// parent properties merged with the holder's.
    /// </summary>
    public static MetadataPropArrayPatchResult GetMetadataProperties(this IMetadataHolder mdh, IAssetDocument asset, IEnumerable<MetadataProperty>? parent)
    {
        return new MetadataPropArrayPatchResult
        {
            rev = asset.rev,
            modified = mdh.modified,
            results = parent.MergeProperties(mdh).ToList()
        };
    }

    public static (IDbOperationResult repoResult, T asset) PatchMetadataProperties<T>(this IMetadataHolder mdh, IBatchContext context, T asset, IDbDocument dbDoc, IReadOnlyList<MetadataProperty>? parent, MetadataPropArrayPatchRequest patchReq, out MetadataPropArrayPatchResult patchResult)
    where T: class, IAssetDocument
    {
        // The revision is checked before the holder is patched or the document is written.
        patchReq.rev.ThrowIfRevisionNotMatched(asset.rev);

        mdh.PatchMetadataProperties(parent, patchReq.patches);

        // The result is built after UpdateDocument, so rev and modified are read as they stand
        // after the write.
        var ret = context.UpdateDocument(dbDoc, asset);

        patchResult = new MetadataPropArrayPatchResult
        {
            rev = asset.rev,
            modified = mdh.modified,
            results = parent.MergeProperties(mdh).ToList()
        };

        return ret;
    }

    /// <summary>
    /// Applies patches in order and matches properties by key; operations other than Upsert and
    /// Remove are ignored.
    /// </summary>
    public static void PatchMetadataProperties(this IMetadataHolder mdh, IReadOnlyList<MetadataProperty>? parent, List<ArrayPatch<MetadataProperty>> patches)
    {
        foreach (var ope in patches)
        {
            switch (ope.ope)
            {
                case ArrayPatchOperation.Upsert:
                    // Alternative and its list are created on demand; an upsert replaces the entry
                    // with the same key or appends a new one.
                    mdh.Alternative ??= new Metadata();
                    mdh.Alternative.properties ??= new List<MetadataProperty>();
                    int idx = mdh.Alternative.properties.FindIndex(x => x.key == ope.value.key);
                    if (idx >= 0)
                    {
                        mdh.Alternative.properties[idx] = ope.value;
                    }
                    else
                    {
                        mdh.Alternative.properties.Add(ope.value);
                    }
                    break;
                case ArrayPatchOperation.Remove:
                    // A key defined in Original, or failing that in parent, is not deleted. Its
                    // override becomes a bare property that holds only the key and the source
                    // type. A key found in neither place just has its Alternative entry removed,
                    // if there is one.
                    var srcMp = mdh.Original?.properties?.Find(x => x.key == ope.value.key);
                    if (srcMp == null && parent != null)
                    {
                        srcMp = parent.FirstOrDefault(x => x.key == ope.value.key);
                    }
                    idx = mdh.Alternative?.properties?.FindIndex(x => x.key == ope.value.key) ?? -1;
                    if (srcMp != null)
                    {
                        MetadataProperty mp = new MetadataProperty { key = ope.value.key, type = srcMp!.type };
                        if (idx >= 0)
                        {
                            mdh.Alternative!.properties![idx] = mp;
                        }
                        else
                        {
                            mdh.Alternative ??= new Metadata();
                            mdh.Alternative.properties ??= new List<MetadataProperty>();
                            mdh.Alternative.properties.Add(mp);
                        }
                    }
                    else
                    {
                        if (idx >= 0)
                        {
                            mdh.Alternative!.properties!.RemoveAt(idx);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Unions the two schema lists with IdEqComparer. Schemas found in only one document are
    /// copied, and for shared ids the copy with the later modified time wins, with ties going to
    /// doc1. Either document may be null, and the id is taken from doc1 when it is present.
    /// </summary>
    public static MetadataSchemaDocument Merge(this MetadataSchemaDocument doc1, MetadataSchemaDocument doc2)
    {
        MetadataSchemaDocument ret = new MetadataSchemaDocument
        {
            id = (doc1 ?? doc2)?.id!,
            schemas = new List<MetadataSchema>(),
            modified = DateTime.UtcNow,
        };

        IdEqComparer<MetadataSchema> idEqComparer = new IdEqComparer<MetadataSchema>();

        List<MetadataSchema> doc1Schemas = doc1?.schemas ?? new List<MetadataSchema>();
        List<MetadataSchema> doc2Schemas = doc2?.schemas ?? new List<MetadataSchema>();

        var except1 = doc1Schemas.Except(doc2Schemas, idEqComparer);
        var except2 = doc2Schemas.Except(doc1Schemas, idEqComparer);
        var contains = doc1Schemas.Intersect(doc2Schemas, idEqComparer).Select(x => x.id);

        ret.schemas.AddRange(except1);
        ret.schemas.AddRange(except2);

        foreach(var id in contains)
        {
            var ss1 = doc1Schemas.Find(x => x.id == id);
            var ss2 = doc2Schemas.Find(x => x.id == id);

            if (ss1.modified.ValueOrMin() >= ss2.modified.ValueOrMin())
            {
                ret.schemas.Add(ss1);
            }
            else
            {
                ret.schemas.Add(ss2);
            }
        }

        return ret;
    }
}
