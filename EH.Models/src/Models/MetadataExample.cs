/*
 * Provides sample metadata schema definitions and attaches a list of them as an OpenAPI example.
 * MetadataExample builds schemas and validation rules, and defines two fixed samples: an Int32
 * field limited to 1 through 5 and a String field limited to three choices.
 * MetadataSchemaListFilter stamps each sample with SampleDateTime and wraps them in a
 * MetadataSchemaList that carries SchemaRevision.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ExcludeFromCodeCoverage]
    public class MetadataExample : AssetExample
    {
        public new static string SchemaRevision => "1-a3342789138649b79de7d05ab8c71697";
        /// <summary>
        /// Sets only key, so every other member keeps its default.
        /// </summary>
        public MetadataSchema BuildMetadataSchema(string key)
        {
            return new MetadataSchema
            {
                key = key,
            };
        }
        /// <summary>
        /// Fills in a complete version-1 schema that can be updated and deleted, with an empty
        /// description. choices is copied into a list, or left null when none are given.
        /// </summary>
        public MetadataSchema BuildMetadataSchema(string key, MetadataType type, string name, IEnumerable<string> choices, MetadataValidation validation)
        {
            return new MetadataSchema
            {
                key = key,
                version = 1,
                type = type,
                name = name,
                description = "",
                canUpdate = true,
                canDelete = true,
                choices = choices == null ? null : choices.ToList(),
                validation = validation
            };
        }
        /// <summary>
        /// Null bounds stay null, and given bounds become JsonElements. For example, 1 and 5 become
        /// the JSON numbers 1 and 5.
        /// </summary>
        public MetadataValidation BuildMetadataValidation(bool? nullable, int? minimum, int? maximum, string pattern)
        {
            return new MetadataValidation
            {
                nullable = nullable,
                minimum = minimum == null ? null : ((int?)minimum).ObjectToJsonElement(),
                maximum = maximum == null ? null : ((int?)maximum).ObjectToJsonElement(),
                pattern = pattern,
            };
        }
        /// <summary>
        /// nullable and pattern are null, so only the range from 1 to 5 applies.
        /// </summary>
        public MetadataSchema MetadataSchema_1()
        {
            return BuildMetadataSchema(
                key: "metadata-key-1",
                type: MetadataType.Int32,
                name: "metadata-name-1",
                choices: null,
                validation: BuildMetadataValidation(null, 1, 5, null));
        }
        /// <summary>
        /// This sample has no validation, so its only restriction is the three-item choices list.
        /// </summary>
        public MetadataSchema MetadataSchema_2()
        {
            return BuildMetadataSchema(
                key: "metadata-key-2",
                type: MetadataType.String,
                name: "metadata-name-2",
                choices: new string[] { "value-1", "value-2", "value-3" },
                validation: null);
        }
    }
    [ExcludeFromCodeCoverage]
    public class MetadataSchemaListFilter : MetadataExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // Select is lazy, so modified is set on each schema only when ToList below
                // enumerates it.
                var metadataSchema = (new MetadataSchema[] {
                    MetadataSchema_1(),
                    MetadataSchema_2(),
                }).Select(
                    x =>
                    {
                        x.modified = SampleDateTime;
                        return x;
                    });
                // The list's own modified time is a fixed UTC value, separate from the per-schema
                // SampleDateTime.
                var metadataSchemaList = new MetadataSchemaList
                {
                    rev = SchemaRevision,
                    modified = new DateTime(2021, 7, 23, 20, 0, 0, DateTimeKind.Utc),
                    schemas = metadataSchema.ToList()
                };
                schema.Example = metadataSchemaList.ModelToOpenApi();
            }
        }
    }
}
