using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

/// <summary>
/// Each marker attribute allows one type to route change and document-type handling.
/// </summary>
[SwaggerSchemaFilter(typeof(ConfigurationSchemaFilter))]
[ChangeType(ChangeType.Configuration)]
[ConfigDocType(ConfigDocType.Config)]
public class ConfigurationResource : IConfigDocument
{
    /// <summary>
    /// The ID of the Configuration.
    /// </summary>
    [SwaggerSchema(ReadOnly = true)]
    public string? id { get; set; }

    /// <summary>
    /// The current revision of the Configuration.
    /// </summary>
    public string? rev { get; set; }

    /// <summary>
    /// Indicator as to when the Configuration was created.
    /// </summary>
    [SwaggerSchema(ReadOnly = true)]
    public DateTime? created { get; set; }

    /// <summary>
    /// Indicator as to when the Configuration was updated.
    /// </summary>
    [SwaggerSchema(ReadOnly = true)]
    public DateTime? modified { get; set; }

    /// <summary>
    /// Indicator of the type of configuration this instance represents.
    /// </summary>
    public ConfigurationType? configurationType { get; set; }

    /// <summary>
    /// The user that created or last modifed the Configuration.
    /// </summary>
    [SwaggerSchema(ReadOnly = true)]
    public string? user { get; set; }

    /// <summary>
    /// The identifier of the machine class this configuration belongs to.
    /// </summary>
    public string? classId { get; set; }

    /// <summary>
    /// The logical environment this Configuration is represents.
    /// </summary>
    [JsonPropertyName("environment")]
    public string? workspace { get; set; }

    /// <summary>
    /// Container of the key/value pairs in this Configuration.
    /// </summary>
    public List<ConfigurationKey>? keys { get; set; }
}
