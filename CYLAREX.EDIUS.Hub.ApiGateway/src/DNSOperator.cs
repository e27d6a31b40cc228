/*
 * Registers the API gateway as a DNS-SD service and removes that registration on stop. StartDNSSD
 * registers only when DNS is enabled for the settings and keeps the returned context in a field
 * that StopDNSSD disposes. On a server with configured servers and NLB not enabled, it first
 * browses for gateway-server instances on those configured hosts and resolves each one. While any
 * instance resolves, it waits ten seconds and browses again, so this instance registers only after
 * no peer answers.
 */
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using Vanara.PInvoke;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    internal class DNSOperator
    {
        private ILogger logger;
        private IApiGatewayServiceHelper apigwHelper;
        private IDnsUtil dnsUtil;
        private string? registerHostName;
        /// <summary>
        /// Non-null only while a registration is held; StopDNSSD disposes and clears it, so a
        /// second stop does nothing.
        /// </summary>
        private DnsUtil.RegisterContext? registerContext;

        internal DNSOperator(ILogger logger, IApiGatewayServiceHelper apigwHelper, IDnsUtil dnsUtil)
        {
            this.logger = logger;
            this.apigwHelper = apigwHelper;
            this.dnsUtil = dnsUtil;
        }

        internal async Task<bool> StartDNSSD(HubServerSettings sttg, CancellationToken stoppingToken)
        {
            if (ApiGatewayUtil.IsDnsEnabled(apigwHelper, sttg))
            {
                logger.LogTrace("DNS Service Registering: Starting");
                registerContext = await RegisterService(sttg, stoppingToken).ConfigureAwait(false);
                // registerHostName is assigned inside RegisterService just before registering, so
                // it is current here.
                logger.LogInformation("DNS Service Registering: Started (" + registerHostName + ")");
            }
            // False when DNS is disabled and nothing was registered earlier.
            return registerContext is not null;
        }

        internal void StopDNSSD()
        {
            if (registerContext is not null)
            {
                logger.LogTrace("DNS Service Registering: Stopping");
                registerContext.Dispose();
                registerContext = null;
                logger.LogInformation("DNS Service Registering: Stopped");
            }
        }

        private async Task<DnsUtil.RegisterContext> RegisterService(HubServerSettings sttg, CancellationToken stoppingToken)
        {
            if (apigwHelper.IsRunningOnServer && !sttg.servers.IsNullOrEmpty() && !ApiGatewayUtil.IsNLBEnabled(sttg))
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    // Rebuilt each round, so instances seen in an earlier round are not resolved
                    // again unless they reappear.
                    var registeredServices = new HashSet<string>();
                    var alive = false;
                    {
                        using (var timer = new OnetimeTimerAwaitable())
                        using (var browseContext = dnsUtil.BrowseService(CommonAttribute.GetStringValue(ServiceNameEnum.ApiGatewayServer) + ".local", new()
                        {
                            OnError = err => timer.SetDueTime(0),
                            OnBrowse = svc =>
                            {
                                var server = sttg.FindByHostName(svc.hostName);
                                // Only instances whose host is among the configured servers and
                                // whose ttl is nonzero are collected.
                                if (server is not null && svc.ttl > 0u)
                                {
                                    registeredServices.Add(svc.instanceName);
                                }
                                // Each result pushes the deadline to 500 ms, so browsing ends 500
                                // ms after the last result, after 3 s if none arrives, or at once
                                // on error.
                                timer.SetDueTime(500);
                            }
                        }))
                        {
                            timer.SetDueTime(3000);
                            await timer.WaitAsync(stoppingToken).ConfigureAwait(false);
                        }
                    }
                    if (registeredServices.Count > 0)
                    {
                        alive = false;
                        foreach (var svr in registeredServices)
                        {
                            logger.LogWarning("DNS Service found: " + svr);
                            // Each instance gets its own timer of up to 3 s, ended early by a
                            // resolve or an error, so n instances can take up to n × 3 s.
                            using var timer = new OnetimeTimerAwaitable();
                            using var resovleContext = dnsUtil.ResolveService(svr, new()
                            {
                                OnError = err => timer.SetDueTime(0),
                                OnResolve = svc =>
                                {
                                    alive = true;
                                    timer.SetDueTime(0);
                                }
                            });
                            timer.SetDueTime(3000);
                            await timer.WaitAsync(stoppingToken).ConfigureAwait(false);
                        }
                        // If one instance resolves, the whole set counts as alive.
                        if (alive)
                        {
                            // A peer still answers, so registration waits 10 s and then starts a
                            // fresh browse round.
                            await Task.Delay(10000, stoppingToken).ConfigureAwait(false);
                            continue;
                        }
                    }
                    break;
                }
            }

            // Throws if stopping was requested during the waits, so no registration is made.
            stoppingToken.ThrowIfCancellationRequested();
            registerHostName = ApiGatewayUtil.GetDnssdHostName(apigwHelper, sttg);
            return RegisterService(apigwHelper.MachineName, registerHostName);
        }

        private DnsUtil.RegisterContext RegisterService(string instanceName, string hostName)
        {
            var port = EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, true);
            var address = EHServiceUtil.GetServiceAddressSetting(serviceEnum.Gateway);
            // The service type differs between server and non-server mode, giving
            // "<instance>.<type>.local".
            var dns_name = instanceName + "." + CommonAttribute.GetStringValue(apigwHelper.IsRunningOnServer ? ServiceNameEnum.ApiGatewayServer : ServiceNameEnum.ApiGateway) + ".local";
            return dnsUtil.RegisterService(dns_name, hostName, address, port);
        }
    }
}
