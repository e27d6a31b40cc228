/*
 * Exercises ChangeBuffer's merging, end marker and originator stamping by pushing changes and
 * draining them with one PopAsync call. Each buffer gets an HttpContextAccessor holding a fresh
 * request, optionally with an X-Originator-Id header.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Http;

namespace Common.Tests;

// EH.Models ChangeBuffer: services push their changes here; ChangeBufferSubscriber drains it into the
// Message Service.
public class ChangeBufferTests
{
    /// <summary>
    /// The header, when given, is what the buffer stamps as originator; see the last test.
    /// </summary>
    static ChangeBuffer<AssetChangeTag> NewBuffer(string? originator = null)
    {
        var ctx = new DefaultHttpContext();
        if (originator != null) ctx.Request.Headers["X-Originator-Id"] = originator;
        return new ChangeBuffer<AssetChangeTag>(new HttpContextAccessor { HttpContext = ctx });
    }

    static Change Chg(ChangeOperation ope, params string[] ids)
        => new() { changeType = ChangeType.Asset, changeOperation = ope, changeIds = ids.ToList() };

    [Fact]
    public async Task Consecutive_alike_changes_are_merged_and_others_kept_apart()
    {
        using var buf = NewBuffer();
        buf.Push(Chg(ChangeOperation.Update, "a1"));
        buf.Push(Chg(ChangeOperation.Update, "a2"));
        buf.Push(Chg(ChangeOperation.Delete, "a3"));
        // Merging only joins neighbours: the Delete between them keeps a4 out of the a1,a2
        // message, and end stays false since NotifyFinish was not called.
        buf.Push(Chg(ChangeOperation.Update, "a4"));

        var (msgs, end) = await buf.PopAsync(10, CancellationToken.None);

        Assert.False(end);
        Assert.Equal(new[] { "a1,a2", "a3", "a4" }, msgs.Select(m => string.Join(",", m.change!.changeIds!)));
        Assert.Equal(new[] { ChangeOperation.Update, ChangeOperation.Delete, ChangeOperation.Update },
            msgs.Select(m => m.change!.changeOperation!.Value));
    }

    [Fact]
    public async Task Merged_changes_keep_the_data_of_both()
    {
        using var buf = NewBuffer();
        var first = Chg(ChangeOperation.Update, "a1");
        first.data = new ChangeData { assets = [new Asset { id = "a1" }] };
        var second = Chg(ChangeOperation.Update, "a2");
        second.data = new ChangeData { clips = [new Clip { id = "c1" }] };
        buf.Push(first);
        buf.Push(second);

        var (msgs, _) = await buf.PopAsync(10, CancellationToken.None);

        // The two Updates merge into one message whose data holds the asset of the first and the
        // clip of the second.
        var data = Assert.Single(msgs).change!.data!;
        Assert.Equal("a1", Assert.Single(data.assets!).id);
        Assert.Equal("c1", Assert.Single(data.clips!).id);
    }

    [Fact]
    public async Task End_marker_comes_after_the_changes_pushed_before_it()
    {
        using var buf = NewBuffer();
        buf.Push(Chg(ChangeOperation.Create, "a1"));
        // NotifyFinish after a Push still lets the pending change come out in the same pop, with
        // end reported true.
        buf.NotifyFinish();

        var (msgs, end) = await buf.PopAsync(10, CancellationToken.None);

        Assert.Single(msgs);
        Assert.True(end);
    }

    [Fact]
    public async Task Originator_of_the_request_is_stamped_unless_the_message_carries_one()
    {
        using var buf = NewBuffer(originator: "app-1");
        buf.Push(Chg(ChangeOperation.Create, "a1"));
        // This message already sets its originator to app-2 in metadata, which the buffer keeps
        // over the header's app-1; the plain Change pushed before it gets app-1.
        buf.Push(new ChangeMessage
        {
            change = Chg(ChangeOperation.Delete, "a2"),
            metadata = new GenericObject { [Constants.OriginatorMetadataKey] = JsonSerializer.SerializeToElement("app-2") },
        });

        var (msgs, _) = await buf.PopAsync(10, CancellationToken.None);

        Assert.Equal(new[] { "app-1", "app-2" },
            msgs.Select(m => m.metadata![Constants.OriginatorMetadataKey].GetString()));
    }
}
