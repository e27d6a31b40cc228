/*
 * Convenience overloads wrap a single message, a single change or a sequence of changes into the
 * buffer's batch Push. A helper pops one message at a time.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class ChangeBufferExtensions
{
    /// <summary>
    /// Change to Enumerable
    /// </summary>
    public static IEnumerable<ChangeMessage> ToEnumerable(this ChangeMessage t)
    {
        yield return t;
    }

    /// <summary>
    /// ChangeMessage Push
    /// </summary>
    public static void Push(this IChangeBuffer buffer, ChangeMessage changeMsg)
    {
        buffer.Push(changeMsg.ToEnumerable());
    }

    /// <summary>
    /// Change Push
    /// </summary>
    public static void Push(this IChangeBuffer buffer, Change change)
    {
        // Messages built from bare changes have no subject or metadata. The buffer stamps the
        // originator, and the sink derives the subject from the change type and operation.
        buffer.Push(new ChangeMessage { change = change }.ToEnumerable());
    }

    /// <summary>
    /// Changes Push
    /// </summary>
    public static void Push(this IChangeBuffer buffer, IEnumerable<Change> changes)
    {
        buffer.Push(changes.Select(x => new ChangeMessage { change = x }));
    }

    public static async Task<(ChangeMessage, bool)> PopOneAsync(this IChangeBuffer buffer, CancellationToken cancellationToken)
    {
        var (changes, isEnd) = await buffer.PopAsync(1, cancellationToken).ConfigureAwait(false);
        // An end marker yields an empty list, so the message is default and only the flag matters.
        return (changes.Count > 0 ? changes[0] : default, isEnd);
    }
}
