using CYLAREX.EDIUS.Hub;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// <inheritdoc/> for <see cref="MetadataPropArrayPatchRequest"/> type.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MetadataPropArrayPatchRequestFilter : MetadataExample, ISchemaFilter
    {
        /// <summary>
        /// Applies the mapper-compatible example to the schema whilst preserving the swagger schema modifications
        /// </summary>
        /// <param name="abstSchema">The schema</param>
        /// <param name="context">Schema filter context</param>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // The pattern match skips any schema that is not a concrete OpenApiSchema, such as a
            // reference, so the example is set only on schemas whose Example property can be
            // written.
            if (abstSchema is OpenApiSchema schema)
            {
                // The example shows one removal and one addition in the same request, so the docs
                // show that a single patch list can mix operations.
                var patch = new MetadataPropArrayPatchRequest()
                {
                    rev = "1-0d4ef6a7ab6a42969a34319c12da02a3",
                    patches =
                    [
                        new ()
                        {
                            // The removal entry carries only a key, built through BuildMdProp with
                            // no type or value, which is all a removal needs to identify its
                            // target.
                            ope = ArrayPatchOperation.Remove,
                            value = BuildMdProp("metadata-key-0")
                        },
                        new()
        {
            ope = ArrayPatchOperation.Upsert,
            value = BuildMdProp("metadata-key-1", MetadataType.Int32, 1)
        }
                    ]
                };
                // ModelToOpenApi turns the model into an OpenAPI node, so the example is
                // serialised the same way the model is at runtime rather than being written as raw
                // JSON.
                schema.Example = patch.ModelToOpenApi();
            }
        }

    }
    /// <summary>
    /// <inheritdoc/> for <see cref="MetadataPropArrayPatchResult"/> type.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MetadataPropArrayPatchResultFilter : MetadataExample, ISchemaFilter
    {
        /// <summary>
        /// Applies the mapper-compatible example to the schema whilst preserving the swagger schema modifications
        /// </summary>
        /// <param name="abstSchema">The schema</param>
        /// <param name="context">Schema filter context</param>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                // The result revision starts with 2 while the request example starts with 1, which
                // pairs this result with that request as the next revision of the same document.
                var patchRes = new MetadataPropArrayPatchResult()
                {
                    rev = "2-70c7c8a56c3740d9842e05e39e78046e",
                    results =
                    [
                        BuildMdProp("metadata-key-1", MetadataType.Int32, 1)
                    ]
                };
                // Only the added entry appears in results, matching the addition made in the
                // request example.
                schema.Example = patchRes.ModelToOpenApi();
            }
        }

    }

    /// <summary>
    /// <inheritdoc/> for <see cref="MetadataSchemaArrayPatchRequest"/> type.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MetadataSchemaArrayPatchRequestFilter : MetadataExample, ISchemaFilter
    {


        /// <summary>
        /// Applies the mapper-compatible example to the schema whilst preserving the swagger schema modifications
        /// </summary>
        /// <param name="abstSchema">The schema</param>
        /// <param name="context">Schema filter context</param>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // As in the other filters, only concrete schemas take an example; references are left
            // unchanged.
            if (abstSchema is OpenApiSchema schema)
            {
                // SchemaRevision and the MetadataSchema_ builders come from MetadataExample, so
                // these docs use the same samples as the other metadata examples.
                var patch = new MetadataSchemaArrayPatchRequest()
                {
                    rev = SchemaRevision,
                    patches =
                    [
                        new ()
                        {
                            ope = ArrayPatchOperation.Remove,
                            value = BuildMetadataSchema("metadata-key-0")
                        },
                        new()
                        {
                            ope = ArrayPatchOperation.Upsert,
                            value = MetadataSchema_1()

                        },
                        new()
                        {
                            ope = ArrayPatchOperation.Upsert,
                            value = MetadataSchema_2()
                        }
                    ]
                };
                schema.Example = patch.ModelToOpenApi();
            }
        }

    }


}
