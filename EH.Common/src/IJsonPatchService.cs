/*
 * Applies a JsonElement patch to a JSON string and returns the result as a string.
 */
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub
{
    public interface IJsonPatchService
    {
        string ApplyJsonPatch(string target_json_str, JsonElement patch);
    }
}
