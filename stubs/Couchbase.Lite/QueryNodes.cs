// Replacement for Couchbase Lite written for this tree (the package is not served): the query
// expression tree shared by QueryBuilder and the SQL++ parser, and its evaluation over decoded
// documents with N1QL rules (MISSING and NULL told apart, cross-type collation by type order,
// strings compared by code unit).
using System.Text;
using System.Text.RegularExpressions;

namespace Couchbase.Lite.Query
{
    /// <summary>The value of a path that is not there (as opposed to JSON null).</summary>
    internal sealed class MissingValue
    {
        /// <summary>
        /// Query clauses are trees of QExpr nodes whose Eval reads the current row, group,
        /// ANY/EVERY variables or projected columns from an EvalContext. ForRow and WithVar build
        /// new contexts rather than changing one, and ForRow keeps only the query and the
        /// variables. Comparisons and logic follow the MISSING-before-NULL rules in Collation.
        /// MATCH and RANK read the covered properties from the index definitions that QueryImpl
        /// loaded.
        /// </summary>
        public static readonly MissingValue Instance = new();
        public override string ToString() => "MISSING";
    }

    internal sealed class RowData(DocRow meta, Dictionary<string, object?> body)
    {
        public DocRow Meta { get; } = meta;
        public Dictionary<string, object?> Body { get; } = body;
    }

    internal sealed class EvalContext
    {
        public required QueryImpl Query { get; init; }
        public RowData? Row { get; init; }
        public List<RowData>? Group { get; init; }
        public Dictionary<string, object?>? Vars { get; init; }
        public Dictionary<string, object?>? Projected { get; set; }

        public EvalContext WithVar(string name, object? value)
        {
            var vars = Vars == null ? new Dictionary<string, object?>() : new Dictionary<string, object?>(Vars);
            vars[name] = value;
            return new EvalContext { Query = Query, Row = Row, Group = Group, Vars = vars, Projected = Projected };
        }

        public EvalContext ForRow(RowData row) => new() { Query = Query, Row = row, Vars = Vars };
    }

    internal static class Collation
    {
        public static readonly object Missing = MissingValue.Instance;

        public static bool IsMissing(object? v) => v is MissingValue;
        public static bool IsUnknown(object? v) => v is null or MissingValue;
        public static bool IsNumber(object? v) => v is long or double or ulong;

        private static int Rank(object? v) => v switch
        {
            MissingValue => 0,
            null => 1,
            bool => 2,
            long or double or ulong => 3,
            string => 4,
            List<object?> => 5,
            _ => 6,
        };

        public static int Compare(object? a, object? b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            switch (a)
            {
                case bool x: return x.CompareTo((bool)b!);
                case long x when b is long y: return x.CompareTo(y);
                case long or double or ulong: return Values.ToDouble(a).CompareTo(Values.ToDouble(b));
                case string x: return string.CompareOrdinal(x, (string)b!);
                case List<object?> x:
                    var y2 = (List<object?>)b!;
                    for (int i = 0; i < Math.Min(x.Count, y2.Count); i++)
                    {
                        var c = Compare(x[i], y2[i]);
                        if (c != 0) return c;
                    }
                    return x.Count.CompareTo(y2.Count);
                case Dictionary<string, object?> x:
                    return string.CompareOrdinal(Json.Serialize(x, null), Json.Serialize(b as Dictionary<string, object?>, null));
                default: return 0;
            }
        }

        public static bool Truthy(object? v) => v switch
        {
            bool b => b,
            long l => l != 0,
            double d => d != 0,
            ulong u => u != 0,
            _ => false,
        };

        /// <summary>A key that tells equal values apart from different ones (for DISTINCT and GROUP BY).</summary>
        public static string Key(object? v) => v is MissingValue ? "\u0001missing" : Json.Serialize(Normalize(v), null);

        private static object? Normalize(object? v) => v switch
        {
            double d when d == Math.Floor(d) && Math.Abs(d) < 1e15 => (long)d,
            Blob b => b.ToMeta(),
            List<object?> l => l.Select(Normalize).ToList(),
            Dictionary<string, object?> d => d.ToDictionary(x => x.Key, x => Normalize(x.Value)),
            _ => v,
        };
    }

    internal abstract class QExpr : IExpression
    {
        public abstract object? Eval(EvalContext ctx);

        public virtual IEnumerable<QExpr> Children => [];

        /// <summary>The result column name when the expression is selected without AS.</summary>
        public virtual string? ColumnName => null;

        public IEnumerable<QExpr> DescendantsAndSelf() => Children.SelectMany(c => c.DescendantsAndSelf()).Prepend(this);

        public IExpression EqualTo(IExpression expression) => new BinaryNode("=", this, (QExpr)expression);
        public IExpression NotEqualTo(IExpression expression) => new BinaryNode("!=", this, (QExpr)expression);
        public IExpression GreaterThan(IExpression expression) => new BinaryNode(">", this, (QExpr)expression);
        public IExpression GreaterThanOrEqualTo(IExpression expression) => new BinaryNode(">=", this, (QExpr)expression);
        public IExpression LessThan(IExpression expression) => new BinaryNode("<", this, (QExpr)expression);
        public IExpression LessThanOrEqualTo(IExpression expression) => new BinaryNode("<=", this, (QExpr)expression);
        public IExpression And(IExpression expression) => new BinaryNode("AND", this, (QExpr)expression);
        public IExpression Or(IExpression expression) => new BinaryNode("OR", this, (QExpr)expression);
        public IExpression Multiply(IExpression expression) => new BinaryNode("*", this, (QExpr)expression);
        public IExpression Divide(IExpression expression) => new BinaryNode("/", this, (QExpr)expression);
        public IExpression Like(IExpression expression) => new BinaryNode("LIKE", this, (QExpr)expression);
        public IExpression In(params IExpression[] expressions) => new InNode(this, expressions.Cast<QExpr>().ToList(), null, false);
        public IExpression Between(IExpression expression1, IExpression expression2) =>
            new BetweenNode(this, (QExpr)expression1, (QExpr)expression2, false);
        public IExpression IsValued() => new IsNode(this, "VALUED", false);
        public IExpression IsNotValued() => new IsNode(this, "VALUED", true);
    }

    internal sealed class LiteralNode(object? value) : QExpr
    {
        public object? Value { get; } = value;
        public override object? Eval(EvalContext ctx) => Value;
    }

    internal sealed class ArrayNode(List<QExpr> items) : QExpr
    {
        public override IEnumerable<QExpr> Children => items;
        public override object? Eval(EvalContext ctx) =>
            items.Select(x => x.Eval(ctx)).Select(v => v is MissingValue ? null : v).ToList();
    }

    internal sealed class ObjectNode(List<(string key, QExpr value)> items) : QExpr
    {
        public override IEnumerable<QExpr> Children => items.Select(x => x.value);
        public override object? Eval(EvalContext ctx)
        {
            var d = new Dictionary<string, object?>();
            foreach (var (key, value) in items)
            {
                var v = value.Eval(ctx);
                if (v is not MissingValue) d[key] = v;
            }
            return d;
        }
    }

    /// <summary>A document property path ("a.b"), read from the data source, a bound variable or a result alias.</summary>
    internal sealed class PropertyNode : QExpr, IPropertyExpression
    {
        public PropertyNode(string path, string? alias) : this(path.Split('.'), alias) { }

        public PropertyNode(string[] path, string? alias)
        {
            Path = path;
            Alias = alias;
        }

        public string[] Path { get; }
        public string? Alias { get; }

        public override string? ColumnName => Path.Length == 1 && Path[0] == "*" ? null : Path[^1];

        public IExpression From(string alias) => new PropertyNode(Path, alias);

        public override object? Eval(EvalContext ctx)
        {
            if (Alias == null && ctx.Vars != null && ctx.Vars.TryGetValue(Path[0], out var bound))
                return Walk(bound, Path, 1);
            if (Alias == null && Path.Length == 1 && ctx.Projected != null && ctx.Projected.TryGetValue(Path[0], out var projected))
                return projected;
            var row = ctx.Row;
            if (row == null) return Collation.Missing;
            if (Alias != null)
                return ctx.Query.IsSource(Alias) ? Walk(row.Body, Path, 0) : Collation.Missing;
            return Path.Length > 1 && ctx.Query.IsSource(Path[0]) && !row.Body.ContainsKey(Path[0])
                ? Walk(row.Body, Path, 1) : Walk(row.Body, Path, 0);
        }

        public static object? Walk(object? value, IReadOnlyList<string> path, int start)
        {
            for (int i = start; i < path.Count; i++)
            {
                if (value is Dictionary<string, object?> d && d.TryGetValue(path[i], out var next)) value = next;
                else if (value is Blob b && b.ToMeta().TryGetValue(path[i], out var meta)) value = meta;
                else return Collation.Missing;
            }
            return value;
        }
    }

    /// <summary>A variable bound by ANY / EVERY; the name may carry a path ("x.p").</summary>
    internal sealed class VariableNode(string name) : QExpr, IVariableExpression
    {
        private readonly string[] path = name.Split('.');
        public string Name => path[0];
        public override string? ColumnName => path[^1];

        public override object? Eval(EvalContext ctx) =>
            ctx.Vars != null && ctx.Vars.TryGetValue(path[0], out var v) ? PropertyNode.Walk(v, path, 1) : Collation.Missing;
    }

    /// <summary>The whole document ("*" or alias.*).</summary>
    internal sealed class StarNode(string? alias) : QExpr
    {
        public string? Alias { get; } = alias;
        public override object? Eval(EvalContext ctx) =>
            ctx.Row == null || (Alias != null && !ctx.Query.IsSource(Alias)) ? Collation.Missing : ctx.Row.Body;
    }

    internal sealed class MetaNode(string key, string? alias) : QExpr, IMetaExpression
    {
        public const string IdKey = "id", SequenceKey = "sequence", DeletedKey = "deleted", RevisionIdKey = "revisionID";

        public string Key { get; } = key;
        public override string? ColumnName => Key;

        public IExpression From(string alias) => new MetaNode(Key, alias);

        public override object? Eval(EvalContext ctx)
        {
            var row = ctx.Row;
            if (row == null || (alias != null && !ctx.Query.IsSource(alias))) return Collation.Missing;
            // Meta.Expiration always reads as null here, unlike Couchbase Lite, which returns the
            // document's expiration time when one is set; any key outside these five gives
            // MISSING.
            return Key switch
            {
                IdKey => row.Meta.Id,
                SequenceKey => row.Meta.Sequence,
                DeletedKey => row.Meta.Deleted,
                RevisionIdKey => row.Meta.RevId,
                "expiration" => null,
                _ => Collation.Missing,
            };
        }
    }

    internal sealed class NotNode(QExpr operand) : QExpr
    {
        public override IEnumerable<QExpr> Children => [operand];
        public override object? Eval(EvalContext ctx)
        {
            var v = operand.Eval(ctx);
            return Collation.IsUnknown(v) ? v : !Collation.Truthy(v);
        }
    }

    internal sealed class NegateNode(QExpr operand) : QExpr
    {
        public override IEnumerable<QExpr> Children => [operand];
        public override object? Eval(EvalContext ctx) => operand.Eval(ctx) switch
        {
            long l => -l,
            double d => -d,
            ulong u => -(double)u,
            MissingValue m => m,
            _ => null,
        };
    }

    internal sealed class BinaryNode(string op, QExpr left, QExpr right) : QExpr
    {
        public override IEnumerable<QExpr> Children => [left, right];

        public override object? Eval(EvalContext ctx)
        {
            if (op == "AND")
            {
                var l = left.Eval(ctx);
                if (!Collation.IsUnknown(l) && !Collation.Truthy(l)) return false;
                var r = right.Eval(ctx);
                if (!Collation.IsUnknown(r) && !Collation.Truthy(r)) return false;
                return Collation.IsUnknown(l) || Collation.IsUnknown(r) ? null : true;
            }
            if (op == "OR")
            {
                var l = left.Eval(ctx);
                if (Collation.Truthy(l)) return true;
                var r = right.Eval(ctx);
                if (Collation.Truthy(r)) return true;
                return Collation.IsUnknown(l) || Collation.IsUnknown(r) ? null : false;
            }
            var a = left.Eval(ctx);
            var b = right.Eval(ctx);
            if (a is MissingValue || b is MissingValue) return Collation.Missing;
            if (a is null || b is null) return null;
            switch (op)
            {
                case "=": return Collation.Compare(a, b) == 0;
                case "!=": return Collation.Compare(a, b) != 0;
                case "<": return Collation.Compare(a, b) < 0;
                case "<=": return Collation.Compare(a, b) <= 0;
                case ">": return Collation.Compare(a, b) > 0;
                case ">=": return Collation.Compare(a, b) >= 0;
                case "LIKE": return a is string s && b is string p ? LikeRegex(p).IsMatch(s) : null;
                case "||": return a is string s1 && b is string s2 ? s1 + s2 : null;
            }
            if (!Collation.IsNumber(a) || !Collation.IsNumber(b)) return null;
            if (a is long x && b is long y)
            {
                return op switch
                {
                    "+" => x + y,
                    "-" => x - y,
                    "*" => x * y,
                    "/" => y == 0 ? null : x / y,
                    "%" => y == 0 ? null : x % y,
                    _ => null,
                };
            }
            double dx = Values.ToDouble(a), dy = Values.ToDouble(b);
            return op switch
            {
                "+" => dx + dy,
                "-" => dx - dy,
                "*" => dx * dy,
                "/" => dy == 0 ? null : dx / dy,
                "%" => dy == 0 ? null : dx % dy,
                _ => null,
            };
        }

        private static readonly Dictionary<string, Regex> likeCache = new();

        private static Regex LikeRegex(string pattern)
        {
            lock (likeCache)
            {
                if (likeCache.TryGetValue(pattern, out var re)) return re;
                var sb = new StringBuilder("^");
                for (int i = 0; i < pattern.Length; i++)
                {
                    var c = pattern[i];
                    if (c == '\\' && i + 1 < pattern.Length) sb.Append(Regex.Escape(pattern[++i].ToString()));
                    else if (c == '%') sb.Append(".*");
                    else if (c == '_') sb.Append('.');
                    else sb.Append(Regex.Escape(c.ToString()));
                }
                re = new Regex(sb.Append('$').ToString(), RegexOptions.Singleline | RegexOptions.CultureInvariant);
                likeCache[pattern] = re;
                return re;
            }
        }
    }

    /// <summary>x [NOT] IN (a, b, ...) or x [NOT] IN array-expression.</summary>
    internal sealed class InNode(QExpr operand, List<QExpr>? items, QExpr? array, bool not) : QExpr
    {
        public override IEnumerable<QExpr> Children => (items ?? []).Append(operand).Concat(array == null ? [] : [array]);

        public override object? Eval(EvalContext ctx)
        {
            var v = operand.Eval(ctx);
            if (Collation.IsUnknown(v)) return v;
            IEnumerable<object?> candidates;
            if (items != null) candidates = items.Select(x => x.Eval(ctx));
            else if (array!.Eval(ctx) is List<object?> list) candidates = list;
            else return null;
            var found = candidates.Any(c => !Collation.IsUnknown(c) && Collation.Compare(v, c) == 0);
            return found != not;
        }
    }

    internal sealed class BetweenNode(QExpr operand, QExpr low, QExpr high, bool not) : QExpr
    {
        public override IEnumerable<QExpr> Children => [operand, low, high];

        public override object? Eval(EvalContext ctx)
        {
            var v = operand.Eval(ctx);
            var lo = low.Eval(ctx);
            var hi = high.Eval(ctx);
            if (v is MissingValue || lo is MissingValue || hi is MissingValue) return Collation.Missing;
            if (v is null || lo is null || hi is null) return null;
            var inside = Collation.Compare(v, lo) >= 0 && Collation.Compare(v, hi) <= 0;
            return inside != not;
        }
    }

    /// <summary>IS [NOT] VALUED / NULL / MISSING.</summary>
    internal sealed class IsNode(QExpr operand, string what, bool not) : QExpr
    {
        public override IEnumerable<QExpr> Children => [operand];

        public override object? Eval(EvalContext ctx)
        {
            var v = operand.Eval(ctx);
            bool result = what switch
            {
                "VALUED" => !Collation.IsUnknown(v),
                "NULL" => v is null,
                "MISSING" => v is MissingValue,
                _ => false,
            };
            if (what == "NULL" && v is MissingValue) return Collation.Missing;
            return result != not;
        }
    }

    internal sealed class CaseNode(QExpr? subject, List<(QExpr when, QExpr then)> cases, QExpr? otherwise) : QExpr
    {
        public override IEnumerable<QExpr> Children =>
            cases.SelectMany(x => new[] { x.when, x.then }).Concat(subject == null ? [] : [subject]).Concat(otherwise == null ? [] : [otherwise]);

        public override object? Eval(EvalContext ctx)
        {
            var s = subject?.Eval(ctx);
            foreach (var (when, then) in cases)
            {
                var w = when.Eval(ctx);
                var hit = subject == null ? Collation.Truthy(w) : !Collation.IsUnknown(s) && !Collation.IsUnknown(w) && Collation.Compare(s, w) == 0;
                if (hit) return then.Eval(ctx);
            }
            return otherwise == null ? null : otherwise.Eval(ctx);
        }
    }

    /// <summary>ANY / EVERY / ANY AND EVERY var IN array SATISFIES condition END.</summary>
    internal sealed class AnyEveryNode(AnyEveryNode.Kind kind, string variable, QExpr array, QExpr condition) : QExpr
    {
        public enum Kind { Any, Every, AnyAndEvery }

        public override IEnumerable<QExpr> Children => [array, condition];

        public override object? Eval(EvalContext ctx)
        {
            var a = array.Eval(ctx);
            if (Collation.IsUnknown(a)) return a;
            if (a is not List<object?> list) return null;
            var hits = list.Select(x => Collation.Truthy(condition.Eval(ctx.WithVar(variable, x)))).ToList();
            return kind switch
            {
                Kind.Any => hits.Any(h => h),
                Kind.Every => hits.All(h => h),
                _ => hits.Count > 0 && hits.All(h => h),
            };
        }
    }

    internal sealed class FunctionNode(string name, params QExpr[] args) : QExpr
    {
        public string Name { get; } = name.ToUpperInvariant();
        public QExpr[] Args { get; } = args;
        public bool IsAggregate => Name is "COUNT" or "SUM" or "AVG" or "MIN" or "MAX";

        public override IEnumerable<QExpr> Children => Args;

        public override object? Eval(EvalContext ctx)
        {
            if (IsAggregate)
            {
                var rows = ctx.Group ?? (ctx.Row != null ? [ctx.Row] : []);
                var values = rows.Select(r => Args[0] is StarNode ? true : Args[0].Eval(ctx.ForRow(r)))
                    .Where(v => !Collation.IsUnknown(v)).ToList();
                switch (Name)
                {
                    case "COUNT": return (long)values.Count;
                    case "SUM": return values.Where(Collation.IsNumber).Aggregate<object?, object?>(0L, (s, v) => s is long x && v is long y ? x + y : Values.ToDouble(s) + Values.ToDouble(v));
                    case "AVG":
                        var nums = values.Where(Collation.IsNumber).Select(Values.ToDouble).ToList();
                        return nums.Count == 0 ? null : nums.Average();
                    case "MIN": return values.Count == 0 ? null : values.OrderBy(v => v, Comparer<object?>.Create(Collation.Compare)).First();
                    default: return values.Count == 0 ? null : values.OrderBy(v => v, Comparer<object?>.Create(Collation.Compare)).Last();
                }
            }
            var a = Args.Select(x => x.Eval(ctx)).ToArray();
            if (Name != "RANK" && a.Length > 0 && a[0] is MissingValue) return Collation.Missing;
            switch (Name)
            {
                case "CONTAINS": return a[0] is string s && a[1] is string sub ? s.Contains(sub, StringComparison.Ordinal) : null;
                case "ARRAY_CONTAINS":
                    return a[0] is List<object?> l ? !Collation.IsUnknown(a[1]) && l.Any(x => Collation.Compare(x, a[1]) == 0) : null;
                // Both names count only non-null elements here, whereas in SQL++ only ARRAY_COUNT
                // skips nulls and ARRAY_LENGTH counts every element.
                case "ARRAY_COUNT":
                case "ARRAY_LENGTH": return a[0] is List<object?> l2 ? (long)l2.Count(x => x != null) : null;
                case "LOWER": return a[0] is string s2 ? s2.ToLowerInvariant() : null;
                case "UPPER": return a[0] is string s3 ? s3.ToUpperInvariant() : null;
                case "LENGTH": return a[0] is string s4 ? (long)s4.Length : null;
                case "RANK": return Args[0] is PropertyNode p ? FullText.Rank(ctx, string.Join('.', p.Path)) : null;
                // Any other name, including functions Couchbase Lite evaluates such as ABS, ROUND
                // or TRIM, throws InvalidQuery here.
                default: throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.InvalidQuery, $"Unknown function {Name}");
            }
        }
    }

    /// <summary>MATCH(index, 'terms'): full-text match over the properties the named index covers.</summary>
    internal sealed class MatchNode(string indexName, QExpr query) : QExpr
    {
        public string IndexName { get; } = indexName;
        public override IEnumerable<QExpr> Children => [query];

        public override object? Eval(EvalContext ctx) =>
            query.Eval(ctx) is string q ? FullText.Match(ctx, IndexName, q) : null;
    }

    /// <summary>
    /// Full-text matching without stemming: text is split into lower-case words; the query is
    /// terms joined by AND (also implied) and OR, a trailing '*' matching a word prefix.
    /// </summary>
    internal static class FullText
    {
        private static readonly Regex word = new(@"[\p{L}\p{N}]+", RegexOptions.CultureInvariant);

        private static IEnumerable<string> Words(string text) => word.Matches(text).Select(m => m.Value.ToLowerInvariant());

        private static List<string> IndexedWords(EvalContext ctx, string indexName)
        {
            var items = ctx.Query.IndexItems(indexName);
            var result = new List<string>();
            if (ctx.Row == null || items == null) return result;
            foreach (var item in items) Collect(PropertyNode.Walk(ctx.Row.Body, item.Split('.'), 0), result);
            return result;
        }

        private static void Collect(object? v, List<string> into)
        {
            if (v is string s) into.AddRange(Words(s));
            else if (v is List<object?> l) foreach (var x in l) Collect(x, into);
        }

        /// <summary>OR-groups of AND-ed terms.</summary>
        private static List<List<string>> Parse(string query)
        {
            var groups = new List<List<string>> { new() };
            // Quotes and parentheses are dropped along with other punctuation, so a quoted phrase
            // matches its words anywhere and in any order. This differs from the SQLite full-text
            // syntax that Couchbase Lite passes queries to, where a phrase must match as written.
            foreach (var raw in query.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))
            {
                if (raw == "OR") { groups.Add(new()); continue; }
                if (raw == "AND") continue;
                var prefix = raw.EndsWith('*');
                var terms = Words(raw).ToList();
                for (int i = 0; i < terms.Count; i++) groups[^1].Add(terms[i] + (prefix && i == terms.Count - 1 ? "*" : ""));
            }
            return groups.Where(g => g.Count > 0).ToList();
        }

        private static int Hits(List<string> words, string term) => term.EndsWith('*')
            ? words.Count(w => w.StartsWith(term[..^1], StringComparison.Ordinal))
            : words.Count(w => w == term);

        public static object? Match(EvalContext ctx, string indexName, string query)
        {
            if (ctx.Query.IndexItems(indexName) == null)
                throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.InvalidQuery, $"No full-text index named {indexName}");
            var words = IndexedWords(ctx, indexName);
            return Parse(query).Any(g => g.All(t => Hits(words, t) > 0));
        }

        /// <summary>The share of the indexed words that the query's MATCH terms on this index hit.</summary>
        public static object? Rank(EvalContext ctx, string indexName)
        {
            var words = IndexedWords(ctx, indexName);
            var query = ctx.Query.MatchQuery(indexName);
            if (words.Count == 0 || query == null) return 0.0;
            return (double)Parse(query).SelectMany(g => g).Sum(t => Hits(words, t)) / words.Count;
        }
    }
}
