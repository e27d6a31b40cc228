/*
 * Handles sleep requests that pause rendering. Posting a sleep pauses active jobs and marks them
 * sleeped, and deleting the last remaining sleep clears that mark. Sleeps live in the in-memory
 * repository. Job changes go through the job repository's InBatchItem and are pushed to the change
 * buffer as Change entries. Posting is refused on a hub server or FramelightX. A new sleep expires
 * one minute after posting, ExtendSleep moves its expiry five minutes ahead, and WaitForSleepAsync
 * lets callers wait until any sleep exists.
 */
using EHRenderWatchLib;
using CYLAREX.EDIUS;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.RenderService;

public class SleepService : ISleepService
{
    private readonly IOnMemoryRepository<Sleep> _sleepRepositoryService;
    private readonly IRepositoryService<Job> _jobRepositoryService;
    private readonly ILogger _logger;
    private readonly IRenderServiceContext _systemContextProvider;
    private readonly IChangeBuffer _changeBuffer;

    public SleepService(IOnMemoryRepository<Sleep> repositoryService, IRepositoryService<Job> jobRepositoryService, ILogger<SleepService> logger, IRenderServiceContext systemContextProvider, IChangeBuffer changeBuffer)
    {
        _sleepRepositoryService = repositoryService;
        _jobRepositoryService = jobRepositoryService;
        _logger = logger;
        _systemContextProvider = systemContextProvider;
        _changeBuffer = changeBuffer;
    }

    public async Task<Sleep> GetSleep(Guid id)
    {
        var sleep = await Task.Run(() =>
        {
            var sleep = _sleepRepositoryService.GetItem(id);
            if (sleep == null)
            {
                throw new EHubException(EHubError.NotFound);
            }
            return sleep;
        });
        return sleep;
    }

    public async Task<int> GetSleepCount()
    {
        var iCount = await _sleepRepositoryService.CountItems();
        return iCount;
    }

    public async Task<Sleep> PostSleep(Sleep sleep)
    {
        // Stays null until the batch reaches PostItem, and is returned once the batch completes.
        Sleep retSleep = null;
        if (_systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX())
        {
            throw new EHubException(EHubError.NotAllowed);
        }

        await _jobRepositoryService.InBatchItem((context) =>
        {
            try
            {
                var lstStateChanged = new List<(string id, State original, State now)>();
                var lstChanges = new List<Change>();

                // An empty GUID gets a new id. Creation time and the one-minute expiry are always
                // overwritten, whatever the caller sent.
                if (sleep.id == Guid.Empty)
                {
                    sleep.id = Guid.NewGuid();
                }
                sleep.creationTime = DateTime.UtcNow;
                sleep.expiry = DateTime.UtcNow + TimeSpan.FromMinutes(1);

                // render実行中のジョブを探す
                var parameterSet = GetJobSearchParameter();
                // The count comes first and becomes maxResults, so a single search returns every
                // matching job instead of a default page.
                var jobCount = context.CountDocument(parameterSet);
                parameterSet.maxResults = jobCount;
                var result = context.SearchDocument(parameterSet);
                var jobDocuments = result.Item1;

                // Every matching job, including ones already in Pause, is set to Pause and marked
                // sleeped. The original state is kept only for the log.
                foreach (var (document, job) in jobDocuments)
                {
                    var originalState = job.state;
                    job.state = State.Pause;
                    job.sleeped = true;
                    var (jobDBRet, after) = context.UpdateDocument(document, job);

                    // Changes are collected here and pushed once after the loop, so the buffer
                    // receives one list per posted sleep.
                    lstChanges.AddRange(job.MakeChangeFrom(after, jobDBRet));

                    lstStateChanged.Add((job.id, originalState, State.Pause));
                }

                // The sleep is stored only after every job update in the loop has returned.
                // Storing it also releases callers waiting in WaitForSleepAsync.
                retSleep = _sleepRepositoryService.PostItem(sleep);

                _changeBuffer.Push(lstChanges);

                // Aggregate without a seed throws on an empty sequence, so the log text is built
                // only when at least one job was changed.
                if (lstStateChanged.Count > 0)
                {
                    var info = $"Job's state was changed by sleep.\r\n" + lstStateChanged.Select(x => $"Job id: {x.id}\r\nState: {x.original} => {x.now}\r\n").Aggregate((x, y) => x + y);
                    _logger.LogInformation(info);
                }
            }
            catch (Exception e)
            {
                var strMessage = "Failed to sleep.";
                _logger.LogError(e, strMessage);
                // Rethrown after logging so the caller sees the failure. What happens to updates
                // already made in the batch is decided by InBatchItem.
                throw;
            }
        });
        return retSleep;
    }

    public async Task ExtendSleep(Guid id)
    {
        await Task.Run(() =>
        {
            if (!_sleepRepositoryService.ExtendItem(id))
            {
                throw new EHubException(EHubError.NotFound);
            }
        });
    }

    public async Task DeleteSleep(Guid id)
    {
        // An unknown id fails here, before any job is touched.
        if (!_sleepRepositoryService.DeleteItem(id))
        {
            throw new EHubException(EHubError.NotFound);
        }

        // Null arguments apply the repository defaults: no filter, first 50 by id. Only whether
        // any sleep remains matters here.
        var sleeps = await _sleepRepositoryService.QueryItemsAsync(null, null, null, null);
        if (sleeps == null || !sleeps.Any())
        {
            // Jobs are released only when no sleep remains. Example: with two sleeps posted,
            // deleting the first leaves jobs marked, and deleting the second clears them.
            await _jobRepositoryService.InBatchItem((context) =>
            {
                try
                {
                    var lstStateChanged = new List<(string id, State original, State now)>();
                    var lstChanges = new List<Change>();

                    // sleeped == trueなジョブを探す
                    var parameterSet = GetPausedJobSearchParameter();
                    var jobCount = context.CountDocument(parameterSet);
                    parameterSet.maxResults = jobCount;
                    var result = context.SearchDocument(parameterSet);
                    var jobDocuments = result.Item1;

                    foreach (var (document, job) in jobDocuments)
                    {
                        // Jobs keep the Pause state. Paused jobs are listed in the log as Pause =>
                        // Pause, and only the sleeped mark is removed.
                        if (job.state == State.Pause)
                        {
                            job.state = State.Pause;
                            lstStateChanged.Add((job.id, State.Pause, State.Pause));
                        }
                        // Set to null rather than false, so these jobs no longer match the sleeped
                        // equals true search.
                        job.sleeped = null;
                        var (jobDBRet, after) = context.UpdateDocument(document, job);

                        lstChanges.AddRange(job.MakeChangeFrom(after, jobDBRet));
                    }

                    _changeBuffer.Push(lstChanges);

                    if (lstStateChanged.Count > 0)
                    {
                        var info = $"Job's state was changed by deleting sleep.\r\n" + lstStateChanged.Select(x => $"Job id: {x.id}\r\nState: {x.original} => {x.now}\r\n").Aggregate((x, y) => x + y);
                        _logger.LogInformation(info);
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged but not rethrown. DeleteSleep therefore completes, with
                    // the sleep already removed, even when clearing job marks fails.
                    var strMessage = $"Failed to delete sleep.\r\n sleep id: {id}";
                    _logger.LogError(e, strMessage);
                }
            });
        }
    }

    /// <summary>
    /// Builds the search for jobs that a sleep pauses. startAt is 0, and maxResults is left for the
    /// caller to set from the count.
    /// </summary>
    ParameterSet GetJobSearchParameter()
    {
        var parameterSet = new ParameterSet
        {
            query = new Combination()
            {
                ope = Operator.And,
                children =
                [
                    new Combination()
                    {
                        // Inside the And, this Or matches Loading, InProgress or Pause. The next
                        // Or pairs remote equal to false with remote not equal to false.
                        ope = Operator.Or,
                        children =
                        [
                            new Condition{ope = Operator.Eq, name = nameof(Job.state), value = State.Loading.ObjectToJsonElement()},
                            new Condition{ope = Operator.Eq, name = nameof(Job.state), value = State.InProgress.ObjectToJsonElement()},
                            new Condition{ope = Operator.Eq, name = nameof(Job.state), value = State.Pause.ObjectToJsonElement()},
                        ]
                    },
                    new Combination()
                    {
                        ope = Operator.Or,
                        children =
                        [
                            new Condition{ope = Operator.Eq, name = nameof(Job.remote), value = false.ObjectToJsonElement()},
                            new Condition{ope = Operator.Ne, name = nameof(Job.remote), value = false.ObjectToJsonElement()},
                        ]
                    },
                ]
            },
            startAt = 0
        };

        return parameterSet;
    }

    /// <summary>
    /// Matches jobs whose sleeped field equals true. As with the job search, the caller sets
    /// maxResults from the count.
    /// </summary>
    ParameterSet GetPausedJobSearchParameter()
    {
        var parameterSet = new ParameterSet
        {
            query = new Condition { ope = Operator.Eq, name = nameof(Job.sleeped), value = true.ObjectToJsonElement() },
            startAt = 0
        };
        return parameterSet;
    }
    
    /// <summary>
    /// Returns true once any sleep exists. It returns false on timeout or cancellation if none
    /// arrived.
    /// </summary>
    public async Task<bool> WaitForSleepAsync(int timeoutMs, CancellationToken cancellationToken = default)
    {
        var result = await _sleepRepositoryService.WaitForItemAsync(timeoutMs, cancellationToken);
        return result;
    }
}
