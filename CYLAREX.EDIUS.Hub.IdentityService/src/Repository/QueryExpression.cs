/*
 * Query description with no state; Config returns a fresh empty instance.
 */
namespace CYLAREX.EDIUS.Hub.Repository
{
    public class QueryExpression
    {
        public static QueryExpression Config()
        {
            return new QueryExpression();
        }
    }
}
