/*
 * Base class for a filter that answers to one or more names, matched without regard to case.
 * Subclasses build the predicate from a raw string value and an operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Atlas.Service.Utility.Filters
{
    public abstract class FilterNode<T> : IFilterNode<T>
    {
        private HashSet<string> _filterNames;

        protected FilterNode(params string[] filterNames)
        {
            // A filter needs at least one name; otherwise IsThisFilter could never match.
            if (filterNames == null || filterNames.Length == 0)
            {
                throw new ArgumentException("filterNames cannot be null or empty");
            }

            // The comparer makes "Status" and "STATUS" select the same filter, and it collapses
            // duplicate names.
            _filterNames = new HashSet<string>(filterNames, StringComparer.CurrentCultureIgnoreCase);
        }
        public bool IsThisFilter(string filterName)
        {
            return _filterNames.Contains(filterName);
        }

        public abstract Expression<Func<T, bool>> GetFilterFunc(string value, FilterOperator @operator);

        public override string ToString()
        {
            return "Filter: " + string.Join("|", _filterNames);
        }
    }
}
