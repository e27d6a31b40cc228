/*
 * Swagger document filter that passes each generated OpenAPI document to
 * SwaggerDocumentFilter.ReplacePaths, with a fixed path prefix, scheme and local host and port.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.ConfigStore;

public class CustomDocumentFilter : IDocumentFilter
{
    public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
    {
        SwaggerDocumentFilter.ReplacePaths(swaggerDoc, "edius-hub/config/v1/", "http", "localhost:1227");
    }
}
