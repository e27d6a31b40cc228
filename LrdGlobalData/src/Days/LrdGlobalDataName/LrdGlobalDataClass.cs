using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// The application's global value store, a singleton. Values are kept under a key, either an
    /// LrdGlobalConst member or a string (LrdGlobalDataHelper groups values under a parent name);
    /// reading a key that holds nothing gives null.
    /// </summary>
    public class LrdGlobalData
    {
        private static readonly LrdGlobalData _instance = new LrdGlobalData();

        private readonly ConcurrentDictionary<object, object> values = new ConcurrentDictionary<object, object>();

        private LrdGlobalData()
        {
        }

        public static LrdGlobalData GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// The same instance as GetInstance().
        /// </summary>
        public static LrdGlobalData Instance
        {
            get { return _instance; }
        }

        public object this[object key]
        {
            get
            {
                object value;
                return values.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                values[key] = value;
            }
        }

        /// <summary>
        /// The content database the client works on.
        /// </summary>
        public ILrdContentDB DB { get; set; }

        /// <summary>
        /// The item list of the view the main window shows.
        /// </summary>
        public Days.LrdImageItem.PhotoList PL { get; set; }

        /// <summary>
        /// Background tasks handed to TaskStart that have not ended yet, with their names.
        /// </summary>
        public ConcurrentDictionary<Task, string> RunningTasks { get; } = new ConcurrentDictionary<Task, string>();

        /// <summary>
        /// Keeps the (started) task in RunningTasks until it ends. The result is true when the
        /// task failed or was cancelled (its exception is not rethrown).
        /// </summary>
        public async Task<bool> TaskStart(Task task, string name = "")
        {
            RunningTasks[task] = name;
            try
            {
                await task.ConfigureAwait(false);
                return false;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                RunningTasks.TryRemove(task, out _);
            }
        }

        /// <summary>
        /// Keeps an already started task in RunningTasks until DecTask.
        /// </summary>
        public void AddTask(Task task, string name = "")
        {
            RunningTasks[task] = name;
        }

        public void DecTask(Task task)
        {
            RunningTasks.TryRemove(task, out _);
        }

        private int pendingUIWork;

        /// <summary>
        /// Count of UI work handed to the dispatcher and not finished yet (CdeAdd before handing
        /// it over, CdeDec when it has run).
        /// </summary>
        public int PendingUIWork
        {
            get { return Volatile.Read(ref pendingUIWork); }
        }

        public void CdeAdd()
        {
            Interlocked.Increment(ref pendingUIWork);
        }

        public void CdeDec()
        {
            Interlocked.Decrement(ref pendingUIWork);
        }

        /// <summary>
        /// As TaskStart(Task): Item1 is true when the task failed or was cancelled, Item2 is its
        /// result (default when it failed).
        /// </summary>
        public async Task<Tuple<bool, T>> TaskStart<T>(Task<T> task, string name = "")
        {
            bool failed = await TaskStart((Task)task, name).ConfigureAwait(false);
            return Tuple.Create(failed, failed ? default(T) : task.Result);
        }

        public bool Contaions(object key)
        {
            return values.ContainsKey(key);
        }

        public bool Remove(object key)
        {
            object value;
            return values.TryRemove(key, out value);
        }
    }
}
