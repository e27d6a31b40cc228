/*
 * Collects every item of an async sequence into a list, keeping enumeration order, so callers can
 * await the whole result at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IdentityService.Helpers
{
    public static class AsyncEnumerableExtensions
    {
        public static Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Splitting into a local async function makes the null check throw at call time
            // instead of when the returned task is awaited.
            return CollectAsync();

            async Task<List<T>> CollectAsync()
            {
                var list = new List<T>();

                await foreach (var item in source)
                {
                    list.Add(item);
                }

                return list;
            }
        }
    }
}
