/*
 * Reads metadata schemas from the first of several directories that holds any
 * *.metadata.schema.json file, and returns null when none does.
 */
using CYLAREX.EDIUS.Hub.Models;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class MetadataLoader : IMetadataLoader
    {
        public async Task<List<MetadataSchema>?> LoadSchema(params string[] dirPaths)
        {
            foreach (var mdDir in dirPaths)
            {
                List<MetadataSchema>? schemas = null;
                var schemaFiles = Directory.EnumerateFiles(mdDir, "*.metadata.schema.json").ToList();
                // Puts any file ending in EHAssetStore.metadata.schema.json ahead of the rest: the
                // comparer returns 1 when only y matches, which orders y first.
                schemaFiles.Sort((x, y) => (y.EndsWith("EHAssetStore.metadata.schema.json") ? 1 : 0) - (x.EndsWith("EHAssetStore.metadata.schema.json") ? 1 : 0));
                foreach (var f in schemaFiles)
                {
                    var text = await File.ReadAllTextAsync(f);
                    var metadata = text.DeserializeJsonString<MetadataSchemaList>();
                    schemas ??= new();
                    schemas.AddRange(metadata.schemas);
                }
                if (schemas != null)
                {
                    // ToDictionary throws if two schemas in this directory share a key, so a
                    // duplicate fails the whole load.
                    var dic = schemas.ToDictionary(x => x.key);
                    return schemas;
                }
            }
            return null;
        }
    }
}
