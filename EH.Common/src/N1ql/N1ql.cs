/*
 * Turns built pieces into N1QL text. Each To...String helper returns its clause with a leading
 * space, or an empty string when the input is null, so a query is assembled by concatenation. For
 * example, ToSelectString + ToFromString + ToWhereString gives " SELECT ... FROM ... WHERE ...".
 * The escape helpers quote property names and string literals for the builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.N1ql
{
    public static class N1ql
    {
        public static string ToSafeString(this IN1qlStatement s)
        {
            if (!string.IsNullOrEmpty(s?.Statement))
                return " " + s.Statement;

            return string.Empty;
        }

        public static string ToSelectString(this IN1qlSelectResult expr)
        {
            if (expr != null)
                return ToSelectString(new IN1qlSelectResult[] { expr });
            return string.Empty;
        }

        public static string ToSelectString(this IEnumerable<IN1qlSelectResult> exprs)
        {
            if (exprs != null)
                return " SELECT " + ToJoinedString(exprs);
            return string.Empty;
        }

        public static string ToFromString(this IN1qlDataSource ds)
        {
            if (ds != null)
                return " FROM " + ds.Statement;
            return string.Empty;
        }

        public static string ToJoinString(this IList<IN1qlJoin> exprs)
        {
            // Joins are separated by single spaces rather than commas, because each one already
            // begins with its JOIN keyword.
            if (exprs != null && exprs.Count > 0)
                return " " + ToJoinedString(exprs, " ");
            return string.Empty;
        }

        public static string ToUnnestString(this IList<IN1qlDataSource> exprs)
        {
            if (exprs != null && exprs.Count > 0)
                return " UNNEST " + ToJoinedString(exprs);
            return string.Empty;
        }

        public static string ToWhereString(this IN1qlExpr expr)
        {
            if (expr != null)
                return " WHERE " + expr.Statement;
            return string.Empty;
        }

        public static string ToGroupByString(this IEnumerable<IN1qlExpr> exprs)
        {
            if (exprs != null)
                return " GROUP BY " + ToJoinedString(exprs);
            return string.Empty;
        }

        public static string ToHavingString(this IN1qlExpr expr)
        {
            if (expr != null)
                return " HAVING " + expr.Statement;
            return string.Empty;
        }

        public static string ToOrderString(this IList<IN1qlOrdering> orders)
        {
            if (orders != null && orders.Count > 0)
                return " ORDER BY " + ToJoinedString(orders);
            return string.Empty;
        }

        public static string ToJoinedString(this IEnumerable<IN1qlStatement> statements)
        {
            return ToJoinedString(statements, ", ");
        }

        public static string ToJoinedString(this IEnumerable<IN1qlStatement> statements, string delimiter)
        {
            // Skips null and empty statements, so ["a", "", "b"] gives "a, b". At least one
            // statement must remain after filtering, because Aggregate without a seed throws
            // InvalidOperationException on an empty sequence, and ?? covers only a null input.
            return statements?.Where(x => !string.IsNullOrEmpty(x?.Statement)).Select(x => x.Statement).Aggregate((a, x) => a + delimiter + x) ?? string.Empty;
        }

        /// <summary>
        /// Either part may be null: offset 10 and limit 20 give " OFFSET 10 LIMIT 20", and both
        /// null give an empty string.
        /// </summary>
        public static string ToOffsetString(this int? offset, int? limit)
        {
            string s = string.Empty;

            if (offset != null)
            {
                s += $" OFFSET {offset}";
            }

            if (limit != null)
            {
                s += $" LIMIT {limit}";
            }

            return s;
        }

        public static string EscapeProperty(string property)
        {
            // Escapes each dot-separated segment on its own, so "clip:metadata.name" gives
            // "`clip:metadata`.name"; a null property throws.
            return property.Split('.').Select(x => _needToEscape(x) ? $"`{x}`" : x).Aggregate((a, x) => a + "." + x);
        }

        private static bool _needToEscape(string field)
        {
            // A segment needs backticks if it contains any of : - + _ $ or equals "view", ignoring
            // case.
            return field.Any(x => ":-+_$".Contains(x))
                    || new[] { "view" }.Any(x => string.Compare(x, field, true) == 0);
        }

        public static string EscapeStringValue(string value)
        {
            // Doubles single quotes for use inside a quoted literal, so it's becomes it''s; a null
            // value throws.
            return value.Replace("'", "''");
        }
    }
}
