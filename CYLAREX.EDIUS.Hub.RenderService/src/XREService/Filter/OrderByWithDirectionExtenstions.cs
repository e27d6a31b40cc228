/*
 * Picks ascending or descending order from a flag. The enumerable overload takes a compiled
 * delegate; the queryable overload takes an expression, so the sort stays in the query tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace XREService.Filter
{
    public static class OrderByWithDirectionExtenstions
    {
        /// <summary>
        /// The result is typed as ordered, so callers can chain ThenBy.
        /// </summary>
        public static IOrderedEnumerable<TSource> OrderByWithDirection<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool descending)
        {
            if (!descending)
            {
                return source.OrderBy(keySelector);
            }

            return source.OrderByDescending(keySelector);
        }

        /// <summary>
        /// Keeping the key as an expression lets the query provider translate the sort rather than
        /// run it in memory.
        /// </summary>
        public static IOrderedQueryable<TSource> OrderByWithDirection<TSource, TKey>(this IQueryable<TSource> source, Expression<Func<TSource, TKey>> keySelector, bool descending)
        {
            if (!descending)
            {
                return source.OrderBy(keySelector);
            }

            return source.OrderByDescending(keySelector);
        }
    }
}
