/*
 * Lets a sequence of tasks be awaited with a fluent WhenAll call that forwards to Task.WhenAll.
 */
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub;

// Help async/await with multiple Task management
public static class TaskEnumerableExtensions
{
    public static Task WhenAll(this IEnumerable<Task> tasks)
    {
        return Task.WhenAll(tasks);
    }

    public static Task<T[]> WhenAll<T>(this IEnumerable<Task<T>> tasks)
    {
        return Task.WhenAll(tasks);
    }
}
