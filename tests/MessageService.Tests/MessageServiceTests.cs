/*
 * Drives the message service over HTTP with one factory shared by all tests of
 * MessageServiceTests, so each test uses a channel name of its own to keep its messages apart. All
 * but the health check first call WaitReady, which polls until the service stops answering 503.
 * The tests cover plain and gzip publishing, bulk publishing, subject patterns, paging with
 * maxResults and nextSequence, long polling, query bodies, leaving out the caller's own messages,
 * and refused channel names. MaintenanceTests builds a separate factory with Hold set to see the
 * 503 answer before initialization.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace MessageService.Tests;

public class MessageServiceTests : IClassFixture<MessageServiceFactory>
{
    const string Base = "edius-hub/message/v1/";
    readonly HttpClient client;

    public MessageServiceTests(MessageServiceFactory factory)
    {
        client = factory.CreateClient();
    }

    /// <summary>
    /// Shared with MaintenanceTests. Up to 100 probes 100 ms apart, about 10 s in all; timeout=0
    /// makes each probe answer at once instead of long-polling, and any status other than 503
    /// counts as ready.
    /// </summary>
    internal static async Task WaitReady(HttpClient client)
    {
        // the service answers 503 until its maintenance task has initialized the channels
        for (int i = 0; i < 100; i++)
        {
            using var r = await client.GetAsync(Base + "messages/ready-probe?timeout=0");
            if (r.StatusCode != HttpStatusCode.ServiceUnavailable) return;
            await Task.Delay(100);
        }
        throw new TimeoutException("Message Service did not become available");
    }

    static StringContent Json(string json) => new(json, Encoding.UTF8, "application/json");

    async Task<JsonElement> Get(string url)
    {
        using var r = await client.GetAsync(Base + url);
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        return JsonDocument.Parse(await r.Content.ReadAsStringAsync()).RootElement;
    }

    /// <summary>
    /// Returns each message's data as raw JSON text, so a string payload compares with its quotes,
    /// as "\"b\"", and a number as "1".
    /// </summary>
    static string[] Data(JsonElement result) =>
        result.GetProperty("messages").EnumerateArray().Select(m => m.GetProperty("data").GetRawText()).ToArray();

    [Fact]
    public async Task Publish_then_subscribe_returns_the_message()
    {
        await WaitReady(client);
        using var r = await client.PostAsync(Base + "messages/pub-chan?subject=app.one", Json("""{"hello":"world"}"""));
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);

        var result = await Get("messages/pub-chan?subject=app.one&maxResults=10");
        var msg = Assert.Single(result.GetProperty("messages").EnumerateArray());
        Assert.Equal("app.one", msg.GetProperty("subject").GetString());
        Assert.Equal("""{"hello":"world"}""", msg.GetProperty("data").GetRawText());
        // pub-chan is used only here, so after its one publish the sequence to resume from is 2,
        // written as 16 zero-padded digits.
        Assert.Equal("0000000000000002", result.GetProperty("nextSequence").GetString());
    }

    [Fact]
    public async Task Publish_accepts_a_gzip_body()
    {
        await WaitReady(client);
        var ms = new MemoryStream();
        // leaveOpen keeps ms usable after the using block, and closing the GZipStream there writes
        // the gzip trailer before ToArray reads the bytes.
        using (var gz = new GZipStream(ms, CompressionLevel.Fastest, true))
            gz.Write(Encoding.UTF8.GetBytes("""{"zipped":[1,2,3]}"""));
        var content = new ByteArrayContent(ms.ToArray());
        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        // The stored data is expected to equal the uncompressed JSON, so the service must
        // decompress a body marked gzip.
        content.Headers.ContentEncoding.Add("gzip");
        using var r = await client.PostAsync(Base + "messages/gzip-chan?subject=gz", content);
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);

        Assert.Equal(["""{"zipped":[1,2,3]}"""], Data(await Get("messages/gzip-chan?subject=gz&maxResults=10")));
    }

    [Fact]
    public async Task Bulk_publish_stores_the_messages_in_order_and_subjects_filter_them()
    {
        await WaitReady(client);
        using var r = await client.PostAsync(Base + "messages/bulk-chan/_bulk", Json("""
            [{"subject":"job.create","data":{"n":1}},
             {"subject":"job.update","data":{"n":2},"metadata":{"k":"v"}},
             {"subject":"asset.create","data":{"n":3}}]
            """));
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);

        // The pattern is expected to match all three subjects, returned in bulk order.
        var all = await Get("messages/bulk-chan?subject=*.create|update&maxResults=10");
        Assert.Equal(["""{"n":1}""", """{"n":2}""", """{"n":3}"""], Data(all));
        // Metadata given in a bulk item comes back on the stored message, here the second one.
        Assert.Equal("v", all.GetProperty("messages")[1].GetProperty("metadata").GetProperty("k").GetString());
        Assert.Equal(["""{"n":1}""", """{"n":2}"""], Data(await Get("messages/bulk-chan?subject=job.*&maxResults=10")));
        // one at a time: maxResults defaults to 1 and nextSequence resumes after it
        var first = await Get("messages/bulk-chan?subject=job.*");
        Assert.Equal(["""{"n":1}"""], Data(first));
        var next = first.GetProperty("nextSequence").GetString();
        Assert.Equal(["""{"n":2}"""], Data(await Get($"messages/bulk-chan?subject=job.*&sequence={next}")));
    }

    [Fact]
    public async Task Subscribe_long_polls_until_a_message_is_published()
    {
        await WaitReady(client);
        await client.PostAsync(Base + "messages/poll-chan?subject=old", Json("1"));

        // Not awaited: sequence=now waits only for messages after the call, so the earlier "old"
        // message must not answer it.
        var waiting = client.GetAsync(Base + "messages/poll-chan?subject=new&sequence=now&timeout=20000");
        await Task.Delay(300);
        // A request still pending after 300 ms shows it is waiting rather than returning existing
        // messages.
        Assert.False(waiting.IsCompleted);
        await client.PostAsync(Base + "messages/poll-chan?subject=new", Json("2"));

        // WaitAsync bounds the wait at 10 s, so a missed wake throws instead of hanging for the
        // full 20 s timeout.
        using var r = await waiting.WaitAsync(TimeSpan.FromSeconds(10));
        var result = JsonDocument.Parse(await r.Content.ReadAsStringAsync()).RootElement;
        Assert.Equal(["2"], Data(result));

        // nothing new: an empty answer once the timeout (ms) has run out
        var sw = System.Diagnostics.Stopwatch.StartNew();
        var none = await Get($"messages/poll-chan?subject=new&sequence={result.GetProperty("nextSequence").GetString()}&timeout=500");
        Assert.Empty(Data(none));
        // 400 rather than 500 leaves room for timer slack.
        Assert.True(sw.ElapsedMilliseconds >= 400);
    }

    [Fact]
    public async Task Subscribe_with_a_body_applies_its_query()
    {
        await WaitReady(client);
        await client.PostAsync(Base + "messages/query-chan/_bulk", Json("""
            [{"subject":"s","data":"a","metadata":{"kind":"x"}},{"subject":"s","data":"b","metadata":{"kind":"y"}}]
            """));

        // The query keeps only the message whose metadata kind is y.
        using var r = await client.PostAsync(Base + "messages/query-chan/_subscribe",
            Json("""{"subject":"s","maxResults":10,"query":{"eq":{"metadata:kind":"y"}}}"""));
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        Assert.Equal(["\"b\""], Data(JsonDocument.Parse(await r.Content.ReadAsStringAsync()).RootElement));
    }

    [Fact]
    public async Task Subscribe_leaves_out_the_callers_own_messages()
    {
        await WaitReady(client);
        await client.PostAsync(Base + "messages/origin-chan/_bulk", Json("""
            [{"subject":"c","data":"mine","metadata":{"originatorId":"me"}},
             {"subject":"c","data":"theirs","metadata":{"originatorId":"other"}},
             {"subject":"c","data":"anonymous"}]
            """));

        using var req = new HttpRequestMessage(HttpMethod.Get, Base + "messages/origin-chan?subject=c&maxResults=10");
        // Matches the originatorId of "mine", which is left out; a message with no originatorId is
        // still returned.
        req.Headers.Add("X-Originator-Id", "me");
        using var r = await client.SendAsync(req);
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        Assert.Equal(["\"theirs\"", "\"anonymous\""], Data(JsonDocument.Parse(await r.Content.ReadAsStringAsync()).RootElement));
    }

    [Fact]
    public async Task Healthcheck_answers_200()
    {
        using var r = await client.GetAsync(Base + "service/healthcheck");
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
    }

    [Fact]
    public async Task Channel_names_starting_with_underscore_are_refused()
    {
        await WaitReady(client);
        using var pub = await client.PostAsync(Base + "messages/_hidden?subject=a", Json("1"));
        using var bulk = await client.PostAsync(Base + "messages/_hidden/_bulk", Json("""[{"subject":"a","data":1}]"""));
        using var sub = await client.GetAsync(Base + "messages/_hidden");
        using var subq = await client.PostAsync(Base + "messages/_hidden/_subscribe", Json("{}"));
        // All four entry points, publish, bulk, subscribe and subscribe with a body, refuse the
        // name; only the publish reply text is checked.
        Assert.All([pub, bulk, sub, subq], r => Assert.Equal(HttpStatusCode.BadRequest, r.StatusCode));
        Assert.Contains("channel is not allowed", await pub.Content.ReadAsStringAsync());
    }
}

/// <summary>
/// Not a class fixture: it builds its own factory with Hold set, so its host stays uninitialized
/// until the test releases it.
/// </summary>
public class MaintenanceTests
{
    [Fact]
    public async Task Requests_get_503_until_the_channels_are_initialized()
    {
        // Hold is set in the initializer so it exists when CreateClient builds the host.
        using var factory = new MessageServiceFactory { Hold = new TaskCompletionSource() };
        var client = factory.CreateClient();

        using var r = await client.PostAsync("edius-hub/message/v1/messages/m-chan?subject=a", new StringContent("1", Encoding.UTF8, "application/json"));
        Assert.Equal(HttpStatusCode.ServiceUnavailable, r.StatusCode);
        Assert.Contains("Initializing message repository.", await r.Content.ReadAsStringAsync());

        // Releasing Hold lets initialization run; WaitReady then waits for the 503 answers to
        // stop.
        factory.Hold.SetResult();
        await MessageServiceTests.WaitReady(client);
        using var r2 = await client.PostAsync("edius-hub/message/v1/messages/m-chan?subject=a", new StringContent("1", Encoding.UTF8, "application/json"));
        Assert.Equal(HttpStatusCode.OK, r2.StatusCode);
    }
}
