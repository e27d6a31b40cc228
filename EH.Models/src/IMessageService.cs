using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public interface IMessageService
    {
        Task Initialize(CancellationToken stoppingToken);
        /// <summary>
        /// Publishes a batch of messages to the channel.
        /// </summary>
        Task Publish(string channel, IList<PublishMessageRequest> messages, CancellationToken cancellationToken = default);
        /// <summary>
        /// Publishes one message: its subject, payload and metadata.
        /// </summary>
        Task Publish(string channel, string subject, IMessagePayload data, GenericObject metadata, CancellationToken cancellationToken = default)
            => Publish(channel, [new PublishMessageRequest { subject = subject, data = data, metadata = metadata }], cancellationToken);
        /// <summary>
        /// Publishes the messages of a bulk request, in their order.
        /// </summary>
        Task Publish(string channel, PublishRequest messages, CancellationToken cancellationToken = default)
            => Publish(channel, messages.Select(x => new PublishMessageRequest { subject = x.subject, data = x.data, metadata = x.metadata }).ToList(), cancellationToken);
        Task<SubscribeResult> Subscribe(string channel, SubscribeRequest subscRequest, CancellationToken cancellationToken);
    }

    public interface IMessageServicePurge
    {
        /// <summary>
        /// Makes sure the channel's messages are purged.
        /// </summary>
        Task EnsurePurge(string channel);
    }

    public interface IMessageServiceClient : System.IDisposable, IWebServiceClientBase
    {
        /// <summary>
        /// Publishes messages to the specified channel. The publisher will be allowed to publish messages only if it has been properly registered as a publisher.
        /// </summary>
        /// <param name="channel">The channel to publish to (path param).</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        System.Threading.Tasks.Task<System.Net.HttpStatusCode> PublishAsync(string channel, System.Collections.Generic.IList<PublishMessageRequest> body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Subscribes to message streams on a channel by subscriptionId. If no server side state exists for the subscription, it will be created by the server.
        /// </summary>
        /// <param name="channel">The channel to subscribe to (path param).</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        System.Threading.Tasks.Task<SubscribeResult> SubscribeAsync(string channel, SubscribeRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Long-polls the channel for the messages after sequence (timeout in milliseconds).
        /// </summary>
        System.Threading.Tasks.Task<SubscribeResult> SubscribeAsync(string channel, string? subject, string? sequence, int? timeout, int? maxResults, System.Threading.CancellationToken cancellationToken);
    }
}
