/*
 * Supplies the publish channel for one change tag. By default every change maps to Channel.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IChangeChannelProvider<T> where T : ChangeTag
    {
        string Channel { get; }
        string GetChannel(Change change)
        {
            return this.Channel;
        }
    }
}
