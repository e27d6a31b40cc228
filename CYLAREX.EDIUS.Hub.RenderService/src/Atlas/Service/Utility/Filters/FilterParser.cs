/*
 * Turns a filter string into an expression predicate over T. The string is split on '|' into
 * segments, and each segment is cut at the first operator token into a field, an operator and a
 * raw value. Segments are then grouped by field name, ignoring case. Each group is resolved to a
 * filter node: either a caller-supplied IFilterNode<T> that claims the name, or a default node
 * that maps the name to a property path on T by reflection. Every condition the nodes build is
 * folded into one predicate with PredicateBuilder's And, and an unknown field or a missing
 * operator raises NotSupportedException.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Atlas.Service.Utility.Expressions;

namespace Atlas.Service.Utility.Filters;

public class FilterParser
{
    /// <summary>
    /// Resolves a field name, possibly dotted like User.FirstName, against T's property table and
    /// builds the comparison expression for it. IsThisFilter must succeed before GetFilterFunc is
    /// called, because only IsThisFilter sets _propertyInfo.
    /// </summary>
    private class DefaultFilterNode<T> : IFilterNode<T>
    {
        /// <summary>
        /// Built once per closed type T and shared by every node for that T. Keys ignore case, so
        /// two properties whose names differ only by case make Add throw, which surfaces as a
        /// TypeInitializationException on first use.
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> _availableProperties =
            CreatePropertyInfoDictionary(typeof(T));

        public static Dictionary<string, PropertyInfo> CreatePropertyInfoDictionary(Type t)
        {
            return CreatePropertyInfoDictionary(t, new HashSet<Type>());
        }

        /// <summary>
        /// Enums and properties of types from other assemblies (string, int, DateTime and the like)
        /// become leaf keys, while same-assembly types are flattened into dotted keys. Example: a
        /// same-assembly User type with a string FirstName yields the key User.FirstName and no key
        /// for User itself.
        /// </summary>
        private static Dictionary<string, PropertyInfo> CreatePropertyInfoDictionary(Type t, HashSet<Type> path)
        {
            var dictionary = new Dictionary<string, PropertyInfo>(StringComparer.CurrentCultureIgnoreCase);
            path.Add(t);
            foreach (var info in t.GetProperties())
            {
                var typeInfo = info.PropertyType.GetTypeInfo();
                // Recursion only follows types from T's own assembly; a same-assembly type that
                // refers back to a type already on the current path is skipped.
                if (t.Assembly == typeInfo.Assembly)
                {
                    if (typeInfo.IsEnum)
                    {
                        dictionary.Add(info.Name, info);
                    }
                    else if (!path.Contains(typeInfo.AsType()))
                    {
                        var dict = CreatePropertyInfoDictionary(typeInfo.AsType(), path);
                        foreach (var entry in dict)
                        {
                            dictionary.Add(info.Name + "." + entry.Key, entry.Value);
                        }
                    }
                }
                else
                {
                    dictionary.Add(info.Name, info);
                }
            }
            // Removing t on the way out means path holds only the current chain, so one type can
            // still be expanded under two sibling properties.
            path.Remove(t);
            return dictionary;
        }

        private PropertyInfo _propertyInfo;
        private readonly string _fieldName;

        public DefaultFilterNode(string fieldName)
        {
            _fieldName = fieldName;
        }

        public Expression<Func<T, bool>> GetFilterFunc(string value, FilterOperator @operator)
        {
            // _propertyInfo is null here when IsThisFilter was never called or its lookup missed.
            if (_propertyInfo == default(PropertyInfo))
            {
                if (string.IsNullOrWhiteSpace(_fieldName))
                    throw new NotSupportedException("Unable to process filter; the system is in an unexpected state");
                else
                    throw new NotSupportedException($"Cannot infer method used to query value for filter '{_fieldName}'");
            }

            // The raw string is converted to the property's exact type, so the constant and the
            // member access have matching types in the comparison.
            var convertedValue = ConvertObjectFromStringToType(_propertyInfo.PropertyType, value);

            var x = Expression.Variable(typeof(T), "x");
            var valueExpression = Expression.Constant(convertedValue, _propertyInfo.PropertyType);

            // build the conditional expression (x => x.field <op> value)
            Expression expression = x;
            // Walks the dotted path one property per segment; for example, User.FirstName gives
            // x.User.FirstName.
            foreach (var level in _fieldName.Split("."))
            {
                expression = Expression.Property(expression, level);
            }

            var conditional = @operator.ToExpression(expression, valueExpression);

            // if filtering by a sub-property, append a null condition for the parent field
            // (this construct: { x =>  x.user.firstName == "value" } matches even when user == null,
            // whereas: { x => (x.user != null) && x.user.firstName == "value" } won't register a match
            Expression result = Expression.Constant(true);
            expression = x;
            var levels = _fieldName.Split(".");
            // The null checks cover every segment except the last, and the last as well when it is
            // a string. Examples: User.Age (int) gives x.User != null, User.FirstName gives x.User
            // != null && x.User.FirstName != null, and a single non-string Age adds no checks.
            var lastLevel = (levels.Length - (typeof(string) == _propertyInfo.PropertyType ? 0 : 1));
            foreach (var levelName in levels.Take(lastLevel))
            {
                expression = Expression.Property(expression, levelName);
                var nullCheck = Expression.NotEqual(expression, Expression.Constant(null, typeof(object)));
                result = Expression.AndAlso(result, nullCheck);
            }
            // The comparison is appended last, so AndAlso short-circuits before any member access
            // on a null parent.
            result = Expression.AndAlso(result, conditional);

            // x serves as the lambda parameter; the lambda is named Filter followed by the field
            // name.
            var func = Expression.Lambda<Func<T, bool>>(result, "Filter" + _fieldName, new[] { x });

            return func;
        }

        public bool IsThisFilter(string filterName)
        {
            // TryGetValue sets _propertyInfo as a side effect, to null on a miss, so every call
            // replaces what GetFilterFunc will use.
            _availableProperties.TryGetValue(filterName, out _propertyInfo);

            // Matches only when the node's own name equals the requested name, ignoring case, and
            // that name exists in the property table.
            return StringComparer.CurrentCultureIgnoreCase.Equals(_fieldName, filterName)
                && _propertyInfo != default(PropertyInfo);
        }

        private static object ConvertObjectFromStringToType(Type targetType, string value)
        {
            var unwrappedTargetType = UnwrapNullableType(targetType);
            // A null or empty value for a nullable property becomes a null constant. For a
            // non-nullable type it falls through and the parsing below throws, except for string,
            // which keeps the value as is.
            if (unwrappedTargetType != targetType && string.IsNullOrEmpty(value))
                return null;

            if (unwrappedTargetType == typeof(string))
                return value;

            if (unwrappedTargetType.IsEnum)
            {
                // This overload of Enum.Parse accepts a member name or a numeric string and is
                // case-sensitive.
                var parsedEnum = Enum.Parse(unwrappedTargetType, value);
                return Convert.ChangeType(parsedEnum, unwrappedTargetType);
            }

            if (unwrappedTargetType == typeof(DateTime))
            {
                // preserve the time offset when converting the string back to a date time because (usually) the offset will be present
                var dateTime = DateTime.Parse(value);
                return dateTime;
            }

            // Other types parse with the invariant culture, so "1.5" becomes the double 1.5
            // whatever the server locale is; DateTime above uses the current culture instead.
            return Convert.ChangeType(value, unwrappedTargetType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only Nullable&lt;&gt; is unwrapped, for example int? to int. Any other generic property
        /// type that reached the property table from another assembly throws here.
        /// </summary>
        private static Type UnwrapNullableType(Type t)
        {
            if (t.IsGenericType)
            {
                if (t.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    t = t.GetGenericArguments()[0];
                }
                else
                {
                    throw new NotSupportedException("Generic types other than Nullable<> are not supported");
                }
            }

            return t;
        }
    }

    private const char FilterSeparatorChar = '|';

    /// <summary>
    /// SplitFilter takes the first entry, in this order, whose token occurs anywhere in a segment.
    /// If one token contains another, the longer one must stay listed first, or the segment is cut
    /// at the shorter one.
    /// </summary>
    private static readonly Tuple<string, FilterOperator>[] operators =
    [
        Tuple.Create(FilterOperator.LESS_THAN_OR_EQUAL.ToToken(), FilterOperator.LESS_THAN_OR_EQUAL),
        Tuple.Create(FilterOperator.LESS_THAN.ToToken(), FilterOperator.LESS_THAN),
        Tuple.Create(FilterOperator.GREATER_THAN_OR_EQUAL.ToToken(), FilterOperator.GREATER_THAN_OR_EQUAL),
        Tuple.Create(FilterOperator.GREATER_THAN.ToToken(), FilterOperator.GREATER_THAN),
        Tuple.Create(FilterOperator.NOT_EQUAL.ToToken(), FilterOperator.NOT_EQUAL),
        Tuple.Create(FilterOperator.EQUAL.ToToken(), FilterOperator.EQUAL),
        Tuple.Create(FilterOperator.CONTAINS.ToToken(), FilterOperator.CONTAINS),
        Tuple.Create(FilterOperator.STARTS_WITH.ToToken(), FilterOperator.STARTS_WITH),
        Tuple.Create(FilterOperator.ENDS_WITH.ToToken(), FilterOperator.ENDS_WITH),
    ];

    /// <summary>
    /// Uses only default nodes, so every field must be a key of T's property table.
    /// </summary>
    public static Expression<Func<T, bool>> ParseFilter<T>(string filter)
    {
        return ParseFilter<T>(filter, null);
    }

    public static Expression<Func<T, bool>> ParseFilter<T>(string filter, IEnumerable<IFilterNode<T>> validFilters)
    {
        IEnumerable<IGrouping<string, FilterItem>> filterValues = SplitFilters(filter);
        return GetFilterExpression<T>(filterValues, validFilters);
    }

    public static IEnumerable<IGrouping<string, FilterItem>> SplitFilters(string filter)
    {
        // Empty or whitespace input yields null, which GetFilterExpression passes on as a null
        // predicate rather than an always-true one.
        if (string.IsNullOrWhiteSpace(filter)) return null;

        // The query is deferred, so a segment without an operator throws only when the groups are
        // first enumerated. Segments on Age and age share one group, keyed by the first spelling
        // seen.
        var filterValues =
            filter.Split(FilterSeparatorChar)
            .Select(x => SplitFilter(x))
            .GroupBy(x => x.Field, x => x, StringComparer.CurrentCultureIgnoreCase);
        return filterValues;
    }

    private static FilterItem SplitFilter(string filter)
    {
        //get the name of the filter       
        foreach (var op in operators)
        {
            // IndexOf finds the token's first occurrence with a culture-aware, case-insensitive
            // search. The field is everything before it and the value everything after, neither
            // trimmed, so spaces become part of both and any later token stays in the value.
            var operatorPos = filter.IndexOf(op.Item1, 0, StringComparison.CurrentCultureIgnoreCase);
            if (operatorPos > -1)
            {
                return new FilterItem(filter.Substring(0, operatorPos), op.Item2, filter.Substring(operatorPos + op.Item1.Length));
            }
        }

        // Reached when no listed token occurs in the segment.
        throw new NotSupportedException(String.Format("The filter operator in the expression '{0}' is not supported.", filter));
    }

    public static Expression<Func<T, bool>> GetFilterExpression<T>(IEnumerable<IGrouping<string, FilterItem>> filterValues, IEnumerable<IFilterNode<T>> validFilters)
    {
        // Any() runs the deferred split from SplitFilters, and the loop below runs it again.
        if (filterValues == null || !filterValues.Any()) return null;
        var expression = PredicateBuilder.True<T>();

        foreach (IGrouping<string, FilterItem> queryFilter in filterValues)
        {
            var filterName = queryFilter.Key;
            // One node serves the whole group; finding it already called IsThisFilter, which set
            // the node's property info.
            IFilterNode<T> filter = GetFilterNodeOrDefault(validFilters, filterName);

            foreach (FilterItem filterValue in queryFilter)
            {
                // Each item in the group adds its own condition through And, so repeating a field
                // adds conditions rather than replacing one.
                expression = expression.And(filter.GetFilterFunc(filterValue.Value, filterValue.Operator));
            }
        }

        return expression;
    }

    private static IFilterNode<T> GetFilterNodeOrDefault<T>(IEnumerable<IFilterNode<T>> filters, string filterOrFieldName)
    {
        // Caller-supplied nodes are asked first, and the first that claims the name wins, so they
        // can add names beyond T's properties or override them.
        IFilterNode<T> filter = filters != null ? filters.FirstOrDefault(x => x.IsThisFilter(filterOrFieldName)) : null;

        if (filter == null)
        {
            // The fallback accepts only a key of T's property table, such as User.FirstName; any
            // other name throws below.
            var defaultFilter = new DefaultFilterNode<T>(filterOrFieldName);
            if (!defaultFilter.IsThisFilter(filterOrFieldName))
            {
                throw new NotSupportedException(String.Format("The filter named '{0}' is not supported", filterOrFieldName));
            }
            filter = defaultFilter;
        }
        return filter;
    }
}
