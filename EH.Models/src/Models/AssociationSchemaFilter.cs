/*
 * Swagger schema filter that sets the example to a waveform association, completed by the model
 * service's association setup with the fixed timestamp. Its private ID service holds a single
 * association ID.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.OpenApi;
    using Swashbuckle.AspNetCore.SwaggerGen;

    [ExcludeFromCodeCoverage]
    public class AssociationSchemaFilter : AssetExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // Only concrete OpenApiSchema instances get an example; other IOpenApiSchema
            // implementations are left unchanged.
            if (abstSchema is OpenApiSchema schema)
            {
                var idSvc = new AssocExampleIDService();
                var assoc = BuildAssociationInRequest();
                GetAssetModelService(idSvc).SetupNewAssociation(assoc, null, SampleDateTime);
                schema.Example = assoc.ModelToOpenApi();
            }
        }

        private class AssocExampleIDService : ExampleIDService
        {
            private Pool assocIds = new Pool2(["ae909f4647254acd8be4e3c2c2ecda0b"]);
            public override string CreateNewAssociationID() => assocIds.pop();
        }
    }
}
