/*
 * Resets jobs left half-done by an earlier run, unless the context reports a secondary server.
 * Execute ORs two filters. GetTimeoutJobs matches jobs in InProgress, Finishing, Pause or Loading
 * that were last modified over five minutes ago and whose remote flag fits this host.
 * GetSleepedJobs matches paused jobs flagged sleeped. Execute searches twice, first to learn the
 * total and then to fetch that many jobs. It patches each job with the revert patch from the
 * arrange service, also clears sleeped on paused ones, and logs each change as indented JSON.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Holds only injected services and keeps no state between calls, because each Execute builds a
    /// fresh query.
    /// </summary>
    public class ArrangeRemainingJobTask
    {
        private readonly ILogger _logger;
        private readonly IJobArrangeService _jobArrangeService;
        private readonly IJobService _jobService;
        private readonly IRenderServiceContext _systemContextProvider;
        /// <summary>
        /// Read through CurrentValue at call time, so the secondary-server check uses the settings
        /// as they are when Execute runs.
        /// </summary>
        private readonly IOptionsMonitor<HubServerSettings> _optHubServer;

        public ArrangeRemainingJobTask(
            ILogger logger, 
            IJobService jobService,
            IRenderServiceContext systemContextProvider,
            IOptionsMonitor<HubServerSettings> optHubServer,
            IJobArrangeService jobArrangeService
        )
        {
            _logger = logger;
            _jobArrangeService = jobArrangeService;
            _jobService = jobService;
            _systemContextProvider = systemContextProvider;
            _optHubServer = optHubServer;
        }
        /// <summary>
        /// Jobs are patched one at a time, so a failure or cancellation partway leaves the earlier
        /// jobs already patched; exceptions from the job service propagate to the caller.
        /// </summary>
        public async Task Execute(CancellationToken stoppingToken) // runs first phase maintenance task as soon as this instance starts to run
        {
            // On a secondary server the whole pass is skipped and no job is searched or patched.
            if (_systemContextProvider.IsRunningOnSecondaryServer(_optHubServer.CurrentValue))
            {
                return;
            }
            stoppingToken.ThrowIfCancellationRequested();
            // Either filter alone qualifies a job; the context's hub-server flag decides which
            // remote filter GetTimeoutJobs adds.
            var searchRemainingHalfWayJobs = new ParameterSet
            {
                query = new Combination // jobs that remain and has to be changed Waiting
                {
                    ope = Operator.Or,
                    children = new List<Operation>()
                    {
                        GetTimeoutJobs(_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()), // timeout jobs
                        GetSleepedJobs() // sleeped jobs
                    }
                }
            };
            // This first search is used only for its total.
            var jobSearchResult = await _jobService.PostSearchJobs(searchRemainingHalfWayJobs);
            // maxResults is set to that total so the second call asks for every match at once,
            // e.g. a total of 37 gives maxResults 37; a null total becomes 0.
            searchRemainingHalfWayJobs.maxResults = jobSearchResult.total ?? 0;
            var searchJobs = await _jobService.PostSearchJobs(searchRemainingHalfWayJobs);
            var jobs = searchJobs.jobs;
            foreach (var job in jobs)
            {
                // Checked per job, so cancellation stops before the next patch but keeps those
                // already sent.
                stoppingToken.ThrowIfCancellationRequested();
                // Captured before patching so the log entry shows the state the job had when
                // found.
                var oldState = job.state;
                // The arrange service turns the old state into the patch; this method only adds to
                // it.
                var patch = _jobArrangeService.RevertJobStateFrom(oldState);
                // Only a Pause job with sleeped true gets sleeped cleared as well, e.g. a paused
                // sleeped job gets the revert plus sleeped=false, while an InProgress job gets the
                // revert alone.
                if (job.state == State.Pause)
                {
                    if (job.sleeped == true)
                    {
                        patch.Replace(x => x.sleeped, false);
                    }
                }
                // Applied by id to whatever the job is now, even if it changed after the search
                // returned it.
                await _jobService.PatchJob(job.id, patch);
                // The dictionary key is the log text and the value describes the job; sleeped is
                // read from the searched copy, so it shows the value before the patch.
                var logData = new Dictionary<string, object>()
                {
                    { "The state of the job has been changed to Waiting by maintenace task.", new {
                        job.id,
                        job.jobName,
                        state = oldState.ToString(),
                        job.sleeped
                    } }
                };
                // Newtonsoft.Json renders the anonymous object, and Indented spreads it over
                // several lines in the log.
                string logMessage = JsonConvert.SerializeObject(logData, Formatting.Indented);
                _logger.LogInformation(logMessage);
            }
        }
        /// <summary>
        /// Returns conditions that the caller ORs together: the hub server gets a single
        /// remote=true test, other hosts get an equality test on false plus an Exists test on
        /// remote.
        /// </summary>
        private List<Operation> GetRemoteCondition(bool isHubServer)
        {
            if (isHubServer)
            {
                // the value is true.
                return new List<Operation>
                {
                    new Condition 
                    {
                        ope = Operator.Eq,
                        name = nameof(Job.remote),
                        value = true.ObjectToJsonElement()
                    }
                };

            }
            else
            {
                // the value is false or the key not exist.
                return new List<Operation>
                {
                    new Condition
                    {
                        ope = Operator.Eq,
                        name = nameof(Job.remote),
                        value = false.ObjectToJsonElement()
                    },
                    new Condition
                    {
                        ope = Operator.Exists,
                        name = nameof(Job.remote),
                        value = false.ObjectToJsonElement()
                    }
                };

            }
        }
        /// <summary>
        /// All three parts are ANDed: a matching state, a modified time older than the cutoff, and
        /// the host's remote condition.
        /// </summary>
        private Combination GetTimeoutJobs(bool isHubServer)
        {
            // The cutoff comes from UtcNow when the query is built; built at time T, it matches
            // only jobs last modified before T minus five minutes, so recently updated jobs are
            // left alone.
            var searchRemainingJobs = new Combination // jobs that remain and has to be changed Waiting
            {
                ope = Operator.And,
                children = new List<Operation>()
                {
                    new Combination // five minutes passed from last time state modified, may remain in these state by terminal rebooting, Service going down.
                    {
                        ope = Operator.Or,
                        children = new List<Operation>()
                        {
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state),
                                value = State.InProgress.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state),
                                value = State.Finishing.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state),
                                value = State.Pause.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state),
                                value = State.Loading.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state),
                                value = State.Finishing.ObjectToJsonElement()
                            }
                        }
                    },
                    new Condition
                    {
                        ope = Operator.Lt,
                        name = nameof(Job.modified),
                        value = DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(5)).ObjectToJsonElement()
                    },
                    new Combination // remote shared folder
                    {
                        ope = Operator.Or,
                        children = GetRemoteCondition(isHubServer)
                    }
                }
            };
            return searchRemainingJobs;
        }   
        /// <summary>
        /// Has no time or remote filter, so every paused sleeped job qualifies regardless of age or
        /// which host it belongs to.
        /// </summary>
        private Combination GetSleepedJobs()
        {
            var searchSleepedJobs = new Combination // jobs that remain and has to be changed Waiting
            {
                ope = Operator.And,
                children = new List<Operation>()
                {
                    new Condition
                    {
                        ope = Operator.Eq,
                        name = nameof(Job.state),
                        value = State.Pause.ObjectToJsonElement()
                    },
                    new Condition
                    {
                        ope = Operator.Eq,
                        name = nameof(Job.sleeped),
                        value = true.ObjectToJsonElement()
                    }
                }
            };
            return searchSleepedJobs;
        }
    }
}
