/*
 * Tracks invalid job ids and passes invalid-job notices between threads. InvalidJobHolder keeps a
 * lock-guarded list of ids and hands out copies of it. ObservableInvalidJobNotifier queues job id
 * and end-flag pairs pushed by one side for a consumer to await through PopAsync.
 * EmptyObservableInvalidJobNotifier has the same interface, but it drops pushes and its PopAsync
 * completes at once with an empty id.
 */
namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// Render Service InvalidJob Holder
    /// </summary>
    public class InvalidJobHolder : IInvalidJobHolder
    {
        /// <summary>
        /// Duplicates are allowed; adding the same id twice keeps two entries.
        /// </summary>
        private readonly List<string> _list = new();
        private readonly object _lock = new();

        /// <summary>
        /// add
        /// </summary>
        public void Add(string jobId)
        {
            lock (_lock)
            {
                _list.Add(jobId);
            }
        }

        /// <summary>
        /// remove
        /// </summary>
        public void Remove(string jobId)
        {
            lock (_lock)
            {
                // Removes only the first matching entry; an id that is not present leaves the list
                // unchanged.
                _list.Remove(jobId);
            }
        }

        /// <summary>
        /// get list
        /// </summary>
        public List<string> GetList()
        {
            lock (_lock)
            {
                // Returns a copy taken under the lock, so callers can iterate it while other
                // threads add or remove ids.
                return _list.ToList();
            }
        }
    }

    /// <summary>
    /// Render Service EmptyObservableInvalidJobNotifier
    /// </summary>
    public class EmptyObservableInvalidJobNotifier : IObservableInvalidJobNotifier
    {
        /// <summary>
        /// push
        /// </summary>
        public void Push(string jobId, bool isEnd)
        {
        }

        /// <summary>
        /// pop
        /// </summary>
        public Task<(string jobId, bool isEnd)> PopAsync(CancellationToken cancellationToken)
        {
            // Completes at once with an empty id and false, so a consumer loop calling this does
            // not wait.
            return Task.FromResult((string.Empty, false));
        }
    }

    /// <summary>
    /// Render Service ObservableInvalidJobNotifier
    /// </summary>
    public class ObservableInvalidJobNotifier : IObservableInvalidJobNotifier
    {
        /// <summary>
        /// Each entry pairs a job id with its isEnd flag, and PopAsync returns them in that shape.
        /// </summary>
        private readonly BlockingQueue<(string jobId, bool isEnd)> _queue = new();

        /// <summary>
        /// push
        /// </summary>
        public void Push(string item, bool isEnd)
        {
            _queue.Push((item, isEnd));
        }

        /// <summary>
        /// pop
        /// </summary>
        public async Task<(string jobId, bool isEnd)> PopAsync(CancellationToken cancellationToken)
        {
            var pair = await _queue.PopAsync(cancellationToken);
            return (pair.Item1, pair.Item2);
        }
    }
}
