/*
 * Builds the FROM source of a N1QL query as text. N1qlDataSource starts from the whole database
 * ("_"), a collection name or an expression. Each step returns a new object whose Statement
 * extends the previous one.
 */
namespace CYLAREX.EDIUS.Hub.N1ql
{
    public class IN1qlDataSource : IN1qlStatement
    {
        internal IN1qlDataSource(string s) : base(s) { }

        public IN1qlDataSourceAs Unnest(IN1qlDataSource source)
        {
            return new IN1qlDataSourceAs(Statement +" UNNEST "+ source.Statement);
        }
    }
   
    public class IN1qlDataSourceAs : IN1qlDataSource
    {
        internal IN1qlDataSourceAs(string s) : base(s) { }

        /// <summary>
        /// The alias is escaped, so As("my_alias") on Database() gives "_ AS `my_alias`"; a null
        /// alias leaves the source without one.
        /// </summary>
        public IN1qlDataSource As(string alias)
        {
            if (alias == null)
                return new IN1qlDataSource(Statement);
            return new IN1qlDataSource(Statement + " AS " + N1ql.EscapeProperty(alias));
        }
    }

    public static class N1qlDataSource
    {
        public static IN1qlDataSourceAs Database()
        {
            return new IN1qlDataSourceAs("_");
        }

        public static IN1qlDataSourceAs Collection(string collectionName)
        {
            return new IN1qlDataSourceAs(N1ql.EscapeProperty(collectionName));
        }

        public static IN1qlDataSourceAs Expression(IN1qlExpr expr)
        {
            return new IN1qlDataSourceAs(expr.Statement);
        }
    }
}
