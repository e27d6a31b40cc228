/*
 * Sets the JSON request-body example for attachment upload operations: a built attachment plus the
 * inline base64 content, which the schema example omits.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region AttachmentRequestOperationFilter
    [ExcludeFromCodeCoverage]
    public class AttachmentRequestOperationFilter : AttachmentExample, IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Operations without an application/json request body keep their example unchanged.
            if (operation.RequestBody.Content.TryGetValue("application/json", out var req))
            {
                var a = BuildAttachment();
                a.content = base64_jpeg;
                req.Example = a.ModelToOpenApi();
            }

        }
    }
    #endregion
}
