/*
 * Exposes job storage through IJobService: creating, reading, searching, patching, replacing,
 * cancelling, deleting and handing out render jobs to engines. Each read-modify-write runs inside
 * a callback passed to _repositoryService.InBatchItem, which supplies the context used for every
 * document read and write in that operation. State changes follow a fixed order. First the old
 * state is captured and the transition is checked through _jobArranger. Then segments are
 * arranged, the document is updated and the resulting Change records are pushed to _changeBuffer.
 * Last, _engineHolder is told about jobs that completed, were reverted or were deleted. Queries
 * built here hide Pending jobs, and RequestJobs limits how many jobs it hands out by licence count
 * and by remote/local and channel conditions.
 */
using CYLAREX.EDIUS.Hub.Models.Search;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models.CBL;
using Microsoft.AspNetCore.JsonPatch;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Most public methods wrap their work in a try block that logs the failing input, serialized
    /// as JSON, and then rethrows with `throw;`, so callers still receive the original exception
    /// and stack trace.
    /// </summary>
    public class CBLJobService : IJobService
    {
        private readonly IRepositoryService<Job> _repositoryService;
        private readonly ILogger _logger;
        private readonly IJobArrangeService _jobArranger;
        /// <summary>
        /// Consulted only by RequestJobs, and only when not running on the hub server; any stored
        /// Sleep record stops jobs from being handed out.
        /// </summary>
        private readonly IOnMemoryRepository<Sleep> _sleepRepository;
        /// <summary>
        /// Its IsRunningOnHubServerOrRunningOnFramelightX flag selects between remote-job and
        /// local-job conditions and is passed to the arranger's initial-setup and state-change
        /// checks.
        /// </summary>
        private readonly IRenderServiceContext _systemContextProvider;
        private readonly ILicenseHolder _licenseHolder;
        /// <summary>
        /// Receives the Change records produced by each write; the batch methods collect the
        /// records for all jobs and push them in a single call.
        /// </summary>
        private readonly IChangeBuffer _changeBuffer;
        /// <summary>
        /// Told about jobs by id: Update after completion, reversion or deletion, and Notify from
        /// NotifyJob.
        /// </summary>
        private readonly IEngineHolder _engineHolder;
        /// <summary>
        /// Its GetList ids are excluded from RequestJobs searches, and DeleteJob removes the
        /// deleted id from it.
        /// </summary>
        private readonly IInvalidJobHolder _invalidJobHolder;

        public CBLJobService(
            IRepositoryService<Job> repositoryService, 
            ILogger<CBLJobService> logger,
            IJobArrangeService jobArranger,
            IOnMemoryRepository<Sleep> sleepRepository,
            IRenderServiceContext systemContextProvider,
            ILicenseHolder licenseHolder,
            IChangeBuffer changeBuffer,
            IEngineHolder engineHolder,
            IInvalidJobHolder invalidJobHolder
            )
        {
            _repositoryService = repositoryService;
            _logger = logger;
            _jobArranger = jobArranger;
            _sleepRepository = sleepRepository;
            _systemContextProvider = systemContextProvider;
            _licenseHolder = licenseHolder;
            _changeBuffer = changeBuffer;
            _engineHolder = engineHolder;
            _invalidJobHolder = invalidJobHolder;
        }

        public async Task CancelJob(string id)
        {
            // Everything below, from the lookup to the change push, runs against the same batch
            // context, so the state checked is the state that gets written.
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    List<JobChange> oldChanges = new();
                    List<Change> batchChanges = new();
                    var (document, job) = context.GetDocument(id);
                    if (document is null || job is null)
                    {
                        throw new EHubException(EHubError.NoSuchItem, "Failed to cancel job. Because there is no specified job.\r\nJob id: " + id);
                    }
                    if (_jobArranger.CanCancelJob(job) == false)
                    {
                        throw new EHubException(EHubError.InvalidOperation, "Failed to cancel job." + "\r\nJob id: " + id);
                    }
                    // Captured before CancelJob mutates the job in place; the later transition
                    // check, segment arrangement and logging all compare against this value.
                    var oldState = job.state;
                    _jobArranger.CancelJob(job);
                    if (_jobArranger.VerifyStateTransitionAndAddLog(job, oldState, job.state) == false)
                    {
                        throw new EHubException(EHubError.InvalidOperation, $"Failed to cancel job.{"\r\nJob id: " + id}\r\nPrevious state: {oldState}\r\nCurrent State: {job.state}");
                    }
                    _jobArranger.ArrangeSegments(job, oldState, job.state);
                    var (dbOperatioResult, newJob) = context.UpdateDocument(document, job);
                    // Builds the Change records from the in-memory job, the document the store
                    // returned and the store's operation result.
                    batchChanges = job.MakeChangeFrom(newJob!, dbOperatioResult);
                    _changeBuffer.Push(batchChanges);
                    if (oldState != job.state)
                        LoggingStateTransition(_logger, id, oldState, job.state);
                    // Only completed states are reported to the engine holder; a cancel that
                    // leaves the job in a non-completed state does not notify it.
                    if (job.state.IsCompleted()) _engineHolder.UpdateJob(UpdateOperation.Update, job.id);
                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Cancel Job.", id } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });

        }

        public async Task CancelJobs(IEnumerable<string> ids)
        {
            await _repositoryService.InBatchItem((context) => {

                try
                {
                    List<JobChange> oldChanges = new();
                    List<Change> batchChanges = new();

                    // Each id runs the same steps as CancelJob. An exception on any id ends the
                    // loop, so records gathered for earlier ids are never pushed, although those
                    // ids have already been updated and reported to the engine holder.
                    foreach (var id in ids)
                    {
                        var (document, job) = context.GetDocument(id);
                        if (job is null || document is null)
                        {
                            throw new EHubException(EHubError.NoSuchItem, "Failed to cancel job. Because there is no specified job.\r\nJob id: " + id);
                        }
                        if (_jobArranger.CanCancelJob(job) == false)
                        {
                            throw new EHubException(EHubError.InvalidOperation, "Failed to cancel job.\r\nJob id: " + id);
                        }
                        var oldState = job.state;
                        _jobArranger.CancelJob(job);
                        if (_jobArranger.VerifyStateTransitionAndAddLog(job, oldState, job.state) == false)
                        {
                            throw new EHubException(EHubError.InvalidOperation, $"Failed to cancel job.\r\nJob id: {id}\r\nprevious state: {oldState}\r\nCurrent State: {job.state}");
                        }
                        _jobArranger.ArrangeSegments(job, oldState, job.state);
                        var (dbOperatioResult, newJob) = context.UpdateDocument(document, job);
                        batchChanges.AddRange(job.MakeChangeFrom(newJob!, dbOperatioResult));
                        if (oldState != job.state)
                            LoggingStateTransition(_logger, id, oldState, job.state);
                        if (job.state.IsCompleted()) _engineHolder.UpdateJob(UpdateOperation.Update, job.id);
                    }
                    _changeBuffer.Push(batchChanges);
                }
                catch (Exception e)
                {
                    // The whole id sequence is logged, not just the id that failed.
                    Dictionary<string, object> detail = new() { { "Failed to Cancel Jobs.", ids } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
        }

        public async Task DeleteJob(string id)
        {
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    List<JobChange> oldChanges = new();

                    var (document, job) = context.GetDocument(id);
                    if (document is null || job is null)
                    {
                        throw new EHubException(EHubError.NoSuchItem, "Failed to delete job. Because there is no specified job.\r\nJob id: " + id);
                    }
                    // The job returned by DeleteDocument is the one used to build the removal
                    // changes, not the copy read above.
                    var (dbOperatioResult, newJob) = context.DeleteDocument(id);
                    List<Change> batchChanges = newJob!.MakeRemoveChangeFrom(dbOperatioResult);
                    _changeBuffer.Push(batchChanges);
                    // The engine holder is told about every deleted job, whatever its state, using
                    // the Update operation.
                    _engineHolder.UpdateJob(UpdateOperation.Update, id);
                    // The id is removed from the invalid list, so that list does not keep ids of
                    // jobs that no longer exist.
                    _invalidJobHolder.Remove(id);
                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Delete Job.", id } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
        }

        /// <summary>
        /// A direct repository lookup with no Pending exclusion and no logging, so unlike GetJobs
        /// it can return a Pending job; the result is null when nothing matches.
        /// </summary>
        public async Task<Job?> GetJob(string id)
        {
            var job = await _repositoryService.GetItem(id);
            return job;
        }

        /// <summary>
        /// Pages through jobs that match an optional filter expression. A null filter gives no base
        /// query, and ExcludePendingJob then turns the query into just "state != Pending". Example:
        /// GetJobs(null, null, null, null) searches "state != Pending" from index 0 and returns at
        /// most 50 jobs.
        /// </summary>
        public async Task<List<Job>> GetJobs(string? filter, string? orderBy, int? startAt, int? maxResults)
        {
            try
            {
                // The single filter string is wrapped in a Query so it goes through the same
                // conversion to a search operation that MakeRequestCondition uses.
                Query? query = filter != null ? new Query { filters = new() { filter } } : null;
                var searchOperation = query?.ConvertSearchFilterQuery<Job>().ToSearchOperation();
                var queryParam = new SearchAPI.ParameterSet()
                {
                    query = ExcludePendingJob(searchOperation),
                    orderBy = orderBy?.ConvertOrderBy<Job>().ObjectToJsonElement().ToSearchOrderBy(),
                    startAt = startAt ?? 0,
                    maxResults = maxResults ?? 50,
                };
                // Each repository result is cast to Job; the null-forgiving operator suppresses
                // the nullable warning on the cast.
                var result = (await _repositoryService.QueryItems(queryParam)).Select(x => (x as Job)!);
                return result.ToList();
            }
            catch (Exception e)
            {
                Dictionary<string, object> detail = new() { { "Failed to Get Jobs.", new { filter, orderBy, startAt, maxResults } } };
                string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                _logger.LogError(e, logText);
                throw;
            }
        }

        /// <summary>
        /// Counts with the same filter and Pending exclusion as GetJobs but with no startAt or
        /// maxResults, so it gives the total across all pages.
        /// </summary>
        public async Task<int> GetJobsCount(string? filter)
        {
            try
            {
                Query? query = filter != null ? new Query { filters = new() { filter }  } : null;
                var searchOperation = query?.ConvertSearchFilterQuery<Job>().ToSearchOperation();
                var queryParam = new SearchAPI.ParameterSet()
                {
                    query = ExcludePendingJob(searchOperation),
                };
                var total = await _repositoryService.CountItems(queryParam);
                return total;
            }
            catch (Exception e)
            {
                Dictionary<string, object> detail = new() { { "Failed to Get Jobs Count.", new { filter } } };
                string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                _logger.LogError(e, logText);
                throw;
            }
        }

        /// <summary>
        /// Reads the job's engine inside the batch, then sends the Notify update outside it. A
        /// missing job throws from inside the batch, so the engine holder is not called.
        /// </summary>
        public async Task<NotifyResponse> NotifyJob(string id)
        {
            string engineName = "";
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    var (_, job) = context.GetDocument(id);
                    if (job is null)
                    {
                        throw new EHubException(EHubError.NoSuchItem, "Failed to notify job. Because there is no specified job.\r\nJob id: " + id);
                    }
                    // Copied into the captured local because the engine holder call is made after
                    // InBatchItem has finished.
                    engineName = job.processBy;
                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Notify Job.", id } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
            // EngineDeadlineが超えたとしてもデータベース更新は通知を続けてもらう
            await _engineHolder.UpdateJobAsync(UpdateOperation.Notify, id, engineName);
            // LastUpdateTime is the server's current UTC time when the response is built, not a
            // timestamp read from the job.
            NotifyResponse response = new()
            {
                LastUpdateTime = DateTime.UtcNow,
            };
            return response;
        }

        public async Task PatchJob(string id, JsonPatchDocument<Job> patch)
        {
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    List<JobChange> oldChanges = new();

                    var (document, job) = context.GetDocument(id);
                    if (document is null || job is null)
                    {
                        throw new EHubException(EHubError.NoSuchItem, "Failed to patch job. Because there is no specified job.\r\nJob id: " + id);
                    }
                    // Both values are captured before ApplyTo, because the patch mutates this job
                    // instance in place.
                    var oldState = job.state;
                    // A null remote counts as false, so a patch that sets remote from null to
                    // false passes the remote check below, while null to true fails.
                    var oldRemote = job.remote ?? false;
                    bool bPatchError = false;
                    // The error callback sets the flag when an error carries a message; JSON Patch
                    // errors do not throw here, so this flag is how they are detected.
                    patch.ApplyTo(job, (patchError) =>
                    {
                        bPatchError = string.IsNullOrEmpty(patchError.ErrorMessage) == false;
                    });
                    //バリデーションをかける
                    if (bPatchError == true || _jobArranger.ValidationJobParameter(job) == false)
                    {
                        var patchText = JsonSerializer.Serialize(patch, GetLoggingJsonSerializerOption());
                        throw new EHubException(EHubError.InvalidOperation, "Failed to patch job. Because this operation was invalid.\r\nJob id: " + id + "\r\nPatch: " + patchText);
                    }
                    // CanChangeJobState receives the batch context as well as the old state and
                    // hub flag, and is consulted only when the patch actually changed the state.
                    if ((job.state != oldState) && (_jobArranger.CanChangeJobState(context, job, oldState, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()) == false))
                    {
                    	throw new EHubException(EHubError.InvalidOperation, $"Failed to patch job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {oldState}\r\nCurrent state: {job.state}");
                    }
                    if ((job.remote ?? false) != oldRemote)
                    {
                        throw new EHubException(EHubError.InvalidOperation, $"Failed to patch job. Because remote parameter could not be changed.\r\nJob id: {id}");
                    }
                    if (job.state != oldState && _jobArranger.VerifyStateTransitionAndAddLog(job, oldState, job.state) == false)
                    {
                        throw new EHubException(EHubError.InvalidOperation, $"Failed to patch job. Because the job's state could not be changed.\r\nJob id: {id}\r\nprevious state: {oldState}\r\nCurrent State: {job.state}");
                    }
                    // Segments are arranged even when the state is unchanged; in that case old and
                    // new states passed in are equal.
                    _jobArranger.ArrangeSegments(job, oldState, job.state);
                    var (dbOperatioResult, newJob) = context.UpdateDocument(document, job);
                    var batchChanges = job.MakeChangeFrom(newJob!, dbOperatioResult);
                    _changeBuffer.Push(batchChanges);

                    if (oldState != job.state)
                        LoggingStateTransition(_logger, id, oldState, job.state);
                    // Unlike cancel and put, a patch that moves a job back from its previous state
                    // (IsReverted) also notifies the engine holder.
                    if (job.state.IsCompleted() || job.state.IsReverted(oldState)) _engineHolder.UpdateJob(UpdateOperation.Update, job.id);

                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Patch Job.", new { id ,patch } } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
        }

        /// <summary>
        /// MakeupInitialJob fills in initial values on the caller's Job instance before it is
        /// stored, and that same instance is returned, so the caller sees those values.
        /// </summary>
        public async Task<Job> PostJob(Job job)
        {
            await _repositoryService.InBatchItem((context) => {
                try
                {
                    List<JobChange> changes = new();

                    _jobArranger.MakeupInitialJob(job, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX());

                    var dbOperatioResult = context.CreateDocument(job);
                    // A null previous document tells MakeChangeFrom that there is no old version,
                    // as this is a creation.
                    List<Change> batchChanges = job.MakeChangeFrom(null!, dbOperatioResult);
                    _changeBuffer.Push(batchChanges);

                    var logText = JsonSerializer.Serialize(job, GetLoggingJsonSerializerOption());
                    _logger.LogInformation("Succeeded to post job" + "\r\nPosted job:\r\n" + logText);
                }
                catch (Exception e)
                {
                    // The job is serialized to a string first and then placed in the detail
                    // dictionary, so it appears in the log as an embedded JSON string.
                    Dictionary<string, object> detail = new() { { "Failed to Post Job.", JsonSerializer.Serialize(job, GetLoggingJsonSerializerOption()) } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
            return job;
        }

        public async Task PostJobs(IEnumerable<Job> jobs)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    List<Change> batchChanges = new();
                    // Every job is prepared and created in turn; an exception from any job skips
                    // the single push below and logs the whole input sequence.
                    foreach (var job in jobs)
                    {
                        _jobArranger.MakeupInitialJob(job, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX());
                        var dbOperatioResult = context.CreateDocument(job);
                        batchChanges.AddRange(job.MakeChangeFrom(null!, dbOperatioResult));
                    }
                    _changeBuffer.Push(batchChanges);
                    var logText = JsonSerializer.Serialize(jobs, GetLoggingJsonSerializerOption());
                    _logger.LogInformation("Succeeded to post jobs" + "\r\nPosted jobs:\r\n" + logText);
                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Post Job.", new { jobs  } } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
        }

        /// <summary>
        /// Searches with a caller-supplied parameter set. The Pending exclusion is written back
        /// into filter.query, so the caller's object is modified.
        /// </summary>
        public async Task<JobSearchResult> PostSearchJobs(SearchAPI.ParameterSet filter)
        {
            JobSearchResult? result = null;
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    filter.query = ExcludePendingJob(filter.query);
                    var (jobs, total) = context.SearchDocument(filter);
                    // Built inside the callback and read after InBatchItem completes; the
                    // null-forgiving return relies on the callback having assigned it or thrown.
                    result = new()
                    {
                        jobs = jobs.Select(x => x.document).ToList(),
                        startAt = filter.startAt,
                        total = total,
                    };
                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Post Search Jobs.", new { filter } } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
            return result!;
        }

        /// <summary>
        /// Replaces the stored job with the caller's job. The old state comes from the stored copy,
        /// while the new state comes from the incoming job.
        /// </summary>
        public async Task PutJob(string id, Job job)
        {
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    List<JobChange> oldChanges = new();

                    var (document, exist) = context.GetDocument(id);
                    if (document is null || exist is null)
                    {
                        throw new EHubException(EHubError.NoSuchItem, "Failed to put job. Because there is no specified job.\r\nJob id: " + id);
                    }
                    var oldState = exist.state;
                    // The same two gates as PatchJob, in the same order: CanChangeJobState first,
                    // then VerifyStateTransitionAndAddLog, both skipped when the state is
                    // unchanged.
                    if (job.state != oldState && _jobArranger.CanChangeJobState(context, job, oldState, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()) == false)
                    {
                        throw new EHubException(EHubError.InvalidOperation, $"Failed to put job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {oldState}\r\nCurrent state: {job.state}");
                    }
                    if (job.state != oldState && _jobArranger.VerifyStateTransitionAndAddLog(job, oldState, job.state) == false)
                    {
                        throw new EHubException(EHubError.InvalidOperation, $"Failed to put job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {oldState}\r\nCurrent State: {job.state}");
                    }
                    _jobArranger.ArrangeSegments(job, oldState, job.state);
                    var (dbOperationResult, newJob) = context.UpdateDocument(document, job);
                    // Changes are computed from the incoming job, which is now the stored content,
                    // against the document returned by the update.
                    List<Change> batchChanges = job.MakeChangeFrom(newJob, dbOperationResult);
                    _changeBuffer.Push(batchChanges);
                    if (oldState != job.state)
                        LoggingStateTransition(_logger, id, oldState, job.state);
                    if (job.state.IsCompleted()) _engineHolder.UpdateJob(UpdateOperation.Update, job.id);
                }
                catch (Exception e)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Put Jobs.", new { id, job } } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
        }

        /// <summary>
        /// Hands up to maxCount jobs (default 1) to an engine and marks them Processing. It returns
        /// null rather than an empty list when nothing is handed out, either because the service is
        /// sleeping, no licence is free or no job matches.
        /// </summary>
        public async Task<List<Job>?> RequestJobs(string engine, string? channel, string? filter, int? maxCount)
        {
            List<Job>? retJobs = null;

            int take = maxCount ?? 1;
            await _repositoryService.InBatchItem((context) => 
            {
                try
                {
                    List<Change> changes = new();

                    //ules.md 1.2.2.1 休止中の場合はジョブを要求しない。
                    if (_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX() == false)
                    {
                        // The early returns below leave only this callback, so retJobs stays null
                        // and no change push happens.
                        var sleeps = _sleepRepository.QueryItems(null, null);
                        if (sleeps != null && sleeps.Any())
                        {
                            //休止中なのでレコードが取れない
                            return;
                        }
                    }
                    // required for feature "rules.md 1.5 1つのインスタンスが同時に処理できるジョブは1件まで"
                    take = Math.Min(take, GetActualRequestJobCount(context, channel, _licenseHolder, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()));
                    if (take == 0)
                    {
                        return;
                    }

                    // The candidate conditions are ANDed together. Results are ordered by highest
                    // priority first, then oldest creation, and at most 50 candidates are fetched
                    // whatever take is.
                    var searchParam = new SearchAPI.ParameterSet()
                    {
                        query = new Combination()
                        {
                            ope = Operator.And,
                            children = MakeRequestCondition(engine, channel, filter, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX(), _invalidJobHolder.GetList()),
                        },
                        orderBy = new List<OrderBy>()
                        {
                            new() { key = "priority", direction = Direction.Descending },
                            new() { key = "created", direction = Direction.Ascending },
                        },
                        maxResults = 50,
                    };
                    var found = context.SearchDocument(searchParam);
                    var jobs = (found.results.Select(x => x.document)).ToList();
                    // required for feature "Planed Job >> Ready"
                    var requestJobs = jobs.FindAll(x => x.state == State.Planed).Take(take);
                    // required for feature "rules.md 1.5 1つのインスタンスが同時に処理できるジョブは1件まで"
                    if (requestJobs.Count() < take)
                    {
                        jobs.RemoveAll(x => requestJobs.Contains(x));
                        requestJobs = requestJobs.Concat(jobs.Take(take - requestJobs.Count()).ToList());
                    }
                    foreach (var id in requestJobs.Select(x => x.id))
                    {
                        // Each job is read again through the context so that the update goes
                        // against its stored document.
                        var (document, job) = context.GetDocument(id);
                        var oldState = job.state;
                        // State and engine are set directly rather than through the arranger, but
                        // the transition is still checked and logged through
                        // VerifyStateTransitionAndAddLog before the write.
                        job.state = State.Processing;
                        job.processBy = engine;
                        if (_jobArranger.VerifyStateTransitionAndAddLog(job, oldState, job.state) == false)
                        {
                            throw new EHubException(EHubError.InvalidOperation, $"Failed to request job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {oldState}\r\nCurrent State: {job.state}");
                        }
                        var (dbOperatioResult, newJob) = context.UpdateDocument(document!, job);
                        changes.AddRange(job.MakeChangeFrom(newJob, dbOperatioResult));
                        // The list is created on first use, so it stays null when no job is
                        // selected.
                        retJobs ??= new();
                        retJobs.Add(job);
                    }
                    // Pushed even when empty, for example when the search found no candidates.
                    _changeBuffer.Push(changes);
                    if (retJobs != null && retJobs.Count > 0)
                    {
                        var logText = JsonSerializer.Serialize(retJobs, GetLoggingJsonSerializerOption());
                        _logger.LogInformation($"Succeeded to request jobs" + $"\r\nEngine: {engine}\r\nFilter: {filter}" + $"\r\nChannel: {channel}" + $"\r\nMaxCount: {maxCount}" + "\r\nRequest jobs:\r\n" + logText);
                    }
                }
                catch (Exception e) when (e is not EHubException)
                {
                    Dictionary<string, object> detail = new() { { "Failed to Request Jobs.", new { engine, filter, maxCount } } };
                    string logText = JsonSerializer.Serialize(detail, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, logText);
                    throw;
                }
            });
            return retJobs;
        }

        /// <summary>
        /// Free licence slots are the licence count minus the jobs counted by
        /// MakeProcessingJobSearchParam, never below zero. Example: a licence count of 2 with 5
        /// counted jobs gives 0, which makes RequestJobs return without searching.
        /// </summary>
        private int GetActualRequestJobCount(IBatchContext<Job> context, string? channel, ILicenseHolder licenseHolder, bool isHubServer)
        {
            int requestCount = 0;

            int currentJobCount = context.CountDocument(MakeProcessingJobSearchParam(isHubServer, channel));
            int licenseCount = licenseHolder.GetLicenseCount();
            if (licenseCount > currentJobCount)
            {
                requestCount = licenseCount - currentJobCount;
            }
            return requestCount;
        }

        /// <summary>
        /// Jobs count against the licence while Processing, PartiallyCompleted, Completed or
        /// Canceled in the given channel. A null channel is passed through and treated as "User" by
        /// MakeChannelCondition.
        /// </summary>
        private SearchAPI.ParameterSet MakeProcessingJobSearchParam(bool isHubServer, string? channel)
        {
            Combination query = new Combination
            {
                ope = Operator.And,
                children = new List<Operation>
                {
                    new Combination
                    {
                        ope = Operator.Or,
                        children = new List<Operation>
                        {
                            new Condition {ope = Operator.Equal, name = "state", value = State.Processing.ObjectToJsonElement() },
                            new Condition {ope = Operator.Equal, name = "state", value = State.PartiallyCompleted.ObjectToJsonElement() },
                            new Condition {ope = Operator.Equal, name = "state", value = State.Completed.ObjectToJsonElement() },
                            new Condition {ope = Operator.Equal, name = "state", value = State.Canceled.ObjectToJsonElement() },
                        }
                    },
                    MakeChannelCondition(channel!)
                }
            };
            // フレームライトX以外のローカル(コマンドラインを使用したローカル)の場合はローカル用Jobを取得対象とする
            if (!isHubServer)
            {
                query.children.Add(new Combination
                {
                    ope = Operator.Or,
                    children = new List<Operation>
                    {
                        new Condition {ope = Operator.Equal, name = "remote", value = false.ObjectToJsonElement() },
                        new Condition {ope = Operator.IsNull, name = "remote", value = false.ObjectToJsonElement() },
                    }
                });
            }
            // Passed to CountDocument, which uses the query; the paging values are set explicitly
            // to 0 and 1000.
            return new SearchAPI.ParameterSet { query = query, maxResults = 1000, startAt = 0 };
        }

        private Operation MakeChannelCondition(string channel) //ジョブをチャンネルで絞り込む条件を生成
        {
            // Null, empty and "User" all select the User channel. The comparison is
            // case-sensitive, so "user" falls through to the exception.
            if (string.IsNullOrEmpty(channel) || channel == "User")
            {
                return new Condition() { ope = Operator.Equal, name = "channel", value = "User".ObjectToJsonElement() };
            }
            else if (channel == "System")
            {
                return new Condition() { ope = Operator.Equal, name = "channel", value = "System".ObjectToJsonElement() };
            }
            else
            {
                throw new EHubException(EHubError.InvalidOperation, "Does not support channel other than User and System");
            }
        }

        /// <summary>
        /// Returns the input unchanged in meaning, with "state != Pending" added: the bare
        /// condition when there is no input, otherwise an AND of the input and the condition. The
        /// input operation itself is not modified.
        /// </summary>
        private Operation ExcludePendingJob(Operation? operation)
        {
            Condition excludePending = new()
            {
                ope = Operator.NotEqual,
                name = "state",
                value = State.Pending.ObjectToJsonElement(),
            };
            if (operation == null)
            {
                return excludePending;
            }
            return new Combination()
            {
                ope = Operator.And,
                children = new List<Operation>
                {
                    operation,
                    excludePending
                }
            };
        }

        /// <summary>
        /// Builds the list that RequestJobs ANDs together. The list holds the optional converted
        /// filter; the condition "(Planed and processBy == engine) or Ready"; a remote or local
        /// condition; an exclusion of invalid ids; and the channel condition.
        /// </summary>
        private List<Operation> MakeRequestCondition(string engine, string? channel, string? filter, bool isHubServer, List<string> execludes)
        {
            List<Operation> conditions;
            if (filter != null)
            {
                // The filter takes the same Query conversion path as GetJobs and is ANDed with,
                // not substituted for, the state conditions.
                var convertedFilter = new Query { filters = new() { filter } }.ConvertSearchFilterQuery<Job>();
                conditions = new List<Operation>()
                {
                    convertedFilter.ToSearchOperation(),
                    new Combination
                    {
                        ope = Operator.Or,
                        children = new List<Operation>
                        {
                            new Combination
                            {
                                // A Planed job can be requested only by the engine already named
                                // in processBy, while Ready jobs are open to any engine.
                                ope = Operator.And,
                                children = new List<Operation>
                                {
                                    new Condition {ope = Operator.Equal, name = "state", value = State.Planed.ObjectToJsonElement() },
                                  	new Condition {ope = Operator.Equal, name = "processBy", value = engine.ObjectToJsonElement() },
                                }
                            },
                            new Condition {ope = Operator.Equal, name = "state", value = State.Ready.ObjectToJsonElement() },
                        }
                    }
                };
            }
            else
            {
                conditions = new List<Operation>()
                {
                    new Combination
                    {
                        ope = Operator.Or,
                        children = new List<Operation>
                        {
                            new Combination
                            {
                                ope = Operator.And,
                                children = new List<Operation>
                                {
                                    new Condition {ope = Operator.Equal, name = "state", value = State.Planed.ObjectToJsonElement() },
                                    new Condition {ope = Operator.Equal, name = "processBy", value = engine.ObjectToJsonElement() },
                                }
                            },
                            new Condition {ope = Operator.Equal, name = "state", value = State.Ready.ObjectToJsonElement() },
                        }
                    }
                };
            }
            if (isHubServer)
            {
                // フレームライトXの場合はリモート用のJobを取得対象とする
                conditions.Add(new Condition { ope = Operator.Equal, name = "remote", value = true.ObjectToJsonElement() });
            }
            else
            {
                // フレームライトX以外のローカル(コマンドラインを使用したローカル)の場合
                // フレームライトXのリモートによるジョブ取得の競合回避のためにローカル用Jobを取得対象とする
                conditions.Add(new Combination
                {
                    ope = Operator.Or,
                    children = new List<Operation>
                    {
                        new Condition {ope = Operator.Equal, name = "remote", value = false.ObjectToJsonElement() },
                        new Condition {ope = Operator.IsNull, name = "remote", value = false.ObjectToJsonElement() },
                    }
                });
            }

            // The NOT IN clause is added only when the list has entries, so an empty invalid list
            // adds no condition.
            if (execludes.Count > 0)
            {
                conditions.Add(new Unary()
                {
                    ope = Operator.Not,
                    child = new Condition() { ope = Operator.In, name = "id", value = execludes.ObjectToJsonElement() }
                });
            }

            // Added last for every request; an unsupported channel throws here, before any search
            // runs.
            conditions.Add(MakeChannelCondition(channel!));

            return conditions;
        }

        /// <summary>
        /// Creates new options on each call and adds the job logging converter through
        /// AddLoggingJobConverter, which returns the options it configured.
        /// </summary>
        private JsonSerializerOptions GetLoggingJsonSerializerOption()
        {
            var option = new JsonSerializerOptions();
            return option.AddLoggingJobConverter();
        }

        /// <summary>
        /// Writes one information entry in the form "State: Old =&gt; New". Callers invoke it only
        /// when the state actually changed.
        /// </summary>
        private void LoggingStateTransition(ILogger logger, string id, State prev, State state)
        {
            if (logger != null)
            {
                logger.LogInformation($"Job's state was updated." + $"\r\nJob id: {id}" + $"\r\nState: {prev} => {state}");
            }
        }
    }
}
