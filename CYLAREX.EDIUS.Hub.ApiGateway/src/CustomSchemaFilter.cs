/*
 * Schema filter that calls the shared RemoveSchema on schemas generated for Ocelot types. All
 * other schemas go through the base filter unchanged.
 */
using Microsoft.OpenApi;
using CYLAREX.EDIUS.Hub.Models;
using System;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class CustomSchemaFilter : SwaggerSchemaFilter
    {
        public override void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            OpenApiSchema schema = abstSchema as OpenApiSchema;
            // A schema that is not a concrete OpenApiSchema, such as a reference, gives null here
            // and goes to the base filter, even for an Ocelot type.
            if (schema is not null && context.Type.FullName.StartsWith("Ocelot."))
            {
                SwaggerDocumentFilter.RemoveSchema(schema);
            }
            else
            {
                base.Apply(abstSchema, context);
            }
        }
    }
}
