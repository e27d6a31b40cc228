/*
 * Blocks startup until the asset store answers a ping, retrying until the ping succeeds or
 * cancellation is requested.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub;

public class AssetStoreClientStartup : IAssetStoreClientStartup
{
    private ILogger<AssetStoreClientStartup> logger;

    private IAssetStoreClient client;

    public AssetStoreClientStartup(ILogger<AssetStoreClientStartup> logger, IAssetStoreClient client)
    {
        this.logger = logger;
        this.client = client;
    }

    public async Task Initialize(CancellationToken stoppingToken)
    {
        logger.LogInformation($"Initialize: Asset Store Url={client.BaseUrl}, Proxy={client.ProxyUrl}");
        Type? lastExType = null;
        string? lastExMsg = null;
        while (true)
        {
            int delay = 1 * 1000;
            try
            {
                await client.Ping(stoppingToken);
                break;
            }
            catch (OperationCanceledException ex)
            {
                throw ex; // application is terminating
            }
            catch (Exception ex)
            {
                Type exType = ex.GetType();
                string? exMsg = ex.Message;
                // A warning is logged only when the exception type or message differs from the
                // previous failure. A repeated identical error is therefore logged once rather
                // than on every retry.
                if (lastExType == null || exType != lastExType || exMsg != lastExMsg)
                {
                    lastExType = exType;
                    lastExMsg = exMsg;
                    logger.LogWarning(ex, "Initialize: Failed to connect to Asset Store.");
                }
                // This is an exact type match: an EHubException, but not a subclass, waits 30
                // seconds before the next ping. Other failures retry after 1 second.
                if (exType == typeof(EHubException))
                {
                    delay = 30 * 1000;
                }
            }
            // The delay also observes stoppingToken, so cancellation during the wait ends the loop
            // with an exception.
            await Task.Delay(delay, stoppingToken);
        }
        logger.LogInformation("Initialize: Connected to Asset Store.");
    }
}
