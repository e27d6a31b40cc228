using System;

namespace XREService.Models
{
    /// <summary>
    /// entity class for unhandled job detail
    /// </summary>
    public class UnhandledJobDetail
    {
        /// <summary>
        /// unhandled job id
        /// </summary>
        public long UnhandledJobId { get; set; }

        /// <summary>
        /// service job id
        /// </summary>
        public Guid JobId { get; set; }

        /// <summary>
        /// job result
        /// </summary>
        public int? Result { get; set; }

        /// <summary>
        /// job result  message
        /// </summary>
        public string ResultMessage { get; set; }
   }
}
