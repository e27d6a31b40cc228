/*
 * Publishes Change records to a message service channel and reads them back, turning each change's
 * type and operation into a subject "type.operation". Filter lists become subject patterns: a
 * missing key becomes "*", and several values are joined with "|". On the read side, subscribed
 * messages are turned back into Change objects. Each change takes its id from the message sequence
 * and its created time from the publish stamp. The channel is fixed at construction from the
 * provider.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public class MsgFilterList: List<KeyValuePair<string, string[]>> {
        public MsgFilterList()
        {
        }

        public MsgFilterList((string, string)[] filters)
        {
            // Entries with a null or empty value string are dropped, and "a|b" is split into
            // ["a","b"].
            AddRange(from x in filters where !string.IsNullOrEmpty(x.Item2) select new KeyValuePair<string, string[]>(x.Item1, x.Item2.Split('|')));

        }    

        public MsgFilterList((string, string[])[] filters)
        {
            // Entries whose value array is null or empty are dropped.
            AddRange(from x in filters where x.Item2 != null && x.Item2.Any() select new KeyValuePair<string, string[]>(x.Item1, x.Item2));
        }
    }



    public class ChangeNotification<T> : IChangeNotification<T> where T : ChangeTag
    {
        ILogger<ChangeNotification<T>> logger;
        IMessageService msgSvc;
        string channel;

        public ChangeNotification(ILogger<ChangeNotification<T>> logger, IChangeChannelProvider<T> channelProvider, IMessageService msgSvc)
        {
            this.logger = logger;
            this.msgSvc = msgSvc;
            this.channel = channelProvider.Channel;
        }

        private string _ToSubject(Change change)
        {
            return $"{change.changeType}.{change.changeOperation}";
        }

        private string _ToSubjectFilter(MsgFilterList filters)
        {
            string cType = "*", cOp = "*";

            // Keys other than the two Change fields are ignored, and a repeated key keeps its last
            // value.
            foreach (var filter in filters)
            {
                // For example, ["Add","Update"] becomes "Add|Update".
                string v = filter.Value.Aggregate((sum, v) => sum + "|" + v);
                if (filter.Key == nameof(Change.changeType))
                    cType = v;
                if (filter.Key == nameof(Change.changeOperation))
                    cOp = v;
            }

            return $"{cType}.{cOp}";
        }

        private Change _ToChange(SubscribeMessage message)
        {
            // The id and created fields are overwritten from the message envelope rather than kept
            // from the payload.
            Change change = message.data.JsonElementTo<Change>();
            change.id = message.sequence;
            change.created = message.published;
            return change;
        }

        public Task PushChange(Change change)
        {
            return msgSvc.Publish(this.channel, _ToSubject(change), change.ObjectToJsonElement());
        }

        public Task PushChanges(IList<Change> changes)
        {
            var msgs = (from x in changes
                       select new PublishMessage
                       {
                           subject = _ToSubject(x),
                           data = x.ObjectToJsonElement()
                       }).ToArray();

            return msgSvc.Publish(this.channel, msgs);
        }

        public async Task<Change> GetChange(string changeId)
        {
            // Reads one message on any subject (">") starting at changeId. If the first message
            // has a different sequence, the id counts as not found.
            var msgs = await msgSvc.Subscribe(this.channel, ">", changeId, 1);
            if(msgs.messages.Count == 0 || msgs.messages[0].sequence != changeId)
            {
                throw new EHubException(EHubError.EHUB_ERROR_CHANGE_NOT_FOUND);
            }

            return _ToChange(msgs.messages[0]);
        }

        public async Task<List<Change>> GetChanges(MsgFilterList filters, int? start, int? count, bool descending)
        {
            // Only descending listing is supported, so an ascending request throws out of range.
            if (!descending)
            {
                throw new EHubException(EHubError.EHUB_ERROR_OUT_OF_RANGE);
            }

            count = count ?? 1;
            // With start 5 and count 10, since becomes "now-15". A null count defaults to 1 and a
            // null start to 0.
            string since = $"now-{start.GetValueOrDefault()+count.Value}";

            var result = await msgSvc.Subscribe(this.channel, _ToSubjectFilter(filters) , since, count.Value);

            // The order the service returns is reversed to serve the descending request.
            return result.messages.Select(x=> _ToChange(x)).Reverse().ToList();
        }

        public async Task<(List<Change>, string nextSequence)> WaitChanges(string since, int limit, int timeout, MsgFilterList filters, CancellationToken cancellationToken)
        {
            var msg = await msgSvc.Subscribe(this.channel, _ToSubjectFilter(filters) , since, limit, timeout, cancellationToken);
            // nextSequence is passed back so the caller can resume waiting from there.
            return (msg.messages.Select(x => _ToChange(x)).ToList(), msg.nextSequence);
        }


    }
}
