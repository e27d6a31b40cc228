/*
 * Turns a batch of change messages into publish messages and sends them in one call to the message
 * service, on a channel chosen from the batch's first change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub;

public class QueueJobChangeSyncService<T> : IChangeSink<T> where T : ChangeTag
{
    private readonly ILogger<QueueJobChangeSyncService<T>> _logger; 
    private readonly IMessageService _msgSvc;

    public QueueJobChangeSyncService(ILogger<QueueJobChangeSyncService<T>> logger, IMessageService msgSvc)
    {
        _logger = logger;     
        _msgSvc = msgSvc;
    }

    public Task PushChanges(IList<ChangeMessage> cmsgs)
    {
        // Only the first message picks the channel, so the whole batch is published to it; an
        // empty list falls back to the default channel.
        var chan = GetChannel(cmsgs.FirstOrDefault()?.change);

        var msgs = cmsgs.Select(x => new PublishMessage
        {
            subject = x.subject ?? EHChangeUtil._ToSubject(x.change),
            data = x.change.ObjectToJsonElement(),
            metadata = x.metadata
            
        }).ToArray();

        return _msgSvc.Publish(chan, msgs); 
    }

    private string GetChannel(Change? change)
    {
        var chan = "eh-queue-change";
        var qName = change?.data?.queueJobChanges?.FirstOrDefault()?.queueName;
        
        // A queue name of render gives eh-render-change; a null or empty name keeps the default.
        if (!string.IsNullOrEmpty(qName))
        {
            chan = $"eh-{change!.data!.queueJobChanges!.First().queueName}-change";
        }
        return chan;
    }
}
