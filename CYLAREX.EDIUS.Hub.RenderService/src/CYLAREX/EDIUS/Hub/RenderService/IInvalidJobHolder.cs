/*
 * Contract for a list of job id strings that can be added to and removed from.
 */
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface IInvalidJobHolder
    {
        void Add(string jobId);
        void Remove(string jobId);
        List<string> GetList();
    }
}
