/*
 * Keeps named message channels backed by Couchbase Lite databases, each opened lazily and cached
 * in a concurrent dictionary keyed by name. A "management" database holds a "system" document
 * whose "channels" list records the channels created by publishing. Initialize must run first: it
 * opens that database and reopens each listed channel without writing the list again. Publish
 * creates a channel on demand, while Subscribe and EnsurePurge only use channels already present;
 * Subscribe polls until one appears or its timeout ends. Host shutdown, or Dispose, closes the
 * management database and the channels.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLMessageService : IMessageService, IMessageServicePurge, IDisposable
{
    private ILogger<CBLMessageService> logger;
    private MessageServiceSettings config;
    private ICBLLocationConfig cblLocation;
    private ICBLFactory cblFactory;

    private CBLDatabase masterDB;

    /// <summary>
    /// Values are Lazy so that concurrent GetOrAdd calls for one name share a single stored
    /// wrapper, and the channel is built and recorded only once.
    /// </summary>
    ConcurrentDictionary<string, Lazy<CBLMessageChannel>> channels = new();

    private CancellationTokenRegistration onStoppedRegist;

    public CBLMessageService(
        ILogger<CBLMessageService> logger,
        IHostApplicationLifetime appLifetime,
        IOptions<MessageServiceSettings> config,
        ICBLLocationConfig cblLocation,
        ICBLFactory cblFactory
        )
    {
        this.logger = logger;
        this.config = config.Value ?? new MessageServiceSettings();
        this.cblLocation = cblLocation;
        this.cblFactory = cblFactory;
        this.config.Combine(MessageServiceSettings.Default);

        // This releases the databases at host shutdown even if Dispose is never called; Dispose
        // removes the registration.
        onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
    }

    void InternalDispose()
    {
        if (masterDB != null)
        {
            masterDB.Dispose();
            masterDB = null;
        }
        foreach (var (_, x) in channels)
        {
            x.Value.Dispose();
        }
        channels.Clear();
    }

    public void Dispose()
    {
        InternalDispose();
        onStoppedRegist.Dispose();
    }

    public Task Initialize(CancellationToken stoppingToken)
    {
        return Task.Run(() =>
        {
            // Recording a new channel in _GetChannel needs masterDB, so Publish depends on this
            // having finished.
            masterDB = cblFactory.GetDB("management", cblLocation.GetDatabaseConfiguration());
            using (var system = masterDB.GetDocument("system"))
            {
                if (system != null)
                {
                    var channels = system.GetStringList("channels") ?? new();
                    foreach (var c in channels)
                    {
                        // Passing false keeps reopened names from being appended to the stored
                        // list a second time.
                        _GetChannel(c, false);
                    }
                }
            }
        });
    }

    void _ValidateChannelName(string channel)
    {
        // Any one of these characters anywhere in the name, as in "orders/eu", raises InvalidArg
        // before the dictionary is touched.
        if (channel.Any(x => "\\/:,;*?\"<>|".Contains(x)))
        {
            throw new EHubException(EHubError.InvalidArg, "channel is not allowed: " + channel);
        }
    }

    CBLMessageChannel _GetChannel(string channelName, bool saveToDB = true)
    {
        _ValidateChannelName(channelName);

        var v = channels.GetOrAdd(channelName, channelName =>
        {
            return new(() =>
            {
                if (saveToDB)
                {
                    // 保存到management.db.system: $".channels"
                    masterDB.RawDB.InBatch(() =>
                    {
                        using (var orgSystem = masterDB.GetDocument("system"))
                        using (var system = orgSystem?.ToMutable() ?? new MutableDocument("system"))
                        {
                            var channels = system.GetStringList("channels") ?? new();
                            channels.Add(channelName);

                            system.SetOrNoneList("channels", channels);

                            masterDB.SaveDocument(system);
                        }
                    });
                }

                // The settings come from the Channels entry with this exact name. If Channels is
                // null or has no such entry, DefaultChannel is used.
                var settings = config.Channels?.GetValueOrDefault(channelName) ?? config.DefaultChannel;

                return new CBLMessageChannel(logger, settings, cblLocation, cblFactory, channelName);
            });
        });
        try
        {
            // The first caller to read Value runs the factory; concurrent callers wait and receive
            // the same instance.
            return v.Value;
        }
        catch
        {
            // A failed open is not kept, so the next call for this channel tries again.
            channels.TryRemove(new System.Collections.Generic.KeyValuePair<string, Lazy<CBLMessageChannel>>(channelName, v));
            throw;
        }
    }

    public Task Publish(string channel, System.Collections.Generic.IList<PublishMessageRequest> messages, CancellationToken cancellationToken = default)
    {
        var channelObj = _GetChannel(channel);

        return channelObj.Publish(messages);
    }

    public async Task<SubscribeResult> Subscribe(string channel, SubscribeRequest req, CancellationToken cancellationToken)
    {
        var channelRef = channels.TryGetValue(channel, out var channelObj);
        if (!channelRef)
        {
            if (req.sequence is string seq)
            {
                // If the channel does not exist yet, a "now" start is rewritten to sequence 0, so
                // messages published once the channel appears are read from its beginning.
                if (seq.StartsWith("now"))
                {
                    req.sequence = CBLMessageChannel.SequenceToDocId(0);
                }
            }

            DateTime started_at = DateTime.Now;
            // 2조건
            // 1. 채널이 생성되기 전이고,
            // 2. 타임아웃 되기 전에
            while ((channelRef = channels.TryGetValue(channel, out channelObj)) == false)
            {
                // 타임아웃시간
                int timeout = (int)(TimeSpan.FromMilliseconds(req.GetTimeout()) - (DateTime.Now - started_at)).TotalMilliseconds;
                // 타임아웃시 break;
                if (timeout <= 0 || cancellationToken.IsCancellationRequested) break;

                else
                {
                    try
                    {
                        // Each pass waits at most one second, so a newly created channel is
                        // noticed soon. With a 5000 ms timeout and 4300 ms elapsed, it sleeps the
                        // remaining 700 ms, and the next check ends the loop. A cancellation
                        // during the delay is swallowed here and ends the loop on the next check.
                        await Task.Delay(Math.Min(timeout, 1000), cancellationToken).ConfigureAwait(false);
                    }
                    catch (TaskCanceledException)
                    {

                    }
                }
            }
            if (!channelRef)
            {
                // A timed-out or cancelled wait returns an empty result at sequence 0 instead of
                // throwing.
                return new SubscribeResult()
                {
                    nextSequence = CBLMessageChannel.SequenceToDocId(0),
                    messages =[]
                };
            }
        }

        return await channelObj!.Value.Subscribe(req, cancellationToken).ConfigureAwait(false);
    }

    public async Task EnsurePurge(string channel)
    {
        // An unknown channel is ignored rather than created.
        if (channels.TryGetValue(channel, out var obj))
        {
            await obj.Value.EnsurePurge().ConfigureAwait(false);
        }
    }
}
