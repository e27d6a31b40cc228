/*
 * Swagger schema filter that sets the schema's example to the response form of the sample project
 * News-2020-0202, with revisions and sequence URIs filled in.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.OpenApi;
    using Swashbuckle.AspNetCore.SwaggerGen;

    [ExcludeFromCodeCoverage]
    public class ProjectSchemaFilter : AssetExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                schema.Example = ProjectInResponse("News-2020-0202");
            }
        }
    }
}
