/*
 * Builds Change lists for a document after a database operation, choosing Delete, Create or
 * Update. For updates, it compares the JSON of the former and new models and keeps the JSON
 * Pointer paths that differ.
 */
using CYLAREX.EDIUS.Hub.Repository;
using Json.Patch;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CYLAREX.EDIUS.Hub.Models;

public static class MakeChangeExtension
{
    /// <summary>
    /// Always a Delete change. The model's current state and the operation result are passed on
    /// unchanged.
    /// </summary>
    public static List<Change>? MakeRemoveChangeFrom<T>(this T model, IDbOperationResult result, string? queueName = null) where T : class, IDocument, IIDHolder
    {
        return model.GetChangeForDocument<T>(ChangeOperation.Delete, result, queueName: queueName);
    }

    /// <summary>
    /// Change of a saved document: Create when there is no former model, else Update with the JSON
    /// Pointer paths that differ from the former model.
    /// </summary>
    public static List<Change>? MakeChangeFrom<T>(this T model, T? former, IDbOperationResult result, string? queueName = null) where T : class, IDocument, IIDHolder
    {
        if (former == null)
            return model.GetChangeForDocument<T>(ChangeOperation.Create, result, queueName: queueName);

        return model.GetChangeForDocument<T>(ChangeOperation.Update, result, former, paths: model.GetJsonPointers(former), queueName: queueName);
    }

    public static List<string> GetJsonPointers(this IDocument after, IDocument before)
    {
#pragma warning disable IL3050 // Calling members annotated with 'RequiresDynamicCodeAttribute'
        JsonNode? beforeJ = JsonNode.Parse(before.SerializeToJsonString())!;
        JsonNode? afterJ = JsonNode.Parse(after.SerializeToJsonString())!;
        // Creates a JSON Patch from old to new and keeps each operation's path except "/rev". If
        // only the name and the revision changed, the result is ["/name"].
        var changePath = beforeJ.CreatePatch(afterJ).Operations.Select(x => x.Path.ToString()).Where(x => string.Compare(x, "/rev") != 0);
        return changePath.ToList();

    }
}
