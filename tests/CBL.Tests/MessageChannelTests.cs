/*
 * Checks the embedded message service's channel behaviour: publish, reading on from a sequence,
 * subject filters, waking a waiting subscriber, and metadata queries. Each test builds its own
 * TempCBL with the service registered and initialized, uses channel eh-test, and disposes it at
 * the end.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.DependencyInjection;

namespace CBL.Tests;

// CYLAREX.EDIUS.Hub.CBL.Models' embedded message service, registered as the Message Service (CYLAREX.EDIUS.Hub.MessageService) registers it.
public class MessageChannelTests
{
    /// <summary>
    /// Initialize is waited on synchronously before any publish or subscribe. The caller owns the
    /// returned TempCBL and must dispose it.
    /// </summary>
    static TempCBL NewService(out IMessageService svc)
    {
        var tmp = new TempCBL(s => s.AddEmbeddedCBLMessageService());
        svc = tmp.Services.GetRequiredService<IMessageService>();
        svc.Initialize(CancellationToken.None).Wait();
        return tmp;
    }

    static RawJsonValue Data(object o) => RawJsonValue.FromString(JsonSerializer.Serialize(o));

    /// <summary>
    /// Caps each read at 10 messages. Timeout 0 returns at once with what is there, while a
    /// positive timeout waits for new messages.
    /// </summary>
    static Task<SubscribeResult> Read(IMessageService svc, string? subject, string? sequence, int timeout = 0)
        => svc.Subscribe("eh-test", new SubscribeRequest { subject = subject, sequence = sequence, maxResults = 10, timeout = timeout }, CancellationToken.None);

    [Fact]
    public async Task Subscribe_returns_what_was_published_after_the_given_sequence()
    {
        using var tmp = NewService(out var svc);
        await svc.Publish("eh-test", "render.job", Data(new { n = 1 }), null);

        // A null sequence reads from the start of the channel.
        using var first = await Read(svc, "render.job", null);
        Assert.Equal(["{\"n\":1}"], first.messages!.Select(m => m.data.GetRawText()));

        var bulk = new PublishRequest
        {
            new PublishMessage { subject = "render.job", data = Data(new { n = 2 }) },
            new PublishMessage { subject = "render.job", data = Data(new { n = 3 }) },
        };
        await svc.Publish("eh-test", bulk);

        // The first read's nextSequence resumes just after message 1, so only the bulk pair comes
        // back, in publish order.
        using var next = await Read(svc, "render.job", first.nextSequence);
        Assert.Equal(["{\"n\":2}", "{\"n\":3}"], next.messages!.Select(m => m.data.GetRawText()));
        Assert.All(next.messages!, m => Assert.Equal("render.job", m.subject));

        using var none = await Read(svc, "render.job", next.nextSequence);
        Assert.Empty(none.messages!);
        // With nothing new, nextSequence stays unchanged, so a caller can keep polling with the
        // same value.
        Assert.Equal(next.nextSequence, none.nextSequence);
    }

    [Fact]
    public async Task Subject_filter_selects_by_level_wildcard_and_tail()
    {
        using var tmp = NewService(out var svc);
        await svc.Publish("eh-test", new List<PublishMessageRequest>
        {
            new() { subject = "render.job", data = Data(1) },
            new() { subject = "render.job.done", data = Data(2) },
            new() { subject = "queue.job", data = Data(3) },
            new() { subject = null!, data = Data(4) },
        });

        async Task<string[]> Subjects(string? filter)
        {
            using var r = await Read(svc, filter, null);
            return r.messages!.Select(m => m.data.GetRawText()).ToArray();
        }
        // A plain subject matches exactly, so render.job.done is left out.
        Assert.Equal(["1"], await Subjects("render.job"));
        // * stands for one level: render.job and queue.job match, but render.job.done has an extra
        // level and does not.
        Assert.Equal(["1", "3"], await Subjects("*.job"));
        // > matches any tail after render., which gives render.job and render.job.done.
        Assert.Equal(["1", "2"], await Subjects("render.>"));
        // | gives alternatives within one level.
        Assert.Equal(["1", "3"], await Subjects("render|queue.job"));
        // A null filter matches only the message that was published with a null subject.
        Assert.Equal(["4"], await Subjects(null));
    }

    [Fact]
    public async Task A_waiting_subscriber_wakes_on_publish()
    {
        using var tmp = NewService(out var svc);
        await svc.Publish("eh-test", "a", Data(0), null);

        // "now" starts after everything already published, so message 0 is skipped and the read
        // waits.
        var waiting = Read(svc, "a", "now", timeout: 10000);
        await Task.Delay(200);
        // The read is still pending after 200 ms, so it waits instead of returning an empty
        // result.
        Assert.False(waiting.IsCompleted);
        await svc.Publish("eh-test", "a", Data(1), null);

        // WaitAsync caps the wait at 5 s, so a missed wake-up fails the test instead of running
        // out the full 10 s timeout.
        using var got = await waiting.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(["1"], got.messages!.Select(m => m.data.GetRawText()));
    }

    [Fact]
    public async Task Query_endsWith_selects_by_the_tail_of_a_metadata_value()
    {
        using var tmp = NewService(out var svc);
        static GenericObject File(string name) => new() { ["file"] = JsonSerializer.SerializeToElement(name) };
        await svc.Publish("eh-test", new List<PublishMessageRequest>
        {
            new() { subject = "upload", data = Data(1), metadata = File("clip.mp4") },
            new() { subject = "upload", data = Data(2), metadata = File("clip.mov") },
        });

        // metadata:file addresses the file key of each message's metadata. endsWith .mp4 keeps
        // clip.mp4 and drops clip.mov.
        var query = JsonDocument.Parse("{\"endsWith\":{\"metadata:file\":\".mp4\"}}").RootElement;
        using var r = await svc.Subscribe("eh-test", new SubscribeRequest { subject = "upload", maxResults = 10, query = query }, CancellationToken.None);
        Assert.Equal(["1"], r.messages!.Select(m => m.data.GetRawText()));
    }
}
