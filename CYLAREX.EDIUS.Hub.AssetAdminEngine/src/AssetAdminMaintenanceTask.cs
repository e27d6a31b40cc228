/*
 * Brings up the service's connections in a fixed order, the message service first and then the
 * asset store, reporting progress through the supplied maintenance status before each step.
 */
using Microsoft.Extensions.Hosting;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine;

public class AssetAdminMaintenanceTask : IMaintenanceTask
{
    private readonly IHostApplicationLifetime appLifetime;
    private IAssetStoreClientStartup assetStoreClient;
    private IMessageService msgSvc;

    public AssetAdminMaintenanceTask(IAssetStoreClientStartup assetStoreClient, IMessageService msgSvc, IHostApplicationLifetime appLifetime)
    {
        this.assetStoreClient = assetStoreClient;
        this.msgSvc = msgSvc;
        this.appLifetime = appLifetime;
    }

    public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken)
    {
        maintStatus.UpdateStatus("Connecting Message Service.");
        await msgSvc.Initialize(stoppingToken);
        maintStatus.UpdateStatus("Connecting Asset Store.");
        await assetStoreClient.Initialize(stoppingToken);
        // Reached only after both initializations finish without throwing; a failure in either
        // leaves the status unavailable.
        maintStatus.SetAvailable();
    }

    public void Shutdown()
    {
        appLifetime.StopApplication();
    }
}
