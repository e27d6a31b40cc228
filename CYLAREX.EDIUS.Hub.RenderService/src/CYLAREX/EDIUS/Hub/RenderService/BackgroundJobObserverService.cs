/*
 * Checks render engines every two minutes and repairs job state that has drifted from what the
 * engines report. FailOverTime holds a lock-guarded timestamp that the settings-change listener
 * writes and the periodic pass reads, so engine work is held back for five minutes after a
 * primary-server change. ExecuteAsync subscribes to settings changes and then hands control to the
 * periodic base loop, which calls ObserveEngine through ExecutePeriodicallyAsync. ObserveEngine
 * resets jobs whose engine context has gone stale, removes completed jobs still listed on an
 * engine, and marks as Cancelling any processing jobs that no engine lists.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using XREService;
using XREService.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Holds the most recent failover instant. The options change callback writes it while the
    /// periodic pass reads it, so both sides take the same lock.
    /// </summary>
    internal class FailOverTime
    {
        private DateTime _lastFailoverTime;

        private readonly object _lock = new();

        public FailOverTime(DateTime lastFailoverTime)
        {
            _lastFailoverTime = lastFailoverTime;
        }
        public void UpdateFailOverTime(DateTime currentTime)
        {
            lock (_lock)
            {
                _lastFailoverTime = currentTime;
            }
        }

        /// <summary>
        /// True while less than five minutes have passed since the stored time. For example, with
        /// 10:00:00 UTC stored, a check at 10:04:59 gives true and one at 10:05:00 gives false,
        /// because the comparison is strict.
        /// </summary>
        public bool IsJustAfterFailOver()
        {
            lock (_lock)
            {
                return _lastFailoverTime.AddMinutes(5) > DateTime.UtcNow;
            }
        }
    }

    public class BackgroundEngineObserverService : PeriodicBackgroundService
    {
        private readonly ILogger<BackgroundEngineObserverService> _logger;
        private readonly IServiceProvider _serviceProvider;
        private readonly IRenderServiceContext _systemContextProvider;
        private readonly IOptionsMonitor<HubServerSettings> _optHubServer;
        /// <summary>
        /// The constructor seeds this with the start time, so the first five minutes after the
        /// service is created also count as just after failover, and ObserveEngine returns early
        /// during that time.
        /// </summary>
        private FailOverTime _lastFailoverTime;
        /// <summary>
        /// Last settings snapshot seen by the listener. Only primaryServerId is compared against
        /// it, and it is replaced only when that id changes.
        /// </summary>
        private HubServerSettings? _currentHubServerSettings;

        public BackgroundEngineObserverService(
            ILogger<BackgroundEngineObserverService> logger,
            IServiceProvider serviceProvider,
            IRenderServiceContext systemContextProvider,
            IOptionsMonitor<HubServerSettings> optHubServer,
            IDateTimeService dateTimeService)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
            _systemContextProvider = systemContextProvider;
            _optHubServer = optHubServer;
            _lastFailoverTime = new FailOverTime(dateTimeService.UtcNow);
            _currentHubServerSettings = optHubServer.CurrentValue;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The callback acts only in hub-server mode and only when the primary server id
            // differs from the stored snapshot, so edits to other settings are ignored.
            var listener = _optHubServer.OnChange(current =>
            {
                if (_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX() && _currentHubServerSettings != null && _currentHubServerSettings.primaryServerId != current.primaryServerId)
                {
                    _logger.LogTrace("serversettings changed:");

                    // On a machine that has become secondary, the cached engine list is dropped
                    // inside a fresh DI scope.
                    if (_systemContextProvider.IsRunningOnSecondaryServer(current))
                    {
                        using (var scope = _serviceProvider.CreateScope())
                        {
                            var engineHolder = scope.ServiceProvider.GetRequiredService<IEngineHolder>();
                            engineHolder?.DeleteEngines();//開放されたときにデータベースからエンジンの情報を読み込み直す
                        }
                    }
                    // Recording the time here makes ObserveEngine on this node skip its work for
                    // the next five minutes, whether the node became primary or secondary.
                    _lastFailoverTime.UpdateFailOverTime(DateTime.UtcNow);
                    _currentHubServerSettings = current;
                }
            });
            try
            {
                await base.ExecuteAsync(stoppingToken);
            }
            finally
            {
                // Disposing the subscription in finally stops the callback once the periodic loop
                // exits, whether through cancellation or an exception.
                listener?.Dispose();
            }

        }
        /// <summary>
        /// The first pass starts immediately and then repeats every two minutes, the same length as
        /// the staleness window used in ObserveEngine.
        /// </summary>
        protected override TimeSpan DueTime => TimeSpan.FromSeconds(0);
        protected override TimeSpan Period => TimeSpan.FromMinutes(2);

        protected override Task ExecutePeriodicallyAsync(CancellationToken cancellationToken)
        {
            return ObserveEngine();
        }

        private async Task ObserveEngine()
        {
            // Only a non-secondary machine does this work; a secondary returns at once.
            if (_systemContextProvider.IsRunningOnSecondaryServer(_optHubServer.CurrentValue))
            {
                return;
            }
            if (_lastFailoverTime.IsJustAfterFailOver())//フェールオーバー直後(5分以内)はエンジン関連のトランザクションは全バックアップノードに行わない。DB更新中のコンフリクトが発生する
            {
                return;
            }
            using (_logger.BeginScope(nameof(ObserveEngine)))
            {
                using (var scope = _serviceProvider.CreateScope())
                {
                    var maintenanceStatus = scope.ServiceProvider.GetRequiredService<IMaintenanceStatus>();
                    var jobService = scope.ServiceProvider.GetRequiredService<IJobService>();
                    var engineHolder = scope.ServiceProvider.GetRequiredService<IEngineHolder>();
                    var jobArrangeService = scope.ServiceProvider.GetRequiredService<IJobArrangeService>();
                    // Nothing is examined while the maintenance status reports the service as
                    // unavailable.
                    if (maintenanceStatus.IsAvailable && jobService != null && engineHolder != null && jobArrangeService != null)
                    {
                        List<Models.Job> processingJobs = new();
                        // Processing jobs are fetched before the engines are read, and only in
                        // hub-server mode. Otherwise the list stays empty and the final cancelling
                        // step does nothing.
                        if (_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX())
                        {
                            processingJobs = await GetProcessingJobs(jobService);
                        }
                        else
                        {
                            processingJobs = new List<Models.Job>();
                        }

                        //まずは、すべての処理中ジョブを取得
                        var expiryDateTime = DateTime.UtcNow - TimeSpan.FromMinutes(2);

                        // The message collects a per-engine report but is logged only when at
                        // least one repair sets bLogging, so a pass with no changes writes
                        // nothing.
                        var message = "Engine observer process";
                        var bLogging = false;

                        var engines = await engineHolder.GetEngines();

                        // Collects the job id of every context on every engine, stale or not and
                        // repaired or not. The final step uses this list to find processing jobs
                        // that no engine knows about.
                        List<string> engineProcessingJobIds = new List<string>();
                        //エンジン単位で、更新されていないコンテキストを取得
                        foreach (var eng in engines)
                        {
                            message += "\r\nengine: " + eng.name;
                            if (eng.jobContexts.Count > 0)
                            {
                                foreach (var cx in eng.jobContexts)
                                {
                                    // A context counts as stale when its last update is more than
                                    // two minutes before this pass. For a pass at 10:00:00 UTC, a
                                    // context updated at 09:57:59 is stale and one updated at
                                    // 09:58:30 is not.
                                    if (cx.updated < expiryDateTime)
                                    {
                                        //コンテキストでの更新日時を判定
                                        //エンジンの情報をもとにジョブ情報を取得
                                        var job = await jobService.GetJob(cx.jobId);
                                        // If a context's job id no longer resolves to a job, the
                                        // context is left as it is, but its id is still collected
                                        // below.
                                        if (job != null)
                                        {
                                            if (!job!.state.IsCompleted())
                                            {
                                                //ジョブが未完了
                                                //  逆変換する
                                                var update = jobArrangeService.RevertJobStateFrom(job.state);
                                                //  ジョブを更新する
                                                await jobService.PatchJob(job.id, update);
                                                // The log reports the value of the first patch
                                                // operation as the new state.
                                                message += $" job: {job!.id} jobName: {job.jobName} status: {job.state} status change to: {update.Operations[0].value}";
                                                bLogging = true;
                                            }
                                            else
                                            {
                                                //ジョブが完了してるのにエンジンの一覧に残ってる
                                                engineHolder.UpdateJob(UpdateOperation.Remove, cx.jobId, eng.name, cx.queueName);
                                                // This branch removes the entry through the holder,
                                                // using the context's engine name and queue name.
                                                // The job record itself is not patched here.
                                                message += $" job: {job!.id} jobName: {job.jobName} status: {job.state} removed from engine: {eng.name}";
                                                bLogging = true;
                                            }
                                        }
                                    }
                                    engineProcessingJobIds.Add(cx.jobId);
                                }

                            }
                        }

                        if (bLogging)
                        {
                            _logger.LogWarning(message);
                        }
                        if (_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX())
                        {
                            //エンジンからジョブを捜したらおかしなので、停止処理中にする
                            if (processingJobs?.Count > 0)
                            {
                                // Selects every processing job whose id appears in no engine
                                // context. For example, with processing jobs A, B and C and
                                // engines listing A and C, only B is selected.
                                var lackJobs = processingJobs.FindAll(j => !engineProcessingJobIds.Contains(j.id));
                                if (lackJobs.Count > 0)
                                {
                                    var message2 = "Detected invalid condition's jobs\r\n";
                                    foreach (var job in lackJobs)
                                    {
                                        //停止処理中にする
                                        var update = new JsonPatchDocument<Models.Job>();
                                        // Each selected job is patched to Cancelling, one at a
                                        // time. The status written to the log is the state read
                                        // before the patch.
                                        update.Replace(j => j.state, State.Cancelling);
                                        await jobService.PatchJob(job.id, update);
                                        // Timestamps are formatted as yyyy/MM/dd HH:mm:ss, and a
                                        // missing timestamp leaves that part of the line empty.
                                        message2 += $"job: {job!.id} jobName: {job.jobName} status: {job.state} created: {job.created?.ToString("yyyy/MM/dd HH:mm:ss") ?? null} modified: {job.modified?.ToString("yyyy/MM/dd HH:mm:ss") ?? null}";
                                    }
                                    _logger.LogWarning(message2);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches jobs in any of five processing states with an OR query. It searches twice: the
        /// first search only learns the total count, which then becomes maxResults for a second
        /// search so that all matching jobs come back in one list.
        /// </summary>
        private async Task<List<Models.Job>> GetProcessingJobs(IJobService jobService)
        {
            var searchParam = new ParameterSet
            {
                query = new CYLAREX.EDIUS.Hub.Models.Search.Combination()
                {
                    ope = Operator.Or,
                    children = new List<CYLAREX.EDIUS.Hub.Models.Search.Operation>() {
                        new CYLAREX.EDIUS.Hub.Models.Search.Condition {ope = Operator.Eq,name="state", value = State.Loading.ObjectToJsonElement()},
                        new CYLAREX.EDIUS.Hub.Models.Search.Condition {ope = Operator.Eq,name="state", value = State.InProgress.ObjectToJsonElement()},
                        new CYLAREX.EDIUS.Hub.Models.Search.Condition {ope = Operator.Eq,name="state", value = State.Finishing.ObjectToJsonElement()},
                        new CYLAREX.EDIUS.Hub.Models.Search.Condition {ope = Operator.Eq,name="state", value = State.Resuming.ObjectToJsonElement()},
                        new CYLAREX.EDIUS.Hub.Models.Search.Condition {ope = Operator.Eq,name="state", value = State.Pause.ObjectToJsonElement()}
                    }
                }
            };
            var result = await jobService.PostSearchJobs(searchParam);
            // If the service reports no total, 100 is used. For example, a total of 250 makes the
            // second search ask for 250 jobs.
            searchParam.maxResults = result.total ?? 100;
            //変更した後に再度取得
            result = await jobService.PostSearchJobs(searchParam);
            return result.jobs!;
        }
    }
}
