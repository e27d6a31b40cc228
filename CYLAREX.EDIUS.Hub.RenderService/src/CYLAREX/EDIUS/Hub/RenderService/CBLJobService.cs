/*
 * Stores, updates, searches and hands out jobs through a document repository. Each write runs
 * inside the repository's InBatchItem callback. It reads the stored job through the batch context,
 * checks the change with the job arranger, writes it back and pushes the resulting change records
 * to the change buffer. State changes are verified and logged, and jobs that reach certain states
 * are removed from the engine holder. Reads through GetJobs, GetJobsCount and PostSearchJobs add a
 * condition that hides Pending jobs. RequestJobs gives Waiting jobs to an engine, limited by the
 * license count minus the jobs already processing, and builds its query with the private helpers
 * at the end.
 */
using Microsoft.AspNetCore.JsonPatch;
using System.Linq;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models.Search;
using System.Text.Json;

using static CYLAREX.EDIUS.Hub.Models.SearchFilterConvertExtension;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// A job service implemented by API into Couchbase Lite
    /// </summary>
    public class CBLJobService : IJobService
    {
        /// <summary>
        /// Repository service for access Couchbase Lite
        /// </summary>
        private readonly IRepositoryService<Job> _repositoryService;

        /// <summary>
        /// App logger
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Job arranger
        /// </summary>
        private readonly IJobArrangeService _jobArranger;

        /// <summary>
        /// Repository for get sleep data
        /// </summary>
        private readonly IOnMemoryRepository<Sleep> _sleepRepository;

        /// <summary>
        /// Private  object of system context provider
        /// </summary>
        private readonly IRenderServiceContext _systemContextProvider;

        /// <summary>
        /// Private  object of license holder
        /// </summary>
        private readonly ILicenseHolder _licenseHolder;

        /// <summary>
        /// Private  object of change buffer
        /// </summary>
        private readonly IChangeBuffer _changeBuffer;

        /// <summary>
        /// Private  object of engine holder
        /// </summary>
        private readonly IEngineHolder _engineHolder;

        /// <summary>
        /// Private  object of invalid job holder
        /// </summary>
        private readonly IInvalidJobHolder _invalidJobHolder;

        /// <summary>
        /// Keeps the injected collaborators for later calls. Nothing is checked here, so each one
        /// is used exactly as it was given.
        /// </summary>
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

        /// <summary>
        /// Cancels one job in a single batch callback. It fetches the job, asks the arranger
        /// whether a cancel is allowed, lets the arranger change the state and verifies the
        /// transition. It then rearranges segments, saves the job, publishes the change and, if the
        /// job is now completed, drops it from the engine holder. Any exception is logged with the
        /// id and rethrown, so a NotFound or NotAllowed EHubException reaches the caller unchanged.
        /// </summary>
        async public Task CancelJob(string id)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var changeList = new List<Change>();
                    // A null in either half of the returned pair is treated as a missing job.
                    var (document, job) = context.GetDocument(id);

                    if (document == null || job == null)
                    {
                        throw new EHubException(EHubError.NotFound, $"Failed to cancel job. Because there is no specified job.\r\nJob id: {id}");
                    }

                    //Check job exec cancel is possible
                    if (!_jobArranger.CanCancelJob(job))
                    {
                        throw new EHubException(EHubError.NotAllowed, $"Failed to cancel job.\r\nJob id: {id}");
                    }

                    //CancelJob
                    var prevState = job.state;
                    // The arranger changes job.state in place. The verification, segment
                    // arrangement and transition log below all need both the old and the new
                    // state, so the old state is captured first.
                    _jobArranger.CancelJob(job);

                    //VerifyStateTransition
                    if (!_jobArranger.VerifyStateTransitionAndAddLog(job, prevState, job.state))
                    {
                        // When this is thrown, the arranger has already changed the job in memory,
                        // but nothing has been written yet, because UpdateDocument only runs
                        // further down.
                        throw new EHubException(EHubError.NotAllowed, $"Failed to cancel job.\r\nJob id: {id}\r\nPrevious state: {prevState}\r\nCurrent State: {job.state}");
                    }

                    //ArrangeSegments
                    _jobArranger.ArrangeSegments(job, prevState, job.state);

                    // UpdateDocument returns the operation result together with the job as stored.
                    // Both are passed to MakeChangeFrom to build the change records pushed to the
                    // change buffer.
                    var (jobDBOperationResult, upadtedJob) = context.UpdateDocument(document, job);

                    changeList = job.MakeChangeFrom(upadtedJob, jobDBOperationResult);
                    _changeBuffer.Push(changeList);

                    // Only a real state change is logged. A cancel that leaves the state as it was
                    // writes no transition message.
                    if (prevState != job.state)
                    {
                        LoggingStateTransition(_logger, id, prevState, job.state);
                    }

                    // The engine holder is told to remove the job only after the database write.
                    // If UpdateDocument throws, this line is never reached and the engine holder
                    // keeps the job.
                    if (job.state.IsCompleted())
                    {
                        _engineHolder.UpdateJob(UpdateOperation.Remove, job.id);
                    }
                }
                catch (Exception e)
                {
                    // The log entry is a one-entry dictionary, keyed by the failure text, with the
                    // id as its value. It is serialized to JSON with the logging options.
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Cancel Job.", id } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });
        }

        /// <summary>
        /// Applies the same steps as CancelJob to each id in turn, all inside one batch callback.
        /// The change records are collected and pushed to the change buffer only once, after the
        /// loop. If any id throws, the loop stops and that single Push is skipped. Ids handled
        /// earlier in the loop have then already been updated and removed from the engine holder,
        /// but their change records are not pushed.
        /// </summary>
        async public Task CancelJobs(IEnumerable<string> ids)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var changeList = new List<Change>();
                    // An empty ids sequence runs no iterations, and an empty change list is
                    // pushed.
                    foreach (var id in ids)
                    {
                        var (document, job) = context.GetDocument(id);

                        if (job == null || document == null)
                        {
                            throw new EHubException(EHubError.NotFound, $"Failed to cancel job. Because there is no specified job.\r\nJob id: {id}");
                        }

                        //Check job exec cancel is possible
                        if (!_jobArranger.CanCancelJob(job))
                        {
                            throw new EHubException(EHubError.NotAllowed, $"Failed to cancel job.\r\nJob id: {id}");
                        }

                        //CancelJob
                        var prevState = job.state;
                        _jobArranger.CancelJob(job);

                        //VerifyStateTransition
                        if (!_jobArranger.VerifyStateTransitionAndAddLog(job, prevState, job.state))
                        {
                            throw new EHubException(EHubError.NotAllowed, $"Failed to cancel job.\r\nJob id: {id}\r\nprevious state: {prevState}\r\nCurrent State: {job.state}");
                        }

                        //ArrangeSegments
                        _jobArranger.ArrangeSegments(job, prevState, job.state);

                        var (jobDBOperationResult, updatedJob) = context.UpdateDocument(document, job);

                        // Records are added to the shared list here, not assigned, so the changes
                        // of every id end up in the one Push after the loop.
                        changeList.AddRange(job.MakeChangeFrom(updatedJob, jobDBOperationResult));
                        if (prevState != job.state)
                        {
                            LoggingStateTransition(_logger, id, prevState, job.state);
                        }
                        if (job.state.IsCompleted())
                        {
                            _engineHolder.UpdateJob(UpdateOperation.Remove, job.id);
                        }
                    }
                    _changeBuffer.Push(changeList);
                }
                catch (Exception e)
                {
                    // The whole ids sequence goes into the log entry, so the JSON shows every
                    // requested id, not only the one that failed.
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Cancel Jobs.", ids } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });
        }

        /// <summary>
        /// Deletes a job after checking that it exists. It then publishes removal change records
        /// and clears the id from both the engine holder and the invalid job holder. No state check
        /// is made, so a job in any state can be deleted.
        /// </summary>
        async public Task DeleteJob(string id)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var (document, job) = context.GetDocument(id);

                    if (document == null || job == null)
                    {
                        throw new EHubException(EHubError.NotFound, $"Failed to delete job. Because there is no specified job.\r\nJob id: {id}");
                    }

                    // DeleteDocument is called with the id, not with the document fetched above.
                    // The job it returns is what MakeRemoveChangeFrom uses to build the removal
                    // records.
                    var (jobDBOperationResult, deletedJob) = context.DeleteDocument(id);
                    var changeList = deletedJob.MakeRemoveChangeFrom(jobDBOperationResult);
                    // The change records are pushed before the engine holder and the invalid job
                    // holder are updated. If a holder call throws, the deletion has still been
                    // written and announced.
                    _changeBuffer.Push(changeList);

                    //Notify to update the remove job.
                    _engineHolder.UpdateJob(UpdateOperation.Remove, id);

                    // Job delete.Remove invalid job holder
                    _invalidJobHolder.Remove(id);
                }
                catch (Exception e)
                {
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Delete Job.", id } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });
        }

        /// <summary>
        /// Reads a single job straight from the repository, without a batch and without the Pending
        /// exclusion used by the searches below. Whatever GetItem yields, null included, is
        /// returned unchanged.
        /// </summary>
        async public Task<Job?> GetJob(string id)
        {
            var job = await _repositoryService.GetItem(id);

            return job;
        }

        /// <summary>
        /// Builds a ParameterSet from plain text inputs. The filter text becomes a search operation
        /// with Pending excluded, and the orderBy text becomes the search order. For example,
        /// GetJobs(null, null, null, null) queries only state != Pending, with startAt 0 and
        /// maxResults 50.
        /// </summary>
        async public Task<List<Job>?> GetJobs(string? filter, string? orderBy, int? startAt, int? maxResults)
        {
            try
            {
                // A null filter leaves searchOperation null. ExcludePendingJob then returns its
                // Pending condition alone instead of combining it with a filter.
                var filterQuery = filter == null ? null : new Query { filters = new List<string> { filter } };
                var searchOperation = filterQuery?.ConvertSearchFilterQuery<Job>().ToSearchOperation();
                var parameter = new ParameterSet
                {
                    query = ExcludePendingJob(searchOperation),
                    orderBy = orderBy?.ConvertOrderBy<Job>().ObjectToJsonElement().ToSearchOrderBy(),
                    startAt = startAt.GetValueOrDefault(),
                    maxResults = maxResults.GetValueOrDefault(50)
                };
                var jobs = await _repositoryService.QueryItems(parameter);
                // QueryItems returns an enumerable, and ToList turns it into the list type this
                // method returns.
                return jobs.ToList();
            }
            catch (Exception e)
            {
                // All four inputs are logged as one anonymous object, so the failing query can be
                // seen exactly as it was requested.
                var loggMessage = new Dictionary<string, object>() { { "Failed to Get Jobs.", new { filter, orderBy, startAt, maxResults } } };
                var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                _logger.LogError(e, message);
                throw;
            }
        }

        /// <summary>
        /// Counts the jobs matching the filter. It uses the same filter conversion and Pending
        /// exclusion as GetJobs, so a count and a full page of results agree, but it sets no order
        /// and no paging.
        /// </summary>
        async public Task<int> GetJobsCount(string? filter)
        {
            try
            {
                var filterQuery = filter == null ? null : new Query { filters = new List<string> { filter } };
                var searchOperation = filterQuery?.ConvertSearchFilterQuery<Job>().ToSearchOperation();
                var parameter = new ParameterSet
                {
                    query = ExcludePendingJob(searchOperation),
                };
                var count = await _repositoryService.CountItems(parameter);
                return count;
            }
            catch (Exception e)
            {
                var loggMessage = new Dictionary<string, object>() { { "Failed to Get Jobs Count.", new { filter } } };
                var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                _logger.LogError(e, message);
                throw;
            }
        }

        /// <summary>
        /// Looks up the job only to read processBy. After the batch call returns, it asks the
        /// engine holder to update that engine for the id, then returns a response stamped with the
        /// current UTC time.
        /// </summary>
        async public Task<NotifyResponse> NotifyJob(string id)
        {
            // The lambda captures this variable, and the value assigned inside the batch callback
            // is the one passed to UpdateJobAsync below.
            string engineName = "";
            //Check Job. 
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var (_document, job) = context.GetDocument(id);
                    // Only the job is needed here, so the document is discarded and only the job
                    // half of the pair is checked.
                    if (job == null)
                    {
                        throw new EHubException(EHubError.NotFound, $"Failed to notify job. Because there is no specified job.\r\nJob id: {id}");
                    }
                    engineName = job.processBy;
                }
                catch (Exception e)
                {
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Notify Job.", id } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });

            // This runs after the awaited batch call has finished, so the engine update takes
            // place outside the batch callback.
            await _engineHolder.UpdateJobAsync(UpdateOperation.Update, id, engineName);
            NotifyResponse notifyResponse = new NotifyResponse();
            // The time is taken when the response is built, after the engine holder call, not when
            // the job was read.
            notifyResponse.LastUpdateTime = DateTime.UtcNow;
            return notifyResponse;
        }

        /// <summary>
        /// Applies a JSON Patch to the stored job and checks, in this order: patch errors with
        /// parameter validation, permission to change state, an unchanged remote flag, and a
        /// verified transition. Segments are arranged and the document is updated only after every
        /// check passes. Any failure throws NotFound or NotAllowed, and the error is logged and
        /// rethrown.
        /// </summary>
        async public Task PatchJob(string id, JsonPatchDocument<Job> patch)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var (document, job) = context.GetDocument(id);
                    if (document == null || job == null)
                    {
                        throw new EHubException(EHubError.NotFound, $"Failed to patch job. Because there is no specified job.\r\nJob id: {id}");
                    }
                    var prevState = job.state;
                    // remote is nullable and GetValueOrDefault maps null to false. A patch that
                    // turns remote from null into false therefore does not count as a change and
                    // passes the remote check.
                    var prevRemote = job.remote.GetValueOrDefault();

                    // Update job content.
                    var bPatchError = false;
                    // ApplyTo changes job in place. The error callback sets bPatchError according
                    // to the error message it receives.
                    patch.ApplyTo(job, (error) =>
                    {
                        bPatchError = !string.IsNullOrEmpty(error.ErrorMessage);
                    });

                    //ValidationJobParameter
                    //Exception if it has an error.
                    if (bPatchError || !_jobArranger.ValidationJobParameter(job))
                    {
                        // The patch document is serialized into the exception message, so the
                        // caller can see which operations were rejected.
                        var patchJson = JsonSerializer.Serialize(patch, GetLoggingJsonSerializerOption());
                        throw new EHubException(EHubError.NotAllowed, $"Failed to patch job. Because this operation was invalid.\r\nJob id: {id}\r\nPatch: {patchJson}");
                    }

                    //CanChangeJobState
                    //Exception if it does not meet the state transition conditions.
                    if (job.state != prevState && !_jobArranger.CanChangeJobState(context, job, prevState, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()))
                    {
                        // Reached only when the patch changed the state and the arranger refuses
                        // it. The arranger receives the batch context and the
                        // IsRunningOnHubServerOrRunningOnFramelightX flag. If the state is
                        // unchanged, this check is skipped.
                        throw new EHubException(EHubError.NotAllowed, $"Failed to patch job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {prevState}\r\nCurrent state: {job.state}");
                    }

                    //CanChangeremote
                    //Exception if it does not meet the remote conditions.
                    if (job.remote.GetValueOrDefault() != prevRemote)
                    {
                        // Any patch that changes the effective remote value is rejected, even when
                        // every other operation in it is valid.
                        throw new EHubException(EHubError.NotAllowed, $"Failed to patch job. Because remote parameter could not be changed.\r\nJob id: {id}");
                    }

                    //statetransition
                    if (job.state != prevState && !_jobArranger.VerifyStateTransitionAndAddLog(job, prevState, job.state))
                    {
                        // VerifyStateTransitionAndAddLog runs only when the state changed, so a
                        // patch that keeps the state adds no transition log to the job.
                        throw new EHubException(EHubError.NotAllowed, $"Failed to patch job. Because the job's state could not be changed.\r\nJob id: {id}\r\nprevious state: {prevState}\r\nCurrent State: {job.state}");
                    }

                    // Arrange segment.
                    _jobArranger.ArrangeSegments(job, prevState, job.state);
                    // Save to database.
                    var (jobDBOperationResult, updatedJob) = context.UpdateDocument(document, job);
                    // Notify collaborator.
                    var changeList = job.MakeChangeFrom(updatedJob, jobDBOperationResult);
                    // The change records are pushed right after the write, inside the same
                    // callback, before the transition is logged and before the engine holder is
                    // called.
                    _changeBuffer.Push(changeList);

                    if (prevState != job.state)
                    {
                        LoggingStateTransition(_logger, id, prevState, job.state);
                    }
                    // Besides completed states, this also removes the job from the engine holder
                    // when IsReverted, called with the previous state, is true. PutJob and
                    // CancelJob only check IsCompleted.
                    if (job.state.IsCompleted() || job.state.IsReverted(prevState))
                    {
                        _engineHolder.UpdateJob(UpdateOperation.Remove, job.id);
                    }
                }
                catch (Exception e)
                {
                    // The id and the whole patch document are logged together. The patch then goes
                    // through the logging serializer options a second time, here as part of the
                    // dictionary.
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Patch Job.", new { id, patch } } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });
        }

        /// <summary>
        /// Creates one job. The arranger fills in initial values using the
        /// IsRunningOnHubServerOrRunningOnFramelightX flag, the document is created, creation
        /// change records are pushed and the job is logged. The same instance that was passed in is
        /// returned and carries whatever the arranger set on it.
        /// </summary>
        async public Task<Job> PostJob(Job job)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    _jobArranger.MakeupInitialJob(job, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX());
                    var jobDBOperationResult = context.CreateDocument(job);
                    // Passing null as the stored job makes MakeChangeFrom build creation records,
                    // with no earlier version to compare against.
                    var changeList = job.MakeChangeFrom(null, jobDBOperationResult);
                    _changeBuffer.Push(changeList);
                    var json = JsonSerializer.Serialize(job, GetLoggingJsonSerializerOption());
                    _logger.LogInformation($"Succeeded to post job\r\nPosted job:\r\n{json}");
                }
                catch (Exception e)
                {
                    // The job is serialized to a string first, and that string is serialized again
                    // inside the dictionary. The logged value is therefore a JSON string that
                    // holds the job's JSON.
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Post Job.", JsonSerializer.Serialize(job, GetLoggingJsonSerializerOption()) } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });

            return job;
        }

        /// <summary>
        /// Creates every job in one batch callback and pushes the combined change list once. If a
        /// job in the middle throws, the jobs before it have already been created, but no change
        /// records are pushed, because the Push follows the loop.
        /// </summary>
        async public Task PostJobs(IEnumerable<Job> jobs)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var changes = new List<Change>();
                    foreach (var job in jobs)
                    {
                        _jobArranger.MakeupInitialJob(job, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX());
                        var jobDBOperationResult = context.CreateDocument(job);
                        changes.AddRange(job.MakeChangeFrom(null, jobDBOperationResult));
                    }
                    _changeBuffer.Push(changes);
                    // The whole input sequence is serialized again after the loop, so the log
                    // shows each job with the values MakeupInitialJob filled in.
                    var json = JsonSerializer.Serialize(jobs, GetLoggingJsonSerializerOption());
                    _logger.LogInformation($"Succeeded to post jobs\r\nPosted jobs:\r\n{json}");
                }
                catch (Exception e)
                {
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Post Job.", new { jobs } } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });
        }

        /// <summary>
        /// Runs a search built by the caller, with Pending jobs excluded. filter.query is
        /// overwritten on the caller's own object. Passing the same ParameterSet twice therefore
        /// nests the exclusion twice: And(And(q, state != Pending), state != Pending).
        /// </summary>
        async public Task<JobSearchResult?> PostSearchJobs(ParameterSet filter)
        {
            // The value stays null unless the callback reaches the assignment below. A failed
            // search throws instead of returning null.
            JobSearchResult? result = null;
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    filter.query = ExcludePendingJob(filter.query);
                    var (documents, totalCount) = context.SearchDocument(filter);
                    // Item2 of each search tuple is the job. total is the second value returned by
                    // SearchDocument, and startAt is copied from the request.
                    result = new JobSearchResult
                    {
                        jobs = documents.Select(x => x.Item2).ToList(),
                        startAt = filter.startAt,
                        total = totalCount
                    };
                    return;
                }
                catch (Exception e)
                {
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Post Search Jobs.", new { filter } } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
            });

            return result;
        }

        /// <summary>
        /// Replaces a stored job with the one supplied. The previous state is read from the stored
        /// copy, but the checks run on the incoming job, and the incoming job is what gets written.
        /// Unlike PatchJob, there is no parameter validation and no remote-flag check. The id
        /// argument chooses the document, while job.id is used for the engine removal.
        /// </summary>
        async public Task PutJob(string id, Job job)
        {
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    // Get current job
                    var (document, currentJob) = context.GetDocument(id);

                    if (document == null || currentJob == null)
                    {
                        throw new EHubException(EHubError.NotFound, $"Failed to put job. Because there is no specified job.\r\nJob id: {id}");
                    }
                    // Only the state is taken from the stored job. Any other field of currentJob
                    // is replaced by the incoming job when it is written.
                    var prevState = currentJob.state;

                    //CanChangeJobState
                    //Exception if it does not meet the state transition conditions.
                    if (job.state != prevState && !_jobArranger.CanChangeJobState(context, job, prevState, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()))
                    {
                        throw new EHubException(EHubError.NotAllowed, $"Failed to put job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {prevState}\r\nCurrent state: {job.state}");
                    }

                    //statetransition
                    if (job.state != prevState && !_jobArranger.VerifyStateTransitionAndAddLog(job, prevState, job.state))
                    {
                        throw new EHubException(EHubError.NotAllowed, $"Failed to put job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {prevState}\r\nCurrent State: {job.state}");
                    }
                    // Arrange segments.
                    _jobArranger.ArrangeSegments(job, prevState, job.state);

                    // Update job content.
                    var (jobDBOperationResult, updatedJob) = context.UpdateDocument(document, job);
                    // Notify collaborator.
                    var changeList = job.MakeChangeFrom(updatedJob, jobDBOperationResult);
                    // The change records compare the incoming job with the job as stored after the
                    // update, and they are pushed before the transition log and the engine call.
                    _changeBuffer.Push(changeList);

                    if (prevState != job.state)
                    {
                        LoggingStateTransition(_logger, id, prevState, job.state);
                    }
                    // Only completed states remove the job from the engine holder here. A state
                    // that reverts does not, unlike in PatchJob.
                    if (job.state.IsCompleted())
                    {
                        _engineHolder.UpdateJob(UpdateOperation.Remove, job.id);
                    }
                }
                catch (Exception e)
                {
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Put Jobs.", new { id, job } } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });
        }

        /// <summary>
        /// Gives jobs to an engine. Inside one batch callback it works out how many jobs may be
        /// taken, searches for candidates, then moves each chosen job to Loading with processBy set
        /// to the engine. When no job is assigned, it returns null rather than an empty list.
        /// </summary>
        async public Task<List<Job>?> RequestJobs(string engine, string channel, string filter, int? maxCount)
        {
            // retJobs is created only when the first job is assigned, so every early return and
            // every empty search leaves it null.
            var retJobs = null as List<Job>;

            //The upper limit is maxCount
            int take = maxCount.GetValueOrDefault(1);

            // take starts at maxCount, or 1 when maxCount is null. The lambda captures it and can
            // only lower it further.
            await _repositoryService.InBatchItem((context) =>
            {
                try
                {
                    var changeList = new List<Change>();
                    // When IsRunningOnHubServerOrRunningOnFramelightX is false, any entry in the
                    // sleep repository stops the request before any query is made.
                    if (!_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX())
                    {
                        // Need not to request job.
                        IEnumerable<Sleep> sleeps = _sleepRepository.QueryItems(null, null, null, null);
                        // This return only leaves the callback. The outer method still returns
                        // retJobs, which is null at this point.
                        if (sleeps != null && sleeps.Any()) return;
                    }

                    // Example: with maxCount 5, a license count of 3 and 1 job already processing
                    // in this channel, GetActualRequestJobCount gives 2, so take becomes min(5, 2)
                    // = 2.
                    take = Math.Min(take, GetActualRequestJobCount(context, channel, _licenseHolder, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()));
                    // take is 0 when every license is in use, and also when the caller passed a
                    // maxCount of 0. Either way nothing is searched or updated.
                    if (take == 0)
                    {
                        // No need to request job.
                        return;
                    }

                    // The candidate query ANDs every clause from MakeRequestCondition. Results are
                    // sorted by priority, highest first, then by creation time, oldest first. At
                    // most the first 50 matches are examined, whatever take is.
                    var parameter = new ParameterSet
                    {
                        query = new Combination
                        {
                            ope = Operator.And,
                            children = MakeRequestCondition(engine, channel, filter, _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX(), _invalidJobHolder.GetList()),
                        },
                        orderBy = new List<OrderBy> {
                            new OrderBy { key = "priority", direction = Direction.Desc },
                            new OrderBy { key = "created", direction = Direction.Asc }
                        },
                        maxResults = 50
                    };

                    // The total count from SearchDocument is not needed here, because only the
                    // returned documents are used as candidates.
                    var (documents, _) = context.SearchDocument(parameter);

                    //Take up to maxCount jobs in "Queued" state first. If there are not enough, fill up with the other found jobs
                    var jobs = documents.Select(x => x.Item2).ToList();
                    // Waiting jobs are picked first, in the order the search returned them, up to
                    // take of them.
                    var requestJobs = jobs.FindAll(x => x.state == State.Waiting).Take(take);
                    // Example: if take is 3 and two of the found jobs are Waiting, those two are
                    // removed from jobs and the first remaining job, from jobs.Take(1), is
                    // appended to make three.
                    if (requestJobs.Count() < take)
                    {
                        //Breaking changes (in case of insufficient cases)
                        jobs.RemoveAll(x => requestJobs.Contains(x));
                        // Count() is evaluated before requestJobs is reassigned, so the number
                        // taken from the rest is take minus the Waiting jobs already chosen.
                        requestJobs = requestJobs.Concat(jobs.Take(take - requestJobs.Count()).ToList());
                    }

                    // Each chosen job is fetched again through the context by its id. The document
                    // passed to UpdateDocument below therefore comes from this batch.
                    foreach (var id in requestJobs.Select(x => x.id))
                    {
                        //get job id from id
                        var (document, job) = context.GetDocument(id);

                        var prevState = job.state;
                        // The state is set straight to Loading, whatever it was before.
                        // VerifyStateTransitionAndAddLog below decides whether that move is
                        // accepted.
                        job.state = State.Loading;
                        job.processBy = engine;

                        if (!_jobArranger.VerifyStateTransitionAndAddLog(job, prevState, job.state))
                        {
                            // The catch filter below lets EHubException pass without being logged
                            // there, so this exception reaches the caller without an error log
                            // entry from this method.
                            throw new EHubException(EHubError.NotAllowed, $"Failed to request job. Because the job's state could not be changed.\r\nJob id: {id}\r\nPrevious state: {prevState}\r\nCurrent State: {job.state}");
                        }

                        var (jobDBOperationResult, upadtedJob) = context.UpdateDocument(document, job);

                        changeList.AddRange(job.MakeChangeFrom(upadtedJob, jobDBOperationResult));

                        // The list is created lazily, so a search that selects nothing leaves the
                        // result null instead of an empty list.
                        if (retJobs == null)
                            retJobs = new List<Job>();

                        retJobs.Add(job);
                    }
                    // The changes are pushed once after the loop, even when the loop assigned
                    // nothing and the list is empty.
                    _changeBuffer.Push(changeList);

                    // A success entry is logged only when at least one job was assigned, and it
                    // holds the full JSON of every job handed out.
                    if (retJobs != null && retJobs.Count > 0)
                    {
                        var json = JsonSerializer.Serialize(retJobs, GetLoggingJsonSerializerOption());
                        _logger.LogInformation($"Succeeded to request jobs\r\nEngine: {engine}\r\nFilter: {filter}\r\nChannel: {channel}\r\nMaxCount: {maxCount}\r\nRequest jobs:\r\n{json}");
                    }
                }
                catch (Exception e) when (e is not EHubException)
                {
                    var loggMessage = new Dictionary<string, object>() { { "Failed to Request Jobs.", new { engine, filter, maxCount } } };
                    var message = JsonSerializer.Serialize(loggMessage, GetLoggingJsonSerializerOption());
                    _logger.LogError(e, message);
                    throw;
                }
                return;
            });

            // This returns what the callback left in retJobs: null when nothing was assigned,
            // otherwise the jobs now in Loading for this engine.
            return retJobs;
        }

        /// <summary>
        /// Calculate and get the remaining number of job
        /// </summary>
        private int GetActualRequestJobCount(IBatchContext<Job> context, string? channel, ILicenseHolder licenseHolder, bool isHubServer)
        {
            // calculate request count
            int count = 0;
            // Processing jobs are counted with the same channel rule as the request. When the
            // service is not running on the hub server, the count also uses the remote condition.
            var processingJobCount = context.CountDocument(MakeProcessingJobSearchParam(isHubServer, channel));
            var licenseCount = licenseHolder.GetLicenseCount();
            // The result never goes below zero. A license count of 2 with 4 jobs processing gives
            // 0, which makes RequestJobs stop early.
            if (licenseCount > processingJobCount)
            {
                count = licenseCount - processingJobCount;
            }
            return count;
        }

        /// <summary>
        /// ProcessingJobSearchParamCreate
        /// </summary>
        private ParameterSet MakeProcessingJobSearchParam(bool isHubServer, string? channel)
        {
            // A processing job is one whose state is Loading, InProgress or Finishing, ANDed with
            // the condition built by MakeChannelCondition for the given channel.
            var jobCondition = new Combination
            {
                ope = Operator.And,
                children = new List<Operation> {
                    new Combination {
                        ope = Operator.Or,
                        children = new List<Operation> {
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state).ToCamelCase(),
                                value = State.Loading.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state).ToCamelCase(),
                                value = State.InProgress.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state).ToCamelCase(),
                                value = State.Finishing.ObjectToJsonElement()
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state).ToCamelCase(),
                                value = State.Finishing.ObjectToJsonElement()
                            }
                        }
                    },
                    MakeChannelCondition(channel)
                }
            };
            // When isHubServer is false, an OR of two remote conditions is added to the AND list:
            // remote equal to false, or the Exists operator on remote with false. The same clause
            // is used in MakeRequestCondition.
            if (!isHubServer)
            {
                jobCondition.children.Add(new Combination
                {
                    ope = Operator.Or,
                    children = new List<Operation> {
                        new Condition
                        {
                            ope = Operator.Eq,
                            name = nameof(Job.remote).ToCamelCase(),
                            value = false.ObjectToJsonElement()
                        },
                        new Condition
                        {
                            ope = Operator.Exists,
                            name = nameof(Job.remote).ToCamelCase(),
                            value = false.ObjectToJsonElement()
                        }
                    }
                });
            }

            // Only the count of this query is used, by GetActualRequestJobCount. startAt 0 and
            // maxResults 1000 are fixed for every call.
            return new ParameterSet
            {
                query = jobCondition,
                maxResults = 1000,
                startAt = 0
            };
        }

        /// <summary>
        /// Get MakeChannel Condition Operation
        /// </summary>
        private Operation MakeChannelCondition(string? channel)
        {
            // Null, empty or "User" map to the User channel, and "System" maps to System. The
            // comparison is case-sensitive, so "user" falls through to the exception. RequestJobs
            // rethrows that exception without logging it.
            if (string.IsNullOrEmpty(channel) || channel == Channel.User.ToString())
            {
                return new Condition
                {
                    ope = Operator.Eq,
                    name = nameof(Job.channel).ToCamelCase(),
                    value = Channel.User.ToString().ObjectToJsonElement()
                };
            }
            else if (channel == Channel.System.ToString())
            {
                return new Condition
                {
                    ope = Operator.Eq,
                    name = nameof(Job.channel).ToCamelCase(),
                    value = Channel.System.ToString().ObjectToJsonElement()
                };
            }
            else
            {
                // This exception can come out of both MakeProcessingJobSearchParam and
                // MakeRequestCondition, so RequestJobs fails before any job is changed.
                throw new EHubException(EHubError.NotAllowed, $"Does not support channel other than User and System");
            }
        }

        /// <summary>
        /// Pending jobs do not return in general job search
        /// </summary>
        private Operation ExcludePendingJob(Operation? operation)
        {
            // Example: a filter operation F becomes And(F, state != Pending). A null operation
            // becomes just the state != Pending condition.
            var condition = new Condition()
            {
                ope = Operator.Ne,
                name = nameof(Job.state).ToCamelCase(),
                value = State.Pending.ObjectToJsonElement()
            };
            if (operation == null)
            {
                return condition;
            }

            // The caller's operation comes first in the children and the Pending condition second.
            // The caller's own tree is kept intact as one child.
            var combination = new Combination()
            {
                ope = Operator.And,
                children = new List<Operation>() { operation, condition }
            };
            return combination;
        }

        /// <summary>
        /// RequestConditionCreate
        /// </summary>
        private List<Operation> MakeRequestCondition(string engine, string? channel, string? filter, bool isHubServer, List<string> execludes)
        {
            // Builds the list of clauses that RequestJobs ANDs together. In order: the converted
            // filter when one is given, the Waiting clause, a remote clause that depends on
            // isHubServer, a NOT IN on the ids of invalid jobs when there are any, and finally the
            // channel condition.
            var condition = null as List<Operation>;
            if (filter != null)
            {
                var filterQuery = new Query { filters = new List<string> { filter } };
                var searchOperation = filterQuery.ConvertSearchFilterQuery<Job>();

                // The Waiting clause ORs (state Waiting AND processBy = engine) with plain state
                // Waiting. Any Waiting job satisfies the second branch, so the candidate order
                // comes from the sort in RequestJobs.
                condition = new List<Operation>() {
                    searchOperation.ToSearchOperation(),
                    new Combination()
                    {
                        ope = Operator.Or,
                        children = new List<Operation>() {
                            new Combination
                            {
                                ope = Operator.And,
                                children = new List<Operation> {
                                    new Condition
                                    {
                                        ope = Operator.Eq,
                                        name = nameof(Job.state).ToCamelCase(),
                                        value = State.Waiting.ObjectToJsonElement()
                                    },
                                    new Condition
                                    {
                                        ope = Operator.Eq,
                                        name = nameof(Job.processBy).ToCamelCase(),
                                        value = engine.ObjectToJsonElement()
                                    }
                                }
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state).ToCamelCase(),
                                value = State.Waiting.ObjectToJsonElement()
                            }
                        }
                    }
                };
            }
            else
            {
                // Without a filter, the list starts with the same Waiting clause. Only the
                // converted filter operation is left out.
                condition = new List<Operation>() {
                    new Combination()
                    {
                        ope = Operator.Or,
                        children = new List<Operation>() {
                            new Combination
                            {
                                ope = Operator.And,
                                children = new List<Operation> {
                                    new Condition
                                    {
                                        ope = Operator.Eq,
                                        name = nameof(Job.state).ToCamelCase(),
                                        value = State.Waiting.ObjectToJsonElement()
                                    },
                                    new Condition
                                    {
                                        ope = Operator.Eq,
                                        name = nameof(Job.processBy).ToCamelCase(),
                                        value = engine.ObjectToJsonElement()
                                    }
                                }
                            },
                            new Condition
                            {
                                ope = Operator.Eq,
                                name = nameof(Job.state).ToCamelCase(),
                                value = State.Waiting.ObjectToJsonElement()
                            }
                        }
                    }
                };
            }

            // On the hub server only jobs with remote true are requested. Otherwise the same
            // remote clause used by MakeProcessingJobSearchParam is added.
            if (isHubServer)
            {
                condition.Add(new Condition
                {
                    ope = Operator.Eq,
                    name = nameof(Job.remote).ToCamelCase(),
                    value = true.ObjectToJsonElement()
                });
            }
            else
            {
                condition.Add(new Combination
                {
                    ope = Operator.Or,
                    children = new List<Operation> {
                        new Condition
                        {
                            ope = Operator.Eq,
                            name = nameof(Job.remote).ToCamelCase(),
                            value = false.ObjectToJsonElement()
                        },
                        new Condition
                        {
                            ope = Operator.Exists,
                            name = nameof(Job.remote).ToCamelCase(),
                            value = false.ObjectToJsonElement()
                        }
                    }
                });
            }

            // exclude invalid jobs
            if (execludes.Count > 0)
            {
                // The ids reported by the invalid job holder are excluded with Not(id In list).
                // DeleteJob removes an id from that holder, so a deleted job's id no longer
                // appears in this clause.
                condition.Add(
                    new Unary
                    {
                        ope = Operator.Not,
                        child =
                            new Condition
                            {
                                ope = Operator.In,
                                name = nameof(Job.id).ToCamelCase(),
                                value = execludes.ObjectToJsonElement()
                            }
                    }
                );
            }

            // The channel condition is added last, and for an unsupported channel it throws after
            // the rest of the list has been built.
            condition.Add(MakeChannelCondition(channel));
            return condition;
        }

        /// <summary>
        /// Get  json serializer option for logging.
        /// </summary>
        /// <returns>
        /// Returns <see cref="System.Text.Json.JsonSerializerOptions"/>.
        /// </returns>
        private JsonSerializerOptions GetLoggingJsonSerializerOption()
        {
            // A new options instance is built on every call, and the instance returned by
            // AddLoggingJobConverter is the one the logging code uses.
            var opt = new JsonSerializerOptions();
            return opt.AddLoggingJobConverter();
        }

        private void LoggingStateTransition(ILogger logger, string id, State prev, State state)
        {
            // A null logger skips the message instead of throwing, so a missing logger cannot
            // break a write that has already succeeded.
            if (logger != null)
            {
                logger.LogInformation($"Job's state was updated.\r\nJob id: {id}\r\nState: {prev} => {state}");
            }
        }
    }
}
