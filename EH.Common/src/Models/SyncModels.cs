using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// The ChangeType attribute ties this model to a change category.
    /// </summary>
    [ChangeType(ChangeType.SyncContext)]
    public class SyncContext
    {
        /// <summary>
        /// The name/id of the remote sync host
        /// </summary>
        public string targetHost { get; set; }

        /// <summary>
        /// Whether or not the syncing should be continuous, or a one-time operation
        /// </summary>
        public bool? continuous { get; set; }

        /// <summary>
        /// The time to live period to live for the syncing process
        /// </summary>
        public DateTime? expiry { get; set; }

        /// <summary>
        /// The type of sync operation desired
        /// </summary>
        public SyncType? type { get; set; }

        /// <summary>
        /// The state of the synchronization
        /// </summary>
        public SyncState? state { get; set; }

        /// <summary>
        /// The error message from the latest failure, if any
        /// </summary>
        public string error { get; set; }

        /// <summary>
        /// The number of sync operations completed
        /// </summary>
        public long? completed { get; set; }

        /// <summary>
        /// The total number of sync operations to complete
        /// </summary>
        public long? total { get; set; }

        /// <summary>
        /// The number of documents that have been pulled from the remote sync record(s)
        /// </summary>
        public long? pulled { get; set; }
        
        /// <summary>
        /// The number of documents that have been pushed to the remote sync record(s)
        /// </summary>
        public long? pushed { get; set; }

        /// <summary>
        /// The number of documents that could not be pulled from the remote sync record(s)
        /// </summary>
        public long? failedToPull { get; set; }

        /// <summary>
        /// The number of documents that could not be pushed to the remote sync record(s)
        /// </summary>
        public long? failedToPush { get; set; }

        /// <summary>
        /// The time that the last replication stat updated 
        /// </summary>
        public DateTime? modified { get; set; }
	}

	/// <summary>
	/// This attaches SyncRequestSchemaFilter, which sets the documented example for this request.
	/// </summary>
	[Swashbuckle.AspNetCore.Annotations.SwaggerSchemaFilter(typeof(SyncRequestSchemaFilter))]
	public class SyncRequest
    {
		/// <summary>
		/// The name/id of the target sync host
		/// </summary>
		public string targetHost { get; set; }

		/// <summary>
		/// Whether or not the syncing should be continuous, or a one-time operation
		/// </summary>
		public bool? continuous { get; set; }

		/// <summary>
		/// Forget previous replication state, and start over
		/// </summary>
		public bool? reset { get; set; }

		/// <summary>
		/// The Duration to maintain the continuous sync session.  This is only required when 'continuous' == 'true'
		/// </summary>
		public int? secondsToContinue { get; set; }

		/// <summary>
		/// The type of sync operation desired
		/// </summary>
		public SyncType? type { get; set; }

        /// <summary>
        /// Do a two-way sync. Same as Pull then Push. This value is only enabled for non-primary servers.
        /// </summary>
        public bool? pullFirst { get; set; }
    }


	[ChangeType(ChangeType.SyncTarget)]
	public class SyncTarget
	{
        /// <summary>
        /// The name/id of the remote sync host
        /// </summary>
        public string targetHost { get; set; }

        /// <summary>
        /// The time of the latest replication information
        /// </summary>
        public DateTime? lastUpdated { get; set; }

        /// <summary>
        /// The number of documents pending replication on this target
        /// </summary>
        public long? pendingDocCount { get; set; }

        /// <summary>
        /// All the remotes attached to this target
        /// </summary>
        public List<SyncRemote> remotes { get; set; }
    }

    
    /// <summary>
    /// This SyncRemote is separate from HubServerStatus.SyncRemote. The two names resolve only
    /// because that one is nested inside HubServerStatus.
    /// </summary>
    public class SyncRemote
    {
        /// <summary>
        /// The remote id that this context represents
        /// </summary>
        public string remoteId { get; set; }

        /// <summary>
        /// The number of documents waiting to be replicated from remote
        /// </summary>
        public long? pendingPullCount { get; set; }

        /// <summary>
        /// The number of documents waiting to be replicated to remote
        /// </summary>
        public long? pendingPushCount { get; set; }
    }


    /// <summary>
    /// IIDRevHolder requires the id and rev pair.
    /// </summary>
    public class SyncDocument : IIDRevHolder
    {
        public string id { get; set; }

        /// <summary>
        /// The current revision of this document
        /// </summary>
        public string rev { get; set; }

        /// <summary>
        /// This documents target context(s)
        /// </summary>
        public List<SyncTarget> targets { get; set; }
    }

    public class SyncConfigDocument : IIDRevHolder
    {
        public string id { get; set; }

        /// <summary>
        /// The current revision of this document
        /// </summary>
        public string rev { get; set; }

        /// <summary>
        /// The database schema versions
        /// </summary>
        public DBSchemaVersions versions { get; set; }
    }


    [ExcludeFromCodeCoverage]
    public class SyncExample : CommonExample
    {
    }


    [ExcludeFromCodeCoverage]
    public class SyncRequestSchemaFilter : SyncExample, ISchemaFilter
    {
        /// <summary>
        /// Only concrete OpenApiSchema instances are changed. Schema references are left without an
        /// example.
        /// </summary>
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if(abstSchema is OpenApiSchema schema)
            {
                // The example shows a continuous request, and secondsToContinue is given because
                // the docs say it is needed when continuous is true.
                SyncRequest request = new SyncRequest()
                {
                    targetHost = "ediusserver",
                    continuous = true,
                    secondsToContinue = 60
                };
                schema.Example = request.ModelToOpenApi();
            }
        }
    }
}
