/*
 * Shapes the bulk response: one result per operation, carrying either a single id and document or
 * lists of them, plus a nullable created flag.
 */
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.Models
{
    public class DocResult<T> : DocResult, DocOperation
    {
        public DocOperationType ope { get; set; }
        public string? id { get; set; } = null;
        public List<string>? ids { get; set; } = null;
        public bool? created { get; set; } = null;
        public T? doc { get; set; }
        public List<T>? docs { get; set; }

        /// <summary>
        /// Repository results stay on the object for server-side use but are left out of both JSON
        /// serialization and the generated Swagger schema.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public IDbOperationResult? repoResult { get; set; }

        [SwaggerIgnore]
        [JsonIgnore]
        public List<IDbOperationResult>? repoResults { get; set; }
    }

    public class BulkResponse<T> 
    {
        public List<DocResult<T>>? results { get; set; }
    }
}
