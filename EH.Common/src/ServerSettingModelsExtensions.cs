/*
 * Queries the configured hub server list to find the primary entry, match entries by id or host
 * name, and decide whether this machine is the primary. Server ids are compared case-sensitively
 * and host names case-insensitively. A null server list gives null or an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub;

public static class ServerSettingModelsExtensions
{
    /// <summary>
    /// An entry with an empty serverId is never primary, even when primaryServerId is also empty.
    /// </summary>
    public static HubServer? GetPrimaryServer(this HubServerSettings sttg) => sttg.servers?.Find(x => !string.IsNullOrEmpty(x.serverId) && x.serverId == sttg.primaryServerId);

    public static HubServer? FindByServerId(this HubServerSettings sttg, string serverId) => sttg.servers?.Find(x => x.serverId == serverId);

    public static HubServer? FindByHostName(this HubServerSettings sttg, string hostName) => sttg.servers?.Find(x => string.Compare(x.hostName, hostName, ignoreCase: true) == 0);

    public static IEnumerable<HubServer> EnumOtherServers(this HubServerSettings sttg, string myHostName)
        => sttg.servers?.Where(x => string.Compare(x.hostName, myHostName, ignoreCase: true) != 0) ?? Enumerable.Empty<HubServer>();

    /// <summary>
    /// Any list for which IsNullOrEmpty is false counts, even a single entry, and the entries
    /// themselves are not inspected.
    /// </summary>
    public static bool HasRedundant(this HubServerSettings? sttg)
    {
        if (sttg == null || sttg.servers.IsNullOrEmpty()) return false;
        return true;
    }

    public static bool IsRunningOnPrimaryServer(this HubServerSettings sttg, string myHostName)
        => IsRunningOnPrimaryServer(sttg, myHostName, out _);

    public static bool IsRunningOnPrimaryServer(this HubServerSettings sttg, string myHostName, out HubServer? server)
    {
        server = sttg.GetPrimaryServer();
        // With no primary entry configured, no host counts as primary.
        if (server == null) return false;
        return string.Compare(server.hostName, myHostName, ignoreCase: true) == 0;
    }

    public static IServiceCollection ConfigureServerSettings(this IServiceCollection services, IConfiguration config)
    {
        // Binds the hubServer section to the HubServerSettings options.
        return services.Configure<HubServerSettings>(config.GetSection(ServerSettingsUtil.ServerSettingsKey));
    }
}
