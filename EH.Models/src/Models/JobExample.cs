/*
 * Supplies sample payloads and schema rewrites for the generated OpenAPI document of the job API.
 * JobExample builds one sample job with a source, one destination and an export preset. The schema
 * filters attach that job, a search request, a search result and a config as schema examples.
 * SwaggerJobSchemaFilter appends a "#Internal" marker to the descriptions of types and properties
 * that carry SwaggerInternal. SwaggerJobDocumentFilter later reads that marker and drops those
 * schemas and properties from any document whose version does not start with v1-internal. It also
 * replaces the generated JSON Patch schemas with a plain Operation array that every PATCH request
 * body uses.
 */
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    [ExcludeFromCodeCoverage]
    public class JobExample
    {
        /// <summary>
        /// Copies both strings unchanged into a new Source, with no validation or null check.
        /// </summary>
        public static Source Source(string uri, string displayUri)
        {
            return new Source
            {
                uri = uri,
                displayUri = displayUri
            };
        }
        /// <summary>
        /// Builds a Destination with exportProgress set explicitly to null. The caller supplies the
        /// export preset through exportInfo.
        /// </summary>
        public static Destination Destination(string uri, string displayUri, ExportInfo exportInfo)
        {
            return new Destination
            {
                uri = uri,
                displayUri = displayUri,
                exportInfo = exportInfo,
                exportProgress = null,
            };
        }
        /// <summary>
        /// Returns a fixed export preset document as a single literal, with CRLF line breaks,
        /// including inside the base64 parameter block. The text is returned as written and is not
        /// parsed or checked here.
        /// </summary>
        public static string ExportPresetXml()
        {
            return
                "<?xml version=\"1.0\"?>\r\n" +
                "<presetdatabase xmlns=\"http://www.calnorex.com/ns/edius/presetdatabase\"><chunk><fourcc>tpsd</fourcc><version>2.0</version><data><header><locale/><attribute><masterpresetdb>0</masterpresetdb><autoload>0</autoload></attribute></header><preset><type>128</type><header><attribute><preset_type>User</preset_type><enable_rendering_format>0</enable_rendering_format></attribute><matchname>{F8C62C82-0A3C-4972-8BE0-00AE5F0B63A3}</matchname><locale><localeInfo><language>JPN</language><visiblename>H.264/AVC</visiblename><description>H.264/AVC Exporter PlugIn</description><vendorname>IxmeZo K.K.</vendorname></localeInfo></locale><version>1.0</version></header><enable_video>1</enable_video><enable_framesize>0</enable_framesize><framesize><x>1920</x><y>1080</y></framesize><aspect_ratio_type>CurrentDisplay</aspect_ratio_type><custom_aspect_ratio><numerator>16</numerator><denominator>9</denominator></custom_aspect_ratio><aspect_ratio_conversion>Letterbox_Sidepanel</aspect_ratio_conversion><crop_overscan>0</crop_overscan><enable_framerate>0</enable_framerate><framerate><numerator>30000</numerator><denominator>1001</denominator></framerate><frame_rate_conversion>FrameBlending</frame_rate_conversion><enable_fieldorder>0</enable_fieldorder><field_order>0</field_order><pulldown>None</pulldown><default_tc_mode>1</default_tc_mode><enable_audio>1</enable_audio><enable_audio_channels>0</enable_audio_channels><audiochannels>2</audiochannels><enable_samplingrate_conversion>0</enable_samplingrate_conversion><samplingrate>48000</samplingrate><enable_sampleformat_conversion>0</enable_sampleformat_conversion><sample_format_type>signed_16bit</sample_format_type><create_waveformcache>0</create_waveformcache><internal_plugin><matchname>Calnorex Co., Ltd. Exporter Plug-In H.264-AVC</matchname><parameter type=\"base64Binary\">Q0gyUFoAAABDAGEAbgBvAHAAdQBzACAAQwBvAC4ALAAgAEwAdABkAC4AIABFAHgAcABvAHIAdABl\r\nAHIAIABQAGwAdQBnAC0ASQBuACAASAAuADIANgA0AC0AQQBWAEMAAAC4AAAAAQALAAMAAAAAAAAA\r\ngKgSAQAtMQEeAAAAAwAAAAAAAAAAAAAABAAAAAIAAAAEAAAAAAAAAAIAAAAAAAAAAAAAAAMAAAAD\r\nAAAAAwAAAAAAAAAAAAAAAwAAAIABAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA\r\nAAAAAB8EBAEBARkCAQEBAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAEu7AwAAAAAAAAAA\r\nAAAAAAA=</parameter></internal_plugin><xre_enable>1</xre_enable><xre_server>localhost</xre_server><xre_priority>10</xre_priority><xre_comment>normal export</xre_comment><enable_stereoscopic_export>0</enable_stereoscopic_export><stereoscopic_mode>Dual Stream</stereoscopic_mode><stereoscopic_type>DualStream</stereoscopic_type><videochannel>Color</videochannel><passthroughdata>3</passthroughdata><loudness_selectedparam>1</loudness_selectedparam><loudness_enableloudnessnormalize>0</loudness_enableloudnessnormalize><loudness_name>ITU-R BS.1770-2</loudness_name><loudness_targetlevel>-24</loudness_targetlevel><loudness_momentary>0.400000006</loudness_momentary><loudness_shorttime>3</loudness_shorttime><loudness_overlap>0.75</loudness_overlap><loudness_tolerance>2</loudness_tolerance><loudness_gainlevel>-10</loudness_gainlevel><loudness_cvtch1_l>0</loudness_cvtch1_l><loudness_cvtch1_r>1</loudness_cvtch1_r><loudness_cvtch1_c>2</loudness_cvtch1_c><loudness_cvtch1_ls>4</loudness_cvtch1_ls><loudness_cvtch1_rs>5</loudness_cvtch1_rs><loudness_cvtch2_l>-1</loudness_cvtch2_l><loudness_cvtch2_r>-1</loudness_cvtch2_r><loudness_cvtch2_c>-1</loudness_cvtch2_c><loudness_cvtch2_ls>-1</loudness_cvtch2_ls><loudness_cvtch2_rs>-1</loudness_cvtch2_rs><loudness_downsampling1>0</loudness_downsampling1><loudness_downsampling2>0</loudness_downsampling2><loudness_outputfile>0</loudness_outputfile><ClosedCaption_outputType>0</ClosedCaption_outputType><ClosedCaption_outputSetting>0</ClosedCaption_outputSetting></preset></data></chunk></presetdatabase>\r\n";
        }
        public static Job Job(string jobName)
        {
            // A new ExampleIDService is created on each call, and the job id comes from its
            // CreateNewJobID.
            var examplesvc = new ExampleIDService();
            // labels is built as a dictionary and converted with ObjectToJsonElement, so it is
            // stored as JSON. priority, state and progress are not set here, and JobForPost strips
            // them from the serialized form.
            var job = new Job
            {
                id = examplesvc.CreateNewJobID(),
                jobName = jobName,
                labels = new Dictionary<string, dynamic>
                    {
                        { "jobType", "File Export" },
                        { "projectName", "Project_news_p1" }
                    }.ObjectToJsonElement(),
                sentBy = "User_A",
                sentFrom = "Machine_A",
                source = Source(
                    uri: "urn:edius:associationid:a5266213f9724fc58c45f338cfe18834",
                    displayUri: "file:///c:/projects/Project_news_p1.ezp"),
                destinations = new List<Destination>
                {
                    Destination(
                        uri: "urn:edius:associationid:d6516fdae9784a46942d4e5d4d3f5f52",
                        displayUri: "file://localhost/output/output_1.mp4",
                        exportInfo: new ExportInfo{ exportPresetXml = ExportPresetXml() }),
                },
                deleteDestinationOnFailure = true,
            };
            return job;
        }
        public static JsonNode JobForPost(string jobName)
        {
            // Serializes the sample job to an OpenAPI JSON node and views it as an object, so its
            // keys can be removed below.
            var job = Job(jobName).ModelToOpenApi().AsObject();
            // Removes the entries named by nameof of priority, state and progress, so the POST
            // example leaves them out. Renaming those Job members keeps these lines in step.
            job.Remove(nameof(Models.Job.priority));
            job.Remove(nameof(Models.Job.state));
            job.Remove(nameof(Models.Job.progress));
            return job;
        }
    }
    [ExcludeFromCodeCoverage]
    public class JobSchemaFilter : ISchemaFilter
    {
        /// <summary>
        /// Only a concrete OpenApiSchema can take an Example, so other IOpenApiSchema
        /// implementations, such as references, pass through untouched. A new example is built on
        /// every call.
        /// </summary>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                schema.Example = JobExample.JobForPost("Project-Export-Sample");
            }
        }
    }
    [ExcludeFromCodeCoverage]
    public class JobSearchSchemaFilter : ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // Searches for the first 50 jobs whose jobName equals the sample name, sorted by
                // jobName ascending. query and orderBy are stored as JsonElements, and nameof ties
                // the field names to the Job members.
                var query = new JobSearchRequest
                {
                    startAt = 0,
                    maxResults = 50,
                    query = new Condition
                    {
                        ope = Operator.Eq,
                        name = nameof(Job.jobName),
                        value = "Project-Export-Sample".ObjectToJsonElement()
                    }.ToJsonElement(),
                    orderBy = new dynamic[]
                    {
                        new Dictionary<string, dynamic>{ { nameof(Job.jobName), Direction.Asc } }
                    }.ObjectToJsonElement()
                };
                schema.Example = query.ModelToOpenApi();
            }
        }
    }
    [ExcludeFromCodeCoverage]
    public class JobSearchResultSchemaFilter : ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // total is 1 to agree with the single job in the list, and startAt 0 makes it the
                // first result.
                var searchResult = new JobSearchResult
                {
                    startAt = 0,
                    total = 1,
                    jobs = new List<Job>
                    {
                        JobExample.Job("Render_job_#1")
                    }
                };
                schema.Example = searchResult.ModelToOpenApi();
            }
        }
    }
    [ExcludeFromCodeCoverage]
    public class ConfigSchemaFilter : ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // The sample config uses a Windows folder path and keeps one day of history.
                var config = new Config
                {
                    projectFolderPath = "C:\\projectFolder",
                    daysKeepHistory = 1,
                };
                schema.Example = config.ModelToOpenApi();
            }
        }
    }
    public class SchemaFilter_ElapsedTime : ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // Replaces the generated type with a string that may also be null. The example
                // shows zero elapsed time in hh:mm:ss form.
                schema.Type = Microsoft.OpenApi.JsonSchemaType.String | Microsoft.OpenApi.JsonSchemaType.Null;
                schema.Example = "00:00:00".ModelToOpenApi();
                schema.Description = "Elapsed time processing the job.(hh:mm:ss)";
            }
        }
    }
    public class SwaggerJobSchemaFilter : SwaggerSchemaFilter
    {
        public override void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // The base filter runs first, so the internal markers below are added on top of
            // whatever it set.
            base.Apply(abstSchema, context);
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                // A type that carries SwaggerInternal is marked deprecated, and its description
                // gets the marker. For example, a null description becomes "#Internal" and "Job"
                // becomes "Job #Internal". Returning early skips per-property tagging, because the
                // document filter removes the whole schema in public documents.
                if (context.Type.GetCustomAttribute<SwaggerInternalAttribute>() != null)
                {
                    schema.Deprecated = true;
                    schema.Description = schema.Description == null
                        ? "#Internal"
                        : $"{schema.Description} #Internal";
                    return;
                }
                var props = context.Type.GetProperties();
                // Each property that carries SwaggerInternal is handled in one of the two branches
                // below.
                var internalProps = props.Where(t => t.GetCustomAttribute<SwaggerInternalAttribute>() != null);
                foreach (var internalProp in internalProps)
                {
                    // An internal extension-data property is not tagged. Instead, the schema
                    // forbids additional properties.
                    if (internalProp.GetCustomAttribute<JsonExtensionDataAttribute>() != null)
                    {
                        schema.AdditionalPropertiesAllowed = false;
                    }
                    else if (schema.Properties.ContainsKey(internalProp.Name))
                    {
                        // Appends the marker to the matching property's description, in the same
                        // way as for types. Properties absent from the generated schema are
                        // skipped by the ContainsKey check.
                        var schemaProp = schema.Properties.First(x => x.Key == internalProp.Name);
                        schemaProp.Value.Description = schemaProp.Value.Description == null
                            ? "#Internal"
                            : $"{schemaProp.Value.Description} #Internal";
                    }
                }
            }
        }
    }
    public class SwaggerJobDocumentFilter : SwaggerDocumentFilter
    {
        /// <summary>
        /// Removes properties whose description ends with "#Internal". It recurses into nested
        /// property schemas that list their own properties, but does not descend into a property it
        /// removes.
        /// </summary>
        void RemoveInternalProperty(IOpenApiSchema abstSchema)
        {
            if (abstSchema is Microsoft.OpenApi.OpenApiSchema schema)
            {
                if (schema.Properties != null && schema.Properties.Count > 0)
                {
                    foreach (var prop in schema.Properties)
                    {
                        if (prop.Value.Description != null && prop.Value.Description.EndsWith("#Internal"))
                        {
                            schema.Properties.Remove(prop.Key);
                        }
                        else if (prop.Value.Properties != null && prop.Value.Properties.Count > 0)
                        {
                            RemoveInternalProperty(prop.Value);
                        }
                    }
                }
            }
        }
        public override void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
            // Base document processing runs before any internal pruning or patch rewriting.
            base.Apply(swaggerDoc, context);

            IDictionary<string, Microsoft.OpenApi.IOpenApiSchema> schemas = swaggerDoc.Components.Schemas;
            // Documents whose version starts with v1-internal, in any letter case, keep internal
            // items. All other documents are treated as public and have them stripped.
            var isInternal = swaggerDoc.Info.Version.StartsWith("v1-internal", StringComparison.OrdinalIgnoreCase);
            // deleteKeys is collected into a list before any key is removed from the same
            // dictionary.
            var deleteKeys = schemas.Keys.Where(x =>
            {
                var schema = schemas[x];
                // A schema is removed only when it is deprecated, the document is public, and its
                // description ends in "#Internal" regardless of case. That is exactly the
                // combination SwaggerJobSchemaFilter sets on SwaggerInternal types.
                return schema.Deprecated
                    && !isInternal
                    && schema.Description != null
                    && schema.Description.EndsWith("#Internal", StringComparison.OrdinalIgnoreCase);
            }).ToList();
            foreach (var key in deleteKeys)
            {
                schemas.Remove(key);
            }
            // In public documents, internal properties are then pruned from each remaining schema.
            if (!isInternal)
            {
                foreach (var schema in schemas)
                {
                    RemoveInternalProperty(schema.Value);
                }
            }
            // Iterates over a copied list, so entries can be removed from the live dictionary
            // inside the loop. Generated patch, operation and TimeSpan schemas are dropped here,
            // and the patch-related ones are replaced by the hand-written schemas below.
            foreach (var schema in schemas.ToList())
            {
                if (schema.Key.StartsWith("OperationOf")
                    || schema.Key.StartsWith("JsonPatchDocumentOf")
                    || schema.Key.StartsWith("JobJsonPatchDocument")
                    || schema.Key.StartsWith("ConfigJsonPatchDocument")
                    || schema.Key.StartsWith("TimeSpan"))
                {
                    swaggerDoc.Components.Schemas.Remove(schema.Key);
                }
            }

            // The generic Operation schema has op and path as strings and a value that may be an
            // object or null.
            swaggerDoc.Components.Schemas.Add("Operation", new Microsoft.OpenApi.OpenApiSchema()
            {
                Type = Microsoft.OpenApi.JsonSchemaType.Object,
                Properties = new Dictionary<string, Microsoft.OpenApi.IOpenApiSchema>()
                {
                        { "op", new Microsoft.OpenApi.OpenApiSchema() {Type = Microsoft.OpenApi.JsonSchemaType.String}},
                        { "value", new Microsoft.OpenApi.OpenApiSchema() {Type = Microsoft.OpenApi.JsonSchemaType.Object | Microsoft.OpenApi.JsonSchemaType.Null}},
                        { "path", new Microsoft.OpenApi.OpenApiSchema() {Type = Microsoft.OpenApi.JsonSchemaType.String}},
                }
            });
            // JsonPatchDocument is an array whose items reference Operation by name, so it depends
            // on the entry added just before it.
            swaggerDoc.Components.Schemas.Add("JsonPatchDocument", new Microsoft.OpenApi.OpenApiSchema()
            {
                Type = Microsoft.OpenApi.JsonSchemaType.Array,
                Items = new Microsoft.OpenApi.OpenApiSchemaReference("Operation", null),
                Description = "Array of operations to perform",
            });
            // Every PATCH operation across all paths is rewritten to accept only
            // application/json-patch+json.
            var patchs = swaggerDoc.Paths.SelectMany(p => p.Value.Operations).Where(p => p.Key == HttpMethod.Patch);
            foreach (var patch in patchs)
            {
                foreach (var m in patch.Value.RequestBody.Content.Where(c => c.Key != "application/json-patch+json"))
                {
                    patch.Value.RequestBody.Content.Remove(m.Key);
                }
                // Single requires exactly one json-patch media entry to remain. Its schema is then
                // pointed at the shared JsonPatchDocument.
                var media = patch.Value.RequestBody.Content.Single(c => c.Key == "application/json-patch+json");
                media.Value.Schema = new Microsoft.OpenApi.OpenApiSchemaReference("JsonPatchDocument", null);
            }
        }
    }
}
