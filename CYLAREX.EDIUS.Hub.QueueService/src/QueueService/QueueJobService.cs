/*
 * Manages queue jobs: it creates, reads, lists, searches, updates, deletes, claims and notifies
 * them through a repository looked up by queue name. Each operation does its database work inside
 * the repository's InBatchItem callback. Each write turns the database operation result into a
 * change list and pushes it to the shared change buffer. The engine holder is told when a job is
 * deleted, completes or is reverted. RequestJob either claims waiting jobs in one pass or, when
 * given a timeout, re-runs a Couchbase Lite query each time the database changes until jobs appear
 * or time runs out.
 */
using System.Text.Json;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.QueueService;

/// <summary>Queue Job Service Class</summary>
public class QueueJobService : IQueueJobService
{
    private readonly ILogger<QueueJobService> _logger;
    private readonly IRepositoryProvider _repositoryProvider;
    /// <summary>
    /// Receives the change list from every document write in this class; each push happens inside
    /// the batch callback, right after its write.
    /// </summary>
    private readonly IChangeBuffer _changeBuffer;
    private readonly IJobArrangeService _jobArrangeService;
    private readonly IDateTimeService _dateTimeService;
    /// <summary>
    /// Told with a Remove operation when a job is deleted, completes or is reverted, and awaited
    /// with an Update operation in NotifyJob.
    /// </summary>
    private readonly IEngineHolder _engineHolder;
    /// <summary>QueueJobService Constructor</summary>
    public QueueJobService(
        ILogger<QueueJobService> logger,
        IRepositoryProvider repositoryProvider,
        IChangeBuffer changeBuffer,
        IJobArrangeService jobArrangeService,
        IDateTimeService dateTimeService,
        IEngineHolder engineHolder)
    {
        _logger = logger;
        _repositoryProvider = repositoryProvider;
        _changeBuffer = changeBuffer;
        _jobArrangeService = jobArrangeService;
        _dateTimeService = dateTimeService;
        _engineHolder = engineHolder;
    }

    /// <summary>Delete a job</summary>
    public async Task DeleteJob(string queueName, string id)
    {
        // The lookup runs first, so a missing id fails with a NotFound message that names the
        // "delete" operation before any delete is attempted.
        await GetRepository(queueName, "delete").InBatchItem(context =>
        {
            // error when not found
            var (_, _) = GetJob(context, queueName, id, "delete");

            // delete job
            var (dbOpRes, preJob) = context.DeleteDocument<QueueJob>(id);

            // make change object
            var chgLst = preJob.MakeRemoveChangeFrom(dbOpRes, queueName);

            // add change to buffer
            _changeBuffer.Push(chgLst);

            // notify to watch thread.
            _engineHolder.UpdateJob(UpdateOperation.Remove, id, null, queueName);
        });
    }

    /// <summary>Get job information</summary>
    public async Task<QueueJob> GetJob(string queueName, string id)
    {
        // Assigned only inside the callback; the helper throws when the job is missing, so
        // reaching the return means the callback assigned it.
        QueueJob? job = null;

        await GetRepository(queueName, "get").InBatchItem(context =>
        {
            // error when not found
            var (_, job2) = GetJob(context, queueName, id, "get");
            job = job2;
        });

        return job!;
    }

    /// <summary>Get job information list</summary>
    public async Task<List<QueueJob>> GetJobs(string queueName, int? startAt, int? maxResults)
    {
        List<QueueJob>? jobs = null;
        await GetRepository(queueName, "get").InBatchItem(context =>
        {
            // There is no query condition, so every job in the queue can match; with both
            // arguments null, GetJobs(q, null, null) returns the 50 oldest jobs by created time,
            // starting at offset 0.
            var searchParams = new ParameterSet
            {
                orderBy = new List<OrderBy> { new OrderBy { key = "created", direction = Direction.Asc } },
                startAt = startAt ?? 0,
                maxResults = maxResults ?? 50,
            };

            var res = context.SearchDocument<QueueJob>(searchParams);
            // Only the models are kept; the document handles are disposed below, after the
            // projection. If the search yields no list, jobs stays null.
            jobs = res.Item1?.Select(x => x.Item2).ToList();

            // release documents
            if (res.Item1 != null)
            {
                foreach (var x in res.Item1)
                    x.Item1?.Dispose();
            }
        });
        return jobs!;
    }

    /// <summary>Update job</summary>
    public async Task<QueueJob> UpdateJob(string queueName, string id, UpdateJob updateJob)
    {
        QueueJob? retJob = null;

        var repo = GetRepository(queueName, "update");
        // Schemas are read before the batch and used for validation inside it; an empty list is
        // used when the repository returns none.
        var schemas = repo.GetSchemas()?.ToList() ?? new List<QueueSchema>();

        await GetRepository(queueName, "update").InBatchItem(context =>
        {
            // verify update job
            var (dbDoc, preJob) = GetJob(context, queueName, id, "update");

            // The fetched document is disposed when the update finishes or when any step below
            // throws, including the Conflict error.
            using (dbDoc)
            {
                // Captured before UpdateJob changes preJob in place, so IsReverted can compare the
                // old state with the new one.
                var beforeState = preJob.state;

                // verify job status transition
                if (updateJob.state.HasValue)
                {
                    // The transition check runs only when the request sets a state; other field
                    // changes go through without it. A rejected transition throws Conflict before
                    // anything is written.
                    if (_jobArrangeService.VerifyStateTransition(updateJob.state.Value, preJob.state) is false)
                    {
                        var message = $"Failed to update job. Because cannot change job's status.\r\nQueue name: {queueName}\r\nJob id: {id}\r\nJob status:{preJob.state} -> {updateJob.state.Value}";
                        throw new EHubException(EHubError.Conflict, message);
                    }
                }

                // update job
                _jobArrangeService.UpdateJob(preJob, updateJob, _dateTimeService);

                // verify job
                _jobArrangeService.Validation(preJob, schemas);

                // update db
                var (dbOpRes, newJob) = context.UpdateDocument<QueueJob>(dbDoc, preJob);

                // make change object
                var chgLst = preJob.MakeChangeFrom(newJob, dbOpRes, queueName);
                // The caller gets preJob as changed in memory, not newJob returned by
                // UpdateDocument. Only a completed or reverted state is reported to the engine
                // holder as a removal.
                retJob = preJob;

                // add change to buffer
                _changeBuffer.Push(chgLst);

                // notify to watch thread when status has been expired
                if (preJob.state.IsCompleted() || preJob.state.IsReverted(beforeState))
                    _engineHolder.UpdateJob(UpdateOperation.Remove, preJob.id, null, queueName);
            }
        });

        return retJob!;
    }

    /// <summary>Post job information</summary>
    public async Task<QueueJob> PostJob(string queueName, QueueJob job)
    {
        QueueJob? retJob = null;

        var repo = GetRepository(queueName, "create");
        var schemas = repo.GetSchemas()?.ToList() ?? new List<QueueSchema>();

        // Validation runs before MakeupInitialJob, so the schemas check the job as the caller sent
        // it, before it is initialized.
        await repo.InBatchItem(context =>
        {
            // verify job
            _jobArrangeService.Validation(job, schemas);

            // initialize job
            _jobArrangeService.MakeupInitialJob(job, _dateTimeService);

            // create job
            var (dbOpRes, retValue) = context.CreateDocument<QueueJob>(job);
            // The caller gets whatever CreateDocument returns; its change list is built with null
            // as the previous version, which marks a creation.
            retJob = retValue;

            // make change object
            var chgLst = retJob.MakeChangeFrom(null, dbOpRes, queueName);

            // add change to buffer
            _changeBuffer.Push(chgLst);
        });

        return retJob!;
    }

    /// <summary>Request job</summary>
    public async Task<List<QueueJob>?> RequestJob(string queueName, string engine, int maxCount, int timeout, CancellationToken cancellationToken)
    {
        List<QueueJob>? retJobs = null;

        // A zero timeout means a single immediate pass with no waiting. Any other value, negative
        // included, takes the waiting branch. There, a negative timeout leaves no time left after
        // the first empty query, so the method returns null.
        if (timeout == 0)
        {
            await GetRepository(queueName, "request").InBatchItem(context =>
            {
                // make query
                var searchParams = new ParameterSet
                {
                    query = new Condition
                    {
                        ope = Operator.Eq,
                        name = "state",
                        value = QueueJobState.Waiting.ObjectToJsonElement()
                    },

                    orderBy = new List<OrderBy>
                    {
                        new OrderBy{ key = "created", direction = Direction.Asc }
                    },
                    maxResults = maxCount,
                };

                // search docs
                var docs = context.SearchDocument<QueueJob>(searchParams);

                // Pairs each document handle with its model so the same handle can be passed to
                // UpdateDocument.
                var in_docs = docs.Item1
                    ?.Select(x => new
                    {
                        doc = x.Item1,
                        model = x.Item2
                    })
                    .ToList();

                if (in_docs != null)
                {
                    // update job status
                    foreach (var x in in_docs)
                    {
                        // The search already filtered on Waiting, so the state moves to InProgress
                        // without VerifyStateTransition.
                        x.model.processBy = engine;
                        _jobArrangeService.UpdateJob(x.model, new UpdateJob { state = QueueJobState.InProgress }, _dateTimeService);

                        // update db
                        var (dbOpRes, newJob) = context.UpdateDocument<QueueJob>(x.doc, x.model);

                        // make change object
                        var chgLst = x.model.MakeChangeFrom(newJob, dbOpRes, queueName);

                        // add change to buffer
                        _changeBuffer.Push(chgLst);
                    }

                    // Every found job is returned and logged. The handles are disposed only after
                    // all updates have used them.
                    retJobs = in_docs.Select(x => x.model).ToList();

                    // release documents
                    foreach (var x in docs.Item1!)
                        x.Item1?.Dispose();
                }
            });
        }
        else
        {
            List<string>? jobIds;
            // The anchor for every remaining-time calculation, including the one that decides
            // whether to retry after the claim step.
            var started_at = _dateTimeService.UtcNow;

            // The raw database is needed to register a change listener, so a repository that is
            // not an IDBProvider is reported as NotFound.
            var dbProvider = GetRepository(queueName, "request") as IDBProvider;
            if (dbProvider == null)
            {
                throw new EHubException(EHubError.NotFound, "Failed to request job. Because could not solve DB provider instance.");
            }

            using (var autoEvent = new AutoResetEvent(false))
            {
                // Any change to the database sets the event, not only changes to waiting jobs, so
                // each wake-up re-runs the query. The listener is registered before the first
                // query, so a change between a query and the wait leaves the event set and the
                // next wait returns at once.
                var token = dbProvider.GetDB().RawDB.AddChangeListener((sender, args) =>
                {
                    autoEvent.Set();
                });

                jobIds = null;

                // The finally block removes the listener even when the query or the wait throws,
                // so the handler is gone before the using block disposes the event.
                try
                {
                    // The raw query compares the state property with the enum name as a string.
                    var target = QueueJobState.Waiting.ToString();

                    while (true)
                    {
                        using var query = _BuildQuery(target, maxCount, dbProvider.GetDB());
                        var res = query.Execute();
                        // Only ids are collected here. The documents are fetched again and their
                        // state rechecked in the batch below, because another request may claim
                        // them in between.
                        jobIds = res.Select(x => x.GetString("id")!).ToList();
                        if (jobIds is not null && jobIds.Any())
                            break;

                        // calculating remaining timeout.
                        var time_out_m_sec = (int)(TimeSpan.FromMilliseconds(timeout) - (_dateTimeService.UtcNow - started_at)).TotalMilliseconds;
                        // Example: with a 5000 ms timeout and 1200 ms already spent, the wait gets
                        // 3800 ms. Once 5000 ms or more have passed, the loop ends with an empty
                        // id list.
                        if (time_out_m_sec <= 0)
                        {
                            break;
                        }

                        // wait event
                        var retval = await autoEvent.WaitOneAsync(time_out_m_sec, cancellationToken).ConfigureAwait(false);

                        // A false result from the wait means it timed out with no change, so the
                        // loop ends without querying again.
                        if (!retval)
                        {
                            break;
                        }

                        continue;
                    }

                }
                finally
                {
                    // Contracted event Cancel
                    dbProvider.GetDB().RawDB.RemoveChangeListener(token);
                }
            }

            // With no ids found, retJobs stays null and the method returns null without logging.
            if (jobIds is not null && jobIds.Any())
            {
                // Change the job state and retrieve the job.
                await GetRepository(queueName, "request").InBatchItem(context =>
                {
                    foreach (var x in jobIds)
                    {
                        // A job counts only if its document still exists and is still Waiting;
                        // anything else is disposed and skipped, so two requests cannot both claim
                        // it.
                        var (doc, job) = context.GetDocument<QueueJob>(x, true);
                        // Skip jobs that were deleted or taken by another request since the query.
                        if (doc is null || job is null || job.state != QueueJobState.Waiting)
                        {
                            doc?.Dispose();
                            continue;
                        }
                        using (doc)
                        {
                            job.processBy = engine;
                            _jobArrangeService.UpdateJob(job, new UpdateJob { state = QueueJobState.InProgress }, _dateTimeService);

                            // update db
                            var (dbOpRes, newJob) = context.UpdateDocument<QueueJob>(doc, job);

                            // make change object
                            var chgLst = job.MakeChangeFrom(newJob, dbOpRes, queueName);

                            // add change to buffer
                            _changeBuffer.Push(chgLst);

                            // store
                            if (retJobs is null)
                                retJobs = new List<QueueJob>();

                            retJobs.Add(job);
                        }
                    }
                });

                // Every job found was taken by another request since the query: look again for
                // the time left.
                var time_left_m_sec = (int)(TimeSpan.FromMilliseconds(timeout) - (_dateTimeService.UtcNow - started_at)).TotalMilliseconds;
                // Example: with a 5000 ms timeout, if all found jobs were claimed elsewhere after
                // 2000 ms, the method retries with 3000 ms. The retry does its own logging and its
                // result is returned directly.
                if (retJobs is null && time_left_m_sec > 0)
                    return await RequestJob(queueName, engine, maxCount, time_left_m_sec, cancellationToken).ConfigureAwait(false);
            }
        }

        // logging
        if (retJobs is not null)
        {
            // The logging converter is added to fresh options, and the claimed jobs are serialized
            // once for the information log.
            var jsonOptions = GetLoggingJsonSerializerOption();
            var strJson = JsonSerializer.Serialize(retJobs, jsonOptions);
            _logger.LogInformation($"Succeeded to request jobs\r\nEngine: {engine}\r\nRequest jobs:\r\n{strJson}");
        }

        return retJobs;
    }

    /// <summary>
    /// Selects all properties of documents whose state equals target, oldest created first, limited
    /// to maxCount rows. The caller reads only "id" from each row and disposes the query after each
    /// pass.
    /// </summary>
    private IQuery _BuildQuery(string target, int maxCount, CBLDatabase db)
        => QueryBuilder
                .Select(Select.All)
                .From(db.Source)
                .Where(Expression.Property("state").EqualTo(Expression.String(target)))
                .OrderBy(Ordering.Expression(Expression.Property("created")).Ascending())
                .Limit(Expression.Int(maxCount));

    /// <summary>Search job</summary>
    public async Task<QueueJobSearchResult> SearchJob(string queueName, ParameterSet searchParams)
    {
        // The caller's parameters are passed through unchanged. total comes from the search's
        // second result, and startAt is echoed back as given.
        QueueJobSearchResult? result = null;
        await GetRepository(queueName, "search").InBatchItem(context =>
        {
            var res = context.SearchDocument<QueueJob>(searchParams);
            result = new QueueJobSearchResult
            {
                jobs = res.Item1?.Select(x => x.Item2).ToList(),
                startAt = searchParams.startAt,
                total = res.Item2,
            };

            // release documents
            if (res.Item1 != null)
            {
                foreach (var x in res.Item1)
                    x.Item1?.Dispose();
            }
        });
        return result!;
    }

    /// <summary>Notify job</summary>
    public async Task<QueueJob> NotifyJob(string queueName, string id)
    {
        // make engine update synchronous for task notification.
        await _engineHolder.UpdateJobAsync(UpdateOperation.Update, id, null, queueName);
        // The engine update is awaited before the lookup, so it happens even when the job then
        // turns out to be missing and NotFound is thrown.
        QueueJob? retJob = null;

        await GetRepository(queueName, "notify").InBatchItem(context =>
        {
            // error when not found
            var (_, job2) = GetJob(context, queueName, id, "notify");
            retJob = job2;
        });

        return retJob!;
    }

    /// <summary>
    /// Builds new options on each call, with the job converter used only for logging added.
    /// </summary>
    private JsonSerializerOptions GetLoggingJsonSerializerOption()
    {
        var jsonOptions = new JsonSerializerOptions();
        return jsonOptions.AddLoggingJobConverter();
    }

    /// <summary>Get repository</summary>
    private IQueueJobRepository GetRepository(string queueName, string Operaion)
    {
        // The operation word fills the message, for example "Failed to delete job. Because queue
        // is not found."
        var repo = _repositoryProvider.GetRepositoryService(queueName);
        if (repo is null)
            throw new EHubException(EHubError.NotFound, $"Failed to {Operaion} job. Because queue is not found.\r\nQueue name: {queueName}");
        return repo;
    }

    /// <summary>Get job info.</summary>
    private (IDbDocument, QueueJob) GetJob(IBatchContext context, string queueName, string id, string operation)
    {
        // The document and the model must both be present; a missing one of either counts as not
        // found. UpdateJob takes the returned document and disposes it in its using block.
        var (dbDoc, model) = context.GetDocument<QueueJob>(id, false);

        // error when not found
        if (dbDoc is null || model is null)
        {
            var message = $"Failed to {operation} job. Because it was not found job.\r\nQueue name: {queueName}\r\nJob id: {id}";
            throw new EHubException(EHubError.NotFound, message);
        }

        return (dbDoc, model);
    }
}
