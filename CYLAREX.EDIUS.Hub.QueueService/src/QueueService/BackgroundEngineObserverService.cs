/*
 * Periodically finds jobs whose engine has stopped updating them and reverts their state through
 * IJobArrangeService. Each pass asks IEngineHolder for all engines and checks every job context. A
 * context whose updated time is older than the current UTC time minus two minutes counts as stuck,
 * and its job is read, reverted and written back. A pass does nothing while maintenance reports
 * the service unavailable, and it logs one information entry only when at least one job was
 * reverted.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class BackgroundEngineObserverService : PeriodicBackgroundService
    {
        private readonly ILogger<BackgroundEngineObserverService> _logger;
        private readonly IDateTimeService _datetimeService;
        private readonly IQueueJobService _queueJobService;
        private readonly IMaintenanceStatus _maintenanceStatus;
        private readonly IEngineHolder _engineHolder;

        private readonly IJobArrangeService _jobArrangeService;

        /// <summary>
        /// Serves as both the timer period and the staleness threshold, so a context must go one
        /// full period without an update before its job is reverted.
        /// </summary>
        private TimeSpan revertJobPeriod => TimeSpan.FromMinutes(2);


        public BackgroundEngineObserverService(
            ILogger<BackgroundEngineObserverService> logger,
            IMaintenanceStatus maintenanceStatus,
            IQueueJobService queueJobService,
            IDateTimeService dateTime,
            IEngineHolder engineHolder,
            IJobArrangeService jobArrangeService)
        {
            _logger = logger;
            _datetimeService = dateTime;
            _queueJobService = queueJobService;
            _maintenanceStatus = maintenanceStatus;
            _engineHolder = engineHolder;
            _jobArrangeService = jobArrangeService;
        }

        protected override TimeSpan DueTime => TimeSpan.FromSeconds(0);
        protected override TimeSpan Period => revertJobPeriod;

        protected override Task ExecutePeriodicallyAsync(CancellationToken cancellationToken)
        {
            return RevertStuckJob();
        }

        public async Task RevertStuckJob()
        {
            if (_maintenanceStatus.IsAvailable)
            {
                string message = "Engine observer process";
                bool bLogging = false;

                // Example: a context last updated 2 min 5 s ago has updated < timeout and is
                // reverted, while one updated 1 min 50 s ago is left alone.
                var timeout = _datetimeService.UtcNow - revertJobPeriod;

                var engines = await _engineHolder.GetEngines();
                foreach (var engine in engines)
                {
                    // Engine names are appended even when an engine has nothing stale, so a logged
                    // message lists every engine seen in the pass.
                    message += "\r\nengine: " + engine.name;
                    if (engine.jobContexts.Count > 0)
                    {
                        foreach (var cx in engine.jobContexts)
                        {
                            if (cx.updated < timeout)
                            {
                                var job = await _queueJobService.GetJob(cx.queueName, cx.jobId);
                                // A null job means the context points at a job that is no longer
                                // in that queue, so the job is skipped and not logged.
                                if (job != null)
                                {
                                    var update = _jobArrangeService.RevertJobStateFrom(job.state);
                                    await _queueJobService.UpdateJob(cx.queueName, cx.jobId, update);
                                    message += $" job: {job.id} jobName: {job.name} status: {job.state} status change to: {update.state}";
                                    bLogging = true;
                                }
                            }
                        }
                    }

                }
                if (bLogging)
                {
                    _logger.LogInformation(message);
                }

            }
        }
    }
}
