/*
 * Prepares the message service for use. It turns on file logging in the database configuration,
 * then initializes the message repository while reporting progress, and marks the service
 * available only after that finishes. Shutdown stops the whole host.
 */
using Microsoft.Extensions.Hosting;

using CYLAREX.EDIUS.Hub.Logging;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.MessageService;

public class MessageServiceMaintenanceTask : IMaintenanceTask
{
    private readonly IHostApplicationLifetime appLifetime;

    private IDBConfig dbConfig;
    private IMessageService msgSvc;

    public MessageServiceMaintenanceTask(IDBConfig dbConfig, IMessageService msgSvc, IHostApplicationLifetime appLifetime)
    {
        this.dbConfig = dbConfig;
        this.msgSvc = msgSvc;
        this.appLifetime = appLifetime;
    }

    public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken)
    {
        // file logging must have not contains the coroutine.
        stoppingToken.ThrowIfCancellationRequested();
        dbConfig.EnableFileLogging(true);

        // Cancellation is checked before each step, so a stop request between steps throws instead
        // of starting the next one.
        stoppingToken.ThrowIfCancellationRequested();
        maintStatus.UpdateStatus("Initializing message repository.");
        await msgSvc.Initialize(stoppingToken);

        // Not reached if Initialize throws or is cancelled, so the service is never marked
        // available half-initialized.
        maintStatus.SetAvailable();
    }

    public void Shutdown()
    {
        appLifetime.StopApplication();
    }
}
