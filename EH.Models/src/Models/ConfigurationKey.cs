/*
 * Holds one configuration key and its raw JSON value; inherited is kept out of JSON and Swagger.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

[SwaggerSchemaFilter(typeof(KeySchemaFilter))]
public class ConfigurationKey
{
    public string? key { get; set; }
    public JsonElement? value { get; set; }
    [SwaggerIgnore]
    [JsonIgnore]
    public bool? inherited { get; set; }
}
