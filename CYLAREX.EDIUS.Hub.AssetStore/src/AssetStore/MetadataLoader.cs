/*
 * Loads metadata schemas from the first given directory that exists and holds any
 * *.metadata.schema.json file, joining every file's schemas into one list; later directories are
 * ignored, and null means no directory qualified.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class MetadataLoader: IMetadataLoader
{
    public async Task<List<MetadataSchema>?> LoadSchema(params string[] dirPaths)
    {
        foreach (var dir in dirPaths)
        {
            List<MetadataSchema>? schemas = null;

            if (!Directory.Exists(dir))
                continue;

            var schemaFiles = Directory.EnumerateFiles(dir, "*.metadata.schema.json").ToList();
            // Files ending in EHAssetStore.metadata.schema.json sort first, so their schemas lead
            // the list.
            schemaFiles.Sort((x, y) => (y.EndsWith("EHAssetStore.metadata.schema.json") ? 1 : 0) - (x.EndsWith("EHAssetStore.metadata.schema.json") ? 1 : 0));
            foreach(var schFile in schemaFiles)
            {
                var json = await File.ReadAllTextAsync(schFile);
                var schema = json.DeserializeJsonString<MetadataSchemaList>();

                schemas ??= new List<MetadataSchema>();
                schemas.AddRange(schema.schemas);
            }

            if (schemas != null)
            {
                // Building a dictionary by key throws if two schemas, even from different files,
                // share a key.
                _ = schemas.ToDictionary(x => x.key);

                return schemas;
            }
        }

        return null;
    }
}
