/*
 * Lists the states of a queue job; the implicit values run from Waiting = 0 to Error = 5.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models;
public enum QueueJobState
{
    Waiting,
    InProgress,
    Cancelling,
    Finished,
    Cancelled,
    Error
}
