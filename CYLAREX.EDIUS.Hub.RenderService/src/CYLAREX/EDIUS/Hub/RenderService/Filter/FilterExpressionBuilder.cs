/*
 * Turns text filter and sort parameters into expression trees over T. Reflection finds properties
 * marked with AlternateSortKeyAttribute and maps their names to alternate keys; the map is cached
 * per type name. Filter strings are rewritten with that map, each one is parsed by
 * FilterParser.ParseFilter, and the resulting predicates are joined with OrElse under a single
 * shared parameter by means of ParameterReplaceVisitor. Sort keys are mapped the same way, but
 * only when they contain no dot.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Atlas.Service.Utility.Expressions;
using Atlas.Service.Utility.Filters;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService.Filter
{
    public class FilterExpressionBuilder
    {
        /// <summary>
        /// Keyed by the type's simple Name. GetOrAdd may run the factory more than once under
        /// contention, but only one dictionary is kept.
        /// </summary>
        private static ConcurrentDictionary<string, Dictionary<string, string>> _dic = new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Maps each public property that carries AlternateSortKeyAttribute to its altSortKey.
        /// Unmarked properties are left out, so an empty result means nothing is renamed.
        /// </summary>
        public static Dictionary<string, string> GetAltenateKeyPair<T>()
        {
            return _dic.GetOrAdd(typeof(T).Name, (x) =>
            {
                var dic = new Dictionary<string, string>();
                foreach (PropertyInfo propertyInfo in typeof(T).GetProperties())
                {
                    if (propertyInfo.IsDefined(typeof(AlternateSortKeyAttribute), false))
                    {
                        var attribute = propertyInfo.GetCustomAttributes(typeof(AlternateSortKeyAttribute), false).FirstOrDefault() as AlternateSortKeyAttribute;
                        if (attribute != null)
                        {
                            dic.Add(propertyInfo.Name, attribute.altSortKey);
                        }
                    }
                }

                return dic;
            });
        }

        /// <summary>
        /// Splits the input on '|' into OR branches. In each branch only the text before an
        /// operator token is renamed through keyPair, and the operator and value are kept as they
        /// are. For a branch made of 'Name', a token and 'abc', only 'Name' goes through the
        /// replacements.
        /// </summary>
        public static string ReplaceFilterPropWithAlterKey(string parameString, Dictionary<string, string> keyPair)
        {
            var orPatterns = parameString.Split('|');
            var orResult = orPatterns.ToList().Select(condition =>
            {
                // Each operator token found splits the current condition at its first
                // case-insensitive occurrence. Only the text before that point is passed to the
                // replacements.
                _filterOps.ForEach(op =>
                {
                    var indexOfOp = condition.IndexOf(op, StringComparison.OrdinalIgnoreCase);
                    if (indexOfOp >= 0)
                    {
                        var propName = condition.Substring(0, indexOfOp);
                        var opAndValue = condition.Substring(indexOfOp);
                        keyPair.ToList().ForEach(kp =>
                        {
                             // A plain substring replace, applied for every pair in dictionary
                             // order.
                             propName = propName.Replace(kp.Key, kp.Value);
                        });
                        condition = propName + opAndValue;
                    }
                });
                return condition;
            }).ToList();

            // Split always returns at least one element, so First cannot fail; with a single
            // branch the result is returned without rejoining.
            if (orResult.Count() <= 1)
            {
                return orResult.First();
            }

            // Rejoins the branches with '|' in their original order.
            return orResult.Aggregate((s, o) => s + "|" + o);
        }

        /// <summary>
        /// Applies every pair to the whole string as a substring replace; a null or empty keyPair
        /// returns the input unchanged.
        /// </summary>
        public static string ReplaceSortPropWithAlterKey(string parameString, Dictionary<string, string> keyPair)
        {
            var result = parameString;

            if (keyPair != null && keyPair.Any())
            { 
                keyPair.ToList().ForEach(x =>
                {
                    parameString = parameString.Replace(x.Key, x.Value);
                });
                result = parameString;
            }

            return result;
        }

        /// <summary>
        /// Only a key without a dot is mapped. With the mapping Name→x, 'Name' becomes 'x', while
        /// 'a.Name' splits into two parts and is returned untouched.
        /// </summary>
        public static string GetSortKey<T>(string sortKey)
        {
            string key = sortKey;
            var s = sortKey.Split(".");
            if (s.Length == 1)
            {
                key = ReplaceSortPropWithAlterKey(sortKey, GetAltenateKeyPair<T>());
            }

            return key;
        }


        /// <summary>
        /// Returns null unless filter is version 1 and has at least one condition string. A
        /// condition that fails to parse becomes an always-true predicate, which makes the combined
        /// OR true for every item.
        /// </summary>
        public static Expression<Func<T, bool>> ConstructFilterExpression<T>(SearchFilter filter, Guid? parentJobId)
        {
            if (filter != null && filter.version == 1 && filter.query?.filters != null && filter.query.filters.Any())
            {
                var exprList = filter.query.filters.Select(x => ReplaceFilterPropWithAlterKey(x, GetAltenateKeyPair<T>())).Select(x => Atlas.Service.Utility.Filters.FilterParser.ParseFilter<T>(x) ?? PredicateBuilder.True<T>()).ToList();

                return FilterExpressionBuilder.CombineWithOrElse(exprList);
            }
            return null;
        }


        /// <summary>
        /// Wraps the single string in a SearchFilter and hands it to the overload above, including
        /// its version check; a null string gives null.
        /// </summary>
        public static Expression<Func<T, bool>> ConstructFilterExpression<T>(string filter, Guid? parentJobId)
        {
            if (filter != null)
            {
                var search = new SearchFilter()
                {
                    query = new Query()
                    {
                        filters = new List<string>() { filter }
                    }
                };
                return ConstructFilterExpression<T>(search, parentJobId);
            }
            return null;
        }

        /// <summary>
        /// Built once from every FilterOperator value, in declaration order, as the tokens that
        /// ReplaceFilterPropWithAlterKey searches for.
        /// </summary>
        private static List<string> _filterOps = (System.Enum.GetValues(typeof(FilterOperator)) as IEnumerable<FilterOperator>).Select(x => x.ToToken()).ToList();

        /// <summary>
        /// Returns null for null or empty input. Otherwise the first lambda's parameter becomes the
        /// shared one, and each later body is ORed on from left to right, so the predicates a, b
        /// and c give x =&gt; (a(x) || b(x)) || c(x), with short-circuit evaluation.
        /// </summary>
        public static Expression<Func<T, bool>> CombineWithOrElse<T>(IEnumerable<Expression<Func<T, bool>>> expressions)
        {
            if (expressions == null || !expressions.Any())
            {
                return null;
            }

            var exprList = expressions.ToList();
            Expression<Func<T, bool>> resultExpr = exprList.First();
            Expression expr1 = resultExpr.Body;
            ParameterExpression param = resultExpr.Parameters[0];

            foreach (var expr in exprList.Skip(1))
            {
                // Without this rewrite, later bodies would point to parameters that the final
                // lambda does not declare, and compiling that lambda would throw.
                var visitor = new ParameterReplaceVisitor(expr.Parameters[0], param);
                expr1 = Expression.OrElse(expr1, visitor.Visit(expr.Body));
            }

            resultExpr = Expression.Lambda<Func<T, bool>>(expr1, param);
            return resultExpr;
        }
    }

    // Visitor to replace parameters
    class ParameterReplaceVisitor : ExpressionVisitor
    {
        private readonly ParameterExpression _originalParameter;
        private readonly ParameterExpression _newParameter;

        public ParameterReplaceVisitor(ParameterExpression originalParameter, ParameterExpression newParameter)
        {
            _originalParameter = originalParameter;
            _newParameter = newParameter;
        }

        /// <summary>
        /// Swaps only this exact parameter instance, compared by reference, and leaves every other
        /// parameter unchanged.
        /// </summary>
        protected override Expression VisitParameter(ParameterExpression node)
        {
            return node == _originalParameter ? _newParameter : base.VisitParameter(node);
        }
    }

}
