/*
 * Sync states, and sync directions as flags, where PushAndPull equals Push | Pull (0x03).
 */
using System;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum SyncState
    {
        Stopped,
        Offline,
        Connecting,
        Idle,
        Busy
    }

    [Flags]
    public enum SyncType
    {
        Push = 0x01,
        Pull = 0x02,
        PushAndPull = 0x03,
    }
}
