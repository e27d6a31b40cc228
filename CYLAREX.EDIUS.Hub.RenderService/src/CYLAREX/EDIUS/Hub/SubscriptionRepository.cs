/*
 * Stores subscriptions in a thread-safe in-memory dictionary keyed by the GUID parsed from each
 * subscription's string id, with lookup, removal, overwrite-on-post, expiry extension and paged
 * querying done in memory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class SubscriptionRepository : IOnMemoryRepository<Subscription>
    {
        private readonly ILogger _logger;
        private readonly ConcurrentDictionary<Guid, Subscription> _subscriptionDic;

        public SubscriptionRepository(ILogger<SubscriptionRepository> logger)
        {
            _logger = logger;
            _subscriptionDic = new();
        }

        public bool DeleteItem(Guid id)
        {
            return _subscriptionDic.TryRemove(id, out _);
        }

        public bool ExtendItem(Guid id)
        {
            if (_subscriptionDic.TryGetValue(id, out var sb))
            {
                // Resets expiry to five minutes from now, not five minutes past the old expiry.
                sb.expiry = DateTime.UtcNow + TimeSpan.FromMinutes(5);
                _subscriptionDic[id] = sb;
                return true;
            }
            else
            {
                return false;
            }
        }

        public Subscription? GetItem(Guid id)
        {
            _subscriptionDic.TryGetValue(id, out var sb);
            return sb;
        }

        public Subscription PostItem(Subscription subscription)
        {
            // Guid.Parse throws FormatException for an id that is not a GUID; posting an existing
            // id overwrites the stored subscription.
            _subscriptionDic[Guid.Parse(subscription.id)] = subscription;
            return subscription;
        }

        public async Task<IEnumerable<Subscription>> QueryItemsAsync(int? startAt, int? maxResults, Expression<Func<Subscription, bool>>? expFilter, Expression<Func<Subscription, object>>? expOrder)
        {
            // Runs the synchronous query on the thread pool; no asynchronous I/O is involved.
            var task = await Task.Run(() => QueryItems(startAt, maxResults, expFilter, expOrder));
            return task;
        }

        /// <summary>
        /// Defaults are start 0, 50 results, no filter and ordering by the string id; for example
        /// startAt 10 with maxResults null returns items 11 to 60 of the filtered, ordered set.
        /// Expressions are compiled and applied in memory.
        /// </summary>
        public IEnumerable<Subscription> QueryItems(int? startAt, int? maxResults, Expression<Func<Subscription, bool>>? expFilter, Expression<Func<Subscription, object>>? expOrder)
        {
            var start = startAt ?? 0;
            var count = maxResults ?? 50;
            var filter = expFilter == null ? (Subscription x) => true : expFilter.Compile();
            var order = expOrder == null ? (Subscription x) => x.id : expOrder.Compile();

            var result = _subscriptionDic.Select(x => x.Value).Where(filter).OrderBy(order).Skip(start).Take(count).ToList();
            return result;
        }
    }
}
