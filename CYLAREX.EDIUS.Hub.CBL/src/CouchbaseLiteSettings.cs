/*
 * Settings bound from options; an empty DBLocation or DBLogLevel means the defaults are used.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CouchbaseLiteSettings
    {
        public string DBLocation { get; set; }
        public string DBLogLevel { get; set; }
        public int? MaxMessageCount { get; set; }
        public bool? ResetViewIndex { get; set; }
    }
}
