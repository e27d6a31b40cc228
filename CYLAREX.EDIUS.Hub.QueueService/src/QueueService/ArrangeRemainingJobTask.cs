/*
 * Reverts jobs stuck in the Cancelling or InProgress state in every queue, writing back the state
 * that IJobArrangeService.RevertJobStateFrom maps each job's current state to. Each queue is
 * searched twice with one ParameterSet: first with maxResults 0 to read only the total, then with
 * maxResults set to that total to fetch every match. Cancellation is checked before the queue list
 * is read, before each queue and before each job update, so a stop request can leave some jobs
 * reverted and others untouched.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class ArrangeRemainingJobTask
    {
        private IQueueService _queueService;
        private IQueueJobService _queueJobService;
        private IJobArrangeService _jobArrangeService;
        private readonly ILogger _logger;

        public ArrangeRemainingJobTask(ILogger logger, IQueueService queueService, IQueueJobService queueJobService, IJobArrangeService jobArrangeService)
        {
            _logger = logger;
            _queueService = queueService;
            _queueJobService = queueJobService;
            _jobArrangeService = jobArrangeService;
        }

        public async Task Execute(CancellationToken stoppingToken)
        {

            stoppingToken.ThrowIfCancellationRequested();
            var queues = await _queueService.GetQueues();
            foreach (var queue in queues)
            {
                stoppingToken.ThrowIfCancellationRequested();
                var queueName = queue.name;

                // 該当ジョブの総数を取得
                var searchParam = new ParameterSet
                {
                    query = GetRenderingJobsQuery(),
                    maxResults = 0
                };
                // A null result, a missing total, or a total of zero or less means this queue has
                // nothing to revert, so the fetch and update steps are skipped.
                var resultCount = await _queueJobService.SearchJob(queueName, searchParam);
                if (resultCount == null) continue;
                if (!resultCount.total.HasValue) continue;
                if (resultCount.total.Value <= 0) continue;

                // 全てのジョブを取得
                searchParam.maxResults = resultCount.total.Value;
                // The reused searchParam keeps the same query, so a total of 37 from the count
                // search requests all 37 matches in this call.
                var searchResult = await _queueJobService.SearchJob(queueName, searchParam);

                foreach (var job in searchResult.jobs)
                {
                    stoppingToken.ThrowIfCancellationRequested();
                    // Each update is built from that job's own current state, so a Cancelling job
                    // and an InProgress job can receive different target states.
                    var update = _jobArrangeService.RevertJobStateFrom(job.state);
                    await _queueJobService.UpdateJob(queueName, job.id, update);
                }
            }

        }

        /// <summary>
        /// Matches jobs whose state equals pending (Cancelling) or running (InProgress); a Waiting job
        /// is not stuck and may not be reverted to Waiting. The outer And holds this single Or
        /// group.
        /// </summary>
        private Operation GetRenderingJobsQuery()
        {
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
                            new Condition{ ope = Operator.Eq,
                                name = nameof(QueueJob.state),
                                value = QueueJobState.Cancelling.ObjectToJsonElement() },
                            new Condition { ope = Operator.Eq,
                                name = nameof(QueueJob.state),
                                value = QueueJobState.InProgress.ObjectToJsonElement() },
                        },
                    },
                },
            };
            return query;
        }
    }
}
