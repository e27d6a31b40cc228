using System.Net;
using System.Net.Http;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Configuration;

namespace CYLAREX.EDIUS.Hub;

/// <summary>
/// HTTP client of the Message Service. baseUrl is the service root, e.g.
/// "http://localhost:1226/edius-hub/message/v1"; the routes below it are messages/{channel},
/// messages/{channel}/_bulk and messages/{channel}/_subscribe.
/// </summary>
public class MessageServiceClient : WebServiceClientBase, IMessageServiceClient
{
    /// <summary>
    /// A publish body larger than this many bytes is sent gzip-compressed. Set from the
    /// "MessageServiceClient:CompressThreshold" setting by Configure.
    /// </summary>
    public static long CompressThreshold { get; private set; } = 64 * 1024;

    public static void Configure(IConfiguration configuration)
    {
        CompressThreshold = configuration.GetValue<long?>("MessageServiceClient:CompressThreshold") ?? CompressThreshold;
    }

    public MessageServiceClient(string baseUrl) : base(baseUrl.TrimEnd('/'), null)
    {
    }

    public MessageServiceClient(string baseUrl, HttpClient httpClient) : base(baseUrl.TrimEnd('/'), httpClient)
    {
    }

    private string ChannelUrl(string channel) => BaseUrl + "/messages/" + Uri.EscapeDataString(channel);

    public async Task<HttpStatusCode> PublishAsync(string channel, IList<PublishMessageRequest> body, CancellationToken cancellationToken)
    {
        using var content = await body.CreateUtf8JsonStreamContent(CompressThreshold, cancellationToken).ConfigureAwait(false);
        using var response = await httpClient.PostAsync(new Uri(ChannelUrl(channel) + "/_bulk"), content, cancellationToken).ConfigureAwait(false);
        await ThrowIfHttpFailed(response).ConfigureAwait(false);
        return response.StatusCode;
    }

    public async Task<SubscribeResult> SubscribeAsync(string channel, SubscribeRequest body, CancellationToken cancellationToken)
    {
        using var content = new StringContent(body.SerializeToJsonString(), System.Text.Encoding.UTF8, "application/json");
        using var response = await httpClient.PostAsync(new Uri(ChannelUrl(channel) + "/_subscribe"), content, cancellationToken).ConfigureAwait(false);
        await ThrowIfHttpFailed(response).ConfigureAwait(false);
        return await GetResponse<SubscribeResult>(response).ConfigureAwait(false);
    }

    /// <summary>
    /// Long-polls the channel for the messages after sequence; timeout is in milliseconds.
    /// </summary>
    public async Task<SubscribeResult> SubscribeAsync(string channel, string? subject, string? sequence, int? timeout, int? maxResults, CancellationToken cancellationToken)
    {
        var qp = new List<string>();
        if (subject != null) qp.Add("subject=" + Uri.EscapeDataString(subject));
        if (!string.IsNullOrEmpty(sequence)) qp.Add("sequence=" + Uri.EscapeDataString(sequence));
        if (timeout != null) qp.Add("timeout=" + timeout.Value);
        if (maxResults != null) qp.Add("maxResults=" + maxResults.Value);
        var url = ChannelUrl(channel) + (qp.Count > 0 ? "?" + string.Join('&', qp) : "");
        using var response = await httpClient.GetAsync(new Uri(url), cancellationToken).ConfigureAwait(false);
        await ThrowIfHttpFailed(response).ConfigureAwait(false);
        return await GetResponse<SubscribeResult>(response).ConfigureAwait(false);
    }
}

/// <summary>
/// IMessageService of a service that does not hold the channels itself: every call goes to the
/// Message Service through IMessageServiceClient.
/// </summary>
public class MessageServiceClientBridge : IMessageService
{
    private readonly IMessageServiceClient client;

    public MessageServiceClientBridge(IMessageServiceClient client)
    {
        this.client = client;
    }

    /// <summary>
    /// The channels live in the Message Service, so there is nothing to set up here.
    /// </summary>
    public Task Initialize(CancellationToken stoppingToken) => Task.CompletedTask;

    public Task Publish(string channel, IList<PublishMessageRequest> messages, CancellationToken cancellationToken = default)
        => client.PublishAsync(channel, messages, cancellationToken);

    public Task<SubscribeResult> Subscribe(string channel, SubscribeRequest subscRequest, CancellationToken cancellationToken)
        => client.SubscribeAsync(channel, subscRequest, cancellationToken);
}
