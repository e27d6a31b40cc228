using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.Linq.Expressions;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class QueryExpression
    {
        /// <summary>
        /// Returns a fresh instance on every call; nothing is shared between callers.
        /// </summary>
        public static QueryExpression Config() => new QueryExpression();
    }
}
