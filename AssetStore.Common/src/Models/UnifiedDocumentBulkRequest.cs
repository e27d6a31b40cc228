/*
 * Shared shapes for bulk document work. Each operation names a DocOperationType, and a result adds
 * the repository outcomes. A bulk request yields its operations as an enumerable sequence.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public interface DocOperation
    {
        DocOperationType ope { get; set; }
    }

    public enum DocOperationType
    {
        Get,
        Create,
        Update,
        Patch,
        Delete,
        Find,
        FindOrCreate,
    }

    public interface DocResult : DocOperation
    {
        /// <summary>
        /// A result can carry one repository outcome, a list of them, and a separate list for alias
        /// writes.
        /// </summary>
        Repository.IDbOperationResult repoResult { get; set; }
        List<Repository.IDbOperationResult> repoResults { get; set; }
        List<Repository.IDbOperationResult> aliasRepoResults { get; set; }
    }

    public class BulkResponse<T>
    {
        public List<DocResult<T>> results { get; set; }
    }

    public interface BulkRequest<T>
    {
        IEnumerable<DocOperation<T>> GetDocOperations();
    }
}
