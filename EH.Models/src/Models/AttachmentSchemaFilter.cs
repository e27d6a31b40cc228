/*
 * Sets the Attachment schema example to a stored attachment. It adds the server-side fields (id,
 * length, modified time, owning asset and its revision) on top of the shared attachment, with IDs
 * taken from fixed pools.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ExcludeFromCodeCoverage]
    public class AttachmentSchemaFilter : AttachmentExample, ISchemaFilter
    {
        private class AttachmentExampleIDService : ExampleIDService
        {
            /// <summary>
            /// Each service instance pops from its own pool seeded with one ID, and a new instance
            /// is built per Apply, so the example IDs start from the same seed every time.
            /// </summary>
            private readonly Pool assetIds = new Pool2("37a2a9bb722441818011f12ffa85e458");
            private readonly Pool attachIds = new Pool2("51fe27adef14430f8294cd6c79008e7e");
            public override string CreateNewAssetID() => assetIds.pop();
            public override string CreateNewAttachmentID() => attachIds.pop();
        }

        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // Only the concrete OpenApiSchema accepts an example here; other IOpenApiSchema
            // implementations pass through untouched.
            if (abstSchema is OpenApiSchema schema)
            {
                var es = new AttachmentExampleIDService();
                var a = BuildAttachment();
                a.id = es.CreateNewAttachmentID();
                a.contentLength = 841;
                a.modified = new DateTime(2021, 8, 20, 21, 38, 32, 334, DateTimeKind.Utc);
                a.assetId = es.CreateNewAssetID();
                a.assetRev = "1-c642f3e356cb4398bc4fadaf8ff90cc8";
                schema.Example = a.ModelToOpenApi();
            }
        }
    }
}
