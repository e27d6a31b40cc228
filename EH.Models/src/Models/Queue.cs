using System.ComponentModel;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// This holds the fields shared by queues and jobs. The created and modified values are
    /// read-only in the API schema.
    /// </summary>
    public abstract class QueueDocument : IDocument
    {
        public string? name { get; set; }
        public string? id { get; set; }
        public string? rev { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public DateTime? created { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public DateTime? modified { get; set; }
    }

    /// <summary>
    /// This is one log entry recording a job's state with an optional message.
    /// </summary>
    public class QueueJobLog
    {
        public QueueJobState state { get; set; }
        public string? message { get; set; }
    }

    /// <summary>
    /// Describes one field of a job's contents. Nested properties describe the sub-fields of object
    /// types.
    /// </summary>
    public class QueueSchema
    {
        public string? key { get; set; }
        public QueueJobDataType type { get; set; }
        public bool required { get; set; }
        /// <summary>
        /// <para>
        /// 검색 지원 인덱싱.
        /// </para>
        /// <para>
        /// true : 검색 가능
        /// </para>
        /// <para>
        /// false: 검색 불가능, 최초 true 로 지정된 이후 false 로 변경 불가능.
        /// </para>
        /// </summary>
        public bool indexing { get; set; }
        public List<QueueSchema>? properties { get; set; }
    }

    /// <summary>
    /// This is the queue definition. It sets how many days of history are kept and which schemas
    /// the job contents follow.
    /// </summary>
    [ChangeType(ChangeType.Queue)]
    [SwaggerSchemaFilter(typeof(QueueSchemaFilter))]
    public class Queue : QueueDocument
    {
        public int daysKeepHistory { get; set; }
        public List<QueueSchema>? schemas { get; set; }

        /// <summary>
        /// This is the schema version of the queue.
        /// </summary>
        public int schemaVersion { get; set; }
    }

    /// <summary>
    /// <para>
    /// Queue의 옵션 변경
    /// </para>
    /// </summary>
    public class UpdateQueue
    {
        /// <summary>
        /// Only the history retention can be changed through this request.
        /// </summary>
        public int daysKeepHistory { get; set; }
    }

    /// <summary>
    /// This is a single job in a queue. Its state is documented as defaulting to Waiting.
    /// </summary>
    [ChangeType(ChangeType.QueueJob)]
    [SwaggerSchemaFilter(typeof(QueueJobSchemaFilter))]
    public class QueueJob : QueueDocument
    {
        [DefaultValue(QueueJobState.Waiting)]
        public QueueJobState state { get; set; }

        /// <summary>
        /// <para>IAM ID or User email id</para>
        /// </summary>
        public string? owner { get; set; }

        /// <summary>
        /// <para>IAM ID(Caller platform)</para>
        /// </summary>
        public string? processBy { get; set; }

        /// <summary>
        /// <para>최장 30일 보관</para>
        /// </summary>
        public List<QueueJobLog>? logs { get; set; }

        /// <summary>
        /// This is the time at which the job finished.
        /// </summary>
        public DateTime? finished { get; set; }

        /// <summary>
        /// Progress starts at 0/1 rather than null, so the denominator is never zero when the job
        /// is created.
        /// </summary>
        public Fraction progress { get; set; } = new Fraction
        {
            numerator = 0,
            denominator = 1
        };

        /// <summary>
        /// The job data is kept as raw JSON, whose shape is described by the queue schemas.
        /// </summary>
        public JsonElement? contents { get; set; }
    }

    /// <summary>
    /// <para>
    /// Job의 상태 변경
    /// </para>
    /// </summary>
    public class UpdateJob
    {
        /// <summary>
        /// Members left null mean that nothing is changed for them.
        /// </summary>
        public QueueJobState? state { get; set; }
        public Fraction? progress { get; set; }
        public string? message { get; set; }
        public JsonElement? contents { get; set; }
    }

    /// <summary>
    /// Search Job
    /// </summary>
    [SwaggerSchemaFilter(typeof(JobSearchSchemaFilter))]
    public class QueueJobSearchRequest : SearchRequest
    {
    }

    /// <summary>
    /// These are the job search results.
    /// </summary>
    [SwaggerSchemaFilter(typeof(JobSearchResultSchemaFilter))]
    public class QueueJobSearchResult : SearchResult
    {
        public List<QueueJob>? jobs { get; set; }
    }
}
