/*
 * Builds JOIN clauses as text: InnerJoin or LeftOuterJoin puts the keyword before a data source,
 * and On or OnKeys appends its condition. For example, InnerJoin(ds).On(cond) gives "JOIN <ds> ON
 * <cond>".
 */
namespace CYLAREX.EDIUS.Hub.N1ql
{
    public class IN1qlJoin : IN1qlStatement
    {
        internal IN1qlJoin(string s) : base(s) { }
    }

    public class IN1qlJoinOn : IN1qlJoin
    {
        internal IN1qlJoinOn(string s) : base(s) { }

        /// <summary>
        /// Returns an IN1qlJoin, so a second ON cannot be chained; an IN1qlJoinOn can also be used
        /// as it is, with no condition.
        /// </summary>
        public IN1qlJoin On(IN1qlExpr expr)
        {
            return new IN1qlJoin(Statement + " ON " + expr.Statement);
        }

        public IN1qlJoin OnKeys(IN1qlExpr expr)
        {
            return new IN1qlJoin(Statement + " ON KEYS " + expr.Statement);
        }
    }

    public static class N1qlJoin
    {
        public static IN1qlJoinOn InnerJoin(IN1qlDataSource dataSource)
        {
            return new IN1qlJoinOn("JOIN " + dataSource.Statement);
        }

        public static IN1qlJoinOn LeftOuterJoin(IN1qlDataSource dataSource)
        {
            return new IN1qlJoinOn("LEFT JOIN " + dataSource.Statement);
        }
    }
}
