/*
 * Brings the identity service up in a fixed order: migrate the database, enable file logging,
 * initialize the identity repository, then the message service, then repository sync, and finally
 * report the service as available. Shutdown stops the whole host application.
 */
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class IdentityServiceMaintenanceTask : IMaintenanceTask
    {
        private readonly IHostApplicationLifetime appLifetime;
        private IDBDataMigration dbMigration;
        private IDBConfig dbConfig;
        private IIdentityRepository repo;
        private Repository.ISyncService repoSyncSvc;
        private IMessageService msgSvc;

        public IdentityServiceMaintenanceTask(
            IDBDataMigration dbMigration,
            IDBConfig dbConfig,
            IIdentityRepository repo,
            Repository.ISyncService repoSyncSvc,
            IMessageService msgSvc,
            IHostApplicationLifetime appLifetime)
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
            // Cancellation is checked only here. After this point, only the message and sync
            // initializations receive the token.
            stoppingToken.ThrowIfCancellationRequested();

            //migrate
            maintStatus.UpdateStatus("Migrating data.");
            dbMigration.Migrate();
            dbConfig.EnableFileLogging(true);

            maintStatus.UpdateStatus("Initializing repository.");
            await repo.Initialize();

            //message
            maintStatus.UpdateStatus("Initializing message repository.");
            await msgSvc.Initialize(stoppingToken);

            maintStatus.UpdateStatus("Initializing repository sync.");
            await repoSyncSvc.Initialize(stoppingToken);

            // This is reached only if every step above finished without throwing, so a failed step
            // leaves the service unavailable.
            maintStatus.SetAvailable();
        }

        public void Shutdown()
        {
            // Asks the host to shut down gracefully and returns without waiting for the shutdown
            // to finish.
            appLifetime.StopApplication();
        }
    }
}
