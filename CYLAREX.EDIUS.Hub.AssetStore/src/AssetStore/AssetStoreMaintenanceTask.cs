/*
 * Prepares the asset store before it serves requests, in a fixed order: it migrates the database,
 * turns on file logging, loads metadata schemas and initializes the asset repository. It then
 * initializes the message service and repository sync and finally marks the service available.
 * Each step reports progress through the shared maintenance status. Cancellation is checked before
 * the migration and before schema loading, and the later steps receive the token themselves.
 * Shutdown stops the whole host application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Hosting;

namespace CYLAREX.EDIUS.Hub.AssetStore {
  public class AssetStoreMaintenanceTask : IMaintenanceTask {
    readonly IHostApplicationLifetime appLifetime;
    Hub.IDBDataMigration dbMigration;
    Hub.IDBConfig dbConfig;
    IMetadataLoader metadataLoader;
    IAssetRepository assetRepo;
    Hub.Repository.ISyncService repoSyncSvc;
    Hub.IMessageService msgSvc;

    public AssetStoreMaintenanceTask(IDBDataMigration dbMigration, IDBConfig dbConfig, IMetadataLoader metadataLoader, IAssetRepository assetRepo, Hub.Repository.ISyncService repoSyncSvc, Hub.IMessageService msgSvc, IHostApplicationLifetime appLifetime) {
      this.dbMigration = dbMigration;
      this.dbConfig = dbConfig;
      this.metadataLoader = metadataLoader;
      this.assetRepo = assetRepo;
      this.repoSyncSvc = repoSyncSvc;
      this.msgSvc = msgSvc;
      this.appLifetime = appLifetime;
    }

    public async Task ExecuteAsync(IMaintenanceStatus maintStatus, System.Threading.CancellationToken stoppingToken) {
      stoppingToken.ThrowIfCancellationRequested();

      maintStatus.UpdateStatus("Migrating data.", null, null);
      dbMigration.Migrate(DBDataMigrationFlags.None);
      dbConfig.EnableFileLogging(true);

      stoppingToken.ThrowIfCancellationRequested();

      maintStatus.UpdateStatus("Loading Metadata Schema.", null, null);

      // Schemas are searched for in the executable's directory and in the current working
      // directory.
      List<MetadataSchema> schemas = await metadataLoader.LoadSchema(
        Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName),
        Directory.GetCurrentDirectory()
      );

      maintStatus.UpdateStatus("Initializing asset repository.", null, null);
      await assetRepo.Initialize(new InitializeParams{
        Schemas = schemas,
        CancelToken = stoppingToken,
        OnProgress = (stage, progress, total) => {
          stage ??= string.Empty;
          // For example, stage "Indexing" with progress 3 and total 10 shows "Indexing: (3/10)".
          // When total is 0, only the stage name is shown.
          var f = new Fraction(progress, total);
          if(total == 0) {
            maintStatus.UpdateStatus(null, stage, f);
          } else {
            maintStatus.UpdateStatus(null, $"{stage}: ({progress}/{total})", f);
          }
        }
      });

      maintStatus.UpdateStatus("Initializing message repository.", null, null);
      await msgSvc.Initialize(stoppingToken);

      maintStatus.UpdateStatus("Initializing repository sync.", null, null);
      await repoSyncSvc.Initialize(stoppingToken);

      // This line is reached only if every earlier step completed without throwing.
      maintStatus.SetAvailable();
    }

    public void Shutdown() {
      appLifetime.StopApplication();
    }

  }
}
