/*
 * Builds configuration examples for several schema filters from one base class. ConfigExample
 * creates keys with Key, bundles four sample keys with Keys, and wraps them in a user
 * configuration with Configuration. The request flag passed to Configuration decides whether
 * server-owned fields are filled. Each derived filter uses one of these outputs for the full
 * resource, the request body, a single key or a key patch request.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ExcludeFromCodeCoverage]
    public class ConfigExample : CommonExample
    {
        /// <summary>
        /// Configuration IDs are derived from the user, class and workspace passed to
        /// Configuration.
        /// </summary>
        protected readonly IIDService _idSvc = new ExampleIDService();

        public ConfigurationKey Key(string key, object? value)
        {
            var k = new ConfigurationKey();
            // A null value leaves the key's value unset, which the Remove patch example relies on
            // to send only a key name.
            if (key != null) k.key = key;
            if (value != null) k.value = value.ObjectToJsonElement();
            return k;
        }

        /// <summary>
        /// One key each holds a string, a number, a boolean and an empty object, showing different
        /// JSON value kinds in one list.
        /// </summary>
        public List<ConfigurationKey> Keys()
            => [Key("key1", "value1"), Key("key2", 1), Key("key3", true), Key("key4", new {} ) ];

        public ConfigurationResource Configuration(string user, string classId, string workspace, bool request)
        {
            var r = new ConfigurationResource();
            // For request bodies the id, revision, timestamps and user stay unset, leaving them to
            // the response resource; class, workspace, type and keys are set in both cases.
            if (!request){
                r.id         = _idSvc.CreateConfigurationId(user, classId, workspace);
                r.rev        = "";
                r.created    = new DateTime(2021, 7, 1, 9, 0, 0);
                r.modified   = new DateTime(2021, 7, 1, 9, 0, 0);
                r.user       = user;
            }
            r.configurationType = ConfigurationType.User;
            r.classId       = classId;
            r.workspace     = workspace;
            r.keys = Keys();
            return r;
        }
    }
    #region ConfigurationSchemaFilter
    [ExcludeFromCodeCoverage]
    public class ConfigurationSchemaFilter : ConfigExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
                schema.Example = Configuration("user1", "class1", "default", false).ModelToOpenApi();
        }
    }
    #endregion

    #region ConfigurationRequestSchemaFilter
    [ExcludeFromCodeCoverage]
    public class ConfigurationRequestSchemaFilter : ConfigExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
                schema.Example = Configuration("user1", "class1", "default", true).ModelToOpenApi();
        }
    }
    #endregion
    #region KeySchemaFilter
    [ExcludeFromCodeCoverage]
    public class KeySchemaFilter : ConfigExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
                schema.Example = Key("key1", "value1").ModelToOpenApi();
        }
    }
    #endregion

    #region KeyArrayPatchRequestFilter
    [ExcludeFromCodeCoverage]
    public class KeyArrayPatchRequestFilter : ConfigExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // The patch example upserts key2 with a new value and removes key3 by name only.
            if (abstSchema is OpenApiSchema schema) schema.Example = new KeyArrayPatchRequest
            {
                rev = "string",
                patches = new List<ArrayPatch<ConfigurationKey>>
                {
                    new() { ope = ArrayPatchOperation.Upsert, value = Key("key2", "value2")},
                    new() { ope = ArrayPatchOperation.Remove, value = Key("key3", null) },
                }
            }.ModelToOpenApi();
        }
    }
    #endregion

    #region KeyArrayPatchResultFilter
    [ExcludeFromCodeCoverage]
    public class KeyArrayPatchResultFilter : ISchemaFilter
    {
        public void Apply(IOpenApiSchema schema, SchemaFilterContext context)
        {
        }
    }
    #endregion
}
