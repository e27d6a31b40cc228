/*
 * Sets the OpenAPI example for a marker bulk request: each inherited marker operation entry
 * becomes a MarkerDocOperation filled according to its operation type, and the list is serialized
 * into the schema example.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class MarkerBulkRequestSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                var bulkOpes = markerBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    Marker? marker = null;
                    string? id = null;
                    string? associationId = null;
                    // Get and Delete send only a generated marker id; doc and associationId stay
                    // null.
                    if (x.ope == DocOperationType.Get || x.ope == DocOperationType.Delete)
                    {
                        id = res_idSrv.CreateNewMarkerID();
                    }
                    else if (x.ope == DocOperationType.Create)
                    {
                        // Create sends the built marker without setup and names its parent through
                        // a generated association id; assetId and clipId are left null.
                        marker = BuildMarkerInRequest(x.schema, i);
                        associationId = res_idSrv.CreateNewAssociationID();
                    }
                    else if (x.ope == DocOperationType.Update)
                    {
                        // Update sends a marker already run through marker setup at the sample
                        // time.
                        marker = BuildMarkerInRequest(x.schema, i);
                        GetAssetModelService(res_idSrv).SetupNewMarker(marker, SampleDateTime);                    // SetupNewMarker
                    }
                    // Other operation types give an entry with every field but ope null.
                    return new MarkerDocOperation
                    {
                        ope = x.ope,
                        id = id,
                        doc = marker,
                        associationId = associationId
                    };
                });
                var example = new MarkerBulkRequest
                {
                    operations = [.. bulkOpes]
                };
                schema.Example = example.ModelToOpenApi();
            }
        }
    }
}
