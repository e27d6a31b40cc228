// Replacement for Couchbase Lite written for this tree (the package is not served): a small
// recursive-descent parser for the SQL++ (N1QL) subset that Database.CreateQuery receives. It builds
// the same expression tree as QueryBuilder:
//   SELECT [DISTINCT] results FROM source [[AS] alias] [WHERE e] [GROUP BY e, ... [HAVING e]]
//   [ORDER BY e [ASC|DESC], ...] [LIMIT e] [OFFSET e] (LIMIT and OFFSET in either order)
// with = == != <> < <= > >=, AND, OR, NOT, [NOT] IN, [NOT] BETWEEN, [NOT] LIKE, IS [NOT] VALUED|NULL|MISSING,
// + - * / % ||, ANY|EVERY v IN e SATISFIES c END, CASE, META([alias]).x, functions, literals and paths.
using System.Globalization;
using System.Text;
using Couchbase.Lite.Query;

namespace Couchbase.Lite
{
    internal sealed class N1qlParser
    {
        private enum T { Ident, QuotedIdent, String, Number, Symbol, End }

        private readonly record struct Token(T Kind, string Text, int Pos);

        private readonly List<Token> tokens;
        private readonly string text;
        private int pos;

        private N1qlParser(string text)
        {
            this.text = text;
            tokens = Tokenize(text);
        }

        public static IQuery Parse(Database db, string text) => new N1qlParser(text).ParseQuery(db);

        private Exception Error(string message) =>
            new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.InvalidQuery,
                $"N1QL syntax error near position {Peek.Pos}: {message} in \"{text}\"");

        private static List<Token> Tokenize(string s)
        {
            var list = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                var c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$')) i++;
                    list.Add(new Token(T.Ident, s[start..i], start));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
                    {
                        i++;
                        if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    list.Add(new Token(T.Number, s[start..i], start));
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= s.Length) throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.InvalidQuery, $"Unterminated {c} in \"{s}\"");
                        if (s[i] == c)
                        {
                            if (i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Token(c == '`' ? T.QuotedIdent : T.String, sb.ToString(), start));
                }
                else
                {
                    var two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    if (two is "!=" or "<>" or "<=" or ">=" or "==" or "||") { list.Add(new Token(T.Symbol, two, start)); i += 2; }
                    else { list.Add(new Token(T.Symbol, c.ToString(), start)); i++; }
                }
            }
            list.Add(new Token(T.End, "", s.Length));
            return list;
        }

        private Token Peek => tokens[pos];
        private Token PeekAt(int offset) => tokens[Math.Min(pos + offset, tokens.Count - 1)];
        private Token Next() => tokens[pos++];

        private bool IsKeyword(string kw, int offset = 0) =>
            PeekAt(offset) is { Kind: T.Ident } t && string.Equals(t.Text, kw, StringComparison.OrdinalIgnoreCase);

        private bool Accept(string kwOrSymbol)
        {
            var t = Peek;
            if ((t.Kind == T.Ident && string.Equals(t.Text, kwOrSymbol, StringComparison.OrdinalIgnoreCase))
                || (t.Kind == T.Symbol && t.Text == kwOrSymbol))
            {
                pos++;
                return true;
            }
            return false;
        }

        private void Expect(string kwOrSymbol)
        {
            if (!Accept(kwOrSymbol)) throw Error($"expected {kwOrSymbol}");
        }

        private static readonly HashSet<string> reserved = new(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "DISTINCT", "ALL", "FROM", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "LIMIT", "OFFSET", "AS", "AND", "OR",
            "NOT", "IN", "BETWEEN", "LIKE", "IS", "VALUED", "NULL", "MISSING", "TRUE", "FALSE", "ANY", "EVERY", "SOME",
            "SATISFIES", "END", "CASE", "WHEN", "THEN", "ELSE", "ASC", "DESC", "JOIN", "LEFT", "INNER", "CROSS", "ON", "UNNEST",
        };

        private IQuery ParseQuery(Database db)
        {
            Expect("SELECT");
            var distinct = Accept("DISTINCT");
            if (!distinct) Accept("ALL");
            var results = new List<(QExpr expr, string? alias)>();
            do
            {
                if (Accept("DISTINCT")) distinct = true;
                if (Peek is { Kind: T.Symbol, Text: "*" }) { Next(); results.Add((new StarNode(null), null)); continue; }
                if ((Peek.Kind is T.Ident or T.QuotedIdent) && PeekAt(1) is { Kind: T.Symbol, Text: "." } && PeekAt(2) is { Kind: T.Symbol, Text: "*" })
                {
                    var a = Next().Text;
                    pos += 2;
                    results.Add((new StarNode(a), null));
                    continue;
                }
                var e = ParseExpr();
                string? alias = null;
                if (Accept("AS")) alias = Next().Text;
                else if (Peek.Kind == T.QuotedIdent || (Peek.Kind == T.Ident && !reserved.Contains(Peek.Text))) alias = Next().Text;
                results.Add((e, alias));
            }
            while (Accept(","));

            Expect("FROM");
            if (Peek.Kind is not (T.Ident or T.QuotedIdent)) throw Error("expected a collection name");
            var sourceName = Next().Text;
            while (Accept(".")) sourceName = Next().Text;
            string? sourceAlias = null;
            if (Accept("AS")) sourceAlias = Next().Text;
            else if (Peek.Kind == T.QuotedIdent || (Peek.Kind == T.Ident && !reserved.Contains(Peek.Text))) sourceAlias = Next().Text;
            // Any JOIN form here throws an invalid-query error, whereas Couchbase Lite's SQL++
            // accepts inner, left outer and cross joins.
            if (IsKeyword("JOIN") || IsKeyword("LEFT") || IsKeyword("INNER") || IsKeyword("CROSS") || IsKeyword("UNNEST"))
                throw Error("JOIN / UNNEST are not supported");

            QExpr? where = null, having = null, limit = null, offset = null;
            List<QExpr>? groupBy = null;
            List<OrderItem>? orderBy = null;
            if (Accept("WHERE")) where = ParseExpr();
            if (Accept("GROUP"))
            {
                Expect("BY");
                groupBy = new List<QExpr>();
                do groupBy.Add(ParseExpr()); while (Accept(","));
                if (Accept("HAVING")) having = ParseExpr();
            }
            if (Accept("ORDER"))
            {
                Expect("BY");
                orderBy = new List<OrderItem>();
                do
                {
                    var e = ParseExpr();
                    var desc = Accept("DESC");
                    if (!desc) Accept("ASC");
                    orderBy.Add(new OrderItem(e, desc));
                }
                while (Accept(","));
            }
            for (int i = 0; i < 2; i++)
            {
                if (limit == null && Accept("LIMIT")) limit = ParseExpr();
                else if (offset == null && Accept("OFFSET")) offset = ParseExpr();
            }
            Accept(";");
            if (Peek.Kind != T.End) throw Error($"unexpected '{Peek.Text}'");

            var query = new QueryImpl(results.Select(r => new SelectItem(r.expr, r.alias)).ToList(), distinct) { Text = text };
            query.SetClauses(new DataSourceImpl(db, sourceName, sourceAlias), where, groupBy, having, orderBy, limit, offset);
            return query;
        }

        private QExpr ParseExpr() => ParseOr();

        private QExpr ParseOr()
        {
            var e = ParseAnd();
            while (Accept("OR")) e = new BinaryNode("OR", e, ParseAnd());
            return e;
        }

        private QExpr ParseAnd()
        {
            var e = ParseNot();
            while (Accept("AND")) e = new BinaryNode("AND", e, ParseNot());
            return e;
        }

        private QExpr ParseNot()
        {
            if (Accept("NOT")) return new NotNode(ParseNot());
            return ParseComparison();
        }

        private QExpr ParseComparison()
        {
            var e = ParseConcat();
            while (true)
            {
                var t = Peek;
                if (t.Kind == T.Symbol && t.Text is "=" or "==" or "!=" or "<>" or "<" or "<=" or ">" or ">=")
                {
                    Next();
                    var op = t.Text switch { "==" => "=", "<>" => "!=", _ => t.Text };
                    e = new BinaryNode(op, e, ParseConcat());
                    continue;
                }
                var not = false;
                if (IsKeyword("NOT") && (IsKeyword("IN", 1) || IsKeyword("BETWEEN", 1) || IsKeyword("LIKE", 1)))
                {
                    Next();
                    not = true;
                }
                if (Accept("LIKE"))
                {
                    var like = new BinaryNode("LIKE", e, ParseConcat());
                    e = not ? new NotNode(like) : like;
                    continue;
                }
                if (Accept("BETWEEN"))
                {
                    var lo = ParseConcat();
                    Expect("AND");
                    e = new BetweenNode(e, lo, ParseConcat(), not);
                    continue;
                }
                if (Accept("IN"))
                {
                    if (Peek is { Kind: T.Symbol, Text: "(" })
                    {
                        Next();
                        var items = new List<QExpr>();
                        if (!(Peek is { Kind: T.Symbol, Text: ")" }))
                            do items.Add(ParseExpr()); while (Accept(","));
                        Expect(")");
                        e = new InNode(e, items, null, not);
                    }
                    else e = new InNode(e, null, ParseConcat(), not);
                    continue;
                }
                if (not) throw Error("expected IN, BETWEEN or LIKE after NOT");
                if (Accept("IS"))
                {
                    var isNot = Accept("NOT");
                    var what = Next().Text.ToUpperInvariant();
                    if (what is not ("VALUED" or "NULL" or "MISSING")) throw Error("expected VALUED, NULL or MISSING");
                    e = new IsNode(e, what, isNot);
                    continue;
                }
                return e;
            }
        }

        private QExpr ParseConcat()
        {
            var e = ParseAdditive();
            while (Accept("||")) e = new BinaryNode("||", e, ParseAdditive());
            return e;
        }

        private QExpr ParseAdditive()
        {
            var e = ParseMultiplicative();
            while (Peek is { Kind: T.Symbol, Text: "+" or "-" }) e = new BinaryNode(Next().Text, e, ParseMultiplicative());
            return e;
        }

        private QExpr ParseMultiplicative()
        {
            var e = ParseUnary();
            while (Peek is { Kind: T.Symbol, Text: "*" or "/" or "%" }) e = new BinaryNode(Next().Text, e, ParseUnary());
            return e;
        }

        private QExpr ParseUnary()
        {
            if (Accept("-")) return new NegateNode(ParseUnary());
            if (Accept("+")) return ParseUnary();
            return ParsePrimary();
        }

        private QExpr ParsePrimary()
        {
            var t = Peek;
            switch (t.Kind)
            {
                case T.String:
                    Next();
                    return new LiteralNode(t.Text);
                case T.Number:
                    Next();
                    if (!t.Text.Contains('.') && !t.Text.Contains('e') && !t.Text.Contains('E') && long.TryParse(t.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l))
                        return new LiteralNode(l);
                    return new LiteralNode(double.Parse(t.Text, CultureInfo.InvariantCulture));
                case T.Symbol when t.Text == "(":
                    {
                        Next();
                        var e = ParseExpr();
                        Expect(")");
                        return e;
                    }
                case T.Symbol when t.Text == "[":
                    {
                        Next();
                        var items = new List<QExpr>();
                        if (!(Peek is { Kind: T.Symbol, Text: "]" }))
                            do items.Add(ParseExpr()); while (Accept(","));
                        Expect("]");
                        return new ArrayNode(items);
                    }
                case T.Symbol when t.Text == "{":
                    {
                        Next();
                        var items = new List<(string, QExpr)>();
                        if (!(Peek is { Kind: T.Symbol, Text: "}" }))
                            do
                            {
                                var key = Next().Text;
                                Expect(":");
                                items.Add((key, ParseExpr()));
                            }
                            while (Accept(","));
                        Expect("}");
                        return new ObjectNode(items);
                    }
                case T.Ident:
                    return ParseIdentifierStart();
                case T.QuotedIdent:
                    return ParsePath();
            }
            throw Error($"unexpected '{t.Text}'");
        }

        private QExpr ParseIdentifierStart()
        {
            var t = Peek;
            var upper = t.Text.ToUpperInvariant();
            switch (upper)
            {
                case "TRUE": Next(); return new LiteralNode(true);
                case "FALSE": Next(); return new LiteralNode(false);
                case "NULL": Next(); return new LiteralNode(null);
                case "MISSING": Next(); return new LiteralNode(Collation.Missing);
                case "CASE": Next(); return ParseCase();
                case "ANY" or "SOME" or "EVERY" when PeekAt(1).Kind is T.Ident or T.QuotedIdent:
                    return ParseAnyEvery();
            }
            if (PeekAt(1) is { Kind: T.Symbol, Text: "(" })
            {
                Next();
                Next();
                if (upper == "META")
                {
                    string? alias = null;
                    if (!(Peek is { Kind: T.Symbol, Text: ")" })) alias = Next().Text;
                    Expect(")");
                    if (Accept("."))
                    {
                        var key = Next().Text;
                        var metaKey = key.ToLowerInvariant() switch
                        {
                            "id" => MetaNode.IdKey,
                            "sequence" => MetaNode.SequenceKey,
                            "deleted" => MetaNode.DeletedKey,
                            "revisionid" => MetaNode.RevisionIdKey,
                            "expiration" => "expiration",
                            _ => key,
                        };
                        return new MetaNode(metaKey, alias);
                    }
                    throw Error("META() must be followed by a property");
                }
                var args = new List<QExpr>();
                if (!(Peek is { Kind: T.Symbol, Text: ")" }))
                {
                    do
                    {
                        if (Peek is { Kind: T.Symbol, Text: "*" }) { Next(); args.Add(new StarNode(null)); }
                        else args.Add(ParseExpr());
                    }
                    while (Accept(","));
                }
                Expect(")");
                if (upper == "MATCH")
                {
                    var index = args.Count > 0 ? args[0] switch
                    {
                        PropertyNode p => string.Join('.', p.Path),
                        LiteralNode { Value: string s } => s,
                        _ => null,
                    } : null;
                    if (index == null || args.Count != 2) throw Error("MATCH(index, query) expected");
                    return new MatchNode(index, args[1]);
                }
                return new FunctionNode(upper, args.ToArray());
            }
            return ParsePath();
        }

        /// <summary>identifier ( . identifier | [ index ] )*; a backticked name is one path segment.</summary>
        private QExpr ParsePath()
        {
            var first = Next();
            var path = new List<string> { first.Text };
            if (first.Kind == T.QuotedIdent && PeekAt(0) is not { Kind: T.Symbol, Text: "." } && first.Text.Contains('.'))
            {
                // `a.index` as a whole (MATCH index names): keep the dots.
                return new PropertyNode([first.Text], null);
            }
            while (true)
            {
                if (Accept("."))
                {
                    var seg = Next();
                    if (seg.Kind is not (T.Ident or T.QuotedIdent)) throw Error("expected a property name");
                    path.Add(seg.Text);
                }
                else if (Peek is { Kind: T.Symbol, Text: "[" })
                {
                    Next();
                    var index = ParseExpr();
                    Expect("]");
                    return new IndexNode(new PropertyNode(path.ToArray(), null), index);
                }
                else break;
            }
            return new PropertyNode(path.ToArray(), null);
        }

        private QExpr ParseCase()
        {
            QExpr? subject = null;
            if (!IsKeyword("WHEN")) subject = ParseExpr();
            var cases = new List<(QExpr, QExpr)>();
            while (Accept("WHEN"))
            {
                var when = ParseExpr();
                Expect("THEN");
                cases.Add((when, ParseExpr()));
            }
            QExpr? otherwise = null;
            if (Accept("ELSE")) otherwise = ParseExpr();
            Expect("END");
            return new CaseNode(subject, cases, otherwise);
        }

        private QExpr ParseAnyEvery()
        {
            var word = Next().Text.ToUpperInvariant();
            var kind = word == "EVERY" ? AnyEveryNode.Kind.Every : AnyEveryNode.Kind.Any;
            if (kind == AnyEveryNode.Kind.Any && Accept("AND"))
            {
                Expect("EVERY");
                kind = AnyEveryNode.Kind.AnyAndEvery;
            }
            var variable = Next().Text;
            Expect("IN");
            var array = ParseConcat();
            Expect("SATISFIES");
            var condition = ParseExpr();
            Expect("END");
            return new AnyEveryNode(kind, variable, array, condition);
        }
    }
}

namespace Couchbase.Lite.Query
{
    /// <summary>array[index] (a negative index counts from the end).</summary>
    internal sealed class IndexNode(QExpr array, QExpr index) : QExpr
    {
        public override IEnumerable<QExpr> Children => [array, index];

        public override object? Eval(EvalContext ctx)
        {
            if (array.Eval(ctx) is not List<object?> list || index.Eval(ctx) is not long i) return Collation.Missing;
            if (i < 0) i += list.Count;
            return i >= 0 && i < list.Count ? list[(int)i] : Collation.Missing;
        }
    }
}
