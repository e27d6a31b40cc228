/*
 * Gives the User schema in the API documentation a fixed example. UserExample builds a new User
 * with set id, revision, timestamps and name, and UserSchemaFilter inherits it to assign that
 * model, converted by ModelToOpenApi, as the schema example.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Example for <see cref="User"/>
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UserExample
    {
        #pragma warning disable CA1822 // Mark members as static
        /// <inheritdoc cref="User"/>
        public User User() => new()
        {
            id = "S-1-5-21-X-Y-Z",
            rev = "2-123456",
            created = new DateTime(2021, 7, 1, 9, 0, 0),
            modified = new DateTime(2021, 8, 1, 9, 0, 0),
            name = "DOMAIN\\user1"
        };
        #pragma warning restore CA1822 // Mark members as static
    }
    /// <summary>
    /// <inheritdoc cref="User"/>
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UserSchemaFilter : UserExample, ISchemaFilter
    {
        /// <inheritdoc cref="User"/>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // A schema that is not a concrete OpenApiSchema is skipped.
            if (abstSchema is OpenApiSchema schema)
            {
                // The User timestamps are built without a DateTimeKind, so they are Unspecified,
                // unlike the UTC sample time used by the queue examples.
                schema.Example = User().ModelToOpenApi();
            }
        }
    }
}
