/*
 * Builds N1QL query text from expression objects, runs it against a Couchbase Lite database and
 * turns the rows into plain arrays, counts or grouped tuples. Each runner joins the SELECT, FROM,
 * JOIN, WHERE and later clauses into one string, then creates, executes and reads the query inside
 * the database's InBatch call. Each run takes a number from the shared QuerySeqNo counter. When
 * Logger accepts QueryLogLv, the run also logs its hit count, three stopwatch timings and the
 * query plan.
 */
using CBLDatabase = CYLAREX.EDIUS.Hub.CBL.CBLDatabase;
using static CYLAREX.EDIUS.Hub.CBL.CBLExtensions;
using N1qlExpr = CYLAREX.EDIUS.Hub.N1ql.N1qlExpr;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.N1ql;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL.N1ql;

public static class CBLN1qlExtensions
{
    /// <summary>
    /// Set from outside the class; while it is null, or while it rejects QueryLogLv, no timing log
    /// is written and Explain is never called.
    /// </summary>
    internal     static ILogger?             Logger    { get; set; }
    internal static LogLevel QueryLogLv = LogLevel.Debug;

    /// <summary>
    /// ORs one equality test per value, using the expression from GetUriEqualExpression when it
    /// returns one and a plain property-equals-string test otherwise. NotEqual negates the whole
    /// OR, so the values {a, b} with NotEqual mean neither a nor b. A null query or a null value
    /// list yields null.
    /// </summary>
    public static IN1qlExpr ToUriExpression(this QueryOpeValue<string> q, string property)
    {
	    IN1qlExpr? e = null;
	    if (q?.values != null)
		    e = N1qlExpr.SafeOr(q.values.Select(v => CBLN1qlSearchExtensions.GetUriEqualExpression(null, v, property) ?? N1qlExpr.Property(property).EqualTo(N1qlExpr.String(v))));
	    if (e != null && q.ope == QueryOpe.NotEqual)
		    e = N1qlExpr.Not(e);
	    return e;
    }

	public static List<object[]> DoQuery(this CBLDatabase db, string dbAlias, IN1qlSelectResult[] selectResults, IN1qlJoin[] joins, IN1qlExpr whereExpr, IN1qlOrdering[] orders, int? start, int? count
		, Action<IQuery, string>? onQueryCreated = null)
	{
		// A null count writes no LIMIT, so every matching row is returned.
		var queryExp = selectResults.ToSelectString() + N1qlDataSource.Database().As(dbAlias).ToFromString() + joins.ToJoinString() + whereExpr.ToWhereString() + orders.ToOrderString() + CYLAREX.EDIUS.Hub.N1ql.N1ql.ToOffsetString(start, count);

		List<object[]>? result = null;
		// The result is assigned inside the callback and only read after InBatch returns.
		db.RawDB.InBatch(() =>
		{
			// Interlocked keeps sequence numbers distinct when queries run on several threads at
			// once.
			var seqno = Interlocked.Increment(ref QuerySeqNo);
			var stw1  = System.Diagnostics.Stopwatch.StartNew();
			using var q = db.CreateQuery(queryExp);
			onQueryCreated?.Invoke(q, queryExp);
			// t1 covers query creation plus the callback, t2 covers execution and t3 covers
			// copying the rows.
			var t1    = stw1.ElapsedMilliseconds;
			stw1.Restart();
			var rs = q.Execute();
			var t2 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			// Columns are read by position, from 0 to the number of select results minus one, in
			// the order the select results were given.
			var ord = Enumerable.Range(0, selectResults.Length).ToArray();
			result = rs.Select(r => ord.Select(k => r.GetValue(k)).ToArray()).ToList();
			var t3 = stw1.ElapsedMilliseconds;
			if (Logger?.IsEnabled(QueryLogLv) == true)
			{
				var explain = q.Explain();
				Logger?.Log(QueryLogLv, $"CBL.N1ql.Query #{seqno} {result.Count}hits ({t1}+{t2}+{t3}ms): {queryExp}\n\nExplain: {explain}");
			}
		});
		return result;
	}

	public static int DoCountRows(this CBLDatabase db, string dbAlias, IN1qlJoin[] joins, IN1qlExpr whereExpr)
	{
		// Selects COUNT of the document id, so the query returns a single row with one integer
		// column.
		var selects = new IN1qlSelectResultAs[] { N1qlSelectResult.Expression(N1qlFunction.Count(N1qlMeta.ID.ToN1qlPropExpr( dbAlias))) };
		var queryExp = selects.ToSelectString() + N1qlDataSource.Database().As(dbAlias).ToFromString() + joins.ToJoinString() + whereExpr.ToWhereString();
		var result = 0;
		db.RawDB.InBatch(() =>
		{
			var seqno = Interlocked.Increment(ref QuerySeqNo);
			var stw1  = System.Diagnostics.Stopwatch.StartNew();
			using var q = db.CreateQuery(queryExp);
			// Here t2 is creation, t3 is execution and t1 is the read, and the log prints them in
			// that order.
			var t2 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			var rs = q.Execute();
			var t3 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			result = rs.First()
				 .GetInt(0);
			var t1 = stw1.ElapsedMilliseconds;
			if (Logger?.IsEnabled(QueryLogLv) == true)
			{
				var explain = q.Explain();
				Logger?.Log(QueryLogLv, $"CBL.N1ql.Query #{seqno} {result}count ({t2}+{t3}+{t1}ms): {queryExp}\n\nExplain: {explain}");
			}
		});
		return result;
	}

	public static int DoCountFTSRows(this CBLDatabase db, string dbAlias, IN1qlSelectResult[]? selects, IN1qlJoin[] joins, IN1qlExpr whereExpr)
	{
		// Without selects, only the document id is selected; rows are counted by enumerating the
		// result set instead of with a COUNT aggregate.
		selects ??= new IN1qlSelectResultAs[] { N1qlMeta.ID.ToN1qlSelectResult( dbAlias) };
		var queryExp = selects.ToSelectString() + N1qlDataSource.Database().As(dbAlias).ToFromString() +
		               joins.ToJoinString() + whereExpr.ToWhereString();
		var result = 0;
		db.RawDB.InBatch(() =>
		{
			var seqno = Interlocked.Increment(ref QuerySeqNo);
			var stw1  = System.Diagnostics.Stopwatch.StartNew();
			using var q = db.CreateQuery(queryExp);
			var t2 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			var rs = q.Execute();
			var t3 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			result = rs.Count();
			var t1 = stw1.ElapsedMilliseconds;
			if (Logger?.IsEnabled(QueryLogLv) == true)
			{
				var explain = q.Explain();
				Logger?.Log(QueryLogLv, $"CBL.N1ql.Query(FTS) #{seqno} {result}count ({t2}+{t3}+{t1}ms): {queryExp}\n\nExplain: {explain}");
			}
		});
		return result;
	}

	public static List<(object[],int)>? DoGroup(this CBLDatabase db, string dbAlias, string? countAlias, IN1qlSelectResult[] selectResults, IN1qlJoin[] joins, IN1qlExpr whereExpr, IN1qlExpr[] groupByExps, IN1qlExpr havingExpr, int? start, int? count, out int total
		, Action<IQuery, string>? onQueryCreated = null)
	{
		// The group count comes first, named by countAlias or "_count" when countAlias is null,
		// ahead of the caller's select results.
		var selects = new IN1qlSelectResult[]
		{
			N1qlSelectResult.Expression(N1qlFunction.Count(N1qlMeta.ID.ToN1qlPropExpr(dbAlias))).As(countAlias ?? "_count")
		}.Concat(selectResults).ToArray();
		// No OFFSET or LIMIT is written; paging happens while the rows are read, so every group
		// can still be counted for total.
		var queryExp = selects.ToSelectString() + N1qlDataSource.Database().As(dbAlias).ToFromString() + joins.ToJoinString() + whereExpr.ToWhereString() + groupByExps.ToGroupByString() + havingExpr.ToHavingString();

		List<(object[], int)>? result = null;
		var                     cur    = 0;
		db.RawDB.InBatch(() =>
		{
			var seqno = Interlocked.Increment(ref QuerySeqNo);
			var stw1  = System.Diagnostics.Stopwatch.StartNew();
			using var q = db.CreateQuery(queryExp);
			onQueryCreated?.Invoke(q, queryExp);
			var t1 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			var rs = q.Execute();
			var t2 = stw1.ElapsedMilliseconds;
			stw1.Restart();
			start ??= 0;
			// Defaulting count to int.MaxValue minus start keeps start + count from overflowing: a
			// start of 10 gives a count of int.MaxValue - 10, and their sum is int.MaxValue.
			count ??= int.MaxValue - start;
			// Column 0 holds the group count, so the selected values are read from columns 1 through
			// the number of select results.
			var ord = Enumerable.Range(1, selectResults.Length).ToArray();
			result = rs.Select(r =>
			          {
				          var id = cur++;
				          // Keeps only rows whose position lies in [start, start + count); with
				          // start 2 and count 3, groups 2, 3 and 4 are returned. Other rows become
				          // (null, 0) and are dropped by the Where below.
				          if (start <= id && id < start + count)
				          {
					          var c = r.GetInt(0);
					          // Values stored as float are read again through GetDouble, so
					          // callers receive a double.
					          var v = ord.Select(k =>
					          (
							          r.GetValue(k) is float f
									          ? r.GetDouble( k)
									          : r.GetValue(k)
					          )).ToArray();
					          return (v, c);
				          }

				          return (null, 0);
			          }).Where(x => x.Item1 != null).ToList()!;
			var t3 = stw1.ElapsedMilliseconds;
			if (Logger?.IsEnabled(QueryLogLv) == true)
			{
				var explain = q.Explain();
				Logger.Log(QueryLogLv, $"CBL.N1ql.Query(Group) #{seqno} {result.Count}hits ({t1}+{t2}+{t3}ms): {queryExp}\n\nExplain: {explain}");
			}
		});
		// cur was advanced for every row while ToList enumerated, so total is the number of groups
		// before paging.
		total = cur;
		return result;
	}
    
}
