/*
 * Deletes old jobs in the Finished, Error or Cancelled state from every queue, each pass driven by
 * PeriodicTask. For each queue the cutoff is the current UTC time minus that queue's
 * daysKeepHistory. A job is removed when its modified time or its finished time lies before the
 * cutoff. Matching jobs are counted with a zero-result search, fetched with a second search sized
 * to that count, and deleted one at a time. A pass does nothing while maintenance reports the
 * service unavailable.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class BackgroundJobObserverService : BackgroundService
    {
        private readonly ILogger<BackgroundJobObserverService> _logger;
        private readonly IDateTimeService _datetimeService;
        private readonly IQueueJobService _queueJobService;
        private readonly IQueueService _queueSerivce;
        private readonly IMaintenanceStatus _maintenanceStatus;

        /// <summary>
        /// Only the interval between sweeps; how long jobs are kept comes from each queue's
        /// daysKeepHistory, not from this value.
        /// </summary>
        private TimeSpan removeJobPeriod => TimeSpan.FromHours(1);




        public BackgroundJobObserverService(
            ILogger<BackgroundJobObserverService> logger,
            IMaintenanceStatus maintenanceStatus,
            IQueueService queueSerivce,
            IQueueJobService queueJobService,            
            IDateTimeService dateTime)
        {
            _logger = logger;
            _datetimeService = dateTime;
            _queueJobService = queueJobService;
            _queueSerivce = queueSerivce;
            _maintenanceStatus = maintenanceStatus;
        }
        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The stopping token goes to PeriodicTask, not to RemoveExpireJob, which has no
            // cancellation checks of its own.
            var removeExpireJob = PeriodicTask.Run(RemoveExpireJob, TimeSpan.Zero, removeJobPeriod, stoppingToken);

            // WhenAll over this one-task list completes when removeExpireJob does.
            return Task.WhenAll(new List<Task> { removeExpireJob });
        }

        public async Task RemoveExpireJob()
        {
            if (_maintenanceStatus.IsAvailable)
            {
                var queues = await _queueSerivce.GetQueues();
                foreach (var queue in queues)
                {
                    var queueName = queue.name;
                    // Example: with daysKeepHistory 30, a Finished job modified 31 days ago is
                    // deleted. A job modified 29 days ago is also deleted if its finished time is
                    // more than 30 days old.
                    var sweepDateTime = _datetimeService.UtcNow - TimeSpan.FromDays(queue.daysKeepHistory);

                    // 該当ジョブの総数を取得
                    var searchParam = new ParameterSet
                    {
                        query = GetUnnecessaryJobsQuery(sweepDateTime),
                        maxResults = 0
                    };
                    // A null result, a missing total, or a total of zero or less skips this queue.
                    var resultCount = await _queueJobService.SearchJob(queueName, searchParam);
                    if (resultCount == null) continue;
                    if (!resultCount.total.HasValue) continue;
                    if (resultCount.total.Value <= 0) continue;

                    // 全てのジョブを取得
                    searchParam.maxResults = resultCount.total.Value;
                    var searchResult = await _queueJobService.SearchJob(queueName, searchParam);

                    // 削除
                    foreach (var job in searchResult.jobs)
                    {
                        // Deletes are awaited one at a time, and an exception from DeleteJob ends
                        // the pass for this queue and all later ones.
                        await _queueJobService.DeleteJob(queueName, job.id);
                    }

                }
            }

        }


        private Operation GetUnnecessaryJobsQuery(DateTime sweepDateTime)
        {
            // Both Or groups must hold: the first tests age, the second limits state to Finished,
            // Error or Cancelled, so a Waiting or InProgress job is never matched however old it
            // is.
            var query = new Combination
            {
                ope = Operator.And,
                children = new List<Operation>
                            {
                                new Combination
                                {
                                    ope = Operator.Or,
                                    children = new List<Operation>
                                    {
                                        new Condition{ ope = Operator.Lt, name = nameof(QueueJob.modified), value = sweepDateTime.ObjectToJsonElement()},
                                        new Condition{ ope = Operator.Lt, name = nameof(QueueJob.finished), value = sweepDateTime.ObjectToJsonElement()},
                                    }
                                },
                                new Combination
                                {
                                    ope = Operator.Or,
                                    children = new List<Operation>
                                    {
                                        new Condition{ ope = Operator.Eq, name = nameof(QueueJob.state), value = (QueueJobState.Finished).ObjectToJsonElement()},
                                        new Condition{ ope = Operator.Eq, name = nameof(QueueJob.state), value = (QueueJobState.Error).ObjectToJsonElement()},
                                        new Condition{ ope = Operator.Eq, name = nameof(QueueJob.state), value = (QueueJobState.Cancelled).ObjectToJsonElement()},
                                    }
                                },
                            }
            };
            return query;
        }
    }
}
