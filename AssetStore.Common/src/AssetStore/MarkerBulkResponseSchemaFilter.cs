/*
 * Sets the OpenAPI example for a marker bulk response: for each entry of an inherited operation
 * list it builds a sample marker, links it to a generated asset id and revision, runs marker setup
 * at the sample time and returns it as that operation's result.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class MarkerBulkResponseSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                var bulkOpes = clipBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    var marker = BuildMarkerInRequest(x.schema, i);
                    // marker
                    marker.assetId = res_idSrv.CreateNewAssetID();
                    marker.assetRev = res_idSrv.CreateNewAssetRevision();
                    GetAssetModelService(res_idSrv).SetupNewMarker(marker, SampleDateTime);                    
                    // The marker's id and doc fill the result, with a null patch.
                    return this.BuildDocResult(x.ope, marker.id, null, marker);
                });
                var bulkResponse = new MarkerBulkResponse
                {
                    results = [.. bulkOpes]
                };
                schema.Example = bulkResponse.ModelToOpenApi();
            }
        }
    }
}
