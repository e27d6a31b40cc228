/*
 * Keeps this server's Microsoft NLB node and the hub's primary-server setting consistent with each
 * other. StartWorkingWithNLB finds this machine's node in the cluster and works out which server
 * is the default node. It writes that server's id into the settings file and sends it through
 * factory.TransferServerSettings, then starts a watcher that queues changes to this node. Queued
 * node changes come back through OnNLBNodeChanged, and OnPrimaryServerChanged starts or stops the
 * local node to match the settings. The fields watcher and isNodeStatusRetrieved are the shared
 * state; StopWorkingWithNLB clears both, so the next start reads the cluster again.
 */
namespace CYLAREX.EDIUS.Hub.ApiGateway {
    using Newtonsoft.Json.Linq;

    using static CYLAREX.EDIUS.Hub.NlbUtil;

    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Threading;
    using System.Threading.Tasks;

    using CYLAREX.EDIUS.Hub.Models;

    using Microsoft.Extensions.Logging;

    class NLBOperator {
        ILogger logger;
        IApiGatewayServiceHelper apigwHelper;
        IApiGatewayClientFactory factory;
        INlbUtil nlbUtil;
        /// <summary>
        /// Subscription returned by nlbUtil.WatchNode; null means no watcher is running, which also
        /// stops a second one being created.
        /// </summary>
        IDisposable? watcher;

        /// <summary>
        /// Set once a non-Invalid node status was read; later start calls then skip the cluster
        /// lookup, and OnPrimaryServerChanged does nothing while it is false.
        /// </summary>
        bool isNodeStatusRetrieved;

        internal NLBOperator(
            ILogger logger,
            IApiGatewayServiceHelper apigwHelper,
            IApiGatewayClientFactory factory,
            INlbUtil nlbUtil)
        {
            this.logger = logger;
            this.apigwHelper = apigwHelper;
            this.factory = factory;
            this.nlbUtil = nlbUtil;
        }

        /// <summary>
        /// NLB監視を開始
        /// </summary>
        /// <returns></returns>
        internal async Task<NlbUtil.Code> StartWorkingWithNLB(
            BlockingQueue<(HubServerSettings? sttg, Node? node)> queue,
            HubServerSettings sttg,
            bool isInitialCall,
            CancellationToken stoppingToken) {

            // Code.Invalid is returned when not running on a server, when NLB is disabled, when
            // the node is not found, or when a ManagementException is caught.
            Code lastStatus = Code.Invalid;

            if (!apigwHelper.IsRunningOnServer || !ApiGatewayUtil.IsNLBEnabled(sttg)) {
                return lastStatus;
            }

            try {
                if (!isNodeStatusRetrieved) {
                    var nodes = nlbUtil.GetNodes(null, sttg.microsoftNLB.clusterIPAddress, null);

                    // Computer names are compared case-insensitively, so "HUB01" matches "hub01".
                    var thisNode = nodes.Find(x => string.Compare(x.ComputerName, apigwHelper.MachineName, true) == 0);

                    // Only the initial call retries: it polls once a second for up to 30 seconds.
                    // Cancelling stoppingToken makes Task.Delay throw, and that exception is not
                    // caught here.
                    if (thisNode == null && isInitialCall) {
                        logger.LogInformation($"NLB '{sttg.microsoftNLB.clusterIPAddress}': finding node...");

                        // ノードが見つからないエラー回避
                        var sw = Stopwatch.StartNew();
                        do {
                            await Task.Delay(1000, stoppingToken).ConfigureAwait(false);

                            nodes = nlbUtil.GetNodes(null, sttg.microsoftNLB.clusterIPAddress, null);

                            thisNode = nodes.Find(x => string.Compare(x.ComputerName, apigwHelper.MachineName, true) == 0);

                            if (thisNode != null)
                                break;
                        } while (sw.ElapsedMilliseconds < 30000);

                        sw = null;
                    }

                    using (nodes) {
                        if (thisNode != null) {
                            logger.LogInformation("NLB: Node found:\n" + string.Join("\n", nodes.Select(x => $" {x.Name} : {x.ComputerName}, {x.StatusCode}")));

                            var defaultNode = false;
                            HubServer? actualPrimeryServer = null;

                            // A default node is itself the primary, and defaultNode forces the
                            // settings transfer even if the id did not change. Otherwise the
                            // primary is looked up from the cluster and the other servers.
                            if (IsDefaultNode(thisNode.StatusCode)) {
                                defaultNode = true;
                            } else {
                                actualPrimeryServer = await GetActualPrimeryServer(nodes, sttg, stoppingToken).ConfigureAwait(false);
                            }

                            string primaryServerId = await AdjustSettingFile(thisNode, sttg, actualPrimeryServer, defaultNode, stoppingToken).ConfigureAwait(false);
                            // The in-memory settings take the resolved id only on the initial
                            // call; on later calls only the file and the transfer carry it.
                            if (isInitialCall) {
                                if (sttg.primaryServerId != primaryServerId) {
                                    sttg.primaryServerId = primaryServerId;
                                }
                            }

                            lastStatus = thisNode.StatusCode;

                            // If the node reports Invalid, the flag stays false and the next call
                            // repeats the whole lookup.
                            isNodeStatusRetrieved = lastStatus != Code.Invalid;
                        } else {
                            logger.LogError($"NLB '{sttg.microsoftNLB.clusterIPAddress}': Node '{apigwHelper.MachineName}': Not found.");
                        }
                    }
                }

                if (isNodeStatusRetrieved && this.watcher == null) {
                    logger.LogTrace("NLB Watcher: Starting");

                    // The callback only pushes events for this machine, with a null settings slot,
                    // so NLB work happens in queue order and not inside the callback.
                    this.watcher = nlbUtil.WatchNode(apigwHelper.MachineName, node => {
                        logger.LogTrace($"NLB Wacher: Node changed: {node.StatusCode}");

                        // NLB操作はキューで行う
                        if (string.Compare(node.ComputerName, apigwHelper.MachineName, true) == 0) {
                            queue.Push((null, node));
                        }
                    });

                    logger.LogInformation("NLB Watcher: Started");
                }
            } catch (ManagementException ex) {
                logger.LogError(ex, "Cannot work with NLB.");
            }

            return lastStatus;
        }

        internal void StopWorkingWithNLB() {
            if (this.watcher != null) {
                logger.LogTrace("NLB Watcher: Stopping");

                watcher!.Dispose();
                watcher = null;

                logger.LogTrace("NLB Watcher: Stopped");
            }

            isNodeStatusRetrieved = false;
        }

        /// <summary>
        /// Does nothing until StartWorkingWithNLB has read a valid node status.
        /// </summary>
        internal Task OnPrimaryServerChanged(HubServerSettings sttg, CancellationToken stoppingToken) {
            if (ApiGatewayUtil.IsNLBEnabled(sttg) && isNodeStatusRetrieved) {
                return ControlNLBNode(sttg, stoppingToken);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Acts only when the node moves into or out of the default state and the settings disagree
        /// with the new state. Example: last status WLBS_DEFAULT, new status WLBS_STOPPED, and
        /// settings still name this machine as primary, so false != true. AdjustSettingFile then
        /// gets no known primary, so it writes and transfers an empty id.
        /// </summary>
        internal Task OnNLBNodeChanged(Node node, NlbUtil.Code lastNodeStatus, HubServerSettings sttg, CancellationToken stoppingToken) {
            if (node.StatusCode == NlbUtil.Code.WLBS_IO_ERROR) {
                // NLB操作をしたときに、インスタンスへのポート割り当て中とかで失敗していることがあるので、何もしない。

                return Task.CompletedTask;
            }

            // デフォルトノードが変わった

            // OldデフォルトとNewデフォルトが違う
            var oldIsDefaultNode = IsDefaultNode(lastNodeStatus);
            var newIsDefaultNode = IsDefaultNode(node.StatusCode);
            if (oldIsDefaultNode != newIsDefaultNode) {

                // Node が故障中とかで状態試験ができていないため false でも遷移開始時にもセットする
                var isRunningOnPrimaryServer = sttg.IsRunningOnPrimaryServer(apigwHelper.MachineName);
                if (newIsDefaultNode != isRunningOnPrimaryServer) {
                    return AdjustSettingFile(node, sttg, null, false, stoppingToken);
                }
            }

            return Task.CompletedTask;
        }

        private static bool IsDefaultNode(NlbUtil.Code code) {
            return code == NlbUtil.Code.WLBS_DEFAULT;    // Active
        }

        /// <summary>
        /// The local NLB view is tried first. If no default node maps to a configured host, each
        /// other server is asked for its status, and the first whose nlbNodeStatus parses to
        /// WLBS_DEFAULT wins. Servers that fail are logged and skipped; null means none was found.
        /// </summary>
        private async Task<HubServer?> GetActualPrimeryServer(NlbUtil.NodeList nodes, HubServerSettings sttg, CancellationToken stoppingToken) {
            HubServer? actualPrimeryServer = null;

            Node? defNode = nodes?.Find(x => IsDefaultNode(x.StatusCode));

            if (defNode != null) {
                actualPrimeryServer = sttg.FindByHostName(defNode.ComputerName);
            }

            if (actualPrimeryServer == null) {
                foreach (var svr in sttg.EnumOtherServers(apigwHelper.MachineName)) {
                    try {
                        var status = await ((IApiGatewayServerStatus)factory.Create(svr)).GetServerStatus(null, null, stoppingToken).ConfigureAwait(false);

                        // The status string must match a Code member name; a value that does not
                        // parse is treated as not default.
                        if (Enum.TryParse(status.nlbNodeStatus, out Code code)) {
                            if (IsDefaultNode(code)) {
                                // primary system さがし

                                actualPrimeryServer = svr;
                                break;

                            }
                        }
                    } catch (Exception ex) {
                        logger.LogWarning(ex, $"Failed to retrieve server status from '{svr.hostName}'.");
                    }
                }
            }

            return actualPrimeryServer;
        }

        /// <summary>
        /// Works out the primary id from this node's status, patches only primaryServerId in the
        /// local file if it differs, and then transfers it. An empty string stands for "no known
        /// primary", for example when this host has no entry in sttg. sttg itself is not changed
        /// here.
        /// </summary>
        private async Task<string> AdjustSettingFile(Node thisNode, HubServerSettings sttg, HubServer? actualPrimeryServer, bool forceTransfer, CancellationToken stoppingToken) {
            string patch_primaryServerId;

            if (IsDefaultNode(thisNode.StatusCode)) {       // Node status: Active
                patch_primaryServerId = sttg.FindByHostName(apigwHelper.MachineName)?.serverId ?? string.Empty;
            } else {
                patch_primaryServerId = actualPrimeryServer?.serverId ?? string.Empty;
            }

            // Example: sttg.primaryServerId is "A" and this node is default with id "B". The file
            // gets "B", and forceTransfer becomes true.
            if (patch_primaryServerId != sttg.primaryServerId) {
                logger.LogInformation($"NLB: Adjust server settings to NLB node ({thisNode.StatusCode})");

                try {
                    // primaryServerIdだけ変更すればよいのでPatch
                    // 自前更新
                    apigwHelper.PatchServerSettingsFile(jobj => {

                        jobj["primaryServerId"] = patch_primaryServerId;

                        return;
                    });
                } catch {
                    // If the local patch fails, the current id is returned and nothing is
                    // transferred, so the caller keeps the old setting.
                    return sttg.primaryServerId;
                }

                forceTransfer = true;
            }

            if (forceTransfer) {
                // 各サーバ(本サーバも含めて)に反映させる
                try {
                    HubServerSettingsPatch jobj = new() {
                        primaryServerId = patch_primaryServerId.ObjectToJsonElement()
                    };

                    // A failed transfer is only logged; the new id is still returned, because the
                    // local file already holds it.
                    await factory.TransferServerSettings(sttg, jobj, apigwHelper.MachineName!, stoppingToken).ConfigureAwait(false);
                } catch (Exception ex) {
                    logger.LogWarning(ex, "Failed to transfer server settings to other servers.");
                }
            }

            return patch_primaryServerId;
        }

        /// <summary>
        /// The node list is filtered to this machine, so nodes[0] is this node. The method waits
        /// with no time limit while the node is converging, then starts the node on the primary
        /// server or stops it on the others.
        /// </summary>
        private async Task ControlNLBNode(HubServerSettings sttg, CancellationToken stoppingToken) {
            var nodes = nlbUtil.GetNodes(null, sttg.microsoftNLB.clusterIPAddress, apigwHelper.MachineName);

            // 起動完了待ち。
            if (nodes.Count > 0 && nodes[0].StatusCode == NlbUtil.Code.WLBS_CONVERGING) {
                logger.LogInformation("NLB node controller: Wait while converging");

                do {
                    await Task.Delay(1000, stoppingToken).ConfigureAwait(false);
                    // Each list is disposed before it is replaced, because only the last one is
                    // disposed by the using block below.
                    nodes.Dispose();

                    nodes = nlbUtil.GetNodes(null, sttg.microsoftNLB.clusterIPAddress, apigwHelper.MachineName);
                } while (nodes.Count > 0 && nodes[0].StatusCode == NlbUtil.Code.WLBS_CONVERGING);

                logger.LogInformation("NLB node controller: Converging ended");
            }

            using (nodes) {
                if (nodes.Count == 0) {
                    logger.LogError("NLB node controller: Node not found.");

                    return;
                }

                var node = nodes[0];

                // Starts as WLBS_OK so that states needing no action are not reported as control
                // failures.
                var control = NlbUtil.Code.WLBS_OK;

                // The primary server only starts a node that is WLBS_CONVERGED; WLBS_DEFAULT and
                // WLBS_STOPPED are accepted without action, and any other status is only logged.
                if (sttg.IsRunningOnPrimaryServer(apigwHelper.MachineName)) {
                    if (node.StatusCode == NlbUtil.Code.WLBS_CONVERGED) {
                        logger.LogTrace("NLB node controller: Starting");

                        // ノードStart
                        control = nlbUtil.Control(node, "Start");

                        if (control == NlbUtil.Code.WLBS_OK) {
                            logger.LogInformation("NLB node controller: Started");
                        }
                    } else if (node.StatusCode != NlbUtil.Code.WLBS_DEFAULT && node.StatusCode != NlbUtil.Code.WLBS_STOPPED) {
                        logger.LogWarning($"NLB node controller: Unexpected status: {node.StatusCode}");
                    }
                } else {
                    // A non-primary server stops the node when it is WLBS_DEFAULT or WLBS_STOPPED;
                    // WLBS_CONVERGED is accepted without action.
                    if (node.StatusCode == NlbUtil.Code.WLBS_DEFAULT || node.StatusCode == NlbUtil.Code.WLBS_STOPPED) {
                        logger.LogTrace("NLB node controller: Stopping");

                        // ノードSTOP
                        control = nlbUtil.Control(node, "Stop");

                        if (control == NlbUtil.Code.WLBS_OK) {
                            logger.LogInformation("NLB node controller: Stopped");
                        }
                    } else if (node.StatusCode != NlbUtil.Code.WLBS_CONVERGED) {
                        logger.LogWarning($"NLB node controller: Unexpected status: {node.StatusCode}");
                    }
                }

                // control changes from WLBS_OK only when Start or Stop was called, so this error
                // reports a failed Control call.
                if (control != NlbUtil.Code.WLBS_OK) {
                    logger.LogError($"NLB node controller: Failed to control NLB node: {control}");
                }
            }
        }
    }
}
