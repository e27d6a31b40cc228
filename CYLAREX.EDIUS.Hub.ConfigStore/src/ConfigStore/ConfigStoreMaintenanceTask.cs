using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Data;


using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    /// <summary>
    /// Maintenance task to handle any longer running operations related to Hub startup/shutdown.
    /// Handles database migration, stale repository setup, message repo setup, repo sync setup.
    /// </summary>
    public class ConfigStoreMaintenanceTask : IMaintenanceTask
    {
        private readonly IHostApplicationLifetime appLifetime;
        private IDBDataMigration dbMigration;
        private IDBConfig dbConfig;
        private IConfigRepository configRepo;
        private CYLAREX.EDIUS.Hub.Repository.ISyncService repoSyncSvc;
        private IMessageService msgSvc;

        public ConfigStoreMaintenanceTask(IDBDataMigration dbMigration,
            IDBConfig dbConfig,
            IConfigRepository configRepo,
            CYLAREX.EDIUS.Hub.Repository.ISyncService repoSyncSvc,
            IMessageService msgSvc,
            IHostApplicationLifetime appLifetime)
        {
            this.dbMigration = dbMigration;
            this.dbConfig = dbConfig;
            this.configRepo = configRepo;
            this.repoSyncSvc = repoSyncSvc;
            this.msgSvc = msgSvc;
            this.appLifetime = appLifetime;
        }

        private void CopyDirectory(string sourceDir, string destinationDir, bool recursive, CancellationToken stoppingToken)
        {
            var dir = new DirectoryInfo(sourceDir);
            if (!dir.Exists)
                throw new DirectoryNotFoundException(
                    "Source directory not found: " + dir.FullName);

            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            Directory.CreateDirectory(destinationDir);

            // Get the files in the directory and copy them to the new location.
            foreach (FileInfo file in dir.GetFiles())
            {
                stoppingToken.ThrowIfCancellationRequested();
                string tempPath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(tempPath);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (recursive)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    stoppingToken.ThrowIfCancellationRequested();
                    string tempPath = Path.Combine(destinationDir, subdir.Name);
                    CopyDirectory(subdir.FullName, tempPath, true, stoppingToken);
                }
            }
        }

        public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken)
        {
            // We are currently keeping a subdirectory under runtimes for applications data storage (SQLite dbs, for instance)
            string oldDataPath = System.IO.Path.Combine(EHServerSideUtil.OldSettingsDir(EHServiceUtility.serviceEnum.Config), "data");
            string dataPath = System.IO.Path.Combine(EHServiceUtility.SettingsHelper.SettingsDir(EHServiceUtility.serviceEnum.Config), "data");

            if (!Directory.Exists(dataPath) && Directory.Exists(oldDataPath))
            {
                stoppingToken.ThrowIfCancellationRequested();

                // We already copy the first time for everything so, we only need to move and change the location of the database filename.
                maintStatus.UpdateStatus("Migrating database.");
                // No need to move database if the destination exists
                string tempDataPath = dataPath + ".tmp";
                if (Directory.Exists(tempDataPath))
                    Directory.Delete(tempDataPath, true);
                CopyDirectory(oldDataPath, tempDataPath, true, stoppingToken);
                Directory.Move(tempDataPath, dataPath);
            }

            stoppingToken.ThrowIfCancellationRequested();

            // Run migrations any DB migrations first
            maintStatus.UpdateStatus("Migrating data.");
            dbMigration.Migrate();
            dbConfig.EnableFileLogging(true);

            // constructor must finish before results can be retrieved, this needs to be lazy loaded
            maintStatus.UpdateStatus("Initializing repository.");
            await configRepo.Initialize();

            maintStatus.UpdateStatus("Initializing message repository.");
            await msgSvc.Initialize(stoppingToken);

            // Syncing against sync targets causes changes to the config repository
            maintStatus.UpdateStatus("Initializing repository sync.");
            await repoSyncSvc.Initialize(stoppingToken);

            // Maintenance tasks are complete, mark status as available.
            maintStatus.SetAvailable();
        }

        public void Shutdown()
        {
            appLifetime.StopApplication();
        }
    }
}
