/*
 * Runs the hub's startup maintenance sequence in a fixed order, posting a status message before
 * each step. It migrates the database, turns on file logging, loads the metadata schemas, then
 * initializes the asset repository with those schemas, followed by the message service and the
 * repository sync service. Cancellation is checked explicitly only before migration and before
 * schema loading; the later steps receive the token themselves. The status is marked available
 * only after every step returns without throwing, and Shutdown stops the hosting application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System.Diagnostics;

namespace CYLAREX.EDIUS.Hub
{
  public class AssetStoreMaintenanceTask : IMaintenanceTask
  {
    readonly IHostApplicationLifetime appLifetime;
    IDBDataMigration dbMigration;
    IDBConfig dbConfig;
    IMetadataLoader metadataLoader;
    IAssetRepository assetRepo;
    ISyncService repoSyncSvc;
    IMessageService msgSvc;

    public AssetStoreMaintenanceTask(
      IDBDataMigration dbMigration,
      IDBConfig dbConfig,
      IMetadataLoader metadataLoader, 
      IAssetRepository assetRepo,
      ISyncService repoSyncSvc,
      IMessageService msgSvc, 
      IHostApplicationLifetime appLifetime)
    {
      this.dbMigration = dbMigration;
      this.dbConfig = dbConfig;
      this.metadataLoader = metadataLoader;
      this.assetRepo = assetRepo;
      this.repoSyncSvc = repoSyncSvc;
      this.msgSvc = msgSvc;
      this.appLifetime = appLifetime;
    }

    public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken)
    {
      stoppingToken.ThrowIfCancellationRequested();
      maintStatus.UpdateStatus("Migrating data.");

      dbMigration.Migrate();
      dbConfig.EnableFileLogging(true);

      stoppingToken.ThrowIfCancellationRequested();
      maintStatus.UpdateStatus("Loading Metadata Schema.");

      // Schemas are looked up from the executable's directory and the current working directory.
      // They must finish loading here because the asset repository is initialized with them next.
      List<MetadataSchema> schemas =
        await metadataLoader.LoadSchema(
          Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), 
          Directory.GetCurrentDirectory());

      maintStatus.UpdateStatus("Initializing asset repository.");

      await assetRepo.Initialize(new InitializeParams()
      {
        Schemas = schemas,
        CancelToken = stoppingToken,
        OnProgress = (stage, progress, total) =>
        {
          // A null stage becomes empty so the total-zero branch never passes null as the status
          // text.
          if (stage == null) stage = string.Empty;
          var fr = new Fraction(progress, total);
          // With no known total only the stage name is shown, so stage "Indexing" with 3 of 0
          // gives "Indexing". Otherwise the count is appended, so 3 of 10 gives "Indexing:
          // (3/10)".
          if (total == 0) maintStatus.UpdateStatus(null, stage, fr);
          else maintStatus.UpdateStatus(null, $"{stage}: ({progress}/{total})", fr);
        }
      });

      maintStatus.UpdateStatus("Initializing message repository.");

      await msgSvc.Initialize(stoppingToken);

      maintStatus.UpdateStatus("Initializing repository sync.");

      await repoSyncSvc.Initialize(stoppingToken);

      // Reached only when every awaited step succeeds; an exception anywhere above leaves the
      // status unavailable.
      maintStatus.SetAvailable();
    }

    public void Shutdown() => appLifetime.StopApplication();
  }
}
