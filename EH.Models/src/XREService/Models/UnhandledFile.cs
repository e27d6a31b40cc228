using System;
using System.Collections.Generic;

namespace XREService.Models
{
    /// <summary>
    /// entity class for unhandled monitored file
    /// </summary>
    public class UnhandledFile
    {
        /// <summary>
        /// UnhandledFileId
        /// </summary>
        public long UnhandledFileId { get; set; }

        /// <summary>
        /// watched folder
        /// </summary>
        public string WatchFolder { get; set; }

        /// <summary>
        /// file name
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// file size
        /// </summary>
        public ulong Size { get; set; }

        /// <summary>
        /// last update
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// file dispatch job
        /// </summary>
        public  ICollection<UnhandledJob> UnhandledFileJobs { get; set; }
    }
}
