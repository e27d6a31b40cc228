using System;

namespace XREService.Models
{
    /// <summary>
    /// entity class for unhandled job
    /// </summary>
    public class UnhandledJob
    {
        /// <summary>
        /// unhandled job id
        /// </summary>
        public long UnhandledJobId { get; set; }

        /// <summary>
        /// watch info id
        /// </summary>
        public Guid WatchInfoId { get; set; }


        /// <summary>
        /// create job result
        /// </summary>
        public int? CreateResult { get; set; }

        /// <summary>
        /// create job message
        /// </summary>
        public string CreateMessage { get; set; }


        /// <summary>
        /// unhandled file id
        /// </summary>
        public long UnhandledFileId { get; set; }
        /// <summary>
        /// Final outcome of the submitted job, holding the service JobId and its result. The detail
        /// carries an UnhandledJobId property of the same name and type as this job's id.
        /// </summary>
        public UnhandledJobDetail UnhandledJobDetail { get; set; }
    }
}
