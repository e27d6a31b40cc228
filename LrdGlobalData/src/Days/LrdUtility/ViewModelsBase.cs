/*
 * NotificationMessage is a process-wide registry, created on first access, that maps a name to a
 * multicast Action<object>. addRegister appends handlers, Send runs every handler for the name,
 * and UnRegister drops them all. ViewModelsBase gives view models a PropertyChanged event that is
 * raised either queued on their dispatcher or at once.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Days.LrdUtility
{
    public class NotificationMessage
    {
        static NotificationMessage instance;

        public static NotificationMessage Instance
        {
            get
            {
                return instance ?? (instance = new NotificationMessage());
            }
        }
        System.Collections.Generic.Dictionary<string, delegateClass> NotifyList = null;
        private NotificationMessage()
        {
            NotifyList = new System.Collections.Generic.Dictionary<string, delegateClass>();
        }

        /// <summary>
        /// The first registration creates the entry and later ones append, so a handler added twice
        /// runs twice. An entry created with a null handler ignores later additions. Exceptions are
        /// swallowed.
        /// </summary>
        public void addRegister(string notify, System.Action<object> func)
        {
            try
            {
                if (!NotifyList.ContainsKey(notify))
                {
                    delegateClass de = new delegateClass(notify, func);
                    NotifyList.Add(notify, de);
                }
                else
                {
                    delegateClass de = NotifyList[notify];
                    de.add(func);
                }
            }
            catch { }
        }
        public void UnRegister(string notify)
        {
            try
            {
                if (NotifyList.ContainsKey(notify))
                {
                    delegateClass de = NotifyList[notify];
                    if (de != null)
                        de.clear();
                    NotifyList.Remove(notify);
                }

            }
            catch { }
        }
        /// <summary>
        /// Handlers run on the caller's thread in registration order. An exception in one stops the
        /// rest and is swallowed, and an unknown name does nothing.
        /// </summary>
        public void Send(string notify, object obj = null)
        {
            try
            {
                if (NotifyList.ContainsKey(notify))
                {
                    delegateClass de = NotifyList[notify];
                    de.Execute(obj);
                }
            }
            catch { }
        }
		/// <summary>
		/// The args go to the same handlers as a plain object, so handlers must cast.
		/// </summary>
		public void Send(string notify, LrdMessageEventArgs e)
		{
            try
            {
                if (NotifyList.ContainsKey(notify))
                {
                    delegateClass de = NotifyList[notify];
                    de.Execute(e);
                }
            }
            catch { }
        }


        public int Count()
        {
            return NotifyList.Count();
        }
        /// <summary>
        /// Number of handlers in the name's multicast, or 0 for an unknown name.
        /// </summary>
        public int delegateCount(string notify)
        {
            if (NotifyList.ContainsKey(notify))
            {
                delegateClass de = NotifyList[notify];
                return de.count();
            }
            return 0;
        }
        internal class delegateClass
        {
            string name = null;
            internal System.Action<object> func = null;
            internal delegateClass(string str, System.Action<object> _func)
            {
                name = str;
                func += _func;
            }
            internal void Execute(object obj)
            {
                func(obj);
            }
            internal void add(System.Action<object> _func)
            {
                if (func != null)
                    func += _func;
            }
            internal void delete(System.Action<object> _func)
            {
                try
                {
                    if (func != null)
                        func -= _func;
                }
                catch { }
            }
            internal void clear()
            {
                func = null;
            }
            internal int count()
            {
                return func.GetInvocationList().Count();
            }
        }
    }

    

    public class ViewModelsBase : DispatcherObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///  [追]プロパティ変更通知メソッド
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Queued with BeginInvoke, so it can be called from any thread; listeners run later on
            // the object's dispatcher thread. CallerMemberName supplies the calling property's
            // name, and the subscriber check happens when the queued call runs.
            Dispatcher.BeginInvoke(
                new System.Action<string>((string str) =>
                {
                    if (this.PropertyChanged == null)
                        return;
                    this.PropertyChanged(this, new PropertyChangedEventArgs(str));
                })
                , propertyName);
        }
        /// <summary>
        /// Raises the event on the calling thread before returning.
        /// </summary>
        protected virtual void OnPropertyChangedSync([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
