/*
 * Holds a single value: the time of the last update.
 */
namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class NotifyResponse
    {
        public DateTime LastUpdateTime { get; set; }
    }
}
