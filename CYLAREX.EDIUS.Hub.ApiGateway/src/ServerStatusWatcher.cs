/*
 * Runs a background loop that keeps the shared server status current. Start launches Watch only
 * when the helper reports it runs on the server. Watch first patches fixed addresses, bucket names
 * and service URLs into the status. Each round it then probes the sync gateway, its per-bucket
 * endpoints, every REST service's health check and the floating license server. The results are
 * written back through PatchServerStatus, then the loop waits out the remainder of the interval.
 * Stop cancels the token and awaits the loop; a second Start is ignored until Stop has finished.
 */
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.ApiGateway;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Ocelot.Configuration;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    internal class ServerStatusWatcher
    {
        private ILogger logger;
        private IOptionsMonitor<ApiGatewaySettings> optApigwSttg;
        private IApiGatewayServiceHelper apigwHelper;
        private IApiGatewayClientFactory factory;
        /// <summary>
        /// Non-null exactly while a watch loop is running; Start and Stop test it to stay
        /// idempotent.
        /// </summary>
        private Task? watcher = null;
        /// <summary>
        /// Created by Start and disposed by Stop, so it lives exactly as long as the loop.
        /// </summary>
        private CancellationTokenSource? stoppingCts = null;

        internal ServerStatusWatcher(
            ILogger logger, IApiGatewayServiceHelper apigwHelper,
            IApiGatewayClientFactory factory, IOptionsMonitor<ApiGatewaySettings> optApigwSttg
        ) {
            this.logger = logger;
            this.optApigwSttg = optApigwSttg;
            this.apigwHelper = apigwHelper;
            this.factory = factory;
        }

        internal void Start(HubServerSettings sttg) {
            // Watch is not awaited here. Its synchronous part, the initial status patch, runs on
            // the caller's thread until the first await.
            if(apigwHelper.IsRunningOnServer && watcher == null) {
                stoppingCts = new();
                watcher = Watch(stoppingCts.Token);
                logger.LogInformation("Status Watcher: Started");
            }
        }

        internal async Task Stop() {
            if(watcher != null) {
                logger.LogTrace("Status Watcher: Stopping");
                // Cancel before awaiting, so the pending delay or HTTP call ends. Watch swallows
                // the resulting OperationCanceledException, so this await completes normally. Any
                // other error Watch rethrew surfaces here instead. The token source is disposed
                // only after the loop has ended.
                stoppingCts!.Cancel();
                await watcher.ConfigureAwait(false);
                watcher = null;
                stoppingCts.Dispose();
                logger.LogTrace("Status Watcher: Stopped");
            }
        }

        private async Task Watch(CancellationToken stoppingToken)
        {
            // One-time seeding before the loop. It fills the license server and sync gateway
            // addresses from the static settings and the machine name. It also sets fixed bucket
            // names and the REST service base URLs, and marks the gateway itself available.
            apigwHelper.PatchServerStatus(stat => {
                var floatingLicenseServer = Program.licenseSettings?.floatingLicenseServer;
                var syncGateway = Program.syncGatewaySettings?.syncGateway;
                stat.floatingLicenseServer.address = ApiGatewayUtil.SafeToString(floatingLicenseServer, apigwHelper.MachineName, 8090);
                stat.syncGateway.address = ApiGatewayUtil.SafeToString(syncGateway, apigwHelper.MachineName, 4984);

                stat.couchbaseServer.assetStore.bucket = "eh-asset";
                stat.couchbaseServer.configStore.bucket = "eh-config";
                stat.couchbaseServer.identityService.bucket = "eh-identity";
                stat.couchbaseServer.renderService.bucket = "eh-render";

                foreach(var v in ApiGatewayUtil.GetRestApiServices(stat)){
                    v.Item2.url = EHServiceUtil.GetBaseUrl(v.Item1, true);
                }

                // Keeps the identity service's existing URL and replaces only its port with the
                // configured one.
                stat.localServices.identityService.url = new UriBuilder(stat.localServices.identityService.url) {
                    Port = EHServiceUtil.GetServicePortSetting(serviceEnum.Identity, true),
                }.ToString();
                stat.localServices.apiGateway.url = EHServiceUtil.GetBaseUrl(serviceEnum.Gateway, true);
                stat.localServices.apiGateway.available = HubTimedValue<bool?>.Create(true);

                stat.healthCheckInterval = ApiGatewaySettings.DefaultHealthCheckInterval;
            });

            try {
                while(!stoppingToken.IsCancellationRequested) {
                    // Re-read every round, so a changed setting takes effect on the next round. It
                    // is in milliseconds, because it is later compared with ElapsedMilliseconds
                    // and passed to Task.Delay.
                    var interval = optApigwSttg.CurrentValue.healthCheckInterval ?? ApiGatewaySettings.DefaultHealthCheckInterval;
                    
                    var stopwatch = Stopwatch.StartNew();
                    
                    bool sgwAvailable = false;
                    var sgwAddress = apigwHelper.ServerStatus.syncGateway.address;
                    // The per-bucket probes below run only if the sync gateway root answers with a
                    // success status.
                    sgwAvailable = await HttpGet_IsSuccessStatusCode(new Uri($"http://{sgwAddress}/"), stoppingToken).ConfigureAwait(false);
                    if(sgwAvailable) {
                        var syncs = ApiGatewayUtil.GetCouchbaseSyncs(apigwHelper.ServerStatus);
                        // Probes every bucket endpoint at once. The results array keeps the same
                        // order as syncs.
                        var tasks = syncs.Select(sync => new Uri($"http://{sgwAddress}/{sync.bucket}/"))
                                         .Select(uri => HttpGet_IsSuccessStatusCode(uri, stoppingToken))
                                         .ToArray();
                        var availables = await Task.WhenAll(tasks).ConfigureAwait(false);

                        var SyncConfigDocId = "system:sync:config";
                        // Fetches the sync config document only for buckets that answered. The
                        // others stay null in res, so positions still line up with syncs.
                        var res = syncs.Zip(availables, (sync, ok) => {
                                    if(!ok) return null;
                                    return new Uri($"http://{sgwAddress}/{sync.bucket}/{SyncConfigDocId}");
                                })
                                .Select(uri => uri == null ? null : apigwHelper.HttpGetAsync(uri, stoppingToken))
                                .ToArray();
                        await Task.WhenAll(res.Where(x => x != null)).ConfigureAwait(false);
                        // The tasks have already completed, so Result does not block. Each entry
                        // becomes null when the bucket was unreachable, the response failed or the
                        // JSON could not be read. It becomes an empty string when the document has
                        // no versions.
                        var schemaVers = res.Select(x => {
                            if(x != null && x.Result.IsSuccessStatusCode) {
                                try {
                                    var doc = x.Result.Content.ReadAsByteArrayAsync().Result.DeserializeJsonUtf8Bytes<SyncConfigDocument>();
                                    return doc.versions?.ToDottedString() ?? string.Empty;
                                }catch {
                                }
                            }
                            return null;
                        }).ToArray();

                        apigwHelper.PatchServerStatus(stat => {
                            stat.syncGateway.available = stat.syncGateway.available.Update(sgwAvailable, interval * 2);

                            // Zip pairs entries by position. This relies on GetCouchbaseSyncs
                            // returning the entries of stat in the same order as the earlier call
                            // on ServerStatus, and Zip drops any surplus on either side.
                            foreach(var (x, ok) in ApiGatewayUtil.GetCouchbaseSyncs(stat).Zip(availables)) {
                                x.available = x.available.Update(ok, interval * 2);
                            }

                            foreach(var (x, v) in ApiGatewayUtil.GetCouchbaseSyncs(stat).Zip(schemaVers)) {
                                x.schemaVersion = v;
                            }
                        });
                    }else {
                        // Syncゲートウェイがダウンの時は、関連サービスのステータスも更新
                        apigwHelper.PatchServerStatus(stat => {
                            // When the gateway is down, every bucket is marked unavailable without
                            // probing it.
                            stat.syncGateway.available = stat.syncGateway.available.Update(sgwAvailable, interval * 2);

                            foreach(var x in ApiGatewayUtil.GetCouchbaseSyncs(stat)) {
                                x.available = x.available.Update(false, interval * 2);
                            }
                        });
                    }
                    
                    // Select is lazy, so these health checks only start when Task.WhenAll
                    // enumerates them below, after the license server probe has started. A service
                    // with an empty URL is not probed and reports null.
                    var tasks2 = ApiGatewayUtil.GetRestApiServices(apigwHelper.ServerStatus)
                                              .Select(async (x) => {
                                                  bool? pidOk = null;
                                                  
                                                  if(!string.IsNullOrEmpty(x.Item2.url)) {
                                                      Uri? uri = new Uri($"{x.Item2.url}/service/healthcheck");
                                                      //接続テスト
                                                      if(uri != null) pidOk = await HttpGet_IsSuccessStatusCode(uri, stoppingToken).ConfigureAwait(false);
                                                  }
                                                  return (x.Item1, x.Item2, pidOk);
                                              });

                    var flsAddress = apigwHelper.ServerStatus.floatingLicenseServer.address;
                    var flsTask = HttpGet_IsSuccessStatusCode(new Uri($"http://{flsAddress}/"), stoppingToken);

                    var statuses = await Task.WhenAll(tasks2).ConfigureAwait(false);
                    var serviceAvailables = statuses.Select(x => x.Item3).ToArray();
                    var flsAvailable = await flsTask.ConfigureAwait(false);

                    apigwHelper.PatchServerStatus(stat => {
                        // Positional pairing again, with the same ordering reliance on
                        // GetRestApiServices as the probes above.
                        foreach(var (service, ok) in ApiGatewayUtil.GetRestApiServices(stat).Zip(serviceAvailables)) {
                            service.Item2.available = service.Item2.available.Update(ok, interval * 2);
                        }

                        // These flags are not probed here; they are only reset to false once they
                        // have expired.
                        foreach(var service in ApiGatewayUtil.GetSyncableServices(stat)) {
                            if(service.Item2.syncActive.IsExpired()) {
                                service.Item2.syncActive = service.Item2.syncActive.Update(false, interval * 2);
                            }
                            if(service.Item2.syncToPrimaryActive.IsExpired()) {
                                service.Item2.syncToPrimaryActive = service.Item2.syncToPrimaryActive.Update(false, interval * 2);
                            }
                        }
                        var syncService = stat.localServices.syncService;
                        if(syncService.available.IsExpired()) {
                            syncService.available = syncService.available.Update(false, interval * 2);
                        }
                        
                        var fls = stat.floatingLicenseServer;
                        // An expired license server status also clears its license list.
                        // availableWeb, by contrast, is refreshed from this round's probe.
                        if(fls.available.IsExpired()) {
                            fls.available = fls.available.Update(false, interval * 2);
                            fls.licenses = null;
                        }
                        fls.availableWeb = fls.availableWeb.Update(flsAvailable, interval * 2);

                        stat.healthCheckInterval = interval;
                    });

                    // Waits out the remainder of the interval, at least 1 ms. For example,
                    // interval 5000 with 1200 ms spent gives a delay of 3800. With 6000 ms spent,
                    // 5000 − 6000 = −1000, so the delay becomes 1.
                    var delay = Math.Max(1, (int)(interval - stopwatch.ElapsedMilliseconds));
                    await Task.Delay(delay, stoppingToken).ConfigureAwait(false);
                }
            }
            catch(OperationCanceledException){ }
            catch(Exception ex) {
                logger.LogError(ex, "Error occured while watching ServerStatus");
                // Any other exception, including a failed HTTP call, is logged and ends the loop,
                // and it is rethrown to whoever awaits the task.
                throw;
            }
        }

        /// <summary>
        /// The response is disposed right after reading its status. Exceptions from HttpGetAsync
        /// propagate to the caller.
        /// </summary>
        private async Task<bool> HttpGet_IsSuccessStatusCode(Uri uri, CancellationToken stoppingToken) {
            using var ret = await apigwHelper.HttpGetAsync(uri, stoppingToken).ConfigureAwait(false);
            return ret.IsSuccessStatusCode;
        }
    }
}
