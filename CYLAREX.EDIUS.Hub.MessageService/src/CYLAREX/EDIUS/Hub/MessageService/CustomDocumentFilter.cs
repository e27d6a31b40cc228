/*
 * Adjusts the generated OpenAPI document: after the base filter runs, ReplacePaths is given the
 * "edius-hub/message/v1/" prefix, the http scheme and host localhost:1226.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.MessageService;

public class CustomDocumentFilter : SwaggerDocumentFilter
{
    public override void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
    {
        base.Apply(swaggerDoc, context);
        ReplacePaths(swaggerDoc, "edius-hub/message/v1/", "http", "localhost:1226");
    }
}
