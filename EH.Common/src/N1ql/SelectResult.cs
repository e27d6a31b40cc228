/*
 * Builds SELECT result terms as text: All gives "*", and Expression and Property wrap an
 * expression or an escaped property. Each step returns a new object that extends the Statement.
 */
namespace CYLAREX.EDIUS.Hub.N1ql
{
    public class IN1qlSelectResult : IN1qlStatement
    {
        internal IN1qlSelectResult(string s) : base(s) { }
    }
    public class IN1qlSelectResultFrom : IN1qlSelectResult
    {
        internal IN1qlSelectResultFrom(string s) : base(s) { }

        public IN1qlSelectResult From(string alias)
        {
            if (alias == null)
                return new IN1qlSelectResult(Statement);
            // Puts the alias in front unescaped, so From("d") gives "d.*"; a null alias keeps "*".
            return new IN1qlSelectResult(alias + "." + Statement);
        }
    }

    public class IN1qlSelectResultAs : IN1qlSelectResult
    {
        internal IN1qlSelectResultAs(string s) : base(s) { }

        public IN1qlSelectResult As(string alias)
        {
            if (alias == null)
                return new IN1qlSelectResult(Statement);
            // Unlike As on a data source, this alias is not escaped.
            return new IN1qlSelectResult(Statement + " AS " + alias);
        }

        public IN1qlSelectResultAs Distinct()
        {
            // The result stays an IN1qlSelectResultAs so As can follow:
            // Property("name").Distinct().As("n") gives "DISTINCT name AS n".
            return new IN1qlSelectResultAs("DISTINCT " + Statement);
        }
    }

    public static class N1qlSelectResult
    {
        public static IN1qlSelectResultFrom All()
        {
            return new IN1qlSelectResultFrom("*");
        }

        public static IN1qlSelectResultAs Expression(IN1qlExpr expr)
        {
            return new IN1qlSelectResultAs(expr.Statement);
        }

        public static IN1qlSelectResultAs Property(string property)
        {
            return new IN1qlSelectResultAs(N1ql.EscapeProperty(property));
        }
    }
}
