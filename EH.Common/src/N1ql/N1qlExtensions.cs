/*
 * Extension helpers that turn optional query parameters into N1QL conditions, property references
 * and select results. Most helpers return null when their input is null, and ConcatAnd or ConcatOr
 * skip null sides, so callers can build a filter from whatever parameters are present. Alias
 * handling sends names through N1qlExpr.Property(...).From. String and enum filters honour
 * QueryOpe Equal and NotEqual, with enums matched by their names as string literals.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.N1ql
{
    public static class N1qlExtensions
    {
        /// <summary>
        /// Only a null alias skips As. An empty string is still passed to As, unlike PropertyFrom,
        /// which treats empty as no alias.
        /// </summary>
        public static IN1qlDataSource DataSourceAs(this IN1qlDataSourceAs dataSource, string? alias) { return alias != null ? dataSource.As(alias) : dataSource; }

        #region Utility Extensions

        /// <summary>
        /// The limit always produces a number, falling back to def. The offset yields null when
        /// start is null.
        /// </summary>
        public static IN1qlExpr N1qlLimitExp(this int? count, int def) { return count != null ? (N1qlExpr.Int((int)count)) : (N1qlExpr.Int(def)); }
        public static IN1qlExpr? N1qlOffsetExp(this int? start) { return start != null ? (N1qlExpr.Int((int)start)) : null; }

        /// <summary>
        /// Null-tolerant joining. Either side alone is returned as-is, and both null gives null.
        /// </summary>
        public static IN1qlExpr? ConcatOr(this IN1qlExpr? exp1, IN1qlExpr? exp2)
        {
            return exp1 != null ? (exp2 != null ? exp1.Or(exp2) : exp1) : exp2;
        }
        public static IN1qlExpr? ConcatAnd(this IN1qlExpr? exp1, IN1qlExpr? exp2)
        {
            return exp1 != null ? (exp2 != null ? exp1.And(exp2) : exp1) : exp2;
        }

        public static IN1qlExpr IsValuedString(this IN1qlExpr property)
        {
            return property.Between(N1qlExpr.String(""), N1qlExpr.String("\uFFF0"));
        }

        /// <summary>
        /// A null alias gives the bare property. An empty alias reaches From, which also returns
        /// the bare property.
        /// </summary>
        public static IN1qlSelectResultAs ToN1qlSelectResult(this string property, string? alias)
        {
            return alias != null ? N1qlSelectResult.Expression(N1qlExpr.Property(property).From(alias)) : N1qlSelectResult.Expression(N1qlExpr.Property(property));
        }
        public static IN1qlSelectResultAs ToN1qlSelectResult(this string property)
        {
            return N1qlSelectResult.Property(property);
        }
        public static IN1qlSelectResultAs ToN1qlSelectResult(this IN1qlMetaExpr meta, string? alias)
        {
            return alias != null ? N1qlSelectResult.Expression(meta.From(alias)) : N1qlSelectResult.Expression(meta);
        }
        public static IN1qlSelectResultAs ToN1qlSelectResult(this IN1qlMetaExpr meta)
        {
            return N1qlSelectResult.Expression(meta);
        }

        public static IN1qlPropertyExpr ToN1qlPropExpr(this string property)
        {
            return N1qlExpr.Property(property);
        }
        public static IN1qlExpr ToN1qlPropExpr(this string property, string? alias)
        {
            return alias != null ? N1qlExpr.Property(property).From(alias) : N1qlExpr.Property(property);
        }
        public static IN1qlExpr ToN1qlPropExpr(this IN1qlMetaExpr meta, string? alias)
        {
            return alias != null ? meta.From(alias) : meta;
        }

        /// <summary>
        /// Uses the enum's ToString name as a string literal. Combined flags values produce a
        /// comma-separated name list.
        /// </summary>
        public static IN1qlExpr ToN1qlExpr<T>(this T value) where T : Enum
        {
            return N1qlExpr.String(value.ToString());
        }

        /// <summary>
        /// A null value yields null so the filter can be skipped. Any operator besides Equal or
        /// NotEqual throws ArgumentException.
        /// </summary>
        public static IN1qlExpr? ToN1qlExpr(this string? value, string property, QueryOpe ope)
        {
            if (value == null) return null;
            else if (ope == QueryOpe.Equal) return N1qlExpr.Property(property).EqualTo(N1qlExpr.String(value));
            else if (ope == QueryOpe.NotEqual) return N1qlExpr.Property(property).NotEqualTo(N1qlExpr.String(value));
            else throw new ArgumentException();
        }

        public static IN1qlExpr? ToN1qlExpr<T>(this T value, string property, QueryOpe ope) where T : struct, Enum
        {
            return ToN1qlExpr(value.ToString(), property, ope);
        }

        /// <summary>
        /// Each value becomes an equality, and the equalities are ORed. NotEqual wraps the whole
        /// group, so ["a","b"] gives "(NOT ((p = 'a' OR p = 'b')))". Empty or null values give
        /// null. Operators other than NotEqual give the plain OR.
        /// </summary>
        public static IN1qlExpr? ToN1qlExpr(this IEnumerable<string>? values, IN1qlExpr property, QueryOpe ope)
        {
            IN1qlExpr? exp = null;
            if (values != null) exp = N1qlExpr.SafeOr(values.Select(x => property.EqualTo(N1qlExpr.String(x))));
            if (exp != null) { if (ope == QueryOpe.NotEqual) exp = N1qlExpr.Not(exp); }
            return exp;
        }
        public static IN1qlExpr? ToN1qlExpr(this IEnumerable<string>? values, string property, string? alias, QueryOpe ope)
        {
            return values.ToN1qlExpr(ToN1qlPropExpr(property, alias), ope);
        }
        public static IN1qlExpr? ToN1qlExpr(this IEnumerable<string>? values, string property, QueryOpe ope)
        {
            return values.ToN1qlExpr(ToN1qlPropExpr(property), ope);
        }

        /// <summary>
        /// The &amp;&amp; binds before ?:. When q or its values are null and nullOrMissing is set,
        /// the result is IS NOT VALUED, which only N1qlPropertyExpr supports. Otherwise a missing q
        /// or values yields null.
        /// </summary>
        public static IN1qlExpr? ToN1qlExpr(this QueryOpeValue<string>? q, IN1qlExpr property, bool nullOrMissing = false)
        {
            return q?.values == null && nullOrMissing ? property.IsNotValued() : q?.values?.ToN1qlExpr(property, q.ope);
        }
        public static IN1qlExpr? ToN1qlExpr(this QueryOpeValue<string>? q, string property, string? alias, bool nullOrMissing = false)
        {
            return q.ToN1qlExpr(ToN1qlPropExpr(property, alias), nullOrMissing);
        }
        public static IN1qlExpr? ToN1qlExpr(this QueryOpeValue<string>? q, string property, bool nullOrMissing = false)
        {
            return q.ToN1qlExpr(ToN1qlPropExpr(property), nullOrMissing);
        }

        /// <summary>
        /// Enum values are matched by name. There is no nullOrMissing option, so missing values
        /// always give null.
        /// </summary>
        public static IN1qlExpr? ToN1qlExpr<T>(this QueryOpeValue<T>? q, IN1qlExpr property) where T : struct, Enum
        {
            return q?.values?.Select(x => x.ToString()).ToN1qlExpr(property, q.ope);
        }
        public static IN1qlExpr? ToN1qlExpr<T>(this QueryOpeValue<T>? q, string property, string? alias) where T : struct, Enum
        {
            return q.ToN1qlExpr(ToN1qlPropExpr(property, alias));
        }
        public static IN1qlExpr? ToN1qlExpr<T>(this QueryOpeValue<T>? q, string property) where T : struct, Enum
        {
            return q.ToN1qlExpr(ToN1qlPropExpr(property));
        }

        public static IN1qlExpr EqualTo(this IN1qlExpr expr, string value)
        {
            return expr.EqualTo(N1qlExpr.String(value));
        }

        public static IN1qlExpr EqualTo<T>(this IN1qlExpr expr, T value) where T : Enum
        {
            return expr.EqualTo(N1qlExpr.String(value.ToString()));
        }

        public static IN1qlExpr In(this IN1qlExpr expr, params string[] values)
        {
            // Each string becomes a quoted literal. An empty values array throws
            // InvalidOperationException from _Aggregate.
            return expr.In([.. values.Select(x => N1qlExpr.String(x))]);
        }

        public static IN1qlExpr In<T>(this IN1qlExpr expr, params T[] values) where T : Enum
        {
            return expr.In([.. values.Select(x => N1qlExpr.String(x.ToString()))]);
        }


        #endregion
    }


}
