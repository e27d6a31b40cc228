/*
 * Describes the hub's server layout: the server list, the primary server id, an autodiscover host
 * name and optional load balancing settings, each able to deep copy itself. A separate patch type
 * carries only the primary server id as raw JSON.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

public class HubServer : IDeepCloneable<HubServer>
{
    public HubServer DeepClone()
    {
        return new HubServer
        {
            serverId = serverId,
            hostName = hostName,
            disableDnsServiceRegistering = disableDnsServiceRegistering,
        };
    }

    public string? serverId { get; set; }
    public string? hostName { get; set; }
    [SwaggerIgnore]
    public bool? disableDnsServiceRegistering { get; set; }
}

public class HubServerSettings : IDeepCloneable<HubServerSettings>
{
    /// <summary>
    /// Generic over the target type so HubServerSettingsResponse.Create can build its own subtype
    /// from plain settings. Only the four base properties are copied, with the nested settings and
    /// the server list copied through their own DeepClone paths.
    /// </summary>
    protected static T _DeepClone<T>(HubServerSettings v) where T:HubServerSettings, new()
    {
        return new T
        {
            primaryServerId = v.primaryServerId,
            autodiscoverHostName = v.autodiscoverHostName,
            microsoftNLB = v.microsoftNLB?.DeepClone(),
            servers = v.servers?.DeepCloneList(),
        };
    }

    public HubServerSettings DeepClone()
    {
        return _DeepClone<HubServerSettings>(this);
    }

    public string? primaryServerId { get; set; }
    public string? autodiscoverHostName { get; set; }
    public HubServerNLBSettings? microsoftNLB { get; set; }
    public List<HubServer>? servers { get; set; }
}

public class HubServerSettingsResponse : HubServerSettings
{
    public string? digest { get; set; }

    /// <summary>
    /// digest is not set by the shared copy, so it stays null until the caller assigns it.
    /// </summary>
    public static HubServerSettingsResponse Create(HubServerSettings sttg)
    {
        return _DeepClone<HubServerSettingsResponse>(sttg);
    }
}

public class HubServerSettingsPatch
{
    /// <summary>
    /// Kept as a JsonElement so a missing property (ValueKind Undefined) can be told apart from an
    /// explicit JSON null.
    /// </summary>
    public JsonElement primaryServerId { get; set; }
}

public class HubServerNLBSettings : IDeepCloneable<HubServerNLBSettings>
{
    public HubServerNLBSettings DeepClone()
    {
        return new HubServerNLBSettings
        {
            clusterIPAddress = clusterIPAddress,
            clusterName = clusterName,
        };
    }

    public string? clusterIPAddress { get; set; }
    [SwaggerIgnore]
    public string? clusterName { get; set; }
}
