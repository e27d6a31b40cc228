/*
 * Provides a WPF ICommand whose CanExecute answer is worked out on a background task and cached,
 * so the UI thread never waits for the check. A first CanExecute call starts a check and returns
 * the cached flag. When the check ends, a requery makes WPF call CanExecute again, and a later
 * call picks up the result. A second predicate decides whether a running check should be cancelled
 * and started again. cancelSource and canTask are shared between these paths under cancelLock.
 */
using Days.LrdUtility;

using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Days.ICommandAsync
{
    public abstract class LrdICommandAsyncBase : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value;}
            remove { CommandManager.RequerySuggested -= value; }
        }
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);
        /// <summary>
        /// Raises CommandManager.RequerySuggested so WPF calls CanExecute again; this is how a
        /// finished background check gets its result shown.
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }

    //Command

    public class LrdCommnadAsync : LrdICommandAsyncBase,INotifyPropertyChanged,IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Runs with the parameter before a check: false skips the check and keeps the cached flag,
        /// and while a check runs, true cancels it. When null, a new check always proceeds but a
        /// running one is never cancelled.
        /// </summary>
        private readonly Func<object, bool> needCommnad = null;
        private readonly Func<object, CancellationToken, bool> canCommnad = null;
        private readonly Action<object> commandAction = null;

        /// <summary>
        /// Cached answer returned by every CanExecute call. It starts false and is reset to false
        /// when a check begins. With no canCommnad, a check that passes needCommnad leaves it
        /// false.
        /// </summary>
        private bool CanExecuteBool = false;
        private Task canTask = null;
        private CancellationTokenSource cancelSource = null;
        private readonly object cancelLock = new object();

        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

    	private bool disposed = false;
		/// <summary>
		/// False while a check is pending; it is set on the UI scheduler as the check starts and
		/// reset in the check's continuation, for bindings to follow.
		/// </summary>
		private bool _IsCompleteCheck = true;
		public bool IsCompleteCheck
		{
			get { return _IsCompleteCheck; }
			set
			{
				_IsCompleteCheck = value;
				NotifyChanged("IsCompleteCheck");
			}
		}
        private void NotifyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public LrdCommnadAsync(Func<object, bool> _needcommand, Func<object, CancellationToken, bool> _command, Action<object> _commandAction)
        {
            needCommnad = _needcommand;
            canCommnad = _command;
            commandAction = _commandAction;
        }

        /// <summary>
        /// Must be called on a thread with a SynchronizationContext, because
        /// TaskScheduler.FromCurrentSynchronizationContext throws otherwise. Trace: the first call
        /// starts a check and returns false. The check's continuation raises a requery. A call that
        /// finds canTask completed clears it and returns the new result, and the call after that
        /// starts another check.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (canTask == null)
            {
                CancellationToken checkToken;
                lock (cancelLock)
                {
                    if (cancelSource == null)
                        cancelSource = new CancellationTokenSource();
                    checkToken = cancelSource.Token;
                }
                // The UI scheduler is captured here on the calling thread and passed in the tuple,
                // since the background task has no UI context of its own to capture.
                canTask=GD.TaskStart( Task.Factory.StartNew(
                    (_param) =>
                    {
                        var param = _param as Tuple<TaskScheduler, object>;
                        bool b = true;
                        if (needCommnad != null)
                            b = needCommnad(param.Item2);
                        if (b)
                        {
                            CanExecuteBool = false;
                            Task.Factory.StartNew(() => {
                                IsCompleteCheck = false;
                                RaiseCanExecuteChanged();
                            }, CancellationToken.None, TaskCreationOptions.None, param.Item1);
                        }
                        if (canCommnad != null &&b)
                            CanExecuteBool= canCommnad(param.Item2, checkToken);
                        
                        return b;
                    }, new Tuple<TaskScheduler, object>(TaskScheduler.FromCurrentSynchronizationContext(), parameter)
                ).ContinueWith((tk, _) =>
                {
                    {
                        IsCompleteCheck = true;
                        RaiseCanExecuteChanged();
                    }
                }, CancellationToken.None, TaskScheduler.FromCurrentSynchronizationContext()), "");
            }
            else if (canTask.IsCompleted)
                canTask = null;
            else
            {

                // A check is still running. A background task asks needCommnad whether to restart.
                // If so, it cancels the source once (IsCancellationRequested guards repeat calls),
                // waits up to 30 seconds and clears canTask, so the next call starts a fresh
                // check.
                var chengCompletck = Task.Factory.StartNew((__param) =>
                {
                    bool t = false;
                    if (needCommnad != null)
                        t = needCommnad(__param);
                    CancellationTokenSource cs = null;
                    lock (cancelLock)
                    {
                        if (cancelSource!=null&&t&&!cancelSource.IsCancellationRequested)
                        {
                            cs = cancelSource;
                            cs.Cancel();
                        }
                    }
                    if (cs != null)
                    {



                        try
                        {

                            canTask?.Wait(30000);
                            canTask = null;


                        }
                        catch (OperationCanceledException)
                        {

                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            lock (cancelLock)
                            {
                                if (cancelSource == cs)
                                    cancelSource = null;
                            }
                            cs.Dispose();
                            // With canTask cleared, the requery leads the next CanExecute into the
                            // first branch to start the replacement check.
                            RaiseCanExecuteChanged();

                        }
                    }

                }, parameter);

            }
            // Returns at once; the result of a check started by this call shows up only on a later
            // call.
            return CanExecuteBool;
        }


        public override void Execute(object parameter)
        {
            if (commandAction != null)
                commandAction(parameter);
        }


        #region IDisposable Support


        ~LrdCommnadAsync()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        cancelSource?.Dispose();
                        cancelSource = null;
                        canTask?.Dispose();
                        canTask = null;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

    }
}
