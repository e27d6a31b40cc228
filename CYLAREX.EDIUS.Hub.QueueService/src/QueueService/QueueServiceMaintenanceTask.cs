/*
 * Takes the queue service from startup to available in a fixed order. The steps are data migration
 * with file logging, queue repository initialization, message service initialization, import of
 * queue seed documents, and reverting of jobs left in Cancelling or InProgress. Each step first
 * reports its name through maintStatus. Three steps resolve their services from a fresh DI scope
 * that is disposed when the step ends. SetAvailable is reached only if no step throws, and
 * Shutdown asks the host to stop.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class QueueServiceMaintenanceTask : IMaintenanceTask
    {
        private readonly IHostApplicationLifetime _appLifetime;
        private readonly ILogger<QueueServiceMaintenanceTask> _logger;
        private IDBDataMigration _dbMigration;
        private IDBConfig _dbConfig;
        private IMessageService _msgSvc;
        private IServiceProvider _provider;
        private IQueueDocumentLocationResolver _locationResolver;

        public QueueServiceMaintenanceTask(ILogger<QueueServiceMaintenanceTask> logger, IDBDataMigration dbMigration, IDBConfig dbConfig, IServiceProvider provider, IMessageService msgSvc, IHostApplicationLifetime appLifetime, IQueueDocumentLocationResolver locationResolver)
        {
            _logger = logger;
            _dbMigration = dbMigration;
            _dbConfig = dbConfig;
            _msgSvc = msgSvc;
            _appLifetime = appLifetime;
            _provider = provider;
            _locationResolver = locationResolver;
        }

        public async Task ExecuteAsync(IMaintenanceStatus maintStatus, CancellationToken stoppingToken)
        {
            stoppingToken.ThrowIfCancellationRequested();
            maintStatus.UpdateStatus("Migrating data.");
            _dbMigration.Migrate(DBDataMigrationFlags.None);
            // ログファイル書きだしを有効にする
            _dbConfig.EnableFileLogging(true);

            stoppingToken.ThrowIfCancellationRequested();
            maintStatus.UpdateStatus("Initializing queue repository.");
            using (var scope = _provider.CreateScope())
            {
                // ジョブキュー共通DBの初期化
                await scope.ServiceProvider.GetRequiredService<IQueueRepository>()
                    .Initialize(stoppingToken);
            }

            stoppingToken.ThrowIfCancellationRequested();
            maintStatus.UpdateStatus("Initializing message repository.");
            await _msgSvc.Initialize(stoppingToken);

            stoppingToken.ThrowIfCancellationRequested();
            maintStatus.UpdateStatus("Initializing queues");
            using (var scope = _provider.CreateScope())
            {
                // キューデータベースの準備
                var repoProvider = scope.ServiceProvider.GetRequiredService<IRepositoryProvider>();
                var queueService = scope.ServiceProvider.GetRequiredService<IQueueService>();
                // The maintenance logger is passed on, so the task's entries carry this class's
                // category; import runs first, so repositories for stored queues exist before
                // their jobs are searched.
                var importDocument = new ImportQueueDocumentTask(_logger, queueService, repoProvider, _locationResolver);
                await importDocument.Execute(stoppingToken);
            }

            // No cancellation check precedes this step; ArrangeRemainingJobTask checks the token
            // itself at its start.
            maintStatus.UpdateStatus("Arranging remaining job.");
            using (var scope = _provider.CreateScope())
            {
                var queueService = scope.ServiceProvider.GetRequiredService<IQueueService>();
                var queueJobService = scope.ServiceProvider.GetRequiredService<IQueueJobService>();
                var jobArrangeService = scope.ServiceProvider.GetRequiredService<IJobArrangeService>();
                if (queueService != null && queueJobService != null && jobArrangeService != null)
                {
                    var arrangeTask = new ArrangeRemainingJobTask(_logger, queueService, queueJobService, jobArrangeService);
                    await arrangeTask.Execute(stoppingToken);
                }
            }
            maintStatus.UpdateStatus("Arranging remaining job was done.");

            // An exception or cancellation in any earlier step leaves this call unreached, and the
            // observers in this service skip their work while IsAvailable is false.
            maintStatus.SetAvailable();


        }

        public void Shutdown()
        {
            // Only signals the host to stop and returns before shutdown has finished.
            _appLifetime.StopApplication();
        }
    }
}
