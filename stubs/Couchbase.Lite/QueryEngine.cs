// Replacement for Couchbase Lite written for this tree (the package is not served): query
// execution. The documents of the data source are read from SQLite (tombstones only when the query
// names Meta.IsDeleted / META().deleted), then filtered, grouped, projected, sorted and paged in C#.
using System.Collections;
using System.Text;

namespace Couchbase.Lite.Query
{
    /// <summary>
    /// Each builder call returns a shallow copy with one clause set and leaves the object it was
    /// called on unchanged. Execute reads the rows of the source database's default collection.
    /// When an aggregate appears without GROUP BY, all filtered rows form one group, so an empty
    /// collection still yields one row and COUNT gives 0. Sorting runs before DISTINCT, and paging
    /// comes last. Index definitions are loaded only when MATCH or RANK appears.
    /// </summary>
    internal sealed class QueryImpl : ISelect, IFrom, IJoins, IWhere, IGroupBy, IHaving, IOrderBy, ILimit
    {
        private List<SelectItem> select;
        private bool distinct;
        private DataSourceImpl? source;
        private QExpr? where;
        private List<QExpr>? groupBy;
        private QExpr? having;
        private List<OrderItem>? orderBy;
        private QExpr? limit;
        private QExpr? offset;
        private Dictionary<string, (string kind, string[] items)>? indexes;

        public QueryImpl(List<SelectItem> select, bool distinct)
        {
            this.select = select;
            this.distinct = distinct;
        }

        /// <summary>The SQL++ text the query was parsed from, if any.</summary>
        public string? Text { get; init; }

        private QueryImpl With(Action<QueryImpl> change)
        {
            var copy = (QueryImpl)MemberwiseClone();
            change(copy);
            return copy;
        }

        public IFrom From(IDataSource dataSource) => With(q => q.source = (DataSourceImpl)dataSource);
        /// <summary>
        /// Any non-empty join list throws here, whereas Couchbase Lite runs inner, left outer and
        /// cross joins.
        /// </summary>
        public IJoins Join(params IJoin[] joins) => joins.Length == 0 ? With(_ => { })
            : throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.InvalidQuery, "JOIN is not supported");
        public IWhere Where(IExpression expression) => With(q => q.where = (QExpr?)expression);
        public IGroupBy GroupBy(params IExpression[] expressions) => With(q => q.groupBy = expressions.Cast<QExpr>().ToList());
        public IHaving Having(IExpression expression) => With(q => q.having = (QExpr?)expression);
        public IOrderBy OrderBy(params IOrdering[] orderings) => With(q => q.orderBy = orderings.Cast<OrderItem>().ToList());
        public ILimit Limit(IExpression limit) => Limit(limit, null);
        public ILimit Limit(IExpression limit, IExpression? offset) => With(q =>
        {
            q.limit = (QExpr?)limit;
            q.offset = (QExpr?)offset;
        });

        internal void SetClauses(DataSourceImpl source, QExpr? where, List<QExpr>? groupBy, QExpr? having, List<OrderItem>? orderBy, QExpr? limit, QExpr? offset)
        {
            this.source = source;
            this.where = where;
            this.groupBy = groupBy;
            this.having = having;
            this.orderBy = orderBy;
            this.limit = limit;
            this.offset = offset;
        }

        public bool IsSource(string name) => source != null && (source.Alias != null ? name == source.Alias : name == source.Name);

        public string[]? IndexItems(string indexName)
        {
            if (indexes == null) return null;
            if (indexes.TryGetValue(indexName, out var def)) return def.items;
            // SQL++ names the index as `alias.index`.
            var dot = indexName.IndexOf('.');
            if (dot > 0 && IsSource(indexName[..dot]) && indexes.TryGetValue(indexName[(dot + 1)..], out def)) return def.items;
            return null;
        }

        public string? MatchQuery(string indexName) =>
            AllExpressions().OfType<MatchNode>().Where(m => m.IndexName == indexName || IndexItems(m.IndexName) == IndexItems(indexName))
                .Select(m => m.Children.First() is LiteralNode { Value: string s } ? s : null).FirstOrDefault(s => s != null);

        private IEnumerable<QExpr> AllExpressions()
        {
            var roots = select.Select(s => s.Expression)
                .Concat(where == null ? [] : [where])
                .Concat(groupBy ?? [])
                .Concat(having == null ? [] : [having])
                .Concat(orderBy?.Select(o => o.Expression) ?? []);
            return roots.SelectMany(r => r.DescendantsAndSelf());
        }

        private string[] ColumnNames()
        {
            var names = new string[select.Count];
            for (int i = 0; i < select.Count; i++)
            {
                var item = select[i];
                names[i] = item.Alias
                    ?? (item.Expression is StarNode star ? star.Alias ?? source?.Alias ?? source?.Name : null)
                    ?? item.Expression.ColumnName
                    ?? "$" + (i + 1);
            }
            return names;
        }

        public IResultSet Execute()
        {
            if (source == null) throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.InvalidQuery, "Query has no data source");
            var collection = source.Database.GetDefaultCollection();
            var all = AllExpressions().ToList();
            var includeDeleted = all.OfType<MetaNode>().Any(m => m.Key == MetaNode.DeletedKey);
            var aggregate = groupBy is { Count: > 0 } || all.OfType<FunctionNode>().Any(f => f.IsAggregate);
            indexes = all.Any(x => x is MatchNode or FunctionNode { Name: "RANK" }) ? collection.ReadIndexes() : null;
            var baseCtx = new EvalContext { Query = this };

            var rows = collection.ReadRows(includeDeleted)
                .Select(r => new RowData(r, r.Deleted ? new Dictionary<string, object?>() : Json.ParseObject(r.Body)));
            if (where != null) rows = rows.Where(r => Collation.Truthy(where.Eval(baseCtx.ForRow(r))));

            List<EvalContext> items;
            if (aggregate)
            {
                var filtered = rows.ToList();
                IEnumerable<List<RowData>> groups = groupBy is { Count: > 0 }
                    ? filtered.GroupBy(r => string.Join("\u0000", groupBy.Select(g => Collation.Key(g.Eval(baseCtx.ForRow(r)))))).Select(g => g.ToList())
                    : [filtered];
                items = groups.Select(g => new EvalContext { Query = this, Row = g.FirstOrDefault(), Group = g }).ToList();
                if (having != null) items = items.Where(c => Collation.Truthy(having.Eval(c))).ToList();
            }
            else
            {
                items = rows.Select(r => baseCtx.ForRow(r)).ToList();
            }

            var names = ColumnNames();
            var projected = items.Select(c =>
            {
                var values = select.Select(s => s.Expression.Eval(c)).ToArray();
                c.Projected = new Dictionary<string, object?>();
                for (int i = 0; i < names.Length; i++) c.Projected.TryAdd(names[i], values[i]);
                return (ctx: c, values);
            }).ToList();

            if (orderBy is { Count: > 0 })
            {
                var keyed = projected.Select(p => (p, keys: orderBy.Select(o => o.Expression.Eval(p.ctx)).ToArray())).ToList();
                var comparer = Comparer<object?[]>.Create((a, b) =>
                {
                    for (int i = 0; i < orderBy.Count; i++)
                    {
                        var c = Collation.Compare(a[i], b[i]);
                        if (c != 0) return orderBy[i].Descending ? -c : c;
                    }
                    return 0;
                });
                projected = keyed.OrderBy(k => k.keys, comparer).Select(k => k.p).ToList();
            }

            if (distinct)
            {
                var seen = new HashSet<string>();
                projected = projected.Where(p => seen.Add(string.Join("\u0000", p.values.Select(Collation.Key)))).ToList();
            }

            IEnumerable<(EvalContext ctx, object?[] values)> paged = projected;
            if (offset != null) paged = paged.Skip((int)Math.Max(0, Values.ToLong(offset.Eval(baseCtx))));
            if (limit != null) paged = paged.Take((int)Math.Max(0, Math.Min(int.MaxValue, Values.ToLong(limit.Eval(baseCtx)))));

            var dbPath = source.Database.Path;
            return new ResultSet(paged.Select(p => new Result(names, p.values, dbPath)).ToList());
        }

        /// <summary>Describes how the query runs: this replacement always scans the documents.</summary>
        public string Explain()
        {
            // The text always reports a scan, unlike Couchbase Lite, whose Explain gives the
            // SQLite statement and its query plan.
            var sb = new StringBuilder();
            sb.Append(Text ?? "QueryBuilder query").AppendLine();
            sb.Append("SCAN documents of ").Append(source?.Name).AppendLine(" (evaluated in memory)");
            return sb.ToString();
        }

        /// <summary>
        /// Nothing is released here, while Couchbase Lite's query frees its native query object on
        /// disposal.
        /// </summary>
        public void Dispose() { }
    }

    internal sealed class ResultSet(List<Result> results) : IResultSet
    {
        /// <summary>
        /// AllResults returns the same list on every call and the rows can be enumerated any number
        /// of times, unlike Couchbase Lite, where a result set is read once and AllResults returns
        /// only the rows not yet read.
        /// </summary>
        public List<Result> AllResults() => results;
        public IEnumerator<Result> GetEnumerator() => results.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    /// <summary>One row of a query result, read by column index or by column name.</summary>
    public sealed class Result : IDictionaryObject
    {
        private readonly string[] names;
        private readonly object?[] values;
        private readonly string? dbPath;

        internal Result(string[] names, object?[] values, string? dbPath)
        {
            this.names = names;
            this.values = values;
            this.dbPath = dbPath;
        }

        public int Count => values.Length;
        public ICollection<string> Keys => names.Where((n, i) => values[i] is not MissingValue).ToList();

        private int IndexOf(string key) => Array.IndexOf(names, key);

        public bool Contains(string key) => IndexOf(key) is var i && i >= 0 && values[i] is not MissingValue;

        public object? GetValue(int index) =>
            index >= 0 && index < values.Length && values[index] is not MissingValue ? Values.ToObject(values[index], dbPath) : null;
        public object? GetValue(string key) => GetValue(IndexOf(key));

        public string? GetString(int index) => GetValue(index) as string;
        public string? GetString(string key) => GetValue(key) as string;
        public int GetInt(int index) => (int)Values.ToLong(GetValue(index));
        public int GetInt(string key) => (int)Values.ToLong(GetValue(key));
        public long GetLong(int index) => Values.ToLong(GetValue(index));
        public long GetLong(string key) => Values.ToLong(GetValue(key));
        public double GetDouble(int index) => Values.ToDouble(GetValue(index));
        public double GetDouble(string key) => Values.ToDouble(GetValue(key));
        public bool GetBoolean(int index) => Values.ToBoolean(GetValue(index));
        public bool GetBoolean(string key) => Values.ToBoolean(GetValue(key));
        public DictionaryObject? GetDictionary(int index) => GetValue(index) as DictionaryObject;
        public DictionaryObject? GetDictionary(string key) => GetValue(key) as DictionaryObject;
        public ArrayObject? GetArray(int index) => GetValue(index) as ArrayObject;
        public ArrayObject? GetArray(string key) => GetValue(key) as ArrayObject;

        public IFragment this[string key] => new Fragment(GetValue(key));
        public DateTimeOffset GetDate(int index) => Values.ToDate(GetValue(index));
        public DateTimeOffset GetDate(string key) => Values.ToDate(GetValue(key));
        public Blob? GetBlob(int index) => GetValue(index) as Blob;
        public Blob? GetBlob(string key) => GetValue(key) as Blob;

        public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() =>
            Keys.Select(k => new KeyValuePair<string, object?>(k, GetValue(k))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public Dictionary<string, object?> ToDictionary()
        {
            var d = new Dictionary<string, object?>();
            for (int i = 0; i < names.Length; i++)
                if (values[i] is not MissingValue) d[names[i]] = DictionaryObject.ToNet(values[i]);
            return d;
        }
    }
}
