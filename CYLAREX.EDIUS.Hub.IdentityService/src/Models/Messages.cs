/*
 * Shapes for document operations. DocOperationType currently has only Get. DocOperation carries
 * that type in ope, and DocResult adds a single repository result plus a list of results.
 */
using CYLAREX.EDIUS.Hub.Repository;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum DocOperationType
    {
        Get,
    }

    public interface DocOperation
    {
        DocOperationType ope { get; set; }
    }
    
    public interface DocResult : DocOperation
    {
        IDbOperationResult repoResult { get; set; }
        List<IDbOperationResult> repoResults { get; set; }
    }

}
