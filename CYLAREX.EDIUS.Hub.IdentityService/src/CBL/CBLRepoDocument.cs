/*
 * Wraps Couchbase Lite documents and write results behind repository interfaces, and copies a
 * batch's write sequence numbers onto a change record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLRepoDocument : IDbDocument
    {
        public Document Doc { get; }

        public CBLRepoDocument(Document dbDoc)
        {
            this.Doc = dbDoc;
        }

        public void Dispose()
        {
            this.Doc?.Dispose();
        }
    }

    public class CBLRepoOperationResult : IDbOperationResult
    {
        public bool Modified { get; }
        public long? SequenceNumber { get; }

        public CBLRepoOperationResult(bool modified, ulong? sequenceNumber = null)
        {
            this.Modified = modified;
            // The unsigned sequence is stored as a signed long; a null sequence stays null.
            this.SequenceNumber = sequenceNumber is not null ? (long)sequenceNumber.Value : (long?)null;
        }

        /// <summary>
        /// Ignores this instance's values: replaces change.cblSequenceNumbers with one entry per
        /// result, in order, null where a result is not a CBLRepoOperationResult; results [7,
        /// other, 9] give [7, null, 9].
        /// </summary>
        public void PatchChange(IList<IDbOperationResult> results, Models.Change change)
        {
            change.cblSequenceNumbers = new List<long?>(results.Count());
            foreach (var res in results)
            {
                if (res is CBLRepoOperationResult cblOpeRes)
                {
                    change.cblSequenceNumbers.Add(cblOpeRes.SequenceNumber);
                }
                else
                {
                    change.cblSequenceNumbers.Add(null);
                }
            }
        }
    }
}
