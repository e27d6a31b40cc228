/*
 * Runs the identity service's startup maintenance: it migrates stored data, turns on database file
 * logging, then initializes the repository, the message service and repository sync before marking
 * the service available. Each step waits for the one before, so an exception stops the sequence
 * and the status is never set available. Shutdown asks the host to stop the application.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Hosting;

using EH.Models;

using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Maintenance Task for the Identity Service.
    /// </summary>
    public class IdentityServiceMaintenanceTask : IMaintenanceTask
    {
        private readonly IHostApplicationLifetime appLifetime;
        private IDBDataMigration dbMigration;
        private IDBConfig dbConfig;
        private readonly IIdentityRepository repo;
        private readonly ISyncService repoSyncSvc;
        private readonly IMessageService msgSvc;

        public IdentityServiceMaintenanceTask(
            IDBDataMigration dbMigration,
            IDBConfig dbConfig,
            IIdentityRepository repo,
            ISyncService repoSyncSvc,
            IMessageService msgSvc,
            IHostApplicationLifetime appLifetime
            )
        {
            this.dbMigration = dbMigration;
            this.dbConfig = dbConfig;
            this.repo = repo;
            this.repoSyncSvc = repoSyncSvc;
            this.msgSvc = msgSvc;
            this.appLifetime = appLifetime;
        }

        public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken)
        {
            // Cancellation is checked only here; after this point the token reaches just the
            // message and sync initializers.
            stoppingToken.ThrowIfCancellationRequested();

            maintStatus.UpdateStatus("Migrating data.");

            // Migration completes synchronously before repository initialization starts.
            this.dbMigration.Migrate();

            this.dbConfig.EnableFileLogging(true);

            maintStatus.UpdateStatus("Initializing repository.");
            await this.repo.Initialize();

            maintStatus.UpdateStatus("Initializing message repository.");
            await this.msgSvc.Initialize(stoppingToken);

            maintStatus.UpdateStatus("Initializing repository sync.");
            await this.repoSyncSvc.Initialize(stoppingToken);

            maintStatus.SetAvailable();
        }

        public void Shutdown()
        {
            // Stopping is only requested, not awaited; the host ends the application on its own
            // schedule.
            this.appLifetime.StopApplication();
        }
    }
}
