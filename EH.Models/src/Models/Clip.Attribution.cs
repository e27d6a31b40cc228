/*
 * Declares the stored data of a clip: its id, type, source asset, in/out sources, metadata and
 * attachments. It also holds parent asset id, revision and modified time, which the Swagger schema
 * marks read-only.
 */
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

public partial class Clip
{
    [SwaggerDescription("ID of the Clip")]
    public string? id { get; set; }

    public ClipType? clipType { get; set; }

    [SwaggerDescription("Asset ID of the source asset")]
    public string? sourceId { get; set; }

    [SwaggerDescription("In/Out information for the clip")]
    public List<ClipSource>? sources { get; set; }

    public Metadata? metadata { get; set; }

    public List<Attachment>? attachments { get; set; }

    /// <summary>
    /// Original always yields null and, like Alternative, is excluded from JSON and from the
    /// Swagger schema.
    /// </summary>
    [SwaggerIgnore]
    [JsonIgnore]
    public Metadata? Original => null;

    /// <summary>
    /// Alternative aliases metadata, so writing either changes both.
    /// </summary>
    [SwaggerIgnore]
    [JsonIgnore]
    public Metadata? Alternative { get => metadata; set => metadata = value; }

    [SwaggerDescription("ID of the parent asset")]
    [SwaggerReadOnly]
    public string? assetId { get; set; }

    [SwaggerDescription("Revision of the parent asset")]
    [SwaggerReadOnly]
    public string? assetRev { get; set; }

    [SwaggerReadOnly]
    public DateTime? modified { get; set; }
}
