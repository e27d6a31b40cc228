/*
 * Holds a batch of subscription messages and the sequence to read next, and disposes every message
 * when it is disposed.
 */
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.Models
{
    [RawJsonValueHolder]
    [SwaggerSchemaFilter(typeof(SubscribeResultFilter))]
    public class SubscribeResult : IDisposable
    {
        public void Dispose()
        {
            if (messages != null)
            {
                foreach (var message in messages)
                {
                    message.Dispose();
                }
                // Clearing the list makes a second Dispose call do nothing.
                messages = null;
            }
        }

        public string? nextSequence { get; set; }
        public List<SubscribeMessage>? messages { get; set; }
    }
}
