/*
 * Defines the request and response shapes for bulk operations on configuration resources and keys,
 * plus the Swagger examples shown for them. A request is a list of DocOperation<T>, each naming an
 * operation type with the ID, revision, JSON patch, document or filters it needs. A response is a
 * list of DocResult<T> carrying matching IDs, documents and a created flag. Repository results
 * travel on each result for server use but are hidden from JSON and the schema. The non-generic
 * subclasses give each bulk body a concrete type, and a schema filter attaches an example to it,
 * built from the ConfigBulkExample helpers.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;
using System.Diagnostics.CodeAnalysis;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// In the examples, Find carries filter fields and no ID, while Get, Update and Delete name an
    /// ID.
    /// </summary>
    public enum DocOperationType
    {
        Get,
        Create,
        Update,
        Patch,
        Delete,
        Find
    }

    /// <summary>
    /// Exposes only the operation type, so code can read it without knowing the document type T.
    /// </summary>
    public interface DocOperation
    {
        public DocOperationType ope { get; set; }
    }

    /// <summary>
    /// Fields an operation does not use stay null, as in the examples below.
    /// </summary>
    public class DocOperation<T> : DocOperation
    {
        public DocOperationType ope { get; set; }
        public string? id { get; set; }
        public string? rev { get; set; }
        // 検索条件として、コンフィグレーションクラスを指定できる。
        public ConfigurationType? configurationType { get; set; }
        public string? classId { get; set; }
        /// <summary>
        /// Serialized as "environment", matching QueryExpression.environment, while the C# name
        /// stays workspace.
        /// </summary>
        [JsonPropertyName("environment")]
        public string? workspace { get; set; }
        /// <summary>
        /// Raw JSON patch body, kept as a JsonElement so it is not bound to T;
        /// IBatchContext.PatchDocument takes the same type.
        /// </summary>
        public JsonElement? patch { get; set; }
        public T? doc { get; set; }
    }

    public class BulkRequest<T>
    {
        public List<DocOperation<T>>? operations { get; set; }
    }


    /// <summary>
    /// Adds the repository results to the operation view, so they can be read without knowing T.
    /// </summary>
    public interface DocResult : DocOperation
    {
        public IDbOperationResult? repoResult { get; set; }
        public List<IDbOperationResult>? repoResults { get; set; }
    }

    /// <summary>
    /// One entry of a bulk response: single-document operations fill id and doc, and Find fills ids
    /// and docs, as the examples show.
    /// </summary>
    public class DocResult<T> : DocResult
    {
        public DocOperationType ope { get; set; }
        public string? id { get; set; }
        public List<string>? ids { get; set; }
        /// <summary>
        /// Nullable; in the examples only the key Update result sets it, to false.
        /// </summary>
        public bool? created { get; set; }
        public T? doc { get; set; }
        public List<T>? docs { get; set; }

        /// <summary>
        /// These are for server-side use: JsonIgnore keeps them out of the response body and
        /// SwaggerIgnore keeps them out of the documented schema.
        /// </summary>
        [JsonIgnore]
        [SwaggerIgnore]
        public IDbOperationResult? repoResult { get; set; }

        [JsonIgnore]
        [SwaggerIgnore]
        public List<IDbOperationResult>? repoResults { get; set; }
    }

    public class BulkResponse<T>
    {
        public List<DocResult<T>>? results { get; set; }

    }

    /// <summary>
    /// Concrete request type for configuration resources; the attribute makes Swashbuckle run
    /// ConfigurationBulkRequestSchemaFilter on its schema.
    /// </summary>
    [SwaggerSchemaFilter(typeof(ConfigurationBulkRequestSchemaFilter))]
    public class ConfigurationBulkRequest : BulkRequest<ConfigurationResource>{}

    [SwaggerSchemaFilter(typeof(ConfigurationBulkResponseSchemaFilter))]
    public class ConfigurationBulkResponse : BulkResponse<ConfigurationResource>{
    }

    /// <summary>
    /// The key request and response types follow the same pattern with their own filters.
    /// </summary>
    [SwaggerSchemaFilter(typeof(KeyBulkRequestSchemaFilter))]
    public class KeyBulkRequest : BulkRequest<ConfigurationKey>{}

    [SwaggerSchemaFilter(typeof(KeyBulkResponseSchemaFilter))]
    public class KeyBulkResponse : BulkResponse<ConfigurationKey>{
    }


    /// <summary>
    /// Static factories that build example operations and results, using Configuration, Key and
    /// _idSvc inherited from ConfigExample. Optional arguments default to null, so each example
    /// sets only the fields its operation uses.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ConfigBulkExample : ConfigExample
    {
        public static DocOperation<ConfigurationResource> ResourceOperation(DocOperationType type, string? id, ConfigurationResource? doc, 
                ConfigurationType? configurationType = null, string? classId = null, string? workspace = null) => new()
        {
            ope = type,
            id = id,
            doc = doc,
            configurationType = configurationType,
            classId = classId,
            workspace = workspace,
        };
        public static DocResult<ConfigurationResource> ResourceResult(DocOperationType type, string? id, bool? created, 
                ConfigurationResource? doc, List<string>? ids = null, List<ConfigurationResource>? docs = null) => new()
        {
            ope = type,
            id = id,
            created = created,
            doc = doc,
            ids = ids,
            docs = docs,
        };
        /// <summary>
        /// Key operations take no filter fields, unlike ResourceOperation.
        /// </summary>
        public static DocOperation<ConfigurationKey> KeyOperation(DocOperationType type, string? id, ConfigurationKey? doc) => new()
        {
            ope = type,
            id = id,
            doc = doc,
        };
        public static DocResult<ConfigurationKey> KeyResult(DocOperationType type, string? id, bool? created, ConfigurationKey? doc) => new()
        {
            ope = type,
            id = id,
            created = created,
            doc = doc,
        };
    }

    [ExcludeFromCodeCoverage]
    public class ConfigurationBulkRequestSchemaFilter : ConfigBulkExample, ISchemaFilter
    {
        /// <summary>
        /// Only a concrete OpenApiSchema receives an example; any other IOpenApiSchema is left as
        /// is. Get, Update and Delete share one ID, built with the same CreateConfigurationId call
        /// ModelService uses, for user1, class1 and default. Create leaves id null because
        /// SetupNewConfig rejects a preset ID.
        /// </summary>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context){
            if(abstSchema is OpenApiSchema schema){
                string id = _idSvc.CreateConfigurationId("user1", "class1", "default");
                schema.Example = new ConfigurationBulkRequest() {
                    operations = [
                        ConfigBulkExample.ResourceOperation(DocOperationType.Create, null, Configuration(null, "class1", "default", true)),
                        ConfigBulkExample.ResourceOperation(DocOperationType.Get, id, null),
                        ConfigBulkExample.ResourceOperation(DocOperationType.Find, null, null, configurationType: ConfigurationType.User, classId: "class1", workspace: "default"),
                        ConfigBulkExample.ResourceOperation(DocOperationType.Update, id, Configuration("user1", "class1", "default", false)),
                        ConfigBulkExample.ResourceOperation(DocOperationType.Delete, id, null),
                    ]
                }.ModelToOpenApi();
            }
        }
    }

    [ExcludeFromCodeCoverage]
    public class ConfigurationBulkResponseSchemaFilter : ConfigBulkExample, ISchemaFilter{
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context){
            if(abstSchema is OpenApiSchema schema){
                // The same document appears on each single-document result. Find returns both the
                // ID list and the document list, and Delete returns no document.
                string id = _idSvc.CreateConfigurationId("user1", "class1", "default");
                ConfigurationResource doc = Configuration("user1", "class1", "default", false);
                List<string> ids = [ id ];
                List<ConfigurationResource> docs = [ doc ];
                schema.Example = new ConfigurationBulkResponse() {
                    results = [
                        ConfigBulkExample.ResourceResult(DocOperationType.Create, null, null, doc),
                        ConfigBulkExample.ResourceResult(DocOperationType.Get, id, null, doc),
                        ConfigBulkExample.ResourceResult(DocOperationType.Find, null, null, null, ids, docs),
                        ConfigBulkExample.ResourceResult(DocOperationType.Update, id, null, doc),
                        ConfigBulkExample.ResourceResult(DocOperationType.Delete, id, null, null),
                    ]
                }.ModelToOpenApi();
            }
        }
    }

    [ExcludeFromCodeCoverage]
    public class KeyBulkRequestSchemaFilter : ConfigBulkExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context){
            if(abstSchema is OpenApiSchema schema){
                // Key operations identify a key by its name, so id is "key1" for Get, Update and
                // Delete, and null for Create, whose key comes from the document.
                schema.Example = new KeyBulkRequest() {
                    operations = [
                        ConfigBulkExample.KeyOperation(DocOperationType.Create, null, Key("key1", "value1")),
                        ConfigBulkExample.KeyOperation(DocOperationType.Get, "key1", null),
                        ConfigBulkExample.KeyOperation(DocOperationType.Update, "key1", Key("key1", "value2")),
                        ConfigBulkExample.KeyOperation(DocOperationType.Delete, "key1", null),
                    ]
                }.ModelToOpenApi();
            }
        }
    }

    [ExcludeFromCodeCoverage]
    public class KeyBulkResponseSchemaFilter : ConfigBulkExample, ISchemaFilter{
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context){
            if(abstSchema is OpenApiSchema schema){

                // Unlike the configuration response, every key result echoes the key name as id,
                // including Create.
                schema.Example = new KeyBulkResponse() {
                    results = [
                        ConfigBulkExample.KeyResult(DocOperationType.Create, "key1", null, Key("key1", "value1")),
                        ConfigBulkExample.KeyResult(DocOperationType.Get, "key1", null, Key("key1", "value1")),
                        ConfigBulkExample.KeyResult(DocOperationType.Update, "key1", false, Key("key1", "value2")),
                        ConfigBulkExample.KeyResult(DocOperationType.Delete, "key1", null, null),
                    ]

                }.ModelToOpenApi();
            }
        }
    }
}
