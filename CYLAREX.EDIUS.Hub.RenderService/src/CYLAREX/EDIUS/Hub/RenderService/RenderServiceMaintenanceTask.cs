/*
 * Runs the render service's startup maintenance in a fixed order and only then marks the service
 * available. It migrates the database, turns on file logging and initializes the config and job
 * repositories. If no config exists, it seeds one from an older SQLite database when one is found,
 * or from defaults. It then initializes the message and sync services and runs
 * ArrangeRemainingJobTask once in its own scope. Status text is updated before each step, and an
 * exception in any step ends the sequence before SetAvailable.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class RenderServiceMaintenanceTask : IMaintenanceTask
    {
        private readonly IHostApplicationLifetime _appLifetime;
        private IDBDataMigration _dbMigration;
        private IDBConfig _dbConfig;
        private IServiceProvider _provider;
        private ISyncService _syncService;
        private IMessageService _msgSvc;
        private ILogger<IMaintenanceTask> _logger;

        public RenderServiceMaintenanceTask(
            IDBDataMigration dbMigration,
            IDBConfig dbConfig,
            IServiceProvider provider,
            IHostApplicationLifetime appLifetime,
            ISyncService syncService,
            IMessageService msgSvc,
            ILogger<IMaintenanceTask> logger)
        {
            _dbMigration = dbMigration;
            _dbConfig = dbConfig;
            _provider = provider;
            _appLifetime = appLifetime;
            _logger = logger;
            _syncService = syncService;
            _msgSvc = msgSvc;
        }

        public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken) 
        {
            stoppingToken.ThrowIfCancellationRequested();
            maintStatus.UpdateStatus("Migrating data.");
            // Migration runs before any repository is created here, so the initializations below
            // see data in its migrated form.
            _dbMigration.Migrate();
         
            _dbConfig.EnableFileLogging(true); // Turn file logging on.
            // Repository services come from a short-lived scope that is disposed as soon as both
            // are initialized.
            using (var scope = _provider.CreateScope())
            {
                var configSvc = scope.ServiceProvider.GetRequiredService<IRepositoryService<Config>>();
                await configSvc?.Initialize()!;
                var jobSvc = scope.ServiceProvider.GetRequiredService<IRepositoryService<Job>>();
                await jobSvc?.Initialize()!;
            }

            maintStatus.UpdateStatus("Migrating shared folder settings.");
            using (var scope = _provider.CreateScope())
            {
                var configSvr = scope.ServiceProvider.GetRequiredService<IModelService<Config>>();
                var curConfig = await configSvr.GetModel(ConfigModelDefinition.CONFIG_ID);
                // Seeding happens only when no config with the fixed id exists, so a saved config
                // is never overwritten on restart.
                if (curConfig == null)
                {
                    Config? oldConfig = null;
                    // move config from the former database
                    try
                    {
                        var oldDBPath = GetOldDataBasePath();
                        // The path is always non-empty, so in practice whether the file exists
                        // decides if the old database is read.
                        if(!string.IsNullOrEmpty(oldDBPath) && File.Exists(oldDBPath))
                        {
                            using (SqliteConnection connection = new SqliteConnection($"Data Source={oldDBPath}"))
                            {
                                 connection.Open();

                                // Prepare a SELECT query for reading data
                                SqliteCommand selectCommand = new SqliteCommand("select ProjectFolderPath, DaysKeepHistory from Config", connection);

                                // Execute the query and read the results
                                SqliteDataReader reader = selectCommand.ExecuteReader();
                                // Each row replaces oldConfig, so with several rows the last one
                                // wins, and with none oldConfig stays null and the defaults apply.
                                while (reader.Read())
                                {
                                    var projectFolderPath = reader.GetString(0);
                                    var daysKeepHistory = reader.GetInt32(1);
                                    oldConfig = new Config
                                    {
                                        id = ConfigModelDefinition.CONFIG_ID.ToString(),
                                        daysKeepHistory = daysKeepHistory,
                                        projectFolderPath = projectFolderPath,
                                    };
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure opening or reading the old database only falls through to
                        // the default config, so startup continues.
                        _logger.LogWarning(ex, "Did not migrate config from former database.");
                    }

                    // Create default config
                    if (oldConfig == null) {
                        // The default keeps seven days of history and sets an empty project folder
                        // path.
                        oldConfig = new Config
                        {
                            id = ConfigModelDefinition.CONFIG_ID.ToString(),
                            daysKeepHistory = 7,
                            projectFolderPath = "",
                        };
                    }
                    await configSvr.PostModel(oldConfig);
                }
            }
            maintStatus.UpdateStatus("Migrating shared folder settings was done.");
            // initialize repository
            maintStatus.UpdateStatus("Initializing message repository.");

            // The message service, then the sync service, are initialized only after the
            // repositories and config exist.
            await _msgSvc.Initialize(stoppingToken);
            maintStatus.UpdateStatus("Initializing repository sync.");
            await _syncService.Initialize(stoppingToken);

            // remaining job will be arranged.
            maintStatus.UpdateStatus("Arranging remaining job.");
            // The job task gets its services from a fresh scope and is given this task's logger,
            // so its log lines share this logger's category.
            using (IServiceScope scope = _provider.CreateScope()) {
                IJobService? jobService = scope.ServiceProvider.GetRequiredService<IJobService>();
                IRenderServiceContext? provider = scope.ServiceProvider.GetRequiredService<IRenderServiceContext>();
                IOptionsMonitor<HubServerSettings>? monitor = scope.ServiceProvider.GetRequiredService<IOptionsMonitor<HubServerSettings>>(); 
                IJobArrangeService? jobArrangeService = scope.ServiceProvider.GetRequiredService<IJobArrangeService>(); 
                if (jobService != null && provider != null && monitor != null && jobArrangeService != null)
                {
                    var task = new ArrangeRemainingJobTask(_logger, jobService, provider, monitor, jobArrangeService);
                    await task.Execute(stoppingToken); // run once
                }
            }
            maintStatus.UpdateStatus("Arranging remaining job was done.");

            // Reached only if every step above finished without throwing.
            maintStatus.SetAvailable();


        }

        public void Shutdown()
        {
            // Asks the host to stop the whole application, not just this task.
            _appLifetime.StopApplication();
        }
        /// <summary>
        /// Builds a fixed path under the machine-wide application data folder from constant folder
        /// names and a database file name; it never returns null or empty, and the caller checks
        /// whether the file exists.
        /// </summary>
        private string? GetOldDataBasePath()
        {
            // Specify the common application data folder
            string commonAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string companyFolder = Path.Combine(commonAppDataFolder, "Example Vendor");
            string productFolder = Path.Combine(companyFolder, "EDIUS HUB");// DEFAULT Data Directory name.
            string driverFolder = Path.Combine(productFolder, "Render Service");// DEFAULT Data Directory name.
            string commonFilePath = Path.Combine(driverFolder, "EHRenderServiceContext.db");// DEFAULT Data Directory name.
            return commonFilePath;
        }

    }


}
