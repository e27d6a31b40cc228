/*
 * Supplies fixed example values for the job queue API documentation. QueueJobExample and
 * QueueExample build a new model on every call. The schema filters then stamp it with the shared
 * DateTimeExample.SampleDateTime and fixed id and rev values, while the create-operation filters
 * use the bare model as the request example. The search operation filter sets a request example
 * (an Or query over end states, sorted by name) and a 200 response example wrapping one job. Each
 * example goes through ModelToOpenApi before assignment, and nothing is set when the schema is not
 * an OpenApiSchema or no JSON entry is found.
 */
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.Models
{

    /// <summary>
    /// Variables for date time example
    /// </summary>
    public class DateTimeExample
    {
        /// <summary>
        /// Sample date time
        /// </summary>
        public static DateTime SampleDateTime = new(2023, 3, 29, 18, 0, 0, DateTimeKind.Utc);
    }

    /// <summary>
    /// Provides an example for <see cref="QueueJob"/>.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class QueueJobExample
    {
        /// <summary>
        /// The example <see cref="QueueJob"/>.
        /// </summary>
        public static QueueJob QueueJob() => new()
        {

            name = "job-1",
            state = QueueJobState.Waiting,
            owner = "user-1",
            contents = new Dictionary<string, object>()

            {
                ["filePath"] = @"D:\media\clips\Clips.mp4",
                ["thumbnailSettings"] = new Dictionary<string, object>()
                {
                    ["create"] = true,
                    ["frame"] = 120
                }
            }.ObjectToJsonElement()
        };
    }

    /// <summary>
    /// Provides an example for <see cref="QueueJob"/> schema.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class QueueJobSchemaFilter : ISchemaFilter
    {
        /// <inheritdoc/>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {

            // Only a concrete OpenApiSchema has its Example assigned here; any other
            // IOpenApiSchema implementation passes through unchanged.
            if (abstSchema is OpenApiSchema schema)
            {
                // QueueJob() returns a new instance on each call, so the server-side fields set
                // below stay out of the create-request example built by
                // CreateQueueJobOperationFilter.
                var queueJob = QueueJobExample.QueueJob();
                queueJob.created = DateTimeExample.SampleDateTime;
                queueJob.modified = DateTimeExample.SampleDateTime;
                queueJob.id = "10d872117a3d44e2a23a8eb14761fd69";
                queueJob.rev = "1-0d4ef6a7ab6a42969a34319c12da02a3";

                // The finished model, with created, modified, id and rev filled in, becomes the
                // schema-level example.
                schema.Example = queueJob.ModelToOpenApi();
            }

        }
    }
    /// <summary>
    /// Provides an example for create <see cref="QueueJob"/> operation of the job queue endpoint.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CreateQueueJobOperationFilter : IOperationFilter
    {
        /// <inheritdoc/>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // The example is attached only to an application/json content entry; other media types
            // get none.
            if (operation.RequestBody.Content.TryGetValue("application/json", out var request))
            {
                // The request example omits created, modified, id and rev, because none are set on
                // this fresh instance.
                request.Example = QueueJobExample.QueueJob().ModelToOpenApi();
            }
        }
    }

    /// <summary>
    /// Provides an example for queue job search operation of the job queue endpoint.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SearchQueueJobOperationFilter : IOperationFilter
    {
        /// <inheritdoc/>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // The request example is set only when the operation has a JSON request body.
            if (operation.TryGetJsonRequestBody(out var request))
            {
                // Operator.Or across three state equalities amounts to "state is Finished, Error
                // or Cancelled", showing how to search for jobs that have ended.
                request.Example = new QueueJobSearchRequest()
                {
                    startAt = 0,
                    maxResults = 10,
                    query = new Combination()
                    {
                        ope = Operator.Or,
                        children = [
                            new Condition()
                            {
                                // Each Condition compares the "state" field for equality against
                                // the enum value serialized with ObjectToJsonElement.
                                ope = Operator.Eq,
                                name = "state",
                                value = QueueJobState.Finished.ObjectToJsonElement()
                            },new Condition()
                            {
                                ope = Operator.Eq,
                                name = "state",
                                value = QueueJobState.Error.ObjectToJsonElement()
                            },new Condition()
                            {
                                ope = Operator.Eq,
                                name = "state",
                                value = QueueJobState.Cancelled.ObjectToJsonElement()
                            }
                            ]
                    }.ToJsonElement(),
                    orderBy = new object[]
                    {
                        new Dictionary<string, object>()
                        {
                            // orderBy is an array of single-key objects mapping a field name to a
                            // direction; this one sorts ascending by name.
                            ["name"] = Direction.Asc
                        }
                    }.ObjectToJsonElement()
                }.ModelToOpenApi();
            }
            // The response example is independent of the request branch and applies only when a
            // JSON 200 response is declared.
            if (operation.TryGetJsonResponse(StatusCodes.Status200OK, out var response))
            {
                // These values repeat those in QueueJobSchemaFilter, so the job in the search
                // result looks the same as the schema example.
                var queueJob = QueueJobExample.QueueJob();
                queueJob.created = DateTimeExample.SampleDateTime;
                queueJob.modified = DateTimeExample.SampleDateTime;
                queueJob.id = "10d872117a3d44e2a23a8eb14761fd69";
                queueJob.rev = "1-0d4ef6a7ab6a42969a34319c12da02a3";

                // total = 1 matches the single job in the list, and startAt = 0 echoes the request
                // example's startAt.
                response.Example = new QueueJobSearchResult()
                {
                    startAt = 0,
                    total = 1,
                    jobs = [queueJob]
                }.ModelToOpenApi();
            }
        }
    }

    ///<inheritdoc cref="Queue"/>
    [ExcludeFromCodeCoverage]
    public class QueueExample
    {
        ///<inheritdoc cref="Queue"/>
        public static Queue QueueJob() => new()
        {
            name = "asset-register",
            schemaVersion = 1,
            daysKeepHistory = 1,
            schemas =

            [
                new()
                {
                    // filePath is declared as an indexed, required string, matching the "filePath"
                    // key in QueueJobExample's contents.
                    key = "filePath" ,
                    type = QueueJobDataType.String,
                    indexing = true,
                    required = true
                }
                ,new ()
                {
                    key = "thumbnailSettings" ,
                    type = QueueJobDataType.Object ,
                    indexing = false ,
                    required =  false ,
                    properties = [
                        new ()
                        {
                            // The nested properties describe thumbnailSettings: create is required
                            // and frame optional, matching the create = true and frame = 120 pair
                            // in QueueJobExample.
                            key = "create" ,
                            type = QueueJobDataType.Boolean ,
                            indexing = false ,
                            required = true
                        },
                        new ()
                        {
                            key = "frame" ,
                            type = QueueJobDataType.Int32 ,
                            indexing = false,
                            required = false
                        }
                    ]
                }
            ]

        };
    }

    ///<inheritdoc cref="Queue"/>
    [ExcludeFromCodeCoverage]
    public class QueueSchemaFilter : ISchemaFilter
    {
        ///<inheritdoc cref="Queue"/>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            // As in QueueJobSchemaFilter, any schema that is not a concrete OpenApiSchema is left
            // without an example.
            if (abstSchema is OpenApiSchema schema)
            {
                // A fresh Queue is built here and receives the same sample timestamps, id and rev
                // as the queue job example.
                var queueJob = QueueExample.QueueJob();
                queueJob.created = DateTimeExample.SampleDateTime;
                queueJob.modified = DateTimeExample.SampleDateTime;
                queueJob.id = "10d872117a3d44e2a23a8eb14761fd69";
                queueJob.rev = "1-0d4ef6a7ab6a42969a34319c12da02a3";

                schema.Example = queueJob.ModelToOpenApi();
            }
        }
    }

    ///<inheritdoc cref="Queue"/>
    [ExcludeFromCodeCoverage]
    public class CreateQueueOperationFilter : IOperationFilter
    {
        ///<inheritdoc cref="Queue"/>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Only the application/json content entry receives the queue example.
            if (operation.RequestBody.Content.TryGetValue("application/json", out var request))
            {
                // The create-queue request example carries no created, modified, id or rev, since
                // this instance is never stamped.
                request.Example = QueueExample.QueueJob().ModelToOpenApi();
            }
        }
    }


}
