/*
 * Configuration model for request logging. Filters bound from settings choose the log level, body
 * capture and save folder for each request, and a static counter numbers requests across the
 * process.
 */
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace CYLAREX.EDIUS.Hub
{
    public class HTTPRequest
    {
        public class LogFilter
        {
            public List<string>? Methods { get; set; }
            public string? Contains { get; set; }
            public string? StartsWith { get; set; }
            public string? EndsWith { get; set; }
            public string? Regex { get; set; }
            public LogLevel? LogLevel { get; set; }
            public bool? IncludeBody { get; set; }
            public int? BodyLimit { get; set; }
            public string? SaveDestination { get; set; }
            /// <summary>
            /// Every criterion that is set must hold, and unset ones are skipped; a filter with no
            /// criteria matches nothing. Example: Methods ['POST'] with StartsWith '/api' matches
            /// POST /api/x but not GET /api/x. The method and path comparisons are case-sensitive,
            /// and Regex matches anywhere in the path unless it is anchored.
            /// </summary>
            public bool Match(string method, string path)
            {
                bool? match = null;
                if (!Methods.IsNullOrEmpty())
                {
                    match = (match ?? true) && Methods!.Contains(method);
                }
                if (!string.IsNullOrEmpty(Regex))
                {
                    match = (match ?? true) && System.Text.RegularExpressions.Regex.IsMatch(path, Regex);
                }
                if (!string.IsNullOrEmpty(Contains))
                {
                    match = (match ?? true) && path.Contains(Contains);
                }
                if (!string.IsNullOrEmpty(StartsWith))
                {
                    match = (match ?? true) && path.StartsWith(StartsWith);
                }
                if (!string.IsNullOrEmpty(EndsWith))
                {
                    match = (match ?? true) && path.EndsWith(EndsWith);
                }
                return match ?? false;
            }
        }
        public class Settings
        {
            public List<LogFilter>? LogFilters { get; set; }
        }
        /// <summary>
        /// The request middleware increments this with Interlocked, so concurrent requests get
        /// distinct numbers.
        /// </summary>
        public static long SeqNo = 0;
    }
}
