/*
 * Builds sample publish and subscribe messages and attaches them as OpenAPI examples.
 * MessageExample holds the builders, and each filter inherits from it to call them. One filter
 * sets the example on an operation's JSON request body, one shows a batch of two publish messages,
 * and one shows a subscribe result. Every sample uses the same small data payload from
 * MessageData.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ExcludeFromCodeCoverage]
    public class MessageExample : CommonExample
    {
        /// <summary>
        /// Produces the payload {"example": "example-message"} as a JsonElement, which every sample
        /// below shares.
        /// </summary>
        public static JsonElement MessageData()
        {
            return new Dictionary<string, dynamic> { { "example", "example-message" } }.ObjectToJsonElement();
        }
        public PublishMessage BuildPublishMessage(string subject, JsonElement data)
        {
            return new PublishMessage
            {
                subject = subject,
                data = RawJsonValue.FromJsonElement(data),
            };
        }
        public SubscribeMessage BuildSubscribeMessage(string sequence, string subject, DateTime published, JsonElement data)
        {
            // published goes through ToUniversalTime. Utc values pass through unchanged, while
            // Local and Unspecified values are treated as local time and shifted.
            return new SubscribeMessage
            {
                sequence = sequence,
                subject = subject,
                published = published.ToUniversalTime(),
                data = RawJsonValue.FromJsonElement(data)
            };
        }
        public SubscribeResult BuildSubscribeResult(string nextSequence, IEnumerable<SubscribeMessage> messages)
        {
            // A null message sequence stays null. Otherwise it is materialized into a list.
            return new SubscribeResult
            {
                nextSequence = nextSequence,
                messages = messages == null ? null : messages.ToList()
            };
        }
    }
    [ExcludeFromCodeCoverage]
    public class PublishOperationFilter : MessageExample, IOperationFilter
    {
        public void Apply(Microsoft.OpenApi.OpenApiOperation operation, OperationFilterContext context)
        {
            // Only a body offered as application/json gets the example. Other media types are left
            // as they are.
            if (operation.RequestBody.Content.TryGetValue("application/json", out var body))
            {
                body.Example = MessageData().ModelToOpenApi();
            }
        }
    }
    [ExcludeFromCodeCoverage]
    public class PublishRequestFilter : MessageExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                schema.Example = new PublishMessage[] {
                    BuildPublishMessage("test.example", MessageData()),
                    BuildPublishMessage("test.example", MessageData()),
                }.ModelToOpenApi();
            }
        }
    }
    [ExcludeFromCodeCoverage]
    public class SubscribeResultFilter : MessageExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // nextSequence 00000003 is the one after the last returned message, 00000002. The
                // two publish times are one millisecond apart.
                schema.Example = BuildSubscribeResult("00000003", new SubscribeMessage[]
                {
                    BuildSubscribeMessage("00000001","test.example", new DateTime(2021,9,16,0,58,15,38,DateTimeKind.Utc),MessageData()),
                    BuildSubscribeMessage("00000002","test.example", new DateTime(2021,9,16,0,58,15,39,DateTimeKind.Utc),MessageData()),
                }).ModelToOpenApi();
            }
        }
    }
}
