/*
 * Maps a MetadataSchemaDocument to and from a Couchbase Lite document; it ignores the former model
 * and writes its fields with SetOrRemove instead of comparing them.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class MetadataSchemaDocumentCBLConverter : IIDRevHolderCBLConverter<MetadataSchemaDocument>
{
    public MetadataSchemaDocumentCBLConverter()
    {
        SetModel = (dict, m, _, ctx) =>
        {
            // docType is always set to MetadataSchema, which tags the stored document by its kind.
            dict.SetEnum("docType", AssetStoreDocType.MetadataSchema)
                .SetOrRemove("modified", m.modified)
                .SetOrRemoveList("schemas", m.schemas, ctx);
        };
        GetModel = (dict, ctx) =>
            new MetadataSchemaDocument
            {
                id = (dict as Document)?.Id,
                modified = dict.GetNullableDateTime("modified"),
                schemas = dict.GetModelList<MetadataSchema>("schemas", ctx),
            };
    }
}
