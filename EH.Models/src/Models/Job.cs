using CYLAREX.EDIUS.Hub.Models;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;
namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Execution result
    /// </summary>
    public class Result
    {
        /// <summary>
        /// Result message
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// Result code
        /// </summary>
        public int? code { get; set; }
    }

    /// <summary>
    /// Segment of a job
    /// </summary>
    [SwaggerInternal]
    public class Segment
    {
        /// <summary>
        /// Segment ID
        /// </summary>
        public string segmentId { get; set; }

        /// <summary>
        /// Position/range
        /// </summary>
        [Required]
        public Range range { get; set; }

        /// <summary>
        /// Timeline sequence ID
        /// </summary>
        [Required]
        public string tlsequenceId { get; set; }

        /// <summary>
        /// Segment state
        /// </summary>
        public State state { get; set; }

        /// <summary>
        /// Destination URI
        /// </summary>
        [Required]
        public string destinationUri { get; set; }

        /// <summary>
        /// Segment progress
        /// </summary>
        public Fraction progress { get; set; } = new Fraction() { numerator = 0, denominator = 1 };
    }

    /// <summary>
    /// Clip to be replaced in a project template
    /// </summary>
    public class ReplaceClip
    {
        /// <summary>
        /// Clip name
        /// </summary>
        public string clipName { get; set; }

        /// <summary>
        /// Clip ID
        /// </summary>
        public string clipId { get; set; }

        /// <summary>
        /// URI of the replacing clip
        /// </summary>
        public string uri { get; set; }
    }

    /// <summary>
    /// Project template
    /// </summary>
    public class ProjectTemplate
    {
        /// <summary>
        /// Template URI
        /// </summary>
        [Required]
        public string uri { get; set; }

        /// <summary>
        /// Clips to be replaced
        /// </summary>
        [Required]
        public List<ReplaceClip> replaceClips { get; set; }
    }

    /// <summary>
    /// Source of a job
    /// </summary>
    public class Source
    {
        /// <summary>
        /// Source URI
        /// </summary>
        public string uri { get; set; }

        /// <summary>
        /// URI for display
        /// </summary>
        public string displayUri { get; set; }

        /// <summary>
        /// Edit decision list
        /// </summary>
        public JsonElement? edl { get; set; }

        /// <summary>
        /// Project template
        /// </summary>
        public ProjectTemplate projectTemplate { get; set; }

        /// <summary>
        /// Position/range
        /// </summary>
        public Range range { get; set; }

        /// <summary>
        /// Closed caption file
        /// </summary>
        public string closedCaptionFile { get; set; }

        /// <summary>
        /// Preprocess settings
        /// </summary>
        public JsonElement? preprocess { get; set; }
    }

    /// <summary>
    /// Destination of a job
    /// </summary>
    public class Destination
    {
        /// <summary>
        /// Destination URI
        /// </summary>
        [Required]
        public string uri { get; set; }

        /// <summary>
        /// URI for display
        /// </summary>
        public string displayUri { get; set; }

        /// <summary>
        /// Asset ID
        /// </summary>
        [SwaggerReadOnly]
        public string assetId { get; set; }

        /// <summary>
        /// Destination ID
        /// </summary>
        public string destinationId { get; set; }

        /// <summary>
        /// Export information
        /// </summary>
        public ExportInfo exportInfo { get; set; }

        /// <summary>
        /// Whether to ignore errors of this destination
        /// </summary>
        public bool? ignoreError { get; set; }

        /// <summary>
        /// Extra destinations
        /// </summary>
        public List<ExtraDestination> extraDestinations { get; set; }

        /// <summary>
        /// Export result
        /// </summary>
        [SwaggerReadOnly]
        public Result exportResult { get; set; }

        /// <summary>
        /// Export progress
        /// </summary>
        [SwaggerReadOnly]
        public Fraction exportProgress { get; set; } = new Fraction() { numerator = 0, denominator = 1 };
    }

    /// <summary>
    /// Extra destination
    /// </summary>
    public class ExtraDestination
    {
        /// <summary>
        /// Destination URI
        /// </summary>
        [Required]
        public string uri { get; set; }

        /// <summary>
        /// URI for display
        /// </summary>
        public string displayUri { get; set; }

        /// <summary>
        /// Asset ID
        /// </summary>
        [SwaggerReadOnly]
        public string assetId { get; set; }
    }

    /// <summary>
    /// Export information
    /// </summary>
    public class ExportInfo
    {
        /// <summary>
        /// Export preset ID
        /// </summary>
        public string exportPresetId { get; set; }

        /// <summary>
        /// Export preset XML
        /// </summary>
        public string exportPresetXml { get; set; }

        /// <summary>
        /// Export format
        /// </summary>
        public JsonElement? exportFormat { get; set; }
    }

	/// <summary>
	/// <inheritdoc cref="RenderServiceDocument" /> with attributes <see cref="RenderServiceDocTypeAttribute" />, <see cref="ChangeTypeAttribute" />.
	/// Represents a request to render/render job.
	/// </summary>
    [ChangeType(ChangeType.RenderJob)]
    [RenderServiceDocType(RenderServiceDocType.Job)]
    [SwaggerSchemaFilter(typeof(JobSchemaFilter))]
    public class Job : RenderServiceDocument
    {
        /// <summary>
        /// Job name.
        /// 	<remarks>
        ///Name of the job. This will be displayed in the job execution window.
        ///	/// </remarks>
        /// </summary>
        [JsonPropertyOrder(-10)]
        [Required]
        public string jobName { get; set; }

        /// <summary>
        /// Custom URL-query properties accessible by <see cref="LabelPropertyKey.CUSTOM" />
        /// </summary>
        [JsonPropertyOrder(-9)]
        public JsonElement? labels { get; set; }

        /// <summary>
        /// Job execution priority.
        ///The higher the priority, the job be executed earlier.Default priority is Normal (0).
        /// </summary>
        [JsonPropertyOrder(-8)]
        [DefaultValue(Priority.Normal)]
        public Priority priority { get; set; } = Priority.Normal;

        /// <summary>
        /// Job state.
        ///	<remarks>
        ///	After a job is added (insert or send), its state will be <see cref="State.Waiting" />.When a job is executed, its state will be <see cref="State.Processing" />.If a job is done successfully, its state will be <see cref="State.Complete" />. If there are any errors during the execution or the job is aborted by a user, its state will be <see cref="State.NG" />.
        /// </remarks>
        /// </summary>
        [JsonPropertyOrder(-7)]

        [DefaultValue(State.Waiting)]
        public State state { get; set; } = State.Waiting;
		/// 	<summary>
		/// Job progress.
		/// </summary>
        [JsonPropertyOrder(-6)]
        [SwaggerReadOnly]
        public Fraction progress { get; set; } = new Fraction() { numerator = 0, denominator = 1 };

        /// <summary>
        /// Whether or not Tsm Worker is involved.
        ///	If specified, only specific <seealso cref="Worker" /> can execute the job. And also, if specified, only specific destination <seealso cref="StorageWriter" /> can master the destination.Otherwise, <see cref="Master" /> will be automatically determined based on <seealso cref="Worker.StorageWriterOption" />.
        /// </summary>
        public bool? remote { get; set; }

        /// <summary>
        /// Comments about the job
        /// </summary>
        public string comments { get; set; }

        /// <summary>
        /// The Role(<seealso cref="Role" />) of the user who sends the job.If available, even users who are impersonating a role will perfectly be tracked down.If <seealso cref="SentFrom" /> is specified, but this attribute is not provided Render Service will automatically fill this attribute with its value generated by referring to the authentication record.
        /// </summary>
        [JsonPropertyOrder(10)]
        public string sentBy { get; set; }

        /// <summary>
        /// Where the sender is located.
        /// </summary>
        [JsonPropertyOrder(11)]
        public string sentFrom { get; set; }

        /// <summary>
        /// Which instance is currently executing this job.
        /// 			<remarks>
        /// For example
        /// "example.com:44300"
        /// </remarks>
        /// </summary>
        [SwaggerReadOnly]
        public string processBy { get; set; }

        /// <summary>
        /// When the job is assigned to a worker.
        /// </summary>
        [SwaggerReadOnly]
        public System.DateTime? startTime { get; set; }

        /// <summary>
        /// When the execution is finished.
        /// For example
        /// 	<seealso cref="State.Complete" /> or <seealso cref="State.NG" />.
        /// </summary>
        [SwaggerReadOnly]
        public System.DateTime? endTime { get; set; }

        /// <summary>
        /// Actual execution time.
        ///It is converted form of the value of <seealso cref="EndTime" /> minus the value of <seealso cref="StartTime" />.
        /// </summary>
        [SwaggerReadOnly]
        [SwaggerPropertySchemaFilter(typeof(SchemaFilter_ElapsedTime))]
        public TimeSpan? elapsedTime { get; set; }

        /// <summary>
        /// Job execution result
        /// </summary>
        [SwaggerReadOnly]
        public Result result { get; set; }

        /// <summary>
        /// If specified, scheduling of the job will be done based on the value (i.e. this job and other jobs sharing the same channel value can be scheduled sequentially, if constraints are satisfied.).
        ///Format is "ip:port:channel-number".
        ///Example value is "example.com:44300:ch2".
        ///If this value is specified, <seealso cref="Worker" /> and <seealso cref="Master" /> attributes should also be specified.If they are not specified, you will be shifted into "channel-waiting (水色)" state and can only be released when (1) a worker and master are determined by other jobs asking the same channel number or (2) you are too old (e.g. if the age of the job exceeds 5 minutes).If both <seealso cref="Worker" /> and <seealso cref="Master" /> attributes are specified and its <seealso cref="StorageReaderOption" /> and <seealso cref="StorageWriterOption" /> are PFL-compatible, you can exceptionally avoid reservation and can move into <seealso cref="State.Processing" />, if there is no other jobs in <seealso cref="State.Processing" /> state with the same worker-master combination.
        /// </summary>
        [SwaggerInternal]
        public string channel { get; set; }

        /// <summary>
        /// Log messages
        /// </summary>
        [SwaggerReadOnly]
        public List<Log> logs { get; set; }

        /// <summary>
        /// <c>Reserved for future use</c>
        /// </summary>
        public string contextId { get; set; }

        /// <summary>
        /// What to do if destination already exists.
        /// 	<seealso cref="ActionIfDestinationExists.ERROR" /> will abort the job,
        /// <seealso cref="ActionIfDestinationExists.OVERWRITE" /> will delete the existing file before starting job execution(the default) and
        ///	<seealso cref="ActionIfDestinationExists.RENAME" /> will automatically rename the destination
        ///	</summary>
        public ActionIfDestinationExists? actionIfDestinationExists { get; set; }

        /// <summary>
        /// Whether to delete source file once it has successfully been ingested by a destination
        /// </summary>
        [SwaggerInternal]
        public bool? deleteSource { get; set; }

        /// <summary>
        /// Whether to delete destination file on job error
        /// </summary>
        [JsonPropertyOrder(23)]
        public bool? deleteDestinationOnFailure { get; set; }

        /// <summary>
        /// Destinations
        /// </summary>
        [JsonPropertyOrder(22)]
        public List<Destination> destinations { get; set; }

        /// <summary>
        /// Source of the job
        /// </summary>
        [JsonPropertyOrder(21)]
        [Required]
        public Source source { get; set; }

        /// <summary>
        /// Segment info
        /// </summary>
        [IgnoreLoggingType]
        [SwaggerInternal]
        public List<Segment> segments { get; set; }

        //-------------------- Internal Fields ---------------

        /// <summary>
        /// Pointer to the queue element to allow nesting of JobManagers
        /// </summary>
        [SwaggerIgnore]
        public JsonElement? reference { get; set; }

        /// <summary>
        /// True if a terminated job was put to sleep . Will be removed when sleep duration has expired. State will be then determined
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public bool? sleeped { get; set; }







    }

    /// <summary>
    /// Log entry
    /// </summary>
    public class Log
    {
        /// <summary>
        /// When
        /// </summary>
        public System.DateTime? dateTime { get; set; }
        /// <summary>
        /// What type
        /// </summary>
        public LogCategory category { get; set; }

        /// <summary>
        /// Message
        /// </summary>
        public string content { get; set; }

    }

    /// <summary>
    /// Search filter
    /// </summary>
    public class SearchFilter
    {
        /// <summary>
        /// Search query
        /// </summary>
        public Query query { get; set; }
        /// <summary>
        /// Search version
        /// </summary>
        public int version { get; set; } = 1;
    }

    /// <summary>
    /// Search query
    /// </summary>
    public class Query
    {
        /// <summary>
        /// URL query property of the following format "{name}{operator}{value}".
        ///Name can take values in <see cref="LabelPropertyKey" />
        /// </summary>
        public List<string> filters { get; set; }
	}
	
		 
	/// <summary>
	/// <see cref="JobDB" /> search request
	/// </summary>
    [SwaggerSchemaFilter(typeof(JobSearchSchemaFilter))]
    public class JobSearchRequest : SearchRequest
    {
    }

	/// <summary>
	/// <inheritdoc cref="SearchResult" />
	/// </summary>
    [SwaggerSchemaFilter(typeof(JobSearchResultSchemaFilter))]
    public class JobSearchResult : SearchResult
    {
        /// <summary>
        /// <seealso cref="Job" /> list
        /// </summary>
        public List<Job> jobs { get; set; }
    }

}
