/*
 * Request and result shapes for plain and grouped searches, with queries and sort orders kept as
 * raw JSON elements.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models;

public class SearchQuery
{
    /// <summary>
    /// Negative orders place startAt (-3), maxResults (-2) and query (-1) ahead of unordered
    /// properties such as orderBy in SearchRequest.
    /// </summary>
    [JsonPropertyOrder(-1)]
    public JsonElement? query { get; set; }
    [JsonPropertyOrder(-3)]
    public int? startAt { get; set; }
    [JsonPropertyOrder(-2)]
    public int? maxResults { get; set; }
}

public class SearchRequest : SearchQuery
{
    public JsonElement? orderBy { get; set; }
}

public class SearchResult
{
    /// <summary>
    /// startAt and total serialize before unordered properties, so in SearchGroupResult they come
    /// before results.
    /// </summary>
    [JsonPropertyOrder(-2)]
    public int? startAt { get; set; }
    [JsonPropertyOrder(-1)]
    public int? total { get; set; }
}

public class SearchGroupRequest
{
    public JsonElement? query { get; set; }
    public List<string>? groupBy { get; set; }
    public int? startAt { get; set; }
    public int? maxResults { get; set; }
}

public class SearchGroupItem
{
    public JsonElement[]? value { get; set; }
    public int count { get; set; }
}

public class SearchGroupResult : SearchResult
{
    public List<SearchGroupItem>? results { get; set; }
}
