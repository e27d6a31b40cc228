/*
 * Adds deep equality and deep copying to Clip. DeepEquals compares id, clipType and sourceId
 * directly, sources in order, metadata through SafeDeepEquals and attachments without regard to
 * order. DeepClone copies every stored property, calling DeepCloneList or DeepClone on sources,
 * metadata and attachments and keeping null ones null.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

[SwaggerSchema(Description = "Clip information.")]
[SwaggerSchemaFilter(typeof(ClipSchemaFilter))]
[ChangeType(ChangeType.Clip)]
public partial class Clip : IIDHolder, IModifiedHolder, IMetadataHolder, IAttachmentHolder, IDeepEquatable<Clip>, IDeepCloneable<Clip>
{
    public bool DeepEquals(Clip v)
    {
        // assetId, assetRev and modified are not compared here.
        return id == v.id
            && clipType == v.clipType
            && sourceId == v.sourceId
            && sources.OrderedDeepEquals(v.sources)
            && metadata.SafeDeepEquals(v.metadata)
            && attachments.UnorderedDeepEquals(v.attachments);
    }

    public Clip DeepClone()
    {
        return new Clip
        {
            id = id,
            clipType = clipType,
            sourceId = sourceId,
            sources = sources?.DeepCloneList(),
            metadata = metadata?.DeepClone(),
            attachments = attachments?.DeepCloneList(),
            assetId = assetId,
            assetRev = assetRev,
            modified = modified
        };
    }
}
