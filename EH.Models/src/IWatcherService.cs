/*
 * Contracts for buffering change messages: batches are pushed in, popped asynchronously with a
 * limit, and a NotifyFinish signal is available; the generic forms are keyed by a ChangeTag type
 * so each service gets its own buffer and sink.
 */
using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;
using System.Threading.Tasks;
using System.Threading;

#nullable enable

namespace CYLAREX.EDIUS.Hub
{
    public interface IChangeBuffer
    {
        int Count { get; }
        void NotifyFinish();
        void Push(IEnumerable<ChangeMessage> changeMsgs);
        /// <summary>
        /// Returns the popped changes paired with a capacityFree flag in one tuple.
        /// </summary>
        Task<(List<ChangeMessage> changes, bool capacityFree)> PopAsync(int limit, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The change buffer of one service, told apart by its change tag.
    /// </summary>
    public interface IChangeBuffer<in T> : IChangeBuffer where T : ChangeTag
    {
    }

    /// <summary>
    /// Contravariant in T, so a sink for a base tag type can stand in where a derived tag is
    /// expected.
    /// </summary>
    public interface IChangeSink<in T> where T: ChangeTag
    {
        Task PushChanges(IList<ChangeMessage> changes);
    }
}
