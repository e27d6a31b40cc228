/*
 * Tests how a model document, or lists of current and former documents, become Change records and
 * subjects, and how ChangeSink groups them into Publish calls. It also tests
 * MessageServiceClient's HTTP routes and the way failed responses map to hub errors. No network is
 * used: a recording IMessageService and a stub HttpMessageHandler capture what would be sent.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging.Abstractions;

namespace Common.Tests;

// EH.Models change messages: what a service publishes after it saved documents.
public class ChangeMessageTests
{
    [Fact]
    public void Change_for_a_document_takes_its_type_from_the_model_and_carries_it()
    {
        // configurationType is null here, yet the change still gets ChangeType.Configuration,
        // taken from the model type rather than from this field.
        var cfg = new ConfigurationResource { id = "c1", classId = "k", workspace = "dev", configurationType = null };

        // The second argument is passed as null!, and the single change carries this same document
        // in its data.
        var change = Assert.Single(cfg.GetChangeForDocument(ChangeOperation.Create, null!));

        Assert.Equal(ChangeType.Configuration, change.changeType);
        Assert.Equal(ChangeOperation.Create, change.changeOperation);
        Assert.Equal(new[] { "c1" }, change.changeIds);
        Assert.Equal("k", change.classId);
        Assert.Equal("dev", change.environment);
        Assert.Same(cfg, Assert.Single(change.data!.configurations!));
        // The subject joins the change type and the operation with a dot.
        Assert.Equal("Configuration.Create", change._ToSubject());
    }

    [Fact]
    public void Delete_given_only_the_former_documents_publishes_them()
    {
        var former = new User { id = "u1", rev = "1-a", name = "alice" };

        // The current list is null, so only the former documents supply the ids and the data.
        // Calling the extension method on a null list is allowed because it is static.
        var change = Assert.Single(((List<User>?)null).GetChangesForDocuments(ChangeOperation.Delete, null, [former]));

        Assert.Equal(ChangeType.User, change.changeType);
        Assert.Equal(new[] { "u1" }, change.changeIds);
        Assert.Equal("alice", Assert.Single(change.data!.users!).name);
    }

    [Fact]
    public void Configuration_delete_given_only_the_former_documents_publishes_them()
    {
        var former = new ConfigurationResource { id = "c1", configurationType = ConfigurationType.User, user = "bob", classId = "k", workspace = "dev" };

        var change = Assert.Single(((List<ConfigurationResource>?)null).GetChangesForDocuments(ChangeOperation.Delete, null, [former]));

        Assert.Equal(new[] { "c1" }, change.changeIds);
        // The configuration fields (type, user, class id) are copied from the former document onto
        // the change.
        Assert.Equal(ConfigurationType.User, change.configurationType);
        Assert.Equal("bob", change.user);
        Assert.Equal("k", change.classId);
        Assert.Same(former, Assert.Single(change.data!.configurations!));
    }

    class RecordingMessageService : IMessageService
    {
        /// <summary>
        /// Holds one entry per Publish call, with its subjects in order, so the test can see how
        /// messages were grouped into calls.
        /// </summary>
        public List<(string channel, List<string> subjects)> Published = [];
        public Task Initialize(CancellationToken stoppingToken) => Task.CompletedTask;
        public Task Publish(string channel, IList<PublishMessageRequest> messages, CancellationToken cancellationToken = default)
        {
            Published.Add((channel, messages.Select(m => m.subject).ToList()));
            return Task.CompletedTask;
        }
        public Task<SubscribeResult> Subscribe(string channel, SubscribeRequest subscRequest, CancellationToken cancellationToken)
            => throw new NotSupportedException();
    }

    [Fact]
    public async Task Sink_publishes_a_batch_in_one_call_but_a_reset_on_its_own()
    {
        var msg = new RecordingMessageService();
        var sink = new ChangeSink<AssetChangeTag>(NullLogger<ChangeSink<AssetChangeTag>>.Instance,
            new ChangeChannelProvider<AssetChangeTag>("eh-asset-change"), msg);
        ChangeMessage M(ChangeType t, ChangeOperation o) => new() { change = new Change { changeType = t, changeOperation = o } };

        // Four messages, in order: Asset.Create, Clip.Update, a Reset, then Asset.Delete.
        await sink.PushChanges([M(ChangeType.Asset, ChangeOperation.Create), M(ChangeType.Clip, ChangeOperation.Update),
            M(ChangeType.Reset, ChangeOperation.Update), M(ChangeType.Asset, ChangeOperation.Delete)]);

        // Expected grouping: the two messages before the reset go in one call, the reset goes
        // alone, and the one after it goes in a third call. All three go to the channel the
        // provider names.
        Assert.Equal(new[] { "Asset.Create,Clip.Update", "Reset.Update", "Asset.Delete" },
            msg.Published.Select(p => string.Join(",", p.subjects)));
        Assert.All(msg.Published, p => Assert.Equal("eh-asset-change", p.channel));
    }
}

// EH.Models MessageServiceClient (through EH.Common WebServiceClientBase): how services reach the Message Service.
public class MessageServiceClientTests
{
    /// <summary>
    /// Records the method, absolute URI and body of each request before answering through respond,
    /// so assertions can index requests in call order.
    /// </summary>
    class Handler(Func<HttpRequestMessage, Task<HttpResponseMessage>> respond) : HttpMessageHandler
    {
        public List<(HttpMethod, string, string?)> Requests = [];
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add((request.Method, request.RequestUri!.AbsoluteUri,
                request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
            return await respond(request);
        }
    }

    static HttpResponseMessage Json(HttpStatusCode code, string body)
        => new(code) { Content = new StringContent(body, Encoding.UTF8, "application/json") };

    [Fact]
    public async Task Publish_and_subscribe_use_the_message_routes()
    {
        // Any path ending in /_bulk, which is the publish route, gets an empty 200. Every other
        // request gets a subscribe result holding one message with sequence 7.
        var h = new Handler(r => Task.FromResult(r.RequestUri!.AbsolutePath.EndsWith("/_bulk")
            ? new HttpResponseMessage(HttpStatusCode.OK)
            : Json(HttpStatusCode.OK, """{"nextSequence":"7","messages":[{"sequence":"7","subject":"Asset.Create","data":{"changeIds":["a1"]}}]}""")));
        // The base URL ends with a slash here, and the request URIs asserted below still have a
        // single slash before messages.
        using var client = new MessageServiceClient("http://127.0.0.1:1226/edius-hub/message/v1/", new HttpClient(h));
        IMessageService svc = new MessageServiceClientBridge(client);

        await svc.Publish("eh-asset-change", [new PublishMessageRequest { subject = "Asset.Create", data = new Change { changeIds = ["a1"] } }]);
        using var res = await svc.Subscribe("eh-asset-change", new SubscribeRequest { sequence = "6", timeout = 10 }, CancellationToken.None);
        using var res2 = await client.SubscribeAsync("eh-asset-change", "Asset.>", "now", 1000, 5, CancellationToken.None);

        // Requests are in call order: index 0 is the bulk publish, 1 is the bridge's subscribe
        // with the sequence in a JSON body, and 2 is the direct subscribe.
        Assert.Equal((HttpMethod.Post, "http://127.0.0.1:1226/edius-hub/message/v1/messages/eh-asset-change/_bulk"), (h.Requests[0].Item1, h.Requests[0].Item2));
        var sent = JsonDocument.Parse(h.Requests[0].Item3!).RootElement[0];
        Assert.Equal("Asset.Create", sent.GetProperty("subject").GetString());
        Assert.Equal("a1", sent.GetProperty("data").GetProperty("changeIds")[0].GetString());
        Assert.Equal("http://127.0.0.1:1226/edius-hub/message/v1/messages/eh-asset-change/_subscribe", h.Requests[1].Item2);
        Assert.Equal("6", JsonDocument.Parse(h.Requests[1].Item3!).RootElement.GetProperty("sequence").GetString());
        Assert.Equal("7", res.nextSequence);
        Assert.Equal("a1", res.messages![0].data.Deserialize<Change>()!.changeIds![0]);
        // The direct call sends subject, sequence, timeout and maxResults as query parameters on
        // the channel path. The > in Asset.> is percent-encoded as %3E.
        Assert.Equal("http://127.0.0.1:1226/edius-hub/message/v1/messages/eh-asset-change?subject=Asset.%3E&sequence=now&timeout=1000&maxResults=5", h.Requests[2].Item2);
    }

    /// <summary>
    /// The three cases map status and body to the error the exception carries. A 400 with an
    /// InvalidArg detail becomes InvalidArg, a 409 with an empty body becomes Conflict, and a 500
    /// with an exception title becomes Internal.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.BadRequest, """{"title":"Chorus Hub Error: InvalidArg","status":400,"detail":"InvalidArg: channel is not allowed: _x"}""", EHubError.InvalidArg)]
    [InlineData(HttpStatusCode.Conflict, "", EHubError.Conflict)]
    [InlineData(HttpStatusCode.InternalServerError, """{"title":"System.Exception","status":500,"detail":"boom"}""", EHubError.Internal)]
    public async Task Failed_response_becomes_the_hub_error_it_reports(HttpStatusCode code, string body, EHubError expected)
    {
        var h = new Handler(_ => Task.FromResult(Json(code, body)));
        using var client = new MessageServiceClient("http://127.0.0.1:1226/edius-hub/message/v1", new HttpClient(h));

        // An empty message list is enough, since the handler answers every request with the
        // failing response.
        var ex = await Assert.ThrowsAsync<EHubException>(() => client.PublishAsync("_x", [], CancellationToken.None));

        Assert.Equal(expected, ex.Error);
    }
}
