/*
 * Push hands over a job id with an end flag; PopAsync awaits such a pair and can be cancelled.
 */
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface IObservableInvalidJobNotifier
    {
        void Push(string jobId, bool isEnd);
        Task<(string jobId, bool isEnd)> PopAsync(System.Threading.CancellationToken cancellationToken);
    }
}
