/*
 * Exposes subscription operations on top of the in-memory repository and the change queue, mostly
 * by wrapping synchronous repository calls in Task.Run. Query strings for filter and ordering are
 * parsed into expressions that the repository applies. Posting or extending sets expiry to five
 * minutes from now, and the change lookups recover that moment as expiry minus five minutes and
 * use it as the start time for the change queue. Each change lookup also flattens all of the
 * subscription's filters into one event list and one key-path pattern list before querying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Atlas.Service.Utility.Filters;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using XREService.Filter;

namespace CYLAREX.EDIUS.Hub
{
    public class SubscriptionService : ISubscriptionService
    {
        private readonly IOnMemoryRepository<Subscription> _repositoryService;
        private readonly IChangeQueueService _changeQueueService;
        private readonly ILogger _logger;

        public SubscriptionService(IOnMemoryRepository<Subscription> repositoryService,  IChangeQueueService changeQueue, ILogger<SubscriptionService> logger)
        {
            _repositoryService = repositoryService;
            _logger = logger;
            _changeQueueService = changeQueue;
        }

        public async Task<IEnumerable<Subscription>> QuerySubscriptions(string? filter, string? orderBy, int? startAt, int? maxResults)
        {
            // Null strings leave filter and order null so the repository falls back to its own
            // defaults.
            var exp = filter != null ? FilterParser.ParseFilter<Subscription>(filter) : null;
            var query = false;
            var order = orderBy != null ? OrderByParser.Parse<Subscription>(orderBy, ref query) : null;
            var result = await _repositoryService.QueryItemsAsync(startAt, maxResults, exp, order);
            var objs = result.ToList();
            return objs;
        }

        public async Task<Subscription?> GetSubscription(Guid id)
        {
            var obj = await Task.Run(() => _repositoryService.GetItem(id));
            return obj;
        }

        public async Task<Subscription> PostSubscription(Subscription subscription)
        {
            var obj = await Task.Run(() =>
            {
                // Expiry is set on every post, including re-posts of an existing id.
                subscription.expiry = DateTime.UtcNow + TimeSpan.FromMinutes(5);
                // Only a null or empty id gets a fresh GUID; any other id is kept as given and
                // must parse as a GUID in the repository.
                if (string.IsNullOrEmpty(subscription.id))
                {
                    subscription.id = Guid.NewGuid().ToString();
                }
                var item = _repositoryService.PostItem(subscription);
                _logger.LogTrace($"Post Subscription\r\n" +
                    $"Subscription:\r\n" +
                    $"{JsonSerializer.Serialize(item, new JsonSerializerOptions().SetupForEdius())}");
                return item;
            });
            return obj;
        }

        public async Task DeleteSubscription(Guid id)
        {
            await Task.Run(() => _repositoryService.DeleteItem(id));
        }

        public async Task ExtendSubscription(Guid id)
        {
            await Task.Run(() =>
            {
                // A missing subscription surfaces as EHubException with SubscriptionNotFound
                // instead of a false return.
                if (!_repositoryService.ExtendItem(id))
                    throw new EHubException(EHubError.SubscriptionNotFound);
                _logger.LogTrace($"Extend Subscription\r\n" +
                    $"Subscription id:{id}");
                return;
            });
        }

        public async Task<int> GetChangeCount(Guid id, long? sinceChangeId)
        {
            var result = await Task.Run(() =>
            {
                Subscription subscription = _repositoryService.GetItem(id);
                if (subscription == null)
                    throw new EHubException(EHubError.SubscriptionNotFound);
                // Because post and extend both set expiry to now plus five minutes, subtracting
                // five minutes gives the time of the last post or extend: extended at time T,
                // expiry T+5 min, since T.
                var since = subscription.expiry.Value - TimeSpan.FromMinutes(5);
                // With no change id, counting starts from change id 0.
                var startAt = sinceChangeId ?? 0;
                List<ChangeEvent> events = subscription.filters.Select(x => x.@event).ToList();
                // A filter with no key-path patterns counts as the wildcard "*". Patterns from all
                // filters are pooled into one list rather than kept with their own event: filters
                // (E1, null) and (E2, ["a/b"]) give events [E1, E2] and patterns ["a/b", "*"].
                // Aggregate without a seed needs at least one filter and throws
                // InvalidOperationException when there are none.
                List<string> keyPathParttern = subscription.filters.Select(x =>
                {
                    if (x.keyPathPatterns == null)
                    {
                        return (ICollection<string>)(new List<string> { "*" });
                    }
                    return x.keyPathPatterns;
                }).Aggregate((ICollection<string> n, ICollection<string> elm) =>
                {
                    return elm.Concat(n).ToArray();
                }).ToList();
                int changeCount = _changeQueueService.GetChangeCount(since, startAt, events, keyPathParttern);
                // Only non-zero counts are logged, to keep trace output down while polling.
                if (changeCount > 0)
                {
                    _logger.LogTrace($"Get change count\r\n" +
                        $"Subscription id: {id}\r\n" +
                        $"SinceChange Id: {sinceChangeId}\r\n" +
                        $"Count: {changeCount}");
                }
                return changeCount;
            });
            return result;
        }

        public async Task<IEnumerable<JobChange>> GetChanges(Guid id, long? sinceChangeId, int? startAt, int? maxResults)
        {
            var result = await Task.Run(() =>
            {
                Subscription subscription = _repositoryService.GetItem(id);
                if (subscription == null)
                    throw new EHubException(EHubError.SubscriptionNotFound);
                // Same start-time derivation as in GetChangeCount: the last post or extend time.
                var since = subscription.expiry.Value - TimeSpan.FromMinutes(5);
                List<ChangeEvent> events = subscription.filters.Select(x => x.@event).ToList();
                // Same pooling as in GetChangeCount, written with ?? in place of the explicit null
                // check.
                List<string> keyPathParttern = subscription.filters.Select(x => x.keyPathPatterns ?? (ICollection<string>)(new List<string> { "*" }))
                    .Aggregate((ICollection<string> n, ICollection<string> elm) =>
                    {
                        return elm.Concat(n).ToArray();
                    }).ToList();
                // Unlike GetChangeCount, sinceChangeId is passed through as given, null included,
                // together with the paging arguments.
                var changes = _changeQueueService.GetChanges(since, events, keyPathParttern, sinceChangeId, startAt, maxResults);
                if (changes != null && changes.Any())
                {
                    _logger.LogTrace($"Extend Subscription\r\n" +
                        $"Subscription id: {id}\r\n" +
                        $"SinceChange Id: {sinceChangeId}\r\n" +
                        $"StartAt: {startAt}\r\n" +
                        $"MaxResults: {maxResults} \r\n" +
                        $"Changes:\r\n" +
                        $"{JsonSerializer.Serialize(changes, new JsonSerializerOptions().SetupForEdius())}");
                }
                return changes;
            });
            return result;
        }
    }
}
