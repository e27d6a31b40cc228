/*
 * Builds the sample bulk request and response payloads shown in the generated OpenAPI docs.
 * ConfigBulkExample adds static factories that wrap configuration resources and keys in
 * DocOperation and DocResult objects. Four schema filters inherit those factories, plus the
 * inherited Configuration and Key builders and the _idSvc id service. Each filter is named by a
 * SwaggerSchemaFilter attribute on one bulk request or response type, and its Apply swaps
 * schema.Example for a sample model converted with ModelToOpenApi.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    // ===============================================

    [ExcludeFromCodeCoverage]
    public class ConfigBulkExample : ConfigExample
    {
        #region Resource
        /// <summary>
        /// Builds a sample operation for API docs; the filter arguments are only meaningful for
        /// Find.
        /// </summary>
        public static DocOperation<ConfigurationResource> ResourceOperation(
                DocOperationType type,
                string id,
                ConfigurationResource doc,
                ConfigurationType? configurationType = null,
                string classId = null,
                string workspace = null)
        {
            // The filter arguments default to null, so Create, Get, Update and Delete samples
            // leave configurationType, classId and workspace unset.
            return new DocOperation<ConfigurationResource>()
            {
                ope = type,
                id = id,
                doc = doc,
                configurationType = configurationType,
                classId = classId,
                workspace = workspace,
            };
        }

        /// <summary>
        /// Builds a sample result for API docs; ids and docs are meant for Find results.
        /// </summary>
        public static DocResult<ConfigurationResource> ResourceResult(
                DocOperationType type,
                string id,
                bool? created, 
                ConfigurationResource doc,
                List<string> ids = null,
                List<ConfigurationResource> docs = null)
        {
            // The ids and docs lists default to null, so every sample except Find passes only id
            // and doc.
            return new DocResult<ConfigurationResource>()
            {
                ope = type,
                id = id,
                created = created,
                doc = doc,
                ids = ids,
                docs = docs,
            };
        }
        #endregion
        #region Key
        /// <summary>
        /// Key operations take no filter arguments, so classId, workspace and configurationType
        /// stay null in every key sample.
        /// </summary>
        public static DocOperation<ConfigurationKey> KeyOperation(
                DocOperationType type,
                string id,
                ConfigurationKey doc)
        {
            return new DocOperation<ConfigurationKey>()
            {
                ope = type,
                id = id,
                doc = doc,
            };
        }

        /// <summary>
        /// This has no list arguments, unlike ResourceResult, because the key samples contain no
        /// Find result.
        /// </summary>
        public static DocResult<ConfigurationKey> KeyResult(
                DocOperationType type, 
                string id, 
                bool? created,
                ConfigurationKey doc)
        {
            return new DocResult<ConfigurationKey>()
            {
                ope = type,
                id = id,
                created = created,
                doc = doc,
            };
        }
        #endregion
    }

    /// <summary>
    /// Replaces the generated schema example with a sample batch covering each configuration
    /// operation.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ConfigurationBulkRequestSchemaFilter : ConfigBulkExample, ISchemaFilter
    {
        /// <summary>
        /// The schema generator calls this for ConfigurationBulkRequest; context is not read.
        /// </summary>
        public void Apply(
                IOpenApiSchema abstSchema,
                SchemaFilterContext context)
        {
            // Only the concrete schema type has a settable Example; other schema references are
            // left untouched.
            if (abstSchema is not OpenApiSchema schema)
                return;

            // The example id comes from the same id service used when records are created, so the
            // sample matches real ids for that user, class and workspace.
            var id = _idSvc.CreateConfigurationId("user1", "class1", "default");
            // The steps run Create, Get, Find, Update, Delete in that order. Create has no id, and
            // the cast gives its null argument a string type for Configuration. Get, Update and
            // Delete share the one id computed above, so they all point at the same record.
            schema.Example = new ConfigurationBulkRequest()
            {
                operations = new()
                {
                    ResourceOperation(DocOperationType.Create, null, Configuration((string)null, "class1", "default", true)),
                    ResourceOperation(DocOperationType.Get, id, null),
                    ResourceOperation(DocOperationType.Find, null, null, ConfigurationType.User, "class1", "default"),
                    ResourceOperation(DocOperationType.Update, id, Configuration("user1", "class1", "default", false)),
                    ResourceOperation(DocOperationType.Delete, id, null),
                },
            }.ModelToOpenApi();
        }
    }

    /// <summary>
    /// Gives ConfigurationBulkResponse an example with one result for each step of the request
    /// sample.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ConfigurationBulkResponseSchemaFilter : ConfigBulkExample, ISchemaFilter
    {
        public void Apply(
                IOpenApiSchema abstSchema,
                SchemaFilterContext context)
        {
  
            // Same guard as the request filter: only a concrete schema can take an example.
            if (abstSchema is not OpenApiSchema schema)
                return;

            // Every result reuses this id and model, so the response sample lines up with the
            // request sample's id.
            var id     = _idSvc.CreateConfigurationId("user1", "class1", "default");
            var model  = Configuration("user1", "class1", "default", false);
            // Find reports its matches as one-element lists that hold this same id and model.
            var ids    = new List<string> { id };
            var models = new List<ConfigurationResource> { model };
            // created stays null in every result, and Delete returns no doc, only the id it
            // removed.
            schema.Example = new ConfigurationBulkResponse()
            {
                results = new()
                { 
                    ResourceResult(DocOperationType.Create, null, null, model),
                    ResourceResult(DocOperationType.Get, id, null, model),
                    ResourceResult(DocOperationType.Find, null, null, null, ids, models),
                    ResourceResult(DocOperationType.Update, id, null, model),
                    ResourceResult(DocOperationType.Delete, id, null, null),
                },
            }.ModelToOpenApi();
        }
    }

    /// <summary>
    /// Gives KeyBulkRequest an example; key samples use the key name as the id, so no id service
    /// call is needed.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class KeyBulkRequestSchemaFilter : ConfigBulkExample, ISchemaFilter
    {
        public void Apply(
                IOpenApiSchema abstSchema,
                SchemaFilterContext context)
        {
            // Skips schema references that cannot carry an example.
            if (abstSchema is not OpenApiSchema schema)
                return;

            // Create carries the document but no id. Update changes key1 from value1 to value2,
            // and Get and Delete name key1 directly.
            schema.Example = new KeyBulkRequest()
            {
                operations = new()
                {
                    KeyOperation(DocOperationType.Create, null, Key("key1", "value1")),
                    KeyOperation(DocOperationType.Get,    "key1", null),
                    KeyOperation(DocOperationType.Update, "key1", Key("key1", "value2")),
                    KeyOperation(DocOperationType.Delete, "key1", null),
                },
            }.ModelToOpenApi();
        }
    }

    /// <summary>
    /// Gives KeyBulkResponse an example that mirrors the four steps of the key request sample.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class KeyBulkResponseSchemaFilter : ConfigBulkExample, ISchemaFilter
    {
        public void Apply(
                IOpenApiSchema abstSchema,
                SchemaFilterContext context)
        {
            // Same guard as the other filters: a schema that is not concrete keeps its generated
            // example.
            if (abstSchema is not OpenApiSchema schema)
                return;

            // Only Update sets created, to false; the other results leave it null. Delete returns
            // no doc, and Get shows value1 while Update shows value2.
            schema.Example = new KeyBulkResponse()
            {
                results = new()
                {
                    KeyResult(DocOperationType.Create, "key1", null, Key("key1", "value1")),
                    KeyResult(DocOperationType.Get,    "key1", null, Key("key1", "value1")),
                    KeyResult(DocOperationType.Update, "key1", false, Key("key1", "value2")),
                    KeyResult(DocOperationType.Delete, "key1", null, null),
                },
            }.ModelToOpenApi();
        }
    }
}
