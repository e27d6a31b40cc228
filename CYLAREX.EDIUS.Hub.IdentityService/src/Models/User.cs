/*
 * Defines the User-typed bulk request and response classes and attaches a Swagger schema filter to
 * each that puts an example payload on the generated schema. A shared example base supplies
 * helpers that build operation and result objects; each filter assembles a small example model and
 * converts it with ModelToOpenApi.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.SwaggerGen;
namespace CYLAREX.EDIUS.Hub.Models
{    
    [SwaggerSchemaFilter(typeof(UserBulkRequestSchemaFilter))]
    public class UserBulkRequest : BulkRequest<User> { }

    [SwaggerSchemaFilter(typeof(UserBulkResponseSchemaFilter))]
    public class UserBulkResponse : BulkResponse<User> { }
    
    [ExcludeFromCodeCoverage]
    public class UserBulkExample : UserExample
    {
        /// <summary>
        /// Builds one request operation from its type, id and document, leaving revision and patch
        /// unset.
        /// </summary>
        public static DocOperation<User> DocOperation(DocOperationType type, string id, User doc) =>
            new DocOperation<User> { ope = type, id = id, doc = doc };

        /// <summary>
        /// Builds one result entry; ids and docs are optional and default to null for
        /// single-document results.
        /// </summary>
        public static DocResult<User> DocResult(DocOperationType type, string id, bool? created, User doc, List<string>? ids = null, List<User>? docs = null) =>
            new DocResult<User> { ope = type, id = id, created = created, doc = doc, ids = ids, docs = docs };
    }

    [ExcludeFromCodeCoverage]
    public class UserBulkRequestSchemaFilter : UserBulkExample, ISchemaFilter
    {
        public void Apply(Microsoft.OpenApi.IOpenApiSchema abstSchema, SchemaFilterContext context) 
        {
            // Only a concrete OpenApiSchema gets an example; any other IOpenApiSchema passes
            // through unchanged.
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema) 
            {
                // The request example holds a single Get operation with a sample id and no
                // document.
                schema.Example = new UserBulkRequest
                {
                    operations = new List<DocOperation<User>>
                    {
                        DocOperation(DocOperationType.Get, "S-1-5-21-X-Y-Z", null)
                    }
                }.ModelToOpenApi();
            }
        }
    }

    [ExcludeFromCodeCoverage]
    public class UserBulkResponseSchemaFilter : UserBulkExample, ISchemaFilter
    {
        public void Apply(Microsoft.OpenApi.IOpenApiSchema abstSchema, SchemaFilterContext context) 
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema) 
            {
                // Mirrors the request example: one Get result with created left null and a
                // document from the User() helper.
                schema.Example = new UserBulkResponse
                {
                    results = new List<DocResult<User>>
                    {
                        DocResult(DocOperationType.Get, "S-1-5-21-X-Y-Z", null, User())
                    }
                }.ModelToOpenApi();
            }
        }
    }
}
