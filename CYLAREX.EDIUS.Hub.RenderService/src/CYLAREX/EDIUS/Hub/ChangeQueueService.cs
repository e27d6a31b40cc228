/*
 * Keeps an in-memory, shared log of job changes that callers post and later poll. PostChanges
 * stamps each change with the next number from a running counter and stores it under that number.
 * GetChanges and GetChangeCount read the same store with the same filters: event type, then either
 * an id after a given one or a time after a given moment, then key-path patterns for updates.
 * GetChanges also orders and pages the result, and RemoveChanges drops entries older than a
 * cutoff. Posting and removal share one lock, while reads run without it over the concurrent
 * dictionary.
 */
using System;
using System.Text.Json;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public class ChangeQueueService : IChangeQueueService
    {
        private ILogger<IChangeQueueService> _logger = null;
        /// <summary>
        /// Maps change id to change; ids come only from _lastChangeIndex, so keys are unique and
        /// rise in posting order.
        /// </summary>
        private readonly ConcurrentDictionary<long, JobChange> _changeDic;
        /// <summary>
        /// Last id handed out; it starts at 0, so the first posted change gets 1 and a since value
        /// of 0 is never a real id.
        /// </summary>
        private long _lastChangeIndex = 0;
        private readonly object lockObject = new object();
        public ChangeQueueService(ILogger<IChangeQueueService> logger)
        {
            _logger = logger;
            _changeDic = new ConcurrentDictionary<long, JobChange>();
        }
        public void PostChanges(IEnumerable<JobChange> changes)
        {
            if(changes != null)
            {
                // Holding the lock makes id assignment and insertion atomic per batch, so two
                // concurrent batches get separate runs of consecutive ids and removal cannot
                // interleave.
                lock (lockObject)
                {
                    foreach (var i in changes) 
                    {
                        // Writes the id back into the caller's object; because of the
                        // pre-increment, with _lastChangeIndex at 5 a batch of three gets 6, 7 and
                        // 8.
                        i.changeId = ++_lastChangeIndex;
                        _changeDic.TryAdd(i.changeId, i);
                    }
                    if (changes.Any())
                    {
                        _logger.LogTrace($"Post Changes\r\nChange count: {changes.Count()}\r\nTotal Change: {_changeDic.Count}\r\nChanges: \r\n{JsonSerializer.Serialize(changes, new JsonSerializerOptions().SetupForEdius())}");
                    }
                }
            }
        }
        public int GetChangeCount(DateTime startDateTime, long? sinceChangeId, List<ChangeEvent> eventTypes, ICollection<string> keyPathPatterns)
        {
            long since = sinceChangeId ?? 0;
            List<ChangeEvent> events = FixEventType(eventTypes);
            ICollection<string> keyPath = keyPathPatterns ?? new List<string>();
            int count = 0;
            // A positive since id switches to id-based polling and ignores startDateTime; null, 0
            // or a negative value falls back to changes whose dataTime is strictly after
            // startDateTime.
            if (since > 0)
            {
                count = _changeDic
                    .Where(x => events.Contains(x.Value.changeEvent))
                    .Where(x => x.Key > since)
                    .Where(x => x.Value.changeEvent != ChangeEvent.UPDATE || !keyPath.Any() || keyPath.Any(pat =>x.Value.keyPath.Globbing(pat)))
                    .Count();
            }
            else
            {
                count = _changeDic
                    .Where(x => events.Contains(x.Value.changeEvent))
                    .Where(x => x.Value.dataTime > startDateTime)
                    .Where(x => x.Value.changeEvent != ChangeEvent.UPDATE || !keyPath.Any() || keyPath.Any(pat => x.Value.keyPath.Globbing(pat)))
                    .Count();
            }            
            
            if (count > 0)
            {
                var opts = new JsonSerializerOptions().SetupForEdius();
                _logger.LogTrace($"Get Changes\r\nStart DateTime: {JsonSerializer.Serialize(startDateTime, opts)}\r\nSince: {since}\r\nEvents: {JsonSerializer.Serialize(events, opts)}\r\nKeyPath: {JsonSerializer.Serialize(keyPath, opts)}");
            }
            return count;
        }
        public IEnumerable<JobChange> GetChanges(DateTime startDateTime, List<ChangeEvent> eventTypes, ICollection<string> keyPathPatterns, long? sinceId, int? startAt, int? maxResults)
        {
            long since = sinceId ?? 0;
            int skip = startAt ?? 0;
            int take = maxResults ?? 50;
            List<ChangeEvent> events = FixEventType(eventTypes);
            List<JobChange> result;
            ICollection<string> keyPath = keyPathPatterns ?? new List<string>();
            if(since > 0)
            {
                result =
                _changeDic
                .Where(x => events.Contains(x.Value.changeEvent))
                .Where(x => x.Key > since)
                .Where(x => x.Value.changeEvent != ChangeEvent.UPDATE || !keyPath.Any() || keyPath.Any(pat => x.Value.keyPath.Globbing(pat)))
                .OrderBy(x => x.Key)
                .Skip(skip)
                .Take(take)
                .Select(x => x.Value)
                .ToList();
            }
            else
            {
                result =
                _changeDic
                .Where(x => events.Contains(x.Value.changeEvent))
                .Where(x => x.Value.dataTime > startDateTime)
                .Where(x => x.Value.changeEvent != ChangeEvent.UPDATE || !keyPath.Any() || keyPath.Any(pat => x.Value.keyPath.Globbing(pat)))
                .OrderBy(x => x.Key)
                .Skip(skip)
                .Take(take)
                .Select(x => x.Value)
                .ToList();
            }
            if (result.Count > 0)
            {
                var opts = new JsonSerializerOptions().SetupForEdius();
                _logger.LogTrace($"Get Changes\r\nStart DateTime: {JsonSerializer.Serialize(startDateTime, opts)}\r\nSince: {since}\r\nSkip: {skip}\r\nTake: {take}\r\nEvents: {JsonSerializer.Serialize(events, opts)}\r\nKeyPath: {JsonSerializer.Serialize(keyPath, opts)}\r\nChanges: {JsonSerializer.Serialize(result, opts)}");
            }
            return result;
        }

        public bool RemoveChanges(DateTime expireDate)
        {
            lock (lockObject)
            {
                bool ok = true;
                // This deferred query is evaluated while the loop removes from the dictionary,
                // which ConcurrentDictionary enumeration allows.
                var removeChanges = _changeDic.Where(x=>x.Value.dataTime<expireDate).Select(x=>x.Key);
                List<long> removeList = new List<long>();
                foreach (var i in removeChanges)
                {
                    // Stops at the first key that can't be removed and returns false, leaving
                    // earlier keys removed; with nothing expired, ok stays true.
                    ok = _changeDic.TryRemove(i, out JobChange _);
                    if (!ok) break;
                    removeList.Add(i);
                }
                if (removeList.Count > 0)
                {
                    var opts = new JsonSerializerOptions().SetupForEdius();
                    _logger.LogTrace($"Remove Changes\r\nExpireDate: {JsonSerializer.Serialize(expireDate, opts)}\r\nRemove list:\r\n{JsonSerializer.Serialize(removeChanges, opts)}\r\nRemoved list:\r\n{JsonSerializer.Serialize(removeList, opts)}");
                }
                return ok;
            }
        }
        
        /// <summary>
        /// A null or empty list, or any list containing Root_value, stands for all types and
        /// becomes the fixed list of six; otherwise the caller's list is returned as is.
        /// </summary>
        private List<ResourceType> FixResourceType(List<ResourceType> resTypes)
        {
            List<ResourceType> fixTypes = null;
            if (resTypes != null && resTypes.Any() && !resTypes.Contains(ResourceType.Root_value))
            {
                fixTypes = resTypes;
            }
            else
            {
                fixTypes = new List<ResourceType>() { ResourceType.Project, ResourceType.Pool, ResourceType.Part, ResourceType.OutputFile, ResourceType.Chunk, ResourceType.Job };
            }
            return fixTypes;
        }
        /// <summary>
        /// Same rule for events: null, empty or containing Root_value means ADD, DELETE and UPDATE.
        /// </summary>
        private List<ChangeEvent> FixEventType(List<ChangeEvent> eventTypes)
        {
            List<ChangeEvent> fixTypes = null;
            if (eventTypes != null && eventTypes.Any() && !eventTypes.Contains(ChangeEvent.Root_value))
            {
                fixTypes = eventTypes;
            }
            else
            {
                fixTypes = new List<ChangeEvent>() { ChangeEvent.ADD, ChangeEvent.DELETE, ChangeEvent.UPDATE };
            }
            return fixTypes;
        }
    }
}
