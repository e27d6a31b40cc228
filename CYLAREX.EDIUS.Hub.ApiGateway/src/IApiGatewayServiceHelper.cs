/*
 * Declares what a gateway service can ask of its host: host and server state, callback-based edits
 * to the server status and the settings JSON, cancellable HTTP GETs, and hooks for waits and
 * exceptions. The derived contract adds pushed status updates.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public interface IApiGatewayServiceHelper
    {
        bool IsRunningOnServer { get; }
        bool IsRunningOnFrameLightX { get; }
        string MachineName { get; }
        long CurrentTicks { get; }
        long StartupTicks { get; }
        HubServerStatus ServerStatus { get; }
        HubServerStatus PatchServerStatus(Action<HubServerStatus> handler);
        /// <summary>
        /// The handler receives the settings as a mutable JObject instead of a replacement value.
        /// </summary>
        void PatchServerSettingsFile(Action<JObject> handler);
        Task<HttpResponseMessage> HttpGetAsync(Uri uri, CancellationToken stoppingToken);
        void OnWaitForChange();
        void OnCatchException(Exception ex);
    }
    public interface IApiGatewayServiceHelper2 : IApiGatewayServiceHelper
    {
        /// <summary>
        /// Subscribers receive status values as they are pushed, without polling ServerStatus.
        /// </summary>
        IObservable<HubServerStatus> ServerStatusProperty { get; }
    }
}
