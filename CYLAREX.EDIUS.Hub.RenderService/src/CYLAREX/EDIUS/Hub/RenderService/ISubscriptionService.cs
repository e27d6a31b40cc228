/*
 * Subscription contract: query with filter, order and paging; get, create, delete and extend by
 * Guid; and read a subscription's JobChange entries, either counted or paged, optionally starting
 * from a sinceChangeId.
 */
using System;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface ISubscriptionService
    {
        Task<System.Collections.Generic.IEnumerable<Subscription>> QuerySubscriptions(string filter, string orderBy, int? startAt, int? maxResults);
        Task<Subscription> GetSubscription(Guid id);
        Task<Subscription> PostSubscription(Subscription subscription);
        Task DeleteSubscription(Guid id);
        Task ExtendSubscription(Guid id);
        Task<int> GetChangeCount(Guid id, long? sinceChangeId);
        Task<System.Collections.Generic.IEnumerable<JobChange>> GetChanges(Guid id, long? sinceChangeId, int? startAt, int? maxResult);
    }
}
