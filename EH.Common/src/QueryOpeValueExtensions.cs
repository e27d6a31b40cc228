/*
 * Turns query-string text, string lists and enum values into QueryOpeValue filters, each an
 * operator plus an array of values, and adds checks that accept a null filter. Text filters may
 * list several values separated by '|' and may be negated with a leading "[not]". Enum filters are
 * built from the same parsed strings.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class QueryExtensions
{
    /// <summary>
    /// Counterparts of the empty and hasValue properties that also work on a null filter.
    /// </summary>
    public static bool Empty<T>(this QueryOpeValue<T>? q)
    {
        return (q == null) || (q.values == null) || (q.values.Length == 0);
    }

    public static bool HasValue<T>(this QueryOpeValue<T>? q)
    {
        return (q != null) && (q.values != null) && (q.values.Length != 0);
    }

    /// <summary>
    /// Expects q and its values to be set. A null t never matches, and the operator is not
    /// consulted.
    /// </summary>
    public static bool Match<T>(this QueryOpeValue<T>? q, T? t) where T : struct, Enum
    {
        return (t.HasValue && q.values.Contains(t.Value));
    }

    public static char[] DefaultSeparator = new char[] { '|' };

    public static QueryOpeValue<string>? ToSingleQueryOpeValue(this string? s)
    {
        if (s == null) return null;

        QueryOpeValue<string> comp = new();
        comp.ope = QueryOpe.Equal;
        // The whole string becomes one value, so a '|' inside it is not split.
        comp.values = [s];
        return comp;
    }

    public static QueryOpeValue<string>? ToQueryOpeValue(this string? s)
    {
        return s.ToQueryOpeValue(DefaultSeparator);
    }

    public static QueryOpeValue<string>? ToQueryOpeValue(this string? s, params char[] separator)
    {
        if (s == null) return null;

        QueryOpeValue<string> comp = new();
        comp.ope = QueryOpe.Equal;
        // 값 시작이 "[not]" 로 시작하면 not.
        if (s.StartsWith("[not]", StringComparison.OrdinalIgnoreCase))
        {
            comp.ope = QueryOpe.NotEqual;
            s = s.Substring(5);
        }

        // Example: "[NOT]a||b" gives NotEqual with values a and b, because empty pieces are
        // dropped. "" gives Equal with no values.
        var values = s.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        comp.values = values;
        return comp;
    }

    public static QueryOpeValue<T>? ToQueryOpeValue<T>(this string? s) where T : struct, Enum
    {
        var qov = s.ToQueryOpeValue();
        if (qov == null) return null;

        // Enum.Parse matches names case-sensitively and throws ArgumentException for an unknown
        // name.
        return new()
        {
            ope = qov.ope,
            values = qov.values.Select(x => Enum.Parse<T>(x))!.ToArray()
        };
    }

    public static QueryOpeValue<string>? ToQueryOpeValue(this IEnumerable<string>? s)
    {
        if (s == null) return null;

        return new()
        {
            ope = QueryOpe.Equal,
            values = s.ToArray()
        };
    }

    public static QueryOpeValue<T> ToQueryOpeValue<T>(this T e) where T : struct, Enum
    {
        QueryOpeValue<T> comp = new();
        comp.ope = QueryOpe.Equal;
        comp.values = [e];
        return comp;
    }

    public static QueryOpeValue<T>? ToQueryOpeValue<T>(this T? e) where T : struct, Enum
    {
        if (e is not { } v) return null;

        QueryOpeValue<T> comp = new();
        comp.ope = QueryOpe.Equal;
        comp.values = [v];
        return comp;
    }
}

/// <summary>
/// The values are the candidates that ope is applied to; a null array and a zero-length array both
/// count as empty.
/// </summary>
public class QueryOpeValue<T>
{
    public QueryOpe ope { set; get; }
    public T[]? values { set; get; }
    public bool empty { get { return ((values == null) || (values.Length == 0)); } }
    public bool hasValue { get { return ((values != null) && (values.Length != 0)); } }
}
