/*
 * Repository contract for reference-type items addressed by Guid: paged queries with an optional
 * predicate and ordering expression in synchronous and asynchronous forms, a count, get, post,
 * delete and extend, and an asynchronous wait bounded by a millisecond timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface IOnMemoryRepository<T> where T : class
    { 
        /// <summary>
        /// expOrder returns object, so a value-type sort key is boxed through a conversion inside
        /// the expression.
        /// </summary>
        Task<IEnumerable<T>> QueryItemsAsync(int? startAt, int? maxResults, Expression<Func<T, bool>> expFilter, Expression<Func<T, object>> expOrder);
        IEnumerable<T> QueryItems(int? startAt, int? maxResults, Expression<Func<T, bool>> expFilter, Expression<Func<T, object>> expOrder);
        Task<int> CountItems();
        T GetItem(Guid id);
        T PostItem(T subscription);
        bool DeleteItem(Guid id);
        bool ExtendItem(Guid id);
        Task<bool> WaitForItemAsync(int timeoutMs, CancellationToken cancellationToken = default(CancellationToken));
    }
}
