/*
 * Manages jobs in named queues stored in Couchbase Lite. Every public operation first resolves the
 * queue's repository through GetRepository, which throws when the queue is unknown. It then does
 * its reads and writes inside one InBatchItem callback. Each write turns its store result into
 * change records that are pushed onto the change buffer, and some paths also tell the engine
 * holder that a job was removed or should be queried. RequestJob claims pending jobs oldest-first
 * and moves them to processing, either in a single batch or, when a timeout is given, after
 * waiting on a database change listener until pending jobs appear or the time runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using static CYLAREX.EDIUS.Hub.EHCommonExtensions;
using static CYLAREX.EDIUS.Hub.EHModelsExtensions;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Queue Jobサービスクラス。
    /// </summary>
    public class QueueJobService : IQueueJobService
    {
        #region Private Fields

        private readonly ILogger<QueueJobService> _logger;
        private readonly IRepositoryProvider _repositoryProvider;
        /// <summary>
        /// Receives the change records built from each create, update or delete result; every write
        /// path here pushes into it inside the same batch callback as the write.
        /// </summary>
        private readonly IChangeBuffer _changeBuffer;
        private readonly IJobArrangeService _jobArrangeService;
        private readonly IDateTimeService _dateTimeService;
        /// <summary>
        /// Told with UpdateOperation.Remove when a job is deleted or becomes completed or reverted,
        /// and with UpdateOperation.Query from NotifyJob.
        /// </summary>
        private readonly IEngineHolder _engineHolder;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// QueueJobServiceのコンストラクタ。
        /// </summary>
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

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// このサービスのジョブキューから指定されたIDのジョブを削除する。
        /// </summary>
        /// <param name="id">削除が必要なジョブのID。</param>
        public async Task DeleteJob(string queueName, string id)
        {
            // The lookup through the private GetJob runs first, so an unknown id throws
            // RequestedObjectNotFound before DeleteDocument is attempted; the document handle that
            // lookup returns is discarded here.
            await GetRepository(queueName, "delete")
                .InBatchItem(context =>
                {
                    // Get job.
                    GetJob(context, queueName, id, "delete");

                    // Delete job doccument.
                    var (result, deletedJob) = context.DeleteDocument<QueueJob>(id);

                    // The removal change is built from the job returned by the delete and its
                    // result, and the engine holder is told only after the change is pushed, all
                    // within the batch.
                    var changes = deletedJob.MakeRemoveChangeFrom(result, queueName);
                    _changeBuffer.Push(changes);

                    // notify
                    _engineHolder.UpdateJob(UpdateOperation.Remove, id, null, queueName);
                });
        }

        /// <summary>
        /// このサービスのジョブキューから指定されたIDのジョブの状態を取得する。
        /// </summary>
        /// <param name="id">対象のID。</param>
        /// <returns>ジョブ。ない場合はnull。</returns>
        public async Task<QueueJob?> GetJob(string queueName, string id)
        {
            // The callback assigns job, so it is read only after InBatchItem has been awaited; an
            // unknown id makes the private GetJob throw RequestedObjectNotFound instead of leaving
            // job null.
            QueueJob? job = null;
            await GetRepository(queueName, "get")
                .InBatchItem(context =>
                {
                    // Get job.
                    var (_, o) = GetJob(context, queueName, id, "get");
                    job = o;
                });
            return job;
        }

        /// <summary>
        /// このサービスのキューにあるジョブの一覧を取得する。
        /// </summary>
        /// <param name="startAt">取得対象のストライプの先頭のアイテム番号。nullの場合は先頭から取得が始まる。</param>
        /// <param name="maxResults">1回の問い合わせで取得する最大数の指定。nullの場合は50件。</param>
        /// <returns>問い合わせ結果と詳細。</returns>
        public async Task<List<QueueJob>?> GetJobs(string queueName, int? startAt, int? maxResults)
        {
            List<QueueJob>? jobs = null;
            await GetRepository(queueName, "get")
                .InBatchItem(context =>
                {
                    // Paging is always in ascending creation order; with both arguments null this
                    // reads the first 50 jobs, and startAt 100 with maxResults 20 reads the 20
                    // jobs that follow the first 100.
                    var parameters = new ParameterSet
                    {
                        orderBy = new List<OrderBy> { new OrderBy { key = "created", direction = Direction.asc } },
                        startAt = startAt ?? 0,
                        maxResults = maxResults ?? 50,
                    };
                    var (documents, _) = context.SearchDocument<QueueJob>(parameters);
                    // Models are copied out before their documents are disposed below, so the
                    // returned jobs stay usable; if the search yields null documents, the result
                    // is null rather than an empty list.
                    jobs = documents?.Select(x => x.model).ToList();

                    if (documents != null)
                    {
                        foreach (var (doc, _) in documents)
                        {
                            doc?.Dispose();
                        }
                    }
                });
            return jobs;
        }

        /// <summary>
        /// このキューにある指定されたIDのジョブを更新する。
        /// </summary>
        /// <param name="queueName">対象キュー名。</param>
        /// <param name="id">対象のジョブのID。</param>
        /// <param name="updateJob">更新内容。</param>
        /// <returns>更新後のジョブ。</returns>
        public async Task<QueueJob?> UpdateJob(string queueName, string id, UpdateJob updateJob)
        {
            QueueJob? retJob = null;

            // Schemas are read outside the batch, and a null schema list becomes an empty one; the
            // repository is then resolved again for the batch itself.
            var repository = GetRepository(queueName, "update");
            var schemas = repository.GetSchemas()?.ToList() ?? new List<QueueSchema>();

            await GetRepository(queueName, "update")
                .InBatchItem(context =>
                {
                    var (doc, job) = GetJob(context, queueName, id, "update");

                    using (doc)
                    {
                        // The state from before UpdateJob mutates the job is kept for the
                        // IsReverted check at the end.
                        var preState = job.state;

                        // status変更のリクエストあり
                        if (updateJob.state != null)
                        {
                            // The transition check runs only when the request carries a state; the
                            // requested state is passed first and the current one second, and a
                            // false result aborts the batch with BadRequest before anything is
                            // changed.
                            if (false == _jobArrangeService.VerifyStateTransition(updateJob.state.Value, job.state))
                            {
                                throw new EHubException(EHubError.BadRequest, $"Failed to update job. Because cannot change job's status.\r\nQueue name: {queueName}\r\nJob id: {id}\r\nJob status:{job.state} -> {updateJob.state.Value}");
                            }
                        }

                        _jobArrangeService.UpdateJob(job, updateJob, _dateTimeService);

                        // Validation runs on the already mutated job, so an update that breaks the
                        // queue's schemas throws before UpdateDocument writes it.
                        _jobArrangeService.Validation(job, schemas);

                        // Update job document.
                        var (result, updatedJob) = context.UpdateDocument<QueueJob>(doc, job);

                        // The change record compares the mutated job with what UpdateDocument
                        // returned; the caller gets the locally mutated job, not updatedJob.
                        var changes = job.MakeChangeFrom(updatedJob, result, queueName);

                        retJob = job;

                        _changeBuffer.Push(changes);

                        // Only completed or reverted jobs are dropped from the engine holder; any
                        // other state change sends no notification here.
                        if (job.state.IsCompleted() || job.state.IsReverted(preState))
                        {
                            _engineHolder.UpdateJob(UpdateOperation.Remove, job.id, null, queueName);
                        }
                    }
                });
            return retJob;
        }

        /// <summary>
        /// このキューに新しいジョブをポストする。
        /// 
        /// ジョブの "_id" 属性 (ID) が提供されない場合、自動的にIDが生成されます。
        /// Syncゲートウェイのレプリケーションを利用してキューにジョブを追加するつもりがなければ、
        /// この属性は提供されないほうがよい。
        /// "state" 属性のデフォルトは "pending" (設定上書き可能)。
        /// 
        /// </summary>
        /// <param name="job">投稿するジョブ。</param>
        /// <returns>
        /// 成功時の応答には、ドキュメントに日付が割り当てられたジョブが含まれています。
        /// </returns>
        public async Task<QueueJob?> PostJob(string queueName, QueueJob job)
        {
            QueueJob? retJob = null;
            // The caller's job object is validated and then filled in by MakeupInitialJob in
            // place, so schema checks see it as posted, before its initial values are applied.
            var repository = GetRepository(queueName, "create");
            var schemas = repository.GetSchemas()?.ToList() ?? new List<QueueSchema>();

            await repository.InBatchItem(context =>
            {
                _jobArrangeService.Validation(job, schemas);
                _jobArrangeService.MakeupInitialJob(job, _dateTimeService);

                // CouchbaseDBに書き込む。
                var (result, outJob) = context.CreateDocument<QueueJob>(job);
                retJob = outJob;

                // A null first argument marks this change record as a creation; the returned job
                // is the one CreateDocument produced, carrying whatever the store assigned.
                var changes = outJob.MakeChangeFrom(null, result, queueName);
                _changeBuffer.Push(changes);
            });

            return retJob;
        }

        /// <summary>
        /// このキューから、作成日時の昇順で保留中のジョブを引き受ける。
        /// 引き受けたジョブは処理中に遷移する。
        /// timeoutが0でない場合、対象のジョブがなければ指定した時間まで到着を待つ。
        /// </summary>
        /// <param name="queueName">対象キュー名。</param>
        /// <param name="engine">エンジン名を指定する文字列。</param>
        /// <param name="maxCount">キュークエリに要求する保留中ジョブの最大数を指定。</param>
        /// <param name="timeout">照会対象のジョブがない場合のタイムアウト時間[ms]を指定します。</param>
        /// <param name="cancellationToken">キャンセルトークン。待機の中断に使用する。</param>
        /// <returns>引き受けたジョブの一覧。</returns>
        async public Task<List<QueueJob>?> RequestJob(string queueName, string engine, int maxCount, int timeout, CancellationToken cancellationToken)
        {
            List<QueueJob>? retJobs = null;

            // With timeout 0 the pending jobs are found and claimed in one batch; otherwise the
            // method first waits for pending ids outside any batch and then claims them in a
            // second batch.
            if (timeout == 0)
            {
                await GetRepository(queueName, "request")
                    .InBatchItem(context =>
                    {
                        // Selects jobs whose state is pending, oldest created first, capped at
                        // maxCount; with maxCount 3 and five pending jobs, the three oldest are
                        // claimed.
                        var parameters = new ParameterSet
                        {
                            query = new Condition { ope = Operator.eq, name = "state", value = QueueJobState.pending.ObjectToJsonElement() },
                            orderBy = new List<OrderBy> { new OrderBy { key = "created", direction = Direction.asc } },
                            maxResults = maxCount,
                        };
                        var (documents, _) = context.SearchDocument<QueueJob>(parameters);
                        // Doc and model pairs are built into a list once, so the claiming loop and
                        // the result list below work on the same model instances.
                        var selected = documents?.Select(x => new { doc = x.doc, model = x.model }).ToList();
                        if (selected != null)
                        {
                            foreach (var e in selected)
                            {
                                // Each job gets the engine name and is moved to processing through
                                // UpdateJob, then written back; no transition check is made here
                                // because the search already selected pending jobs.
                                e.model.processBy = engine;
                                _jobArrangeService.UpdateJob(e.model, new UpdateJob { state = QueueJobState.processing }, _dateTimeService);
                                // Update job document.
                                var (result, updatedJob) = context.UpdateDocument<QueueJob>(e.doc, e.model);

                                var changes = e.model.MakeChangeFrom(updatedJob, result, queueName);
                                _changeBuffer.Push(changes);
                            }
                            retJobs = selected.Select(x => x.model).ToList();

                            // The original documents are enumerated again only to dispose each
                            // handle, after every update and the result list are done.
                            using (var enumerator = documents?.GetEnumerator())
                            {
                                if (enumerator != null)
                                {
                                    while (enumerator.MoveNext() == true)
                                    {
                                        enumerator.Current.doc?.Dispose();
                                    }
                                }
                            }
                        }
                    });
            }
            else
            {
                List<string>? jobIds = null;
                // Waiting needs raw database access, so the repository must also implement
                // IDBProvider; otherwise RequestedObjectNotFound is thrown before any listener is
                // registered.
                if (GetRepository(queueName, "request") is not IDBProvider dbProvider)
                {
                    throw new EHubException(EHubError.RequestedObjectNotFound, "Failed to request job. Because could not solve DB provider instance.");
                }

                using (var changed = new AutoResetEvent(false))
                {
                    // Any database change sets the event and wakes the loop to run the query
                    // again; the listener is added before the first query, and an AutoResetEvent
                    // stays set until a waiter consumes it, so a change arriving between a query
                    // and the wait is not missed.
                    var token = dbProvider.GetDB().RawDB.AddChangeListener((sender, args) => changed.Set());
                    try
                    {
                        // The start time is captured once, so each pass waits only for what is
                        // left of the overall timeout.
                        var startedAt = _dateTimeService.UtcNow;
                        while (true)
                        {
                            // The query is built directly with the Couchbase Lite QueryBuilder
                            // instead of the repository search, and it is rebuilt and disposed on
                            // every pass.
                            using var query = _BuildQuery(QueueJobState.pending.ToString(), maxCount, dbProvider.GetDB());
                            var results = query.Execute();
                            // Only ids are kept here; the jobs are reloaded and claimed in the
                            // batch below.
                            jobIds = results.Select(x => x.GetString("id")).ToList();
                            if (jobIds != null && jobIds.Any())
                            {
                                break;
                            }

                            // With timeout 5000 ms and 1200 ms elapsed, remaining is 3800 ms; at
                            // zero or below the loop ends with the last, empty id list.
                            var remaining = (int)(TimeSpan.FromMilliseconds(timeout) - (_dateTimeService.UtcNow - startedAt)).TotalMilliseconds;
                            if (remaining <= 0)
                            {
                                break;
                            }

                            // A false result means no change arrived within the remaining time, so
                            // the loop stops without querying again.
                            var signaled = await changed.WaitOneAsync(remaining, cancellationToken).ConfigureAwait(false);
                            if (!signaled)
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Removing the listener in finally detaches it on every exit from the
                        // loop, including when the query or the wait throws.
                        dbProvider.GetDB().RawDB.RemoveChangeListener(token);
                    }

                    if (jobIds != null && jobIds.Any())
                    {
                        await GetRepository(queueName, "request")
                            .InBatchItem(context =>
                            {
                                foreach (var jobId in jobIds)
                                {
                                    // A job's state may have changed since the query ran, so each
                                    // id is reloaded and skipped when it is missing or no longer
                                    // pending; unlike the private GetJob, a missing document does
                                    // not throw here.
                                    var (doc, job) = context.GetDocument<QueueJob>(jobId, true);
                                    using (doc)
                                    {
                                        if (doc == null || job == null || job.state != QueueJobState.pending)
                                        {
                                            continue;
                                        }
                                        job.processBy = engine;
                                        _jobArrangeService.UpdateJob(job, new UpdateJob { state = QueueJobState.processing }, _dateTimeService);
                                        // Update job document.
                                        var (result, updatedJob) = context.UpdateDocument<QueueJob>(doc, job);

                                        var changes = job.MakeChangeFrom(updatedJob, result, queueName);
                                        _changeBuffer.Push(changes);

                                        // The list is created lazily, so it stays null when every
                                        // id was skipped, the same as when nothing was found.
                                        retJobs ??= new List<QueueJob>();
                                        retJobs.Add(job);
                                    }
                                }
                            });
                    }
                }
            }

            // retJobs is null when the waiting path claimed nothing or when the single-batch
            // search returned null; an empty list from the single-batch path is still logged.
            if (retJobs != null)
            {
                // Jobs are serialized with the logging converter from
                // GetLoggingJsonSerializerOption.
                var jobsToString = JsonSerializer.Serialize(retJobs, GetLoggingJsonSerializerOption());

                _logger.LogInformation($"Succeeded to request jobs\r\nEngine: {engine}\r\nRequest jobs:\r\n{jobsToString}");
            }

            return retJobs;
        }

        /// <summary>
        /// Builds an unexecuted query for documents whose state property equals target, oldest
        /// created first, limited to maxCount rows; the caller executes it and reads an id string
        /// from each row.
        /// </summary>
        private IQuery _BuildQuery(string target, int maxCount, CBLDatabase db)
        {
            var state = Expression.Property("state");
            var created = Expression.Property("created");
            return QueryBuilder.Select(Query.Select.All)
                .From(db.Source)
                .Where(state.EqualTo(Expression.String(target)))
                .OrderBy(Ordering.Expression(created).Ascending())
                .Limit(Expression.Int(maxCount));
        }

        /// <summary>
        /// このキューにあるジョブを検索する。
        /// </summary>
        /// <param name="queueName">対象キュー名。</param>
        /// <param name="searchParams">検索条件。</param>
        /// <returns>問い合わせ結果と詳細。</returns>
        public async Task<QueueJobSearchResult?> SearchJob(string queueName, ParameterSet searchParams)
        {
            QueueJobSearchResult? result = null;
            await GetRepository(queueName, "search")
                .InBatchItem(context =>
                {
                    // The search parameters pass through unchanged; total comes from the search,
                    // while startAt only echoes the request.
                    var (documents, total) = context.SearchDocument<QueueJob>(searchParams);

                    result = new QueueJobSearchResult
                    {
                        jobs = documents?.Select(x => x.model).ToList(),
                        startAt = searchParams.startAt,
                        total = total,
                    };

                    if (documents != null)
                    {
                        foreach (var (doc, _) in documents)
                        {
                            doc?.Dispose();
                        }
                    }
                });
            return result;
        }

        /// <summary>
        /// The engine holder is asked with UpdateOperation.Query and awaited before the job is
        /// read, so the notification goes out even when the queue or job then proves missing and
        /// RequestedObjectNotFound is thrown.
        /// </summary>
        public async Task<QueueJob?> NotifyJob(string queueName, string id)
        {
            await _engineHolder.UpdateJobAsync(UpdateOperation.Query, id, null, queueName);
            QueueJob? retJob = null;

            await GetRepository(queueName, "notify")
                .InBatchItem(context =>
                {
                    // Get job.
                    var (_, job) = GetJob(context, queueName, id, "notify");

                    retJob = job;
                });
            return retJob;
        }

        #endregion Public Methods

        /// <summary>
        /// New options are built on each call, and the value returned by AddLoggingJobConverter is
        /// used as the options.
        /// </summary>
        private JsonSerializerOptions GetLoggingJsonSerializerOption()
        {
            var jsonOptions = new JsonSerializerOptions();
            return jsonOptions.AddLoggingJobConverter();
        }

        /// <summary>
        /// A null repository for the name becomes RequestedObjectNotFound, with the operation word
        /// placed in the message, for example "Failed to delete job." for DeleteJob.
        /// </summary>
        private IQueueJobRepository GetRepository(string queueName, string Operaion)
        {
            var repo = _repositoryProvider.GetRepositoryService(queueName);
            if (repo == null)
            {
                throw new EHubException(EHubError.RequestedObjectNotFound, $"Failed to {Operaion} job. Because queue is not found.\r\nQueue name: {queueName}");
            }
            return repo;
        }

        /// <summary>
        /// This lookup is shared by delete, get, update and notify. A null document or model throws
        /// RequestedObjectNotFound, so callers can rely on both returned values being non-null;
        /// disposing the document is left to the caller, and only UpdateJob does so.
        /// </summary>
        private (IDbDocument, QueueJob) GetJob(IBatchContext context, string queueName, string id, string operation)
        {
            // Get job.
            var (doc, job) = context.GetDocument<QueueJob>(id, false);
            if ((doc == null) || (job == null))
            {
                throw new EHubException(EHubError.RequestedObjectNotFound, $"Failed to {operation} job. Because it was not found job.\r\nQueue name: {queueName}\r\nJob id: {id}");
            }
            return (doc, job);
        }
    }
}
