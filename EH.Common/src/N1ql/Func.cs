/*
 * Wraps N1QL function calls as expressions. CONTAINS, ARRAY_CONTAINS and MATCH give condition
 * expressions, while COUNT, ARRAY_COUNT and RANK give value expressions.
 */
namespace CYLAREX.EDIUS.Hub.N1ql
{
    public static class N1qlFunction
    {
        public static IN1qlExpr Contains(IN1qlExpr expr, IN1qlExpr substring)
        {
            // Both arguments must be N1qlValueExpr instances, or the as-cast yields null and
            // reading Statement throws; Count, by contrast, accepts any expression.
            return new N1qlCondExpr($"CONTAINS({(expr as N1qlValueExpr).Statement}, {(substring as N1qlValueExpr).Statement})");
        }

        public static IN1qlExpr Count(IN1qlExpr expr)
        {
            return new N1qlValueExpr("COUNT(" + expr.Statement + ")");
        }

    }

    public static class N1qlArrayFunction
    {
        public static IN1qlExpr Contains(IN1qlExpr expr, IN1qlExpr value)
        {
            return new N1qlCondExpr($"ARRAY_CONTAINS({(expr as N1qlValueExpr).Statement}, {(value as N1qlValueExpr).Statement})");
        }

        public static IN1qlExpr Length(IN1qlExpr expr)
        {
            return new N1qlValueExpr("ARRAY_COUNT(" + (expr as N1qlValueExpr).Statement + ")");
        }

    }

    public static class N1qlFullTextFunction
    {
        public static IN1qlExpr Match(string indexName, string query)
        {
            // The index name goes into backticks unescaped, while the query is null-safe and has
            // its single quotes doubled. So Match("idx", "it's") gives "MATCH(`idx`,'it''s')".
            return new N1qlCondExpr($"MATCH(`{indexName}`,'{N1ql.EscapeStringValue(query ?? string.Empty)}')");
        }

        public static IN1qlExpr Match(string indexName, string alias, string query)
        {
            if (!string.IsNullOrEmpty(alias))
            {
                // A single pair of backticks encloses the alias and the index together, as in
                // `a.idx`; a null or empty alias falls back to the plain form.
                return new N1qlCondExpr($"MATCH(`{alias}.{indexName}`,'{N1ql.EscapeStringValue(query ?? string.Empty)}')");
            }

            return new N1qlCondExpr($"MATCH(`{indexName}`,'{N1ql.EscapeStringValue(query ?? string.Empty)}')");
        }

        public static IN1qlExpr Match(IN1qlExpr index, string query)
        {
            return new N1qlCondExpr($"MATCH({index.Statement},'{N1ql.EscapeStringValue(query ?? string.Empty)}')");
        }

        public static IN1qlExpr Rank(string indexName)
        {
            // The index name goes in as given, with no backticks.
            return new N1qlValueExpr("RANK(" + indexName + ")");
        }
    }
}
