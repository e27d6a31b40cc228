/*
 * Base document whose negative JsonPropertyOrder values serialize id, rev, created and modified
 * first, in that order, ahead of derived-class properties at the default order of zero.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public abstract class RenderServiceDocument : IDocument
    {
        [JsonPropertyOrder(-104)]
        public string? id { get; set; }

        [JsonPropertyOrder(-103)]
        public string? rev { get; set; }

        [JsonPropertyOrder(-102)]
        [SwaggerSchema(ReadOnly = true)]
        public DateTime? created { get; set; }

        [JsonPropertyOrder(-101)]
        [SwaggerSchema(ReadOnly = true)]
        public DateTime? modified { get; set; }
    }
}
