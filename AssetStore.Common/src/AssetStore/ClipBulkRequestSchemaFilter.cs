/*
 * Sets the OpenAPI example for a clip bulk request: each inherited clip operation entry becomes a
 * ClipDocOperation whose fields depend on the operation type, and the finished list is serialized
 * into the schema example.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class ClipBulkRequestSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                var bulkOpes = clipBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    Clip? clip = null;
                    string? id = null;
                    string? assetId = null;
                    // Get and Delete send only a generated clip id, leaving doc and assetId null.
                    if (x.ope == DocOperationType.Get || x.ope == DocOperationType.Delete)
                    {
                        id = res_idSrv.CreateNewClipID();
                    }
                    else if (x.ope == DocOperationType.Create)
                    {
                        // Create sends the built clip without setup; the owning asset id travels
                        // beside it in assetId.
                        clip = BuildClipInRequest(x.schema, i);
                        assetId = res_idSrv.CreateNewAssetID();  // 新起集成时生成AssetId
                    }
                    else if (x.ope == DocOperationType.Update)
                    {
                        // Update sends a clip already run through clip setup at the sample time,
                        // with no id or assetId.
                        clip = BuildClipInRequest(x.schema, i);
                        GetAssetModelService(res_idSrv).SetupNewClip(clip, null, SampleDateTime);                    // SetupNewClip
                    }
                    // Any other operation type yields an entry whose fields other than ope are all
                    // null.
                    return new ClipDocOperation
                    {
                        ope = x.ope,
                        id = id,
                        doc = clip,
                        assetId = assetId
                    };
                });
                var example = new ClipBulkRequest
                {
                    operations = [.. bulkOpes]
                };
                schema.Example = example.ModelToOpenApi();
            }
        }
    }
}
