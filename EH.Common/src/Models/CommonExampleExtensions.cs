/*
 * Extension helpers for reading OpenAPI operation descriptions and turning models into JSON nodes.
 * Response lookups go by status code and then content type, with the JSON variants fixing the type
 * to application/json, and ModelToOpenApi round-trips a model through its JSON text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Nodes;
using Microsoft.OpenApi;

namespace CYLAREX.EDIUS.Hub.Models;

[ExcludeFromCodeCoverage]
public static class CommonExampleExtensions
{
    public static bool TryGetJsonResponse(this OpenApiOperation operation, int statusCode, out OpenApiMediaType? mediaType)
    {
        return operation.TryGetResponseMediaType(statusCode, "application/json", out mediaType);
    }

    public static bool TryGetResponseMediaType(this OpenApiOperation operation, int statusCode, string contentType, out OpenApiMediaType? mediaType)
    {
        // Responses are keyed by the status code as text, so 200 is looked up as "200". A missing
        // code sets mediaType to null and returns false.
        if (operation.Responses.TryGetValue(statusCode.ToString(), out var res))
        {
            return res.Content.TryGetValue(contentType, out mediaType);
        }

        mediaType = default;
        return false;
    }

    public static bool TryGetJsonRequestBody(this OpenApiOperation operation, out OpenApiMediaType? mediaType)
    {
        return operation.RequestBody.Content.TryGetValue("application/json", out mediaType);
    }

    public static JsonNode ModelToOpenApi<T>(this T model)
    {
        return JsonNode.Parse(model!.SerializeToJsonString())!;
    }
}
