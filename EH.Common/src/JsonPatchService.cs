using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Json.Patch;
using Json.Pointer;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class JsonPatchService : IJsonPatchService
    {
        private readonly ILogger<JsonPatchService> logger;

        public JsonPatchService(ILogger<JsonPatchService> logger)
        {
            this.logger = logger;
        }

        public string ApplyJsonPatch(string target_json_str, JsonElement je_patch)
        {
            try
            {
                string json_patch_str = je_patch.SerializeToJsonString();
                // The patch element is converted to text and parsed again as a JsonPatch.
                var patch = JsonSerializer.Deserialize<JsonPatch>(json_patch_str);
                var node = JsonNode.Parse(target_json_str);
                // A failed apply (a test that does not match, a path that can't be reached) is
                // thrown, logged with both JSONs and rethrown.
                var updates = patch.Apply(node);
                if (updates.Error != null) throw new EHubException(EHubError.InvalidArg, updates.Error);
                return updates.Result.ToJsonString(EHCommonExtensions.CustomJsonSerializerOptions);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Failed to patch:\nTarget:\n{target_json_str}\nPatch:\n{je_patch.SerializeToJsonString()}\n");
                throw;
            }
        }
    }

    public static class JsonPatchExtensions
    {
        // The shared options leave null members out; the patch target keeps them, so that a patch
        // can replace, remove or test a member whose value is null.
        private static readonly JsonSerializerOptions targetOptions = new JsonSerializerOptions(EHCommonExtensions.CustomJsonSerializerOptions) { DefaultIgnoreCondition = JsonIgnoreCondition.Never };

        public static T ApplyJsonPatch<T>(this IJsonPatchService svc, T target, JsonElement patch)
        {
            // A round trip through JSON, so only the serialized members of T survive the patch.
            var json_str = JsonSerializer.Serialize<object>(target, targetOptions);
            var json2 = svc.ApplyJsonPatch(json_str, patch);
            return json2.DeserializeJsonString<T>();
        }
    }
}
