/*
 * Shared singleton that holds the published server status, an HTTP client for health checks, and
 * machine and environment facts. Status changes go through copy-on-write patches under a lock, so
 * subscribers always receive a complete new object.
 */
using EHServiceUtility;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class ApiGatewayServiceHelper : IApiGatewayServiceHelper2, IApiGatewayServiceHelper
    {
        private HttpClient httpClient;
        private ISystemContext systemContext;
        /// <summary>
        /// Subscribers observe this property; each assignment of Value publishes a new status.
        /// </summary>
        private AsyncObservableProperty<HubServerStatus> reactiveServerStatus
            = new AsyncObservableProperty<HubServerStatus>(new HubServerStatus());

        public ApiGatewayServiceHelper(IOptionsMonitor<ApiGatewaySettings> optApigwSttg,
            ISystemContext systemContext)
        {
            httpClient = new HttpClient(new HttpClientHandler());
            var hcInterval = optApigwSttg.CurrentValue.healthCheckInterval ?? ApiGatewaySettings.DefaultHealthCheckInterval;
            var hcTimeout = optApigwSttg.CurrentValue.healthCheckTimeout ?? ApiGatewaySettings.DefaultHealthCheckTimeout;
            // The timeout is the smaller of the health-check timeout and interval. With the
            // defaults of 2000 and 3000, that is 2000 ms, so a request never runs past the next
            // check.
            httpClient.Timeout = TimeSpan.FromMilliseconds(Math.Min(hcTimeout, hcInterval));
            this.systemContext = systemContext;
            StartupTicks = Environment.TickCount64;
        }
        public bool IsRunningOnServer => systemContext.IsRunningOnHubServer();
        public bool IsRunningOnFrameLightX => systemContext.IsRunningOnFrameLightX();
        public string MachineName => Environment.MachineName;
        public long CurrentTicks => Environment.TickCount64;
        public long StartupTicks { get; }
        public IObservable<HubServerStatus> ServerStatusProperty => reactiveServerStatus;
        public HubServerStatus ServerStatus => reactiveServerStatus.Value;
        /// <summary>
        /// The current status is deep-cloned, the clone is modified, and then it is published.
        /// Objects that were already published are never mutated. The lock serializes patches from
        /// the settings callback and the service loop.
        /// </summary>
        public HubServerStatus PatchServerStatus(Action<HubServerStatus> handler)
        {
            HubServerStatus newStat;
            lock (reactiveServerStatus)
            {
                newStat = reactiveServerStatus.Value.DeepClone();
                handler.Invoke(newStat);
                reactiveServerStatus.Value = newStat;
            }
            return newStat;
        }
        public void PatchServerSettingsFile(Action<JObject> handler)
        {
            ServerSettingsUtil.PatchServerSettingsFile(SettingsHelper.ServerSettingsFilePath, handler);
        }
        /// <summary>
        /// Failures become synthetic responses instead of exceptions: a transport error gives 503.
        /// A timeout or a cancellation through stoppingToken gives 408.
        /// </summary>
        public async Task<HttpResponseMessage> HttpGetAsync(Uri uri, CancellationToken stoppingToken)
        {
            try
            {
                return await httpClient.GetAsync(uri, stoppingToken).ConfigureAwait(false);
            }
            catch (HttpRequestException)
            {
                return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
            }
            catch (OperationCanceledException)
            {
                return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
        }
        /// <summary>
        /// Empty hooks: the background service calls them before each queue wait and on a fatal
        /// error.
        /// </summary>
        public void OnWaitForChange() { }
        public void OnCatchException(Exception ex) { }
    }
}
