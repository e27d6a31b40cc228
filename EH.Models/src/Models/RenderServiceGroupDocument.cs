/*
 * Declares four enums for resource kinds, unfinished-job handling, same-name handling and
 * processing state, each numbered from 0 in declaration order.
 */
namespace CYLAREX.EDIUS.Hub.Models;
public enum ResourceType
{
    Any,
    Config,
    Job,
    WatchInfo,
    ExportPreset,
    ProjectTemplate,
    ParentJob
}
public enum UnfinishedJobBehavior
{
    Continue,
    Cancel
}

public enum SameNameRule
{
    Overwrite,
    AddIncrementedNumber
}
public enum State
{
    /// <summary>
    /// Invalid is 0, so a default-initialized State reads as Invalid.
    /// </summary>
    Invalid,
    Waiting,
    Loading,
    InProgress,
    Cancelling,
    Finishing,
    Finished,
    Cancelled,
    Error,
    Pause,
    Resuming,
    Pending,
}
