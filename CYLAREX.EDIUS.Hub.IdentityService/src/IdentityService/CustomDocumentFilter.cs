/*
 * A Swagger document filter that rewrites the paths of the generated OpenAPI document through
 * SwaggerDocumentFilter.ReplacePaths, using a fixed route prefix, scheme and host.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class CustomDocumentFilter : IDocumentFilter
    {
        public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
            SwaggerDocumentFilter.ReplacePaths(swaggerDoc, "edius-hub/identity/v1/", "https", "localhost:1231");
        }
    }
}
