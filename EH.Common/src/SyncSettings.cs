/*
 * Groups sync options as nullable properties, so an unset option can be told apart from false or
 * zero.
 */
namespace CYLAREX.EDIUS.Hub
{
    public class SyncSettings
    {
        public string? TargetHost { get; set; }
        public bool? IsPrimaryClient { get; set; }
        public int? HeartbeatInterval { get; set; }
        public int? QueuingPullDocs { get; set; }
        public int? MaxQueuingPullDocs { get; set; }
        public int? QueuingDelay { get; set; }
        public bool? RejectPullAfterStop { get; set; }
        public bool? PullFirstDefault { get; set; }
    }
}
