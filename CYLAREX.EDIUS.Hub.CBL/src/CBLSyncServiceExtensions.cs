/*
 * Adds small conversion helpers: one maps replicator activity levels to SyncState, and one reads
 * the pull-first flag of sync parameters.
 */
using Couchbase.Lite;
using Couchbase.Lite.Sync;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL;

public static class CBLSyncServiceExtensions
{
    /// <summary>
    /// The lookup indexes the dictionary directly, so an activity level missing from the table
    /// throws KeyNotFoundException.
    /// </summary>
    public static SyncState ToSyncState(this ReplicatorActivityLevel activityLevel) => ReplicatorStateConverter[activityLevel];
    internal static Dictionary<ReplicatorActivityLevel, SyncState> ReplicatorStateConverter = new()
    {
        {ReplicatorActivityLevel.Stopped, SyncState.Stopped},
        {ReplicatorActivityLevel.Offline, SyncState.Offline},
        {ReplicatorActivityLevel.Connecting, SyncState.Connecting},
        {ReplicatorActivityLevel.Idle, SyncState.Idle},
        {ReplicatorActivityLevel.Busy, SyncState.Busy},
    };

    /// <summary>
    /// PullFirst is compared with true, so both null and false return false.
    /// </summary>
    public static bool GetPullFirst(this SyncContextParams param) => param.PullFirst == true;
}
