/*
 * Serves one queue's jobs by wrapping a QueueJobRepositoryCore and forwarding database access,
 * disposal and metadata to it. The constructor builds the core from its own arguments, so each
 * repository creates its own core and disposes it in Dispose.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;


namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class QueueJobRepository : IQueueJobRepository, IDBProvider
    {
        /// <summary>
        /// Protected, so derived repositories can work on the same core directly.
        /// </summary>
        protected QueueJobRepositoryCore _core;
        private readonly ILogger _logger;

        public QueueJobRepository(ILogger logger, CBLDatabase database, IDateTimeService dateTimeService, string queueName, List<QueueSchema> schemas)
        {
            _logger = logger;
            _core = new QueueJobRepositoryCore(logger, database, dateTimeService, queueName, schemas);

        }

        #region ジョブネット共通

        public void Dispose()
        {
            _core.Dispose();
        }

        public CBLDatabase GetDB()
        {
            return _core.DB;
        }

        public string GetQueueName()
        {
            return _core.QueueName;
        }

        public IEnumerable<QueueSchema> GetSchemas()
        {
            return _core.Schemas;
        }

        /// <summary>
        /// The batch runs on the thread pool through Task.Run, and the returned task completes or
        /// faults when InBatch returns or throws.
        /// </summary>
        public Task InBatchItem(Action<IBatchContext> action)
        {
            var context = new CBLQueueJobRepoBatchContext(_core);
            return Task.Run(() => context.InBatch(action));
        }
        #endregion
    }
}
