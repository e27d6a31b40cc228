/*
 * The request body for publishing one message: its subject, change payload and metadata.
 */
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;
using static CYLAREX.EDIUS.Hub.EHCommonExtensions;

namespace CYLAREX.EDIUS.Hub;

public class PublishMessageRequest
{
    public string subject { get; set; }
    [JsonIgnore]
    public IMessagePayload data { get; set; }
    /// <summary>
    /// Declaring the payload as object makes the serializer write its runtime type's members, not
    /// just those of the interface.
    /// </summary>
    [JsonInclude]
    [JsonPropertyName("data")]
    internal object _serializedData => data;
    public GenericObject metadata { get; set; }
}
