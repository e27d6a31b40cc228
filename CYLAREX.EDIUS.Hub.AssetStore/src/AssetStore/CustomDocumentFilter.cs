/*
 * Runs the base Swagger document filter, then calls ReplacePaths with the asset API prefix, the
 * http scheme and a localhost host and port.
 */
using Microsoft.OpenApi;

using Swashbuckle.AspNetCore.SwaggerGen;

using CYLAREX.EDIUS.Hub.Models;


namespace CYLAREX.EDIUS.Hub.AssetStore;

public class CustomDocumentFilter : SwaggerDocumentFilter {

    public override void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context) {
        base.Apply(swaggerDoc, context);

        // edius-hub/asset/v1
        ReplacePaths(swaggerDoc, "edius-hub/asset/v1/", "http", "localhost:1225");
    }
}
