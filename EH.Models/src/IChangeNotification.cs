/*
 * Adds read operations to a change sink: lookup by id, a filtered paged listing, and long-poll
 * waiting that returns a sequence to resume from.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public interface IChangeNotification<T> : IChangeSink<T> where T : ChangeTag
    {
        Task<Change> GetChange(string changeId);

        Task<List<Change>> GetChanges(MsgFilterList filters, int? start, int? count, bool descending);

        Task<(List<Change>, string nextSequence)> WaitChanges(string since, int limit, int timeout, MsgFilterList filters, CancellationToken cancellationToken);
    }
}
