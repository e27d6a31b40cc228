/*
 * Keeps DNS service discovery registration and network load balancing participation in step with
 * the hub server settings while the host runs. Settings changes arrive through the options monitor
 * callback, which pushes them into one blocking queue. The same queue is handed to the NLB
 * operator, and the loop below drains it one item at a time, so settings and node reactions never
 * run concurrently. Startup runs in a fixed order: status watcher, NLB, primary-server
 * reconciliation when there is no NLB, DNS-SD, then one status patch. On stop or failure, all
 * three components are stopped and the DNS and NLB fields are cleared from the shared server
 * status.
 */
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.ApiGateway;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class ApiGatewayBackgroundService : BackgroundService
    {
        private readonly ILogger<ApiGatewayBackgroundService> logger;
        private IOptionsMonitor<HubServerSettings> optHubServer;
        private IOptionsMonitor<ApiGatewaySettings> optApigwSttg;
        private IApiGatewayServiceHelper apigwHelper;
        private IApiGatewayClientFactory apigwClientFactory;
        private IDnsUtil dnsUtil;
        private INlbUtil nlbUtil;

        public ApiGatewayBackgroundService(IOptionsMonitor<HubServerSettings> optHubServer, IOptionsMonitor<ApiGatewaySettings> optApigwSttg,
            ILogger<ApiGatewayBackgroundService> logger, IApiGatewayServiceHelper apigwHelper, IApiGatewayClientFactory apigwClientFactory,
            IDnsUtil dnsUtil, INlbUtil nlbUtil)
        {
            this.logger = logger;
            this.optHubServer = optHubServer;
            this.optApigwSttg = optApigwSttg;
            this.apigwHelper = apigwHelper;
            this.apigwClientFactory = apigwClientFactory;
            this.dnsUtil = dnsUtil;
            this.nlbUtil = nlbUtil;
        }
        public override void Dispose()
        {

            base.Dispose();
        }
        /// <summary>
        /// The state carried between iterations is the last applied settings and the last NLB node
        /// status. Each queue item is compared against that state, and only the components whose
        /// relevant inputs changed are restarted.
        /// </summary>
        protected async override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The nested usings dispose the change subscription before the queue, so the callback
            // can no longer push into a disposed queue.
            using (var queue = new BlockingQueue<(HubServerSettings? sttg, NlbUtil.Node? node)>())
            using (optHubServer.OnChange((current) =>
            {
                logger.LogTrace("serversettings changed:");
                // The item has a null node, so the loop treats it only as a settings change.
                queue.Push((current, null));
                // The primary server id is patched here, straight away, so the published status
                // shows the new primary before the loop has processed the queued settings.
                if (apigwHelper.ServerStatus.primaryServerId != current.primaryServerId)
                {
                    apigwHelper.PatchServerStatus((stat) =>
                    {
                        stat.primaryServerId = current.primaryServerId;
                    });
                }
            }))
            {
                // These are created outside the try block so the finally block can always stop
                // them.
                var statusWatcher = new ServerStatusWatcher(logger, apigwHelper, apigwClientFactory, optApigwSttg);
                var dns = new DNSOperator(logger, apigwHelper, dnsUtil);
                var nlb = new NLBOperator(logger, apigwHelper, apigwClientFactory, nlbUtil);
                try
                {
                    var lastSetting = optHubServer.CurrentValue;
                    // When the gateway client timeout is unset, 10000 is used.
                    apigwClientFactory.HttpTimeout = optApigwSttg.CurrentValue.apiGatewayClientTimeout ?? 10000;
                    statusWatcher.Start(lastSetting);
                    // The first start passes true; a restart after NLB is toggled passes false.
                    var lastNodeStatus = await nlb.StartWorkingWithNLB(queue, lastSetting, true, stoppingToken).ConfigureAwait(false);
                    // Peers are consulted only when NLB reported Invalid and the settings carry no
                    // cluster IP address.
                    if (lastNodeStatus == NlbUtil.Code.Invalid && !lastSetting.IsNLBEnabled())
                    {
                        // If nlb.StartWorkingWithNLB throws an exception, this operation will not be executed.
                        await OnStartupWoNLB(lastSetting, stoppingToken).ConfigureAwait(false);
                    }
                    var dnssdStarted = await dns.StartDNSSD(lastSetting, stoppingToken).ConfigureAwait(false);
                    apigwHelper.PatchServerStatus((stat) =>
                    {
                        stat.primaryServerId = lastSetting.primaryServerId;
                        stat.dnsRegisterServiceEnabled = dnssdStarted;
                        stat.nlbNodeStatus = lastNodeStatus.ToString();
                    });
                    while (!stoppingToken.IsCancellationRequested)
                    {
                        apigwHelper.OnWaitForChange();
                        // When stoppingToken is cancelled, this throws OperationCanceledException,
                        // which the empty catch below absorbs so the service ends quietly.
                        var item = await queue.PopAsync(stoppingToken).ConfigureAwait(false);
                        if (item.sttg is not null)
                        {
                            var current = item.sttg;
                            // DNS-SD is restarted when its enabled state flips, or when it stays
                            // enabled and the host name changes. For example, if DNS is enabled in
                            // both settings and the name goes from "hubA" to "hubB", it restarts.
                            // If DNS is disabled in both, a name change is ignored.
                            if (apigwHelper.IsDnsEnabled(lastSetting) != apigwHelper.IsDnsEnabled(current) ||
                                (apigwHelper.IsDnsEnabled(current) && apigwHelper.GetDnssdHostName(lastSetting) != apigwHelper.GetDnssdHostName(current)))
                            {
                                dns.StopDNSSD();
                                dnssdStarted = await dns.StartDNSSD(current, stoppingToken).ConfigureAwait(false);
                                apigwHelper.PatchServerStatus((stat) => stat.dnsRegisterServiceEnabled = dnssdStarted);
                            }
                            // NLB counts as enabled when the cluster IP address is non-empty, so
                            // only adding or removing that address restarts NLB work.
                            if (lastSetting.IsNLBEnabled() != current.IsNLBEnabled())
                            {
                                nlb.StopWorkingWithNLB();
                                lastNodeStatus = await nlb.StartWorkingWithNLB(queue, current, false, stoppingToken).ConfigureAwait(false);
                                apigwHelper.PatchServerStatus((stat) => stat.nlbNodeStatus = lastNodeStatus.ToString());
                            }
                            if (lastSetting.IsRunningOnPrimaryServer(apigwHelper.MachineName) != current.IsRunningOnPrimaryServer(apigwHelper.MachineName))
                            {
                                await nlb.OnPrimaryServerChanged(current, stoppingToken).ConfigureAwait(false);
                            }

                            // lastSetting is updated only after all three comparisons, because
                            // each of them needs the previous value.
                            lastSetting = current;
                        }

                        if (item.node is not null)
                        {
                            var current = item.node;
                            // Timeout reports are skipped, so lastNodeStatus keeps its previous
                            // value and the status is not patched.
                            if (current.StatusCode != NlbUtil.Code.WLBS_TIMEOUT)
                            {
                                // The previous status is passed before it is overwritten, so the
                                // operator can react to the transition.
                                await nlb.OnNLBNodeChanged(current, lastNodeStatus, lastSetting, stoppingToken).ConfigureAwait(false);
                                lastNodeStatus = current.StatusCode;
                                apigwHelper.PatchServerStatus((stat) => stat.nlbNodeStatus = lastNodeStatus.ToString());
                            }
                        }
                    }
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    // Non-cancellation errors are logged and passed to the helper hook, then
                    // rethrown so the host sees the failure.
                    logger.LogError(ex, "Error occured while Execute");
                    apigwHelper.OnCatchException(ex);
                    throw;
                }
                finally
                {
                    // Cleanup runs on every exit path: the watcher is awaited, then DNS and NLB
                    // are stopped, and finally their status fields are set to null.
                    await statusWatcher.Stop();
                    dns.StopDNSSD();
                    nlb.StopWorkingWithNLB();
                    apigwHelper.PatchServerStatus((stat) =>
                    {
                        stat.dnsRegisterServiceEnabled = null;
                        stat.nlbNodeStatus = null;
                    });
                }
            }
        }

        public override Task StartAsync(CancellationToken cancellationToken)
        {
            return base.StartAsync(cancellationToken);
        }
        public override Task StopAsync(CancellationToken cancellationToken)
        {
            return base.StopAsync(cancellationToken);
        }

        /// <summary>
        /// Without NLB, this asks each other server for its settings and adopts or clears the
        /// primary server id. At most one change is written.
        /// </summary>
        private async Task OnStartupWoNLB(HubServerSettings sttg, CancellationToken stoppingToken)
        {
            // MachineName comes from Environment.MachineName in the helper, hence the
            // null-forgiving operator.
            foreach (var svr in sttg.EnumOtherServers(apigwHelper.MachineName!))
            {
                string? primaryServerId = null;
                try
                {
                    HubServerSettingsResponse resp =
                        await apigwClientFactory.Create(svr).GetServerSettings(null, null, stoppingToken).ConfigureAwait(false);
                    if (sttg.primaryServerId != resp.primaryServerId)
                    {
                        // The peer's id is adopted when this machine believes it is primary, or
                        // has no primary, and the peer does not name this machine as primary. For
                        // example, local "" with peer "srv2" gives "srv2". Any other mismatch
                        // clears the id to an empty string.
                        if ((sttg.IsRunningOnPrimaryServer(apigwHelper.MachineName!) || string.IsNullOrEmpty(sttg.primaryServerId))
                            && !resp.IsRunningOnPrimaryServer(apigwHelper.MachineName!))
                        {
                            // Firstly, use other server settings if this server running without NLB.
                            logger.LogInformation($"Adjust server settings: primaryServerId: '{sttg.primaryServerId}' to '{resp.primaryServerId}' on '{svr.hostName}'");
                            primaryServerId = resp.primaryServerId;
                        }
                        else
                        {
                            // Secondly(maybe change NIC status from disconnected to connected), set string.Empty
                            primaryServerId = string.Empty;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed peer clears the id only when this machine is not primary and an id
                    // is set. Otherwise primaryServerId stays null and the next server is tried.
                    logger.LogWarning(ex, $"Failed to retrieve server settings from '{svr.hostName}'.");
                    if (!sttg.IsRunningOnPrimaryServer(apigwHelper.MachineName!) && !string.IsNullOrEmpty(sttg.primaryServerId))
                    {
                        // Thirdly(maybe change NIC status from connected to disconnected), set string.Empty if it could not get the server settings from other server.
                        primaryServerId = string.Empty;
                    }
                }
                // Both the settings file and the passed object are updated. The object is the
                // caller's lastSetting, so the later DNS-SD start and status patch see the new id.
                if (primaryServerId is not null && sttg.primaryServerId != primaryServerId)
                {
                    apigwHelper.PatchServerSettingsFile((jobj) => jobj["primaryServerId"] = primaryServerId);
                    sttg.primaryServerId = primaryServerId;
                    // primaryServerId of other servers should be the same contents. So stop checking other servers.
                    break;
                }
            }
        }
    }
}
