/*
 * Brings the stored queue definitions in line with the JSON seed files in the folder given by
 * IQueueDocumentLocationResolver. It first has IRepositoryProvider create a repository for every
 * queue IQueueService already knows. It then reads each *.json file as a Queue. A seed with no
 * stored queue of that name is posted. A seed whose schemaVersion differs is deleted and posted
 * again. A seed whose schemaVersion matches is left as stored.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class ImportQueueDocumentTask
    {
        private IQueueService _queueService;
        private IRepositoryProvider _repositoryProvider;
        private IQueueDocumentLocationResolver _documentLocationResolver;
        private readonly ILogger _logger;

        public ImportQueueDocumentTask(ILogger logger, IQueueService queueService, IRepositoryProvider repositoryProvider, IQueueDocumentLocationResolver documentLocationResolver)
        {
            _logger = logger;
            _queueService = queueService;
            _repositoryProvider = repositoryProvider;
            _documentLocationResolver = documentLocationResolver;
        }

        public async Task Execute(CancellationToken stoppingToken)
        {


            stoppingToken.ThrowIfCancellationRequested();
            (await _queueService.GetQueues()).ForEach(x => _repositoryProvider.CreateRepository(x));

            stoppingToken.ThrowIfCancellationRequested();

            // キューデータ定義ファイルのパスを取得
            var directory = _documentLocationResolver.GetDocumentLocation();
            // Only files directly in the folder are read, and a missing folder makes
            // EnumerateFiles throw.
            var seedFiles = Directory.EnumerateFiles(directory, "*.json", SearchOption.TopDirectoryOnly);

            foreach (var seedFile in seedFiles)
            {
                stoppingToken.ThrowIfCancellationRequested();

                // The stream is disposed at the end of each loop pass, so only one seed file is
                // open at a time.
                using var openStream = File.OpenRead(seedFile);
                var options = new JsonSerializerOptions().SetupForEdius();
                var queue = await JsonSerializer.DeserializeAsync<Queue>(openStream,options);

                // A file holding JSON null is skipped; malformed JSON throws and stops the import.
                if (queue is null) continue;

                try
                {
                    var exist = await _queueService.GetQueue(queue.name);
                    if (exist is null)
                    {
                        await _queueService.PostQueue(queue);
                        continue;
                    }

                    if (queue.schemaVersion != exist.schemaVersion)
                    {
                        try
                        {
                            // A NotFound here means the queue disappeared after GetQueue; it is
                            // logged and the new definition is still posted.
                            await _queueService.DeleteQueue(queue.name);
                        }
                        catch (EHubException ex) when (ex.Error == EHubError.NotFound)
                        {
                            _logger.LogWarning("[Queue Migration Process]"
                                + "\r\nNot found target queue. Continue to migration process."
                                + "\r\nqueue name:" + queue.name);
                        }
                        await _queueService.PostQueue(queue);
                    }
                }
                catch (EHubException ex) when (ex.Error != EHubError.Conflict)
                {
                    throw;
                }
            }
        }
    }
}
