/*
 * Swagger schema filter that sets the schema's example to the response form of a sample media
 * asset, built with a null id.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.OpenApi;
    using Swashbuckle.AspNetCore.SwaggerGen;

    [ExcludeFromCodeCoverage]
    public class AssetSchemaFilter : AssetExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                schema.Example = AssetInResponse(null, SampleAssetName);
            }
        }
    }
}
