/*
 * Defines the gateway timing settings with nullable overrides and defaults, registers the gateway
 * services for dependency injection, and provides helpers that decide DNS-SD and NLB behavior. It
 * also supplies fixed lists of status sections for iteration. The decisions depend on whether the
 * process runs on a hub server or on FrameLightX, and on whether this machine is the primary in a
 * redundant setup.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.DependencyInjection;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    /// <summary>
    /// A null property means the matching Default constant or Get method value applies.
    /// </summary>
    public class ApiGatewaySettings
    {
        public const int DefaultHealthCheckInterval = 3000;
        public const int DefaultHealthCheckTimeout = 2000;
        public const int DefaultServerDownTimeout = 15000;
        public const int DefaultIgnoreServerDownAtSystemStartup = 180000;
        public const int DefaultIgnoreServerDownAtServiceStartup = 0;

        /// <summary>
        /// The helper reads the health-check values as milliseconds.
        /// </summary>
        public int? healthCheckInterval { get; set; }
        public int? healthCheckTimeout { get; set; }
        public int? serverDownTimeout { get; set; }
        public int? serverDownTimeoutForRenderService { get; set; }
        public int? ignoreServerDownAtSystemStartup { get; set; }
        public int? ignoreServerDownAtServiceStartup { get; set; }
        public int? apiGatewayClientTimeout { get; set; }

        public int GetServerDownTimeout() => serverDownTimeout ?? DefaultServerDownTimeout;
        public int GetIgnoreServerDownAtSystemStartup() => ignoreServerDownAtSystemStartup ?? DefaultIgnoreServerDownAtSystemStartup;
        public int GetIgnoreServerDownAtServiceStartup() => ignoreServerDownAtServiceStartup ?? DefaultIgnoreServerDownAtServiceStartup;
    }

    public static class ApiGatewayUtil
    {
        /// <summary>
        /// The helper is registered once, and both interfaces resolve that same instance, so a
        /// status patched through one interface is visible through the other.
        /// </summary>
        public static IServiceCollection AddApiGatewayServices(this IServiceCollection services)
        {
            return services.AddHostedService<ApiGatewayBackgroundService>()
                .AddSingleton<ISystemContext>((_) => new SystemContext(new CommandInterface()))
                .AddSingleton<ApiGatewayServiceHelper>()
                .AddSingleton<IApiGatewayServiceHelper>(x => x.GetService<ApiGatewayServiceHelper>())
                .AddSingleton<IApiGatewayServiceHelper2>(x => x.GetService<ApiGatewayServiceHelper>())
                .AddSingleton<IApiGatewayClientFactory, ApiGatewayClientFactory>()
                .AddSingleton<INlbUtil, NlbUtilBridge>()
                .AddSingleton<IDnsUtil, DnsUtilBridge>()
                .AddSingleton<IHashService, HashService>();
        }

        /// <summary>
        /// Checks run in order: FrameLightX gives false, off-server gives true, and no redundancy
        /// gives true. A primary server gives true unless its disableDnsServiceRegistering flag is
        /// true. A non-primary redundant server gives false.
        /// </summary>
        public static bool IsDnsEnabled(this IApiGatewayServiceHelper apigwHelper, HubServerSettings sttg)
        {
            Models.HubServer runningServer;
            if (apigwHelper.IsRunningOnFrameLightX)
                return false;
            if (!apigwHelper.IsRunningOnServer)
                return true;
            if (!sttg.HasRedundant())
                return true;
            if (sttg.IsRunningOnPrimaryServer(apigwHelper.MachineName, out runningServer))
                return !(runningServer!.disableDnsServiceRegistering ?? false);
            return false;
        }
        /// <summary>
        /// On a server, the name falls back from autodiscoverHostName to the cluster name, then the
        /// cluster IP, then the machine name. For example, with an empty autodiscover name and
        /// cluster name "hubnlb", the result is "hubnlb". Off-server, the machine name is always
        /// used.
        /// </summary>
        public static string GetDnssdHostName(this IApiGatewayServiceHelper apigwHelper, HubServerSettings sttg)
        {
            string hostName = string.Empty;
            if (apigwHelper.IsRunningOnServer)
            {
                hostName = sttg.autodiscoverHostName;
                if (string.IsNullOrEmpty(hostName))
                    hostName = sttg.microsoftNLB?.clusterName;
                if (string.IsNullOrEmpty(hostName))
                    hostName = sttg.microsoftNLB?.clusterIPAddress;
                if (string.IsNullOrEmpty(hostName))
                    hostName = apigwHelper.MachineName;
            }
            else
            {
                hostName = apigwHelper.MachineName;
            }
            return hostName;
        }
        public static bool IsNLBEnabled(this HubServerSettings sttg)
        {
            return !string.IsNullOrEmpty(sttg.microsoftNLB?.clusterIPAddress);
        }

        public static string SafeToString(this Models.ApiGateway.ServerSettings? svr, string defaultAddress, int defaultPort)
        {
            var address = string.IsNullOrEmpty(svr?.address) ? defaultAddress : svr.address;
            var port = (svr is not null && svr.port is not null and not 0 ? svr.port : defaultPort);
            return $"{address}:{port}";
        }

        /// <summary>
        /// The four sync remotes are returned in a fixed order.
        /// </summary>
        public static HubServerStatus.SyncRemote[] GetCouchbaseSyncs(this HubServerStatus stat)
            => [stat.couchbaseServer.assetStore, stat.couchbaseServer.configStore, stat.couchbaseServer.identityService, stat.couchbaseServer.renderService];

        /// <summary>
        /// Pairs each of the eight local REST services with its service id, so callers can loop
        /// over them uniformly.
        /// </summary>
        public static (EHServiceUtility.serviceEnum serviceId, HubServerStatus.Service sttg)[] GetRestApiServices(this HubServerStatus stat)
        {
            return
                [
                (EHServiceUtility.serviceEnum.Render, stat.localServices.renderService),
                (EHServiceUtility.serviceEnum.Asset, stat.localServices.assetStore),
                (EHServiceUtility.serviceEnum.Message, stat.localServices.messageService),
                (EHServiceUtility.serviceEnum.Config, stat.localServices.configStore),
                (EHServiceUtility.serviceEnum.Host, stat.localServices.applicationHost),
                (EHServiceUtility.serviceEnum.Identity, stat.localServices.identityService),
                (EHServiceUtility.serviceEnum.AssetAdminEngine, stat.localServices.assetAdminEngine),
                (EHServiceUtility.serviceEnum.Queue, stat.localServices.queueService)
                ];
        }

        /// <summary>
        /// Only the four services typed as syncable are listed here.
        /// </summary>
        public static (EHServiceUtility.serviceEnum serviceId, HubServerStatus.SyncableService sttg)[] GetSyncableServices(this HubServerStatus stat)
        {
            return
                [
                (EHServiceUtility.serviceEnum.Render, stat.localServices.renderService),
                (EHServiceUtility.serviceEnum.Asset, stat.localServices.assetStore),
                (EHServiceUtility.serviceEnum.Config, stat.localServices.configStore),
                (EHServiceUtility.serviceEnum.Identity, stat.localServices.identityService),
                ];
        }
    }
}
