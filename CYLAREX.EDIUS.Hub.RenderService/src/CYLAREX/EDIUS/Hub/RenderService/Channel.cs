namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// The channels a render job can be queued on (Job.channel holds the name; "User" is the
    /// default that JobArrangeService gives a new job). Written from its callers in CBLJobService.
    /// </summary>
    public enum Channel
    {
        User,
        System
    }
}
