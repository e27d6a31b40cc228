using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Days.Tools
{
    /// <summary>
    /// Task scheduler that runs its queued tasks one at a time on the thread pool, in the order they
    /// were queued, and never inline, so a task cannot re-enter another one of the same scheduler.
    /// A task that has not started yet can be taken back out with RemoveTask (written from its
    /// callers in the views and TransportClass_View).
    /// </summary>
    public class RemoveReentryTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        private bool _running = false;

        public override int MaximumConcurrencyLevel => 1;

        /// <summary>
        /// Removes a queued task that has not started; false when it is running or done.
        /// </summary>
        public bool RemoveTask(Task task)
        {
            return TryDequeue(task);
        }

        protected override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                if (_running) return;
                _running = true;
            }

            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                while (true)
                {
                    Task item;
                    lock (_tasks)
                    {
                        if (_tasks.Count == 0)
                        {
                            _running = false;
                            break;
                        }
                        item = _tasks.First.Value;
                        _tasks.RemoveFirst();
                    }
                    TryExecuteTask(item);
                }
            }, null);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return false;
        }

        protected override bool TryDequeue(Task task)
        {
            lock (_tasks) return _tasks.Remove(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_tasks) return _tasks.ToArray();
        }
    }
}
