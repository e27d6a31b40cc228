/*
 * Keeps an in-memory registry of engines keyed by name, each carrying a list of job contexts, and
 * puts every public operation behind one SemaphoreSlim so async and sync callers take turns.
 * UpdateEngine merges reported engines, UpdateJob and UpdateJobAsync add, refresh or remove one
 * job through the shared _UpdateJob, and UpdateQueue drops every job of a queue. Job and queue
 * changes delete an engine once it has no jobs left. GetEngines hands out clones rather than
 * stored instances, and each mutation logs the serialized registry whenever the engine count
 * changes.
 */
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub;
public class JobContext
{
    public DateTime updated { get; set; }

    public string jobId { get; set; }

    public string queueName { get; set; }
}

public class EngineInfo
{
    public string name { get; set; }
    public DateTime updated { get; set; }

    public List<JobContext> jobContexts { get; set; }

    /// <summary>
    /// GetEngines returns copies made here, so callers can change what they receive without
    /// touching the registry.
    /// </summary>
    public virtual EngineInfo clone()
    {
        return this.DeepCloneViaJson();
    }
}

public interface IEngineHolder
{
    Task UpdateEngine(EngineInfo engine);
    Task UpdateJobAsync(UpdateOperation op, string jobId, string? engineName = null, string? queueName = null);
    void UpdateJob(UpdateOperation op, string jobId, string? engineName = null, string? queueName = null);
    Task UpdateQueue(UpdateOperation op, string? queueName = null);
    Task<List<EngineInfo>> GetEngines();
    void DeleteEngines();    
}

public enum UpdateOperation
{ 
    Update,
    Remove
}
public class EngineHolder : IEngineHolder
{
    private readonly ILogger<EngineHolder> _logger;

    /// <summary>
    /// Last engine count that was logged; each mutation compares it with the dictionary count to
    /// decide whether to log.
    /// </summary>
    private int _engineCount = 0;
    /// <summary>
    /// Initial count 1 makes this a mutex. It is not reentrant, so a method holding it must not
    /// call another public method of this class.
    /// </summary>
    SemaphoreSlim _semaphore = new SemaphoreSlim(1);

    Dictionary<string, EngineInfo> _engineDic = new Dictionary<string, EngineInfo>();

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
            // Copies the entries to a list before cloning, so the dictionary itself is not
            // enumerated while clones are built.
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

    public async Task UpdateEngine(EngineInfo engine)
    {
        await _semaphore.WaitAsync();

        try
        {
            if (_engineDic.ContainsKey(engine.name))
            {
                var current = _engineDic[engine.name];
                // A stored engine without a job list is replaced outright by the incoming object.
                if (current.jobContexts == null)
                {
                    _engineDic[engine.name] = engine;
                }
                else
                {
                    engine.jobContexts ??= new List<JobContext>();
                    // Merges by jobId and skips ids already present: stored jobs A and B plus
                    // incoming B and C give A, B, C. An existing job's queue and timestamp are
                    // left as they were.
                    _engineDic[engine.name].jobContexts.AddRange(engine.jobContexts.Where(x => !_engineDic[engine.name].jobContexts.Exists(j => j.jobId == x.jobId)));

                    _engineDic[engine.name].updated = engine.updated;
                }
            }
            else
            {
                // Stores the caller's object itself, so the caller and the registry share that
                // object.
                _engineDic.Add(engine.name, engine);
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

    public async Task UpdateJobAsync(UpdateOperation op, string jobId, string? engineName, string? queueName = null)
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
    public void UpdateJob(UpdateOperation op, string jobId, string? engineName, string? queueName = null)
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
    /// The caller must already hold _semaphore. Without an engine name, the method looks for the
    /// engine holding jobId. With one, it looks up that engine by name.
    /// </summary>
    void _UpdateJob(UpdateOperation op, string jobId, string? engineName, string? queueName)
    {
       //find engine
        EngineInfo? updatedEngine = null;
        if (string.IsNullOrWhiteSpace(engineName)) 
        {
            updatedEngine = _engineDic.Values.FirstOrDefault(x => 
                            x.jobContexts != null 
                            && x.jobContexts.Any(y => y.jobId == jobId));
        }
        else
        {
            updatedEngine = _engineDic.Values.FirstOrDefault(x => x.name == engineName);
        }

        if(updatedEngine != null) 
        {
            if(op == UpdateOperation.Update)
            {
                updatedEngine.updated = DateTime.UtcNow;

                updatedEngine.jobContexts ??= new List<JobContext>();
                // A null queueName matches the job id in any queue. A non-null one also requires
                // the same queue.
                var task = updatedEngine.jobContexts.Find(x => (queueName == null && x.jobId == jobId) ||
                (queueName != null && queueName == x.queueName && x.jobId == jobId));
                if (task != null) 
                {
                    task.updated = DateTime.UtcNow;                                                                                     
                }
                else
                {
                    // A job not yet listed is added with the current time; a listed one only gets
                    // a new timestamp.
                    updatedEngine.jobContexts.Add(new JobContext { jobId = jobId, queueName = queueName, updated = DateTime.UtcNow});                    
                }
                _engineDic[updatedEngine.name] = updatedEngine;
            }
            else if(op == UpdateOperation.Remove)
            {
                // Uses the same matching rule as Update. The ?. skips engines without a job list.
                updatedEngine.jobContexts?.RemoveAll(x => (queueName == null && x.jobId == jobId) ||
                (queueName != null && queueName == x.queueName && x.jobId == jobId));
                
            }
            else
            {
                //do nothing
            }

            //NoJob and remove it
            if (updatedEngine.jobContexts.IsNullOrEmpty())
            {
                // Applies after both Update and Remove, so an engine exists only while it holds at
                // least one job.
                _engineDic.Remove(updatedEngine.name);
            }
        }
        //if not found engine
        else if (!string.IsNullOrWhiteSpace(engineName))
        {
            if (op == UpdateOperation.Update)
            {
                // Update for an unknown engine name registers that engine with this single job.
                // Remove for an unknown name changes nothing.
                _engineDic.Add(engineName, new EngineInfo
                {
                    name = engineName,
                    jobContexts = new List<JobContext>
                    {
                        new JobContext { jobId = jobId, updated=DateTime.UtcNow , queueName=queueName }
                    },
                    updated = DateTime.UtcNow
                });
            }
            else
            {
                //do nothing . not found. but nothing remove.
            }
        }
        else
        {
            //do nothing . not found. but nothing remove.
        }

        if (_engineCount != _engineDic.Count)
        {
            _logger.LogInformation($"Update number of Engine\r\nbefore : {_engineCount}\r\ncurrent : {_engineDic.Count}\r\nengine info: {JsonSerializer.Serialize(_engineDic)}");
            _engineCount = _engineDic.Count;
        }
    }

    /// <summary>
    /// Only Remove does anything. Update returns at once without taking the semaphore.
    /// </summary>
    public async Task UpdateQueue(UpdateOperation op, string? queueName = null)
    {
        if(op == UpdateOperation.Remove)
        {
            await _semaphore.WaitAsync();

            try
            {
                // Selects engines with at least one job in queueName; a null queueName matches
                // only jobs stored with a null queue.
                foreach (var engine in _engineDic.Values.Where(x => x.jobContexts != null
                             && x.jobContexts.Any(x => x.queueName == queueName)))
                {
                    engine.jobContexts.RemoveAll(x => x.queueName == queueName);

                    //no job and remove this engine
                    if (engine.jobContexts.IsNullOrEmpty())
                    {
                        // An engine with no jobs left after the queue is removed is dropped from
                        // the registry.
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
            // Logs the full registry before clearing it, so the deleted engines remain visible in
            // the log.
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
