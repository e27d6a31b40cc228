/*
 * Sets the OpenAPI example for a clip bulk response: each clip operation entry yields a sample
 * clip tied to a generated asset id and revision, set up at the sample time, and returned as that
 * operation's result.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class ClipBulkResponseSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                var bulkOpes = clipBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    var clip = BuildClipInRequest(x.schema, i);
                    // Clip
                    clip.assetId = res_idSrv.CreateNewAssetID();
                    clip.assetRev = res_idSrv.CreateNewAssetRevision();
                    GetAssetModelService(res_idSrv).SetupNewClip(clip, null, SampleDateTime);                    // SetupNewClip
                    // Every result carries the same kind of populated clip whatever its ope, with
                    // a null patch.
                    return this.BuildDocResult(x.ope, clip.id, null, clip);
                });
                var bulkResponse = new ClipBulkResponse
                {
                    results = [.. bulkOpes]
                };
                schema.Example = bulkResponse.ModelToOpenApi();
            }
        }
    }
}
