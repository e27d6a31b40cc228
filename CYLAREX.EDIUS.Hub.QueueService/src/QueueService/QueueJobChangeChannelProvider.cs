/*
 * Picks the notification channel name for a queue job change, using the first change's queue name
 * when present and otherwise a shared default channel.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class QueueJobChangeChannelProvider<T> : IChangeChannelProvider<T> where T : ChangeTag
    {
        public string? Channel => null;
        public string GetChannel(Change change)
        {
            var channel = "eh-queue-change";

            // Only the first queue job change is looked at; for a queue named "render" the channel
            // is "eh-render-change".
            var queueName = change?.data?.queueJobChanges?.FirstOrDefault()?.queueName;
            if (!string.IsNullOrEmpty(queueName))
            {
                channel = $"eh-{change.data.queueJobChanges.First().queueName}-change";
            }

            return channel;
        }
    }
}
