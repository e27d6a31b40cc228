/*
 * Sets the OpenAPI example for an asset bulk response: each inherited asset operation entry
 * becomes a sample asset that gets a revision, goes through new-asset setup at the sample time,
 * and is wrapped as that operation's result.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class AssetBulkResponseSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                // The lambda runs lazily, once per entry, when ToList materializes it; i is the
                // entry's position and seeds the ID service.
                var bulkOpes = assetBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    var asset = BuildAssetInRequest(x.schema, i);
                    asset.rev = res_idSrv.CreateNewAssetRevision();
                    GetAssetModelService(res_idSrv).SetupNewAsset(asset, SampleDateTime, AssetModelSetupFlags.None);                    // SetupNewAsset
                    return this.BuildDocResult(x.ope, asset.id, x.patch, asset);
                });
                var bulkResponse = new AssetBulkResponse
                {
                    results = bulkOpes.ToList()
                };
                schema.Example = bulkResponse.ModelToOpenApi();
            }
        }
    }
}
