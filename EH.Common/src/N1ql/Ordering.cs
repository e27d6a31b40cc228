/*
 * Builds ORDER BY terms: Expression or Property gives a term that can be used as it is, and
 * Ascending or Descending appends the direction.
 */
namespace CYLAREX.EDIUS.Hub.N1ql
{
    public class IN1qlOrdering : IN1qlStatement
    {
        internal IN1qlOrdering(string s) : base(s) { }
    }

    public class IN1qlSortOrder : IN1qlOrdering
    {
        internal IN1qlSortOrder(string s) : base(s) { }

        public IN1qlOrdering Ascending()
        {
            return new IN1qlOrdering(Statement + " ASC");
        }

        public IN1qlOrdering Descending()
        {
            return new IN1qlOrdering(Statement + " DESC");
        }
    }

    public static class N1qlOrdering
    {
        public static IN1qlSortOrder Expression(IN1qlExpr expr)
        {
            return new IN1qlSortOrder(expr.Statement);
        }

        public static IN1qlSortOrder Property(string property)
        {
            // Property("_id").Descending() gives "`_id` DESC", with the name escaped by
            // EscapeProperty.
            return new IN1qlSortOrder(N1ql.EscapeProperty(property));
        }
    }
}
