/*
 * Contract for one filterable field: it matches a filter name and builds a predicate.
 */
using System;
using System.Linq.Expressions;

namespace Atlas.Service.Utility.Filters
{
    public interface IFilterNode<T>
    {
        Expression<Func<T, bool>> GetFilterFunc(string value, FilterOperator @operator);
        bool IsThisFilter(string filterName);
    }
}
