/*
 * Defines the JSON shapes for bulk document requests and responses. A request carries a list of
 * operations, each naming its operation type plus the id, revision, patch or document that
 * operation needs. A response carries a list of results. The non-generic DocOperation and
 * DocResult interfaces let code handle operations and results without knowing the document type.
 * Results also hold repository operation results that are kept out of both JSON and the Swagger
 * schema. The closing subclasses bind the generic shapes to configurations and keys, each with its
 * own Swagger schema filter.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.SwaggerGen;
using SwaggerIgnoreAttribute = Swashbuckle.AspNetCore.Annotations.SwaggerIgnoreAttribute;

namespace CYLAREX.EDIUS.Hub.ConfigStore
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
    }

    // ===============================================

    public class DocOperation<T> : DocOperation
    {
        public DocOperationType ope { get; set; }
        public string id { get; set; }
        public string rev { get; set; }
        public ConfigurationType? configurationType { get; set; }
        public string classId { get; set; }
        [JsonPropertyName("environment")]
        public string workspace { get; set; }
        /// <summary>
        /// Left as a raw JsonElement, the type that IBatchContext.PatchDocument takes; null when
        /// the request has no patch.
        /// </summary>
        public System.Text.Json.JsonElement? patch { get; set; }

        public T doc { get; set; }
    }

    public class BulkRequest<T>
    {
        public List<DocOperation<T>> operations { get; set; }
    }

    // ===============================================

    public interface DocResult : DocOperation
    {
        IDbOperationResult repoResult { get; set; }
        List<IDbOperationResult> repoResults { get; set; }
    }
    
    public class DocResult<T> : DocResult
    {
        public DocOperationType ope { get; set; }
        public string id { get; set; }
        /// <summary>
        /// Plural counterparts of id and doc, for results that carry several ids or documents.
        /// </summary>
        public List<string> ids { get; set; }
        public bool? created { get; set; }

        public T doc { get; set; }
        public List<T> docs { get; set; }


        /// <summary>
        /// For server-side use only: JsonIgnore keeps it out of responses and SwaggerIgnore keeps
        /// it out of the generated schema.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public IDbOperationResult repoResult { get; set; }

        [SwaggerIgnore]
        [JsonIgnore]
        public List<IDbOperationResult> repoResults { get; set; }
    }

    public class BulkResponse<T>
    {
        public List<DocResult<T>> results { get; set; }
    }

    // ===============================================

    [SwaggerSchemaFilter(typeof(ConfigurationBulkRequestSchemaFilter))]
    public class ConfigurationBulkRequest : BulkRequest<ConfigurationResource> { }
    
    [SwaggerSchemaFilter(typeof(ConfigurationBulkResponseSchemaFilter))]
    public class ConfigurationBulkResponse : BulkResponse<ConfigurationResource> {}


    [SwaggerSchemaFilter(typeof(KeyBulkRequestSchemaFilter))]
    public class KeyBulkRequest : BulkRequest<ConfigurationKey> { }

    [SwaggerSchemaFilter(typeof(KeyBulkResponseSchemaFilter))]
    public class KeyBulkResponse : BulkResponse<ConfigurationKey> { }
}
