/*
 * QueueTask appends each task to a linked list and, while fewer worker delegates than the limit
 * are out, posts one more delegate to the thread pool. Each delegate takes tasks from the front of
 * the list until it is empty, then lowers the count and ends. A thread-static flag marks the
 * threads inside that loop, and only they run tasks inline. The list is also the lock object for
 * queueing, dequeuing and the task snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Days.Tools
{
    /// <summary>
    /// Task scheduler that runs its queued tasks on the thread pool, never more than the given
    /// number at a time, in the order they were queued.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        /// <summary>
        /// Per thread: it is true only while a pool delegate of this scheduler is draining the
        /// list.
        /// </summary>
        [ThreadStatic]
        private static bool _currentThreadIsProcessingItems;

        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        private readonly int _maxDegreeOfParallelism;
        /// <summary>
        /// The number of delegates posted and not yet finished, changed only under the list's lock.
        /// For example, with a limit of 2 and three quick queue calls, the count goes 0→1→2 and the
        /// third task is only appended, for a running delegate to pick up.
        /// </summary>
        private int _delegatesQueuedOrRunning = 0;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1) throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public sealed override int MaximumConcurrencyLevel => _maxDegreeOfParallelism;

        protected sealed override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                if (_delegatesQueuedOrRunning < _maxDegreeOfParallelism)
                {
                    ++_delegatesQueuedOrRunning;
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }

        private void NotifyThreadPoolOfPendingWork()
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                _currentThreadIsProcessingItems = true;
                try
                {
                    while (true)
                    {
                        Task item;
                        lock (_tasks)
                        {
                            if (_tasks.Count == 0)
                            {
                                // This is lowered under the same lock as the empty check.
                                // Otherwise a task queued in between could see the count still at
                                // the limit, post no delegate and be left unrun.
                                --_delegatesQueuedOrRunning;
                                break;
                            }
                            item = _tasks.First.Value;
                            _tasks.RemoveFirst();
                        }
                        // The task runs outside the lock, so other threads can queue or dequeue
                        // while it runs.
                        TryExecuteTask(item);
                    }
                }
                finally { _currentThreadIsProcessingItems = false; }
            }, null);
        }

        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Only a thread already running this scheduler's work may run a task inline.
            if (!_currentThreadIsProcessingItems) return false;
            // If the task cannot be removed, another worker has already taken it, so it is not run
            // twice.
            if (taskWasPreviouslyQueued && !TryDequeue(task)) return false;
            return TryExecuteTask(task);
        }

        protected sealed override bool TryDequeue(Task task)
        {
            lock (_tasks) return _tasks.Remove(task);
        }

        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            bool lockTaken = false;
            try
            {
                // The lock is tried without waiting; when it is busy, no snapshot is given and
                // NotSupportedException is thrown.
                Monitor.TryEnter(_tasks, ref lockTaken);
                if (lockTaken) return _tasks.ToArray();
                throw new NotSupportedException();
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_tasks);
            }
        }
    }
}
