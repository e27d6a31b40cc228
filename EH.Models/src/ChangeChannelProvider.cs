/*
 * Holds a fixed channel name for one change tag, and builds a default subject from a change's type
 * and operation joined by a dot.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{

    public static class EHChangeUtil
    {
        public static string _ToSubject(this Change change)
        {
            return $"{change.changeType}.{change.changeOperation}";
        }
    }

    public class ChangeChannelProvider<T> : IChangeChannelProvider<T> where T : ChangeTag
    {
        public ChangeChannelProvider(string channel)
        {
            this.Channel = channel;
        }

        public string Channel { get; }
    }
}
