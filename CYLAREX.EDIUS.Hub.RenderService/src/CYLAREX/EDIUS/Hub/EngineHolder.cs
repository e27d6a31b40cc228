/*
 * Keeps an in-memory registry of engines, keyed by engine name, and the jobs each one holds,
 * guarded by a single semaphore so async and blocking callers never touch the dictionary at the
 * same time. Engines arrive whole through UpdateEngine or one job at a time through
 * UpdateJob/UpdateJobAsync, and leave when a job or queue removal empties their job list or when
 * DeleteEngines clears everything. Every mutating path compares the dictionary size with
 * _engineCount and logs a JSON snapshot only when the number of engines has changed.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public class EngineHolder : IEngineHolder
    {
        private readonly ILogger<EngineHolder> _logger;
        /// <summary>
        /// Initial count 1 makes this a mutual-exclusion lock usable from both async and blocking
        /// code; SemaphoreSlim is not reentrant, so code already holding it must not wait on it
        /// again.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1);
        /// <summary>
        /// Keyed by EngineInfo.name; all reads and writes happen while _semaphore is held.
        /// </summary>
        private readonly Dictionary<string, EngineInfo> _engineDic = new();
        /// <summary>
        /// Engine count at the last log entry, used only to decide when the count has changed and
        /// should be logged again.
        /// </summary>
        private int _engineCount;

        public EngineHolder(ILogger<EngineHolder> logger)
        {
            _logger = logger;
        }

        public async Task<List<EngineInfo>> GetEngines()
        {
            await _semaphore.WaitAsync();
            var engines = new List<EngineInfo>();
            try
            {
                // Callers get what clone() returns for each entry rather than the stored
                // instances, and the list is built while the lock is held.
                _engineDic.ToList().ForEach(x =>
                {
                    engines.Add(x.Value.clone());
                });
            }
            finally
            {
                _semaphore.Release();
            }

            return engines;
        }

        /// <summary>
        /// Merges rather than replaces once the stored engine has a job list: stored jobs {A, B}
        /// plus incoming {B, C} become {A, B, C}, and stored jobs missing from the incoming list
        /// are kept.
        /// </summary>
        public async Task UpdateEngine(EngineInfo engine)
        {
            await _semaphore.WaitAsync();
            try
            {
                if (_engineDic.ContainsKey(engine.name))
                {
                    // A stored entry with no job list is swapped for the incoming object outright,
                    // so the caller's instance becomes the stored one.
                    if (_engineDic[engine.name].jobContexts == null)
                    {
                        _engineDic[engine.name] = engine;
                    }
                    else
                    {
                        // An incoming null job list is treated as empty so AddRange below has
                        // something to enumerate.
                        engine.jobContexts ??= new();
                        // Only jobs whose jobId is not already present are appended; only the
                        // timestamp is copied from the incoming engine, and the stored entry's
                        // other fields stay as they were.
                        _engineDic[engine.name].jobContexts.AddRange(engine.jobContexts.Where(x => !_engineDic[engine.name].jobContexts.Exists(j => j.jobId == x.jobId)));
                        _engineDic[engine.name].updated = engine.updated;

                    }
                }
                else
                {
                    _engineDic.Add(engine.name, engine);

                }

                // The log fires only on a change in engine count, not on job-level changes inside
                // an existing engine.
                if (_engineCount != _engineDic.Count)
                {
                    _logger.LogInformation($"Update number of Engine\r\nbefore : {_engineCount}\r\ncurrent : {_engineDic.Count}\r\nengine info: {JsonSerializer.Serialize(_engineDic)}");

                    _engineCount = _engineDic.Count;
                }

            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task UpdateJobAsync(UpdateOperation op, string jobId, string engineName, string? queueName = null)
        {
            await _semaphore.WaitAsync();
            try
            {
                _UpdateJob(op, jobId, engineName, queueName);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Blocking twin of UpdateJobAsync for callers that cannot await; both funnel into
        /// _UpdateJob under the same lock.
        /// </summary>
        public void UpdateJob(UpdateOperation op, string jobId, string engineName, string? queueName = null)
        {
            _semaphore.Wait();
            try
            {
                _UpdateJob(op, jobId, engineName, queueName);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Expects the caller to hold _semaphore already, which is why it never waits on it itself.
        /// </summary>
        private void _UpdateJob(UpdateOperation op, string jobId, string engineName, string? queueName)
        {
            EngineInfo? engine = null;
            // Without an engine name, the engine is found by searching every engine's job list for
            // jobId, and the first match wins.
            if (string.IsNullOrWhiteSpace(engineName))
            {
                engine = _engineDic.Values.FirstOrDefault(x => x.jobContexts != null && x.jobContexts.Any(y => y.jobId == jobId));
            }
            else
            {
                engine = _engineDic.Values.FirstOrDefault(x => x.name == engineName);
            }
            if (engine != null)
            {
                if (op is UpdateOperation.CreateOrUpdate)
                {
                    engine.updated = DateTime.UtcNow;
                    engine.jobContexts ??= new();
                    // A null queueName matches the job in any queue; otherwise queue and jobId
                    // must both match, so job J in queue Q1 is not found when Q2 is passed and a
                    // second entry for J is added.
                    var item = engine.jobContexts.Find(x => (queueName == null && x.jobId == jobId) || (queueName != null && queueName == x.queueName && x.jobId == jobId));
                    if (item != null)
                    {
                        item.updated = DateTime.UtcNow;
                    }
                    else
                    {
                        engine.jobContexts.Add(new JobContext
                        {
                            jobId = jobId,
                            queueName = queueName,
                            updated = DateTime.UtcNow
                        });
                    }
                    _engineDic[engine.name] = engine;
                }
                else if (op is UpdateOperation.Remove)
                {
                    // Removal uses the same matching rule as lookup, so a null queueName removes
                    // every entry for jobId across its queues.
                    engine.jobContexts?.RemoveAll(x => (queueName == null && x.jobId == jobId) || (queueName != null && queueName == x.queueName && x.jobId == jobId));
                }

                // An engine is dropped from the registry once IsNullOrEmpty holds for its job
                // list, so engines exist only while they carry jobs.
                if (engine.jobContexts.IsNullOrEmpty())
                {
                    _engineDic.Remove(engine.name);
                }
            }
            else if (!string.IsNullOrWhiteSpace(engineName))
            {
                if (op is UpdateOperation.CreateOrUpdate)
                {
                    _engineDic.Add(engineName, new EngineInfo
                    {
                        name = engineName,
                        jobContexts = new List<JobContext>() { new JobContext {
                                jobId = jobId,
                                updated = DateTime.UtcNow,
                                queueName = queueName
                            } },
                        updated = DateTime.UtcNow,
                    });
                }
            }

            if (_engineCount != _engineDic.Count)
            {
                _logger.LogInformation($"Update number of Engine\r\nbefore : {_engineCount}\r\ncurrent : {_engineDic.Count}\r\nengine info: {JsonSerializer.Serialize(_engineDic)}");

                _engineCount = _engineDic.Count;
            }
        }

        /// <summary>
        /// Acts only for Remove; any other operation returns without taking the lock.
        /// </summary>
        public async Task UpdateQueue(UpdateOperation op, string? queueName = null)
        {
            if (op == UpdateOperation.Remove)
            {
                await _semaphore.WaitAsync();
                try
                {
                    // queueName is compared with ==, so a null queueName targets jobs that were
                    // stored without a queue.
                    var engines = _engineDic.Values.Where(x => x.jobContexts != null && x.jobContexts.Any(y => y.queueName == queueName));
                    foreach (var engine in engines)
                    {
                        engine.jobContexts.RemoveAll(x => x.queueName == queueName);
                        if (engine.jobContexts.IsNullOrEmpty())
                        {
                            _engineDic.Remove(engine.name);
                        }
                    }
                    if (_engineCount != _engineDic.Count)
                    {
                        _logger.LogInformation($"Update number of Engine\r\nbefore : {_engineCount}\r\ncurrent : {_engineDic.Count}\r\nengine info: {JsonSerializer.Serialize(_engineDic)}");

                        _engineCount = _engineDic.Count;
                    }

                }
                finally
                {
                    _semaphore.Release();
                }

            }
        }

        public void DeleteEngines()
        {
            _semaphore.Wait();
            try
            {
                // The snapshot is logged before Clear so the log records what was deleted.
                _logger.LogInformation($"Delete all Engines\r\nbefore : {_engineCount}\r\ncurrent : 0\r\ndeleted engine info: {JsonSerializer.Serialize(_engineDic)}");
                _engineDic.Clear();
                _engineCount = 0;
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }
}
