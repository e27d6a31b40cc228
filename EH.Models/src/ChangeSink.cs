/*
 * Publishes batches of change messages to the message service and groups consecutive messages for
 * the same channel into one publish call, keeping input order. Reset changes, and clip changes
 * carrying 10000 or more clips, are published alone after whatever was pending is flushed.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class ChangeSink<T> : IChangeSink<T> where T : ChangeTag
    {
        private ILogger<ChangeSink<T>> logger;
        private IMessageService msgSvc;
        private IChangeChannelProvider<T> channelProvider;
        public ChangeSink(ILogger<ChangeSink<T>> logger, IChangeChannelProvider<T> channelProvider, IMessageService msgSvc)
        {
            this.logger = logger;
            this.msgSvc = msgSvc;
            this.channelProvider = channelProvider;
        }
        public async Task PushChanges(IList<ChangeMessage> cmsgs)
        {
            string lastChannel = null;
            var tmp = new List<ChangeMessage>(cmsgs.Count);
            foreach (var cmsg in cmsgs)
            {
                // A non-null fixed channel wins. GetChannel is consulted only when Channel is
                // null.
                var channel = channelProvider.Channel ?? channelProvider.GetChannel(cmsg.change);

                // Example: for messages A, Reset, B on one channel, three publishes go out: [A],
                // [Reset], [B].
                if (cmsg.change.changeType == ChangeType.Reset
                    || (cmsg.change.changeType == ChangeType.Clip && cmsg.change.data?.clips?.Count >= 10000))
                {
                    await this._PushChanges(tmp, lastChannel);
                    lastChannel = null;
                    tmp.Add(cmsg);
                    await this._PushChanges(tmp, channel);
                    continue;
                }

                // A change of channel flushes the pending group to its old channel before a new
                // group starts.
                if (lastChannel != null && lastChannel != channel)
                {
                    await this._PushChanges(tmp, lastChannel);
                    lastChannel = channel;
                    tmp.Add(cmsg);
                }
                else
                {
                    lastChannel = channel;
                    tmp.Add(cmsg);
                }
            }
            await this._PushChanges(tmp, lastChannel);
        }
        private async Task _PushChanges(List<ChangeMessage> cmsgs, string channel)
        {
            if (cmsgs.Count > 0)
            {
                var reqs = cmsgs.Select(x => new PublishMessageRequest
                {
                    subject = x.subject ?? x.change._ToSubject(),
                    data = x.change,
                    metadata = x.metadata
                }).ToArray();
                await msgSvc.Publish(channel, reqs);
                // Clearing the list the caller passed in lets it be reused for the next group.
                cmsgs.Clear();
            }
        }
    }
}
