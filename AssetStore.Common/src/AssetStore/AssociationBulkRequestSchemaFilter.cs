/*
 * Sets the OpenAPI example for an association bulk request: each inherited association operation
 * entry becomes one request operation whose filled fields depend on its operation type, and the
 * list is serialized into the schema example.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class AssociationBulkRequestSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                var bulkOpes = assocBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    Association? association = null;
                    string? id = null;
                    string? assetId = null;
                    // Get and Delete carry only a generated association id; the doc and assetId
                    // stay null.
                    if (x.ope == DocOperationType.Get || x.ope == DocOperationType.Delete)
                    {
                        id = res_idSrv.CreateNewAssociationID();
                    }
                    else if (x.ope == DocOperationType.Create)
                    {
                        // Create sends the doc with no setup applied, plus the owning asset id
                        // generated for this entry.
                        association = BuildAssociationInRequest(i);
                        assetId = res_idSrv.CreateNewAssetID();
                    }
                    else if (x.ope == DocOperationType.Update)
                    {
                        // Update sends a doc already run through association setup, with no
                        // separate id or assetId.
                        association = BuildAssociationInRequest(i);
                        GetAssetModelService(res_idSrv).SetupNewAssociation(association, null, SampleDateTime);
                    }
                    // An operation type outside these four yields an entry with every field but
                    // ope null.
                    return new AssociationDocOperation
                    {
                        ope = x.ope,
                        id = id,
                        doc = association,
                        assetId = assetId
                    };
                });
                var example = new AssociationBulkRequest
                {
                    operations = [.. bulkOpes]
                };
                schema.Example = example.ModelToOpenApi();
            }
        }
    }
}
