/*
 * Carries the outcome of one queue database write, a modified flag and a Couchbase Lite sequence
 * number, and copies the sequence numbers from a list of results onto a Change.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.QueueService;

public class CBLRepoOperationResult : IQueueDBOperationResult
{
    public bool Modified { get; }

    public long? SequenceNumber { get; }

    public CBLRepoOperationResult(bool modified, ulong? sequenceNumber = null)
    {
        Modified = modified;
        SequenceNumber = (long?)sequenceNumber;
    }

    public void PatchChange(IList<IDbOperationResult> results, Change change)
    {
        // Replaces any existing list and keeps the order of results, so index i belongs to
        // results[i]; a result of another type keeps its slot as null.
        change.cblSequenceNumbers = new List<long?>(results.Count());
        foreach (var r in results)
        {
            if (r is CBLRepoOperationResult cbl)
            {
                change.cblSequenceNumbers.Add(cbl.SequenceNumber);
            }
            else
            {
                change.cblSequenceNumbers.Add(null);
            }
        }
    }
}
