/*
 * Per-channel message limits, with a default and named overrides. Combine fills unset values from
 * a base settings object, such as Default, which sets 1000 messages by default and 5000 for two
 * named channels.
 */
namespace CYLAREX.EDIUS.Hub;

public class MessageServiceChannelSettings
{
    public int? MaxMessageCount { get; set; }

    public void Combine(MessageServiceChannelSettings baseVal)
    {
        // Only an unset limit is filled, so an explicit value always wins over the base.
        if (this.MaxMessageCount == null)
            this.MaxMessageCount = baseVal?.MaxMessageCount;
    }
}

public class MessageServiceSettings
{
    static public MessageServiceSettings Default { get; } = new MessageServiceSettings
    {
        DefaultChannel = new MessageServiceChannelSettings
        {
            MaxMessageCount = 1000,
        },
        Channels = new Dictionary<string, MessageServiceChannelSettings>
        {
            ["eh-asset-change"] = new MessageServiceChannelSettings { MaxMessageCount = 5000, },
            ["eh-render-change"] = new MessageServiceChannelSettings { MaxMessageCount = 5000, },
        }
    };
    public MessageServiceChannelSettings DefaultChannel { get; set; }
    public Dictionary<string, MessageServiceChannelSettings> Channels { get; set; }
    public void Combine(MessageServiceSettings baseVal)
    {
        this.DefaultChannel ??= new MessageServiceChannelSettings();
        this.DefaultChannel.Combine(baseVal.DefaultChannel);
        this.Channels ??= new Dictionary<string, MessageServiceChannelSettings>();
        foreach (var item in baseVal.Channels)
        {
            // A channel missing here is added as the base's own object, which then combines with
            // itself and is unchanged. An existing entry fills only its unset limit.
            this.Channels.TryAdd(item.Key, item.Value);
            this.Channels[item.Key].Combine(item.Value);
        }
    }
}
