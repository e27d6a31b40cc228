/*
 * Sets the OpenAPI example for an association bulk response: each association operation entry
 * produces a sample association that is linked to a generated asset id and revision, set up at the
 * sample time, and returned as that operation's result.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    [ExcludeFromCodeCoverage]
    public class AssociationBulkResponseSchemaFilter : AssetBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                var bulkOpes = assocBulkOpes.Select((x, i) =>
                {
                    var res_idSrv = new AssetBulkExampleIDService(i);
                    var asso = BuildAssociationInRequest(i);
                    // Association
                    asso.assetId = res_idSrv.CreateNewAssetID();
                    asso.assetRev = res_idSrv.CreateNewAssetRevision();
                    GetAssetModelService(res_idSrv).SetupNewAssociation(asso, null, SampleDateTime);
                    // The same kind of populated association appears in every result regardless of
                    // ope, and patch is passed as null.
                    return this.BuildDocResult(x.ope, asso.id, null, asso);
                });
                var bulkResponse = new AssociationBulkResponse
                {
                    results = [.. bulkOpes]
                };
                schema.Example = bulkResponse.ModelToOpenApi();
            }
        }
    }
}
