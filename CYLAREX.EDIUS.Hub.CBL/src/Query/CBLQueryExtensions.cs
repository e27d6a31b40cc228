/*
 * Builds Couchbase Lite query expressions from optional filter values, aliases and paging numbers,
 * then assembles and runs a query described by a QueryBuilderParams. The small helpers produce
 * WHERE fragments, such as OR chains of equalities, NOT wrappers and alias-qualified properties.
 * BuildQuery chains those fragments through the builder routers into one IQuery. ExecuteQuery,
 * CountRows, CountDistinctRows and CountGroup each run inside InBatch on the raw database. Each
 * takes a number from the shared CBLExtensions.QuerySeqNo counter and times its phases with one
 * stopwatch. When the static Logger has QueryLogLv enabled, each logs the phase times with the
 * query's Explain output.
 */
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Couchbase.Lite.Support;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace CYLAREX.EDIUS.Hub.CBL.Query
{
    public static class CBLQueryExtensions
    {
        /// <summary>
        /// A null Logger turns query logging off; every runner checks it and QueryLogLv on each
        /// call.
        /// </summary>
        internal static ILogger? Logger { get; set; }
        internal static LogLevel QueryLogLv = LogLevel.Debug;

        public static IDataSource DataSource(this CBLDatabase db, string? @alias)
        => @alias == null ? db.Source : db.Source.As(@alias);

        /// <summary>
        /// A null count falls back to def; BuildQuery passes 1, so a params object without Limit
        /// gets LIMIT 1.
        /// </summary>
        public static IExpression LimitExp(this int? count, int def) =>
            !count.HasValue ? Expression.Int(def) : Expression.Int(count.Value);

        /// <summary>
        /// A null start gives a null offset expression, which Limit then receives as its offset
        /// argument.
        /// </summary>
        public static IExpression? OffsetExp(this int? start) =>
            !start.HasValue ? null : Expression.Int(start.Value);

        /// <summary>
        /// If either side is null the other is returned unchanged, so a chain can start from null;
        /// two nulls give null.
        /// </summary>
        public static IExpression? ConcatOr(this IExpression? exp1, IExpression? exp2)
            => exp1 is not null ? (exp2 is not null ? exp1.Or(exp2) : exp1) : exp2;

        public static IExpression? ConcatAnd(this IExpression? exp1, IExpression? exp2)
            => exp1 is not null ? (exp2 is not null ? exp1.And(exp2) : exp1) : exp2;

        public static IExpression IsValuedString(this IExpression property)
            => property.Between(Expression.String(""), Expression.String("\uFFF0"));

        /// <summary>
        /// With an alias the property is qualified through From(alias), which joined queries need
        /// to pick a source.
        /// </summary>
        public static ISelectResultAs ToSelectResult(this string property, string? alias)
            => alias == null ? SelectResult.Expression(Expression.Property(property)) : SelectResult.Expression(Expression.Property(property).From(alias));

        public static ISelectResultAs ToSelectResult(this string property)
            => SelectResult.Property(property);

        public static ISelectResultAs ToSelectResult(this IMetaExpression meta, string? alias)
            => alias == null ? SelectResult.Expression(meta) : SelectResult.Expression(meta.From(alias));

        public static ISelectResultAs ToSelectResult(this IMetaExpression meta)
            => SelectResult.Expression(meta);

        public static IPropertyExpression ToPropExpr(this string property)
            => Expression.Property(property);

        public static IExpression ToPropExpr(this string property, string? alias)
            => alias == null ? Expression.Property(property) : Expression.Property(property).From(alias);

        public static IExpression ToPropExpr(this IMetaExpression meta, string? alias)
            => alias == null ? meta : meta.From(alias);

        /// <summary>
        /// Compares against the enum's ToString text, so stored values must use that same text
        /// form.
        /// </summary>
        public static IExpression ToValueExpr<T>(this T value) where T : Enum
        => Expression.String(value.ToString());

        /// <summary>
        /// ORs one equality per value; for NotEqual the whole OR is negated. For example, ["a","b"]
        /// with NotEqual gives NOT (p = "a" OR p = "b"). Null or empty values give null, meaning no
        /// condition, even for NotEqual.
        /// </summary>
        static IExpression? _ToExpression(this IEnumerable<string>? values, IExpression property, QueryOpe ope)
        {
            IExpression? exp = null;
            if(values is not null)
                foreach(var v in values)
                    exp = exp.ConcatOr(property.EqualTo(Expression.String(v)));

            return (exp is not null && ope == QueryOpe.NotEqual)
                ? Expression.Not(exp) : exp;
        }

        /// <summary>
        /// The first branch also fires when q itself is null. With nullOrMissing it then becomes an
        /// "is null or missing" test; otherwise the result is null.
        /// </summary>
        public static IExpression? ToExpression(this QueryOpeValue<string>? q,
            IExpression property, bool nullOrMissing = false)
            => q?.values == null && nullOrMissing ?
                    property.IsNotValued() :
                    q?.values?._ToExpression(property, q.ope);

        public static IExpression? ToExpression(this QueryOpeValue<string>? q,
            string property, string? alias, bool nullOrMissing = false)
            => ToExpression(q, property.ToPropExpr(alias), nullOrMissing);

        public static IExpression? ToExpression(this QueryOpeValue<string>? q,
            string property, bool nullOrMissing = false)
            => ToExpression(q, property.ToPropExpr(), nullOrMissing);

        /// <summary>
        /// Enum values are turned into their names before the equality chain is built; a null q or
        /// values gives null.
        /// </summary>
        public static IExpression? ToExpression<T>(this QueryOpeValue<T>? q,
            IExpression property)
            where T : struct, Enum
            => q?.values?
                .Select(x => x.ToString())
                ._ToExpression(property, q.ope);

        public static IExpression? ToExpression<T>(this QueryOpeValue<T>? q,
			string property, string? alias)
			where T:struct, Enum
			=> q.ToExpression<T>(property.ToPropExpr(alias));

        public static IExpression? ToExpression<T>(this QueryOpeValue<T>? q, string property)
            where T : struct, Enum
            => q.ToExpression<T>(property.ToPropExpr());

        /// <summary>
        /// Tries GetUriEqualExpression for each value first and falls back to plain string equality
        /// when that returns null. exp is non-null only when q had values, so q! is reached only in
        /// that case.
        /// </summary>
        public static IExpression? ToUriExpression(this QueryOpeValue<string>? q, string property)
        {
            IExpression? exp = null;
            if(q?.values != null)
            {
                foreach(var r in q.values)
                {
                    var exp2 = CBLQuerySearchExtensions.GetUriEqualExpression(null, r, property)
                            ??
                            Expression.Property(property).EqualTo(Expression.String(r));
                    exp = exp.ConcatOr(exp2);
                }
            }
            return (exp is not null && q!.ope == QueryOpe.NotEqual)
                ? Expression.Not(exp) : exp;
        }

        /// <summary>
        /// Each builder step returns a router for the next one. orderby and query follow the latest
        /// stage, so ORDER BY comes after HAVING and LIMIT after ORDER BY. Null or empty group and
        /// order arrays are treated as absent, and Having is used only together with GroupBys.
        /// </summary>
        public static IQuery BuildQuery(this QueryBuilderParams qp)
        {
            var fr = QueryBuilder.Select(qp.Selects).From(qp.Source);
        
            IWhereRouter join = qp.Joins.IsNullOrEmpty() ? fr : fr.Join(qp.Joins);
            var where = join.Where(qp.Where);

            IOrderByRouter orderby = where;
            ILimitRouter query = where;

            if(qp.GroupBys != null && qp.GroupBys.Length > 0)
            {
                var groupby = where.GroupBy(qp.GroupBys);
                orderby = groupby;
                query = groupby;

                if(qp.Having != null)
                {
                    var having = groupby.Having(qp.Having);
                    orderby = having;
                    query = having;
                }
            }
            if(qp.Orders != null && qp.Orders.Length > 0)
                query = orderby.OrderBy(qp.Orders);
            
            // For example, Limit null and Offset 20 give LIMIT 1 OFFSET 20.
            return query.Limit(qp.Limit.LimitExp(1), qp.Offset.OffsetExp());
        }

        /// <summary>
        /// result is set inside the InBatch lambda, and the return relies on that lambda having
        /// run. onQueryCreated runs before execution, so its time counts toward t_build. The query
        /// is disposed when the lambda ends, after its rows have been copied.
        /// </summary>
        public static List<object[]> ExecuteQuery(this QueryBuilderParams qp, Action<IQuery>? onQueryCreated)
        {
            List<object[]>? result = null;
            qp.DB.RawDB.InBatch(() =>
            {
                var cbl_seqno = Interlocked.Increment(ref CBLExtensions.QuerySeqNo);
                var sw = Stopwatch.StartNew();
                using var query = qp.BuildQuery();
                onQueryCreated?.Invoke(query);
                var t_build = sw.ElapsedMilliseconds;
                sw.Restart();
                var rs = query.Execute();
                var t_exec = sw.ElapsedMilliseconds;
                sw.Restart();
                // Columns are read by index 0..Selects.Length-1, so each row array follows the
                // order of Selects.
                var keys = Enumerable.Range(0, qp.Selects.Length).ToArray();
                result = rs.Select(r => keys.Select(k => r.GetValue(k))
                        .ToArray()).ToList();
                var t_copy = sw.ElapsedMilliseconds;
                // Explain is called only when logging is enabled, so it adds no cost otherwise.
                if(Logger?.IsEnabled(QueryLogLv) ?? false)
				{
					var explain = query.Explain();
                    Logger.Log(QueryLogLv, $"CBL.Query #{cbl_seqno} {result.Count}hits ({t_build}+{t_exec}+{t_copy}ms) Explain: {explain}");
                }
			});
			return result!;
        }

        /// <summary>
        /// Counts over Source, Joins and Where only; Selects, grouping, ordering, Limit and Offset
        /// are ignored. The count is of CountExp, or of all rows when CountExp is null.
        /// </summary>
        public static int CountRows(this QueryBuilderParams qp)
        {
            int result = 0;
            qp.DB.RawDB.InBatch(() =>
            {
                var cbl_seqno = Interlocked.Increment(ref CBLExtensions.QuerySeqNo);
                var sw = Stopwatch.StartNew();
                var query = QueryBuilder.Select(new[] { SelectResult.Expression(Function.Count(qp.CountExp ?? Expression.All())) })
                    .From(qp.Source);

                IWhereRouter join = qp.Joins.IsNullOrEmpty() ? query : query.Join(qp.Joins);
                var where = join.Where(qp.Where);

                try
                {
                    var t_build = sw.ElapsedMilliseconds;
                    sw.Restart();
                    var rs = where.Execute();
                    var t_exec = sw.ElapsedMilliseconds;
                    sw.Restart();
                    // An aggregate count query returns a single row, so the value is read from
                    // column 0 of the first row.
                    result = rs.First().GetInt(0);
                    var t_count = sw.ElapsedMilliseconds;
                    if(Logger?.IsEnabled(QueryLogLv) ?? false)
                    {
                        var explain = where.Explain();
                        Logger?.Log(QueryLogLv, $"CBL.Query #{cbl_seqno} {result}count ({t_build}+{t_exec}+{t_count}ms) Explain: {explain}");
                    }
                }
                finally
                {
                    where?.Dispose();
                }
            });
            return result;
        }

        /// <summary>
        /// Runs SELECT DISTINCT over Selects without grouping, ordering or paging, and counts the
        /// returned rows on the client by enumerating them.
        /// </summary>
        public static int CountDistinctRows(this QueryBuilderParams qp)
        {
            int result = 0;
            qp.DB.RawDB.InBatch(() =>
            {
                var cbl_seqno = Interlocked.Increment(ref CBLExtensions.QuerySeqNo);
                var sw = Stopwatch.StartNew();
                var fr = QueryBuilder.SelectDistinct(qp.Selects).From(qp.Source);

                IWhereRouter join = qp.Joins.IsNullOrEmpty() ? fr : fr.Join(qp.Joins);
                var where = join.Where(qp.Where);
                using var query = where;
                var t_build = sw.ElapsedMilliseconds;
                sw.Restart();
                var rs = query.Execute();
                var t_exec = sw.ElapsedMilliseconds;
                sw.Restart();
                result = rs.Count();
                var t_count = sw.ElapsedMilliseconds;
                if(Logger?.IsEnabled(QueryLogLv) ?? false)
                {
                    var explain = query.Explain();
                    Logger?.Log(QueryLogLv, $"CBL.Query #{cbl_seqno} {result}count ({t_build}+{t_exec}+{t_count}ms) Explain: {explain}");
                }
            });
            return result;
        }
        /// <summary>
        /// Runs the grouped query with no database paging and applies Offset and Limit in memory,
        /// so total can report every group. Column 0 holds the per-group count under countAlias, or
        /// "_count" when that is null. The remaining columns are read from index 1 for as many
        /// columns as GroupBys has.
        /// </summary>
        public static List<(object[]? result, int count)> CountGroup(
            this QueryBuilderParams qp, string countAlias, out int total)
        {
            // A clone is changed so that the caller's qp keeps its own Offset, Limit and Selects,
            // which are still read below.
            var qp_tmp = (QueryBuilderParams)qp.Clone();
            qp_tmp.Offset = 0;
            qp_tmp.Limit = int.MaxValue;
            qp_tmp.Selects = [
                SelectResult.Expression(Function.Count(Expression.All())).As(countAlias ?? "_count"),
                .. qp.Selects];

            List<(object[]? result, int count)>? result = null;
            int cur = 0;

            qp.DB.RawDB.InBatch(() =>
            {
			    var cbl_seqno = Interlocked.Increment(ref CBLExtensions.QuerySeqNo);
                var sw = Stopwatch.StartNew();
				using var query = qp_tmp.BuildQuery();
                var t_build = sw.ElapsedMilliseconds;
                sw.Restart();
                var rs = query.Execute();
                var t_exec = sw.ElapsedMilliseconds;
                sw.Restart();

                var start = qp.Offset ?? 0;
                // Without a Limit the window size is int.MaxValue - start, so start + count cannot
                // overflow. For example, Offset 10 and Limit 5 keep rows 10 to 14.
                var count = qp.Limit ?? (int.MaxValue-start);
                var keys = Enumerable.Range(1, qp.GroupBys.Length).ToArray();

                result = rs.Select(r => 
				{
					// cur is incremented for every row, including those outside the window, so
					// after enumeration it equals the number of groups returned.
					var cur1 = cur++;
					if(start <= cur1 && cur1 < start + count)
					{
						var db = r.GetInt(0);
						var rv = keys.Select(k => r.GetValue(k));
						return (rv.ToArray(), db);
					}
                    // Rows outside the window become null placeholders, which the following Where
                    // drops. ToList forces enumeration inside the batch.
                    return ((object[]?)null, 0);
				})
				.Where(x => x.Item1 != null)
				.ToList();
                var t_copy = sw.ElapsedMilliseconds;
                if(Logger?.IsEnabled(QueryLogLv) ?? false)
				{
					var explain = query.Explain();
                    Logger.Log(QueryLogLv, $"CBL.Query(Group) #{cbl_seqno} {result.Count}hits ({t_build}+{t_exec}+{t_copy}ms) Explain: {explain}");
                }
            });
			// Assigned after InBatch returns, once the ToList enumeration has advanced cur past
			// every row.
			total = cur;

            return result!;
        }
    }
}
