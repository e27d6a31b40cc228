/*
 * Runs the URI conflict resolver worker only on the server that the hub server settings make
 * eligible, and moves it as those settings change. Settings changes are fed from the options
 * change callback into a blocking queue, and the main loop consumes them one by one. After
 * maintenance has completed, the worker is started once with the current settings. Afterwards it
 * is restarted only when a change flips whether this machine is eligible. Each start result is
 * reported to the API gateway as this server's resolver-enabled status, and the worker is always
 * stopped when the loop ends.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Hosting;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine;

public class AssetUriConflictResolver : BackgroundService
{
    /// <summary>
    /// Delays in milliseconds; any value left null falls back to the worker's defaults of 15 000,
    /// 10 000 and 60 000 ms respectively.
    /// </summary>
    public class Settings
    {
        public int? InitialDelay { get; set; }
        public int? MergeDelay { get; set; }
        public int? ErrorRetryInterval { get; set; }
    }

    private readonly ILogger<AssetUriConflictResolver> logger;
#pragma warning disable S4487 // Unread "private" fields should be removed
    private IOptionsMonitor<Settings> options;
    private IOptionsMonitor<HubServerSettings> optHubServer;
    private IMaintenanceStatus maintStatus;
    private IMessageServiceClient msgSvc;
    private IAssetStoreClient assetStore;
    private IApiGatewayClientFactory apigwFactory;
    private IUriService uriSvc;
#pragma warning restore S4487 // Unread "private" fields should be removed

    public AssetUriConflictResolver(ILogger<AssetUriConflictResolver> logger, IMaintenanceStatus maintStatus,
        IMessageServiceClient msgSvc, IAssetStoreClient assetStore, IApiGatewayClientFactory apigwFactory,
        IUriService uriSvc, IOptionsMonitor<HubServerSettings> optHubServer, IOptionsMonitor<Settings> options)
    {
        this.logger = logger;
        this.options = options;
        this.optHubServer = optHubServer;
        this.maintStatus = maintStatus;
        this.msgSvc = msgSvc;
        this.assetStore = assetStore;
        this.apigwFactory = apigwFactory;
        this.uriSvc = uriSvc;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // The callback only enqueues, so settings changes are handled in order on this loop rather
        // than on the options thread; both the queue and the change registration are disposed on
        // exit.
        using (BlockingQueue<HubServerSettings> queue = new BlockingQueue<HubServerSettings>())
        using (optHubServer.OnChange(current =>
               {
                   queue.Push(current);
               }))
        {
            // Read after the change handler is registered, so a change arriving in between lands
            // in the queue instead of being lost.
            HubServerSettings lastSetting = optHubServer.CurrentValue;
            var worker = new AssetUriConflictResolverWorker(logger, options, msgSvc, assetStore, uriSvc);
            try
            {
                await maintStatus.WaitForComplete(stoppingToken).ConfigureAwait(false);
                bool enabled = worker.Start(lastSetting);
                await PatchServerStatus(enabled, stoppingToken).ConfigureAwait(false);

                while (!stoppingToken.IsCancellationRequested)
                {
                    var current = await queue.PopAsync(stoppingToken).ConfigureAwait(false);
                    if (current != null)
                    {
                        logger.LogTrace("serversettings changed:");
                        // Only a flip in eligibility matters. For example, a change to a field
                        // that does not affect HasRedundant or the primary host leaves the running
                        // worker untouched.
                        if (worker.IsEnabled(lastSetting) != worker.IsEnabled(current))
                        {
                            logger.LogTrace($"IsEnabled changed: {worker.IsEnabled(current)}");
                            await worker.Stop().ConfigureAwait(false);
                            enabled = worker.Start(current);
                            await PatchServerStatus(enabled, stoppingToken).ConfigureAwait(false);
                        }

                        // Updated for every change, so the next comparison is against the most
                        // recent settings, not the ones that last caused a restart.
                        lastSetting = current;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ew)
            {
                logger.LogError(ew, "Fatal error occurred");
            }
            finally
            {
                // Runs on cancellation and on any error, so the worker's loops never outlive this
                // service.
                await worker.Stop().ConfigureAwait(false);
            }
        }
    }

    /// <remarks>
    /// アプリケーション起動時やHubServerSettings変更時に更新して、/edius-hub/api/v1/serverApi/statusの
    /// uriConflictResolverEnabled が現在どのサーバで実行されるのか適切であることを保証する。
    ///
    /// ただし、固定IPで運用できていることを前提とする。
    ///
    /// それぞれのサーバでは、実行中は true、実行中で無ければ false をあらわすため、
    /// statusの値のうち、1つのサーバでは必ず true、それ以外では必ず false になるはず。
    /// </remarks>
    private async Task PatchServerStatus(bool isEnabled, CancellationToken stoppingToken)
    {
        // Settings are re-read here, not passed in, so the entry found for this machine reflects
        // the latest change; when no entry matches the machine name, the gateway base URL is used
        // instead.
        HubServerSettings settings = optHubServer.CurrentValue;
        var hubSvr = settings.FindByHostName(Environment.MachineName);
        IApiGatewayClient? client = null;
        if (hubSvr != null)
        {
            client = apigwFactory.Create(hubSvr);
        }
        else
        {
            var baseUrl = EHServiceUtility.EHServiceUtil.GetBaseUrl(EHServiceUtility.serviceEnum.Gateway, true);
            client = apigwFactory.Create(baseUrl);
        }

        if (client != null)
        {
            try
            {
                await client.PatchServerStatus(new HubServerStatusPatch
                {
                    uriConflictResolverEnabled = isEnabled.ObjectToJsonElement()
                }, stoppingToken);
            }
            catch (Exception ew)
            {
                // Logged only at trace level and swallowed, so a failed patch never interrupts the
                // settings loop.
                logger.LogTrace(ew, "Failed to patch server status.");
            }
        }
    }
}
