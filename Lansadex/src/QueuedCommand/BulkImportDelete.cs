/*
 * Deletes one import log in two phases as a queued operation. Do takes the ImportLogID from the
 * UserInfo dictionary, runs a verify command, and passes the verify result with the id to UIUpdate
 * listeners. It then blocks until UIButtonPressed answers or Cancel trips the token. Only if
 * nothing cancelled does it run the delete command, raising UIEnd with the id on success. bCancel,
 * dcmd and csource are shared between the thread running Do and callers of Cancel and
 * UIButtonPressed. Do disposes the instance on every exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;

namespace Days.QueuedCommand
{
    public class BulkImportDelete : ILrdMediaCommandProgressListener, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate = null;
        public event UIBeginHandler UIBegin = null;
        public event UIEndHander UIEnd = null;

        /// <summary>
        /// Cancelled by Cancel and in Do's finally block. Its token is what releases Do while it
        /// waits between verify and delete.
        /// </summary>
        private CancellationTokenSource csource = new CancellationTokenSource();
        /// <summary>
        /// Starts unset. Do waits on it after publishing the verify result.
        /// </summary>
        private ManualResetEventSlim eventFlag =
            new ManualResetEventSlim(false);

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        private string opeName = string.Empty;
        private ILrdMediaImportLogDeleteCommand dcmd = null;
        private object lockObj = new object();
        private object UserInfo = null;

        private ILrdContentDB db = null;

        //New Toolbar or SaveButton
        public void UIButtonPressed(bool flag)
        {
            // A flag of true means stop. bCancel is written before the event is set, so Do sees
            // the answer as soon as it wakes.
            bCancel = flag;
            eventFlag.Set();
        }

        public BulkImportDelete(string str, object info = null)
        {
            opeName = str;
            // Do only reads an ImportLogID out of info when info is a Dictionary keyed by
            // LrdCopyParamType.
            UserInfo = info;

            db = GD.DB;
        }

        #region ILrdOperation Member

        public string GetOperationPath()
        {
            return null;
        }

        public bool IsCancel()
        {
            return bCancel;
        }

        private bool bCancel = false;

        private LrdImportLogID id = null;

        private bool resExe = false;
        private object tag = null;

        public void SetObject(object obj)
        {
            tag = obj;
        }
        public object GetObject()
        {
            return tag;
        }

        public void Do(object arg)
        {
            if (UIBegin != null)
                UIBegin(UserInfo, null);

            try
            {
                // Any other UserInfo leaves id null. Entries other than ImportLogID are ignored.
                if (UserInfo is Dictionary<LrdCopyParamType, object> dict)
                    foreach (var item in dict) 
                        switch (item.Key)
                        {
                            case LrdCopyParamType.ImportLogID:
                                id = item.Value as LrdImportLogID;
                                break;
                        }

                // A cancel before any work skips both commands. The finally block still cancels
                // and disposes.
                if (bCancel)
                    return;

                //削除前チェックコマンド
                using (var media = DaysCore.CreateMediaCommand(
                    LrdMediaCommandID.LrdMediaCommandID_ImportLogVerify))
                using (var cmd = DaysCore.QueryImportLogVerifyCommandInterface(media))
                {
                    cmd.SetImportLogID(GD.DB, id);

                    // If the verify command cannot execute, Do returns without raising UIUpdate or
                    // UIEnd.
                    if (cmd.CanExecute())
                    {
                        resExe = cmd.Execute(this);
                    }
                    else
                        return;

                    if (bCancel ||
                        resExe == false)
                        return;

                    cmd.SetImportLogID(GD.DB, id);
                    using (var result = cmd.GetVerifyImportLogResult())
                    {
                        // Listeners receive a Tuple of the verify result and the id. The result is
                        // disposed as soon as the handlers return, so they must not keep it.
                        if (UIUpdate != null)
                            UIUpdate(Tuple.Create(result, id), null);
                    }
                }

                // Returns once UIButtonPressed sets the event. If Cancel cancels the token first,
                // Wait throws OperationCanceledException instead. That exception is not the caught
                // type and leaves Do after the finally block.
                eventFlag.Wait(csource.Token);

                if (bCancel ||
                    csource.IsCancellationRequested)
                    return;

                //削除コマンド
                using (var media = DaysCore.CreateMediaCommand(
                    LrdMediaCommandID.LrdMediaCommandID_ImportLogDelete))
                {
                    // Creating dcmd under lockObj pairs with the lock in Cancel. Either Cancel
                    // runs first and sets bCancel, which is checked next, or it sees the finished
                    // dcmd and cancels it.
                    lock (lockObj)
                    {
                        dcmd = DaysCore.QueryImportLogDeleteCommandInterface(media);
                        dcmd.SetImportLogID(GD.DB, id);
                    }

                    if (bCancel)
                        return;

                    // A delete that cannot execute counts as a failure, so UIEnd is not raised.
                    if (dcmd.CanExecute())
                    {
                        resExe = dcmd.Execute(this);
                    }
                    else
                        resExe = false;

                    if (resExe
                        && UIEnd != null)
                        UIEnd(id, null);
                }
            }
            catch (ILrdCoreException e)
            {
                // Do runs off the UI thread, so the error box is posted to the dispatcher without
                // waiting for it.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorBulkImportDelete,
                        e.Message);
                }), Array.Empty<object>());
            }
            finally
            {
                //CSourceがNULLの場合には二重起動
                //どうやっても後始末が出来ない
                if (csource != null)
                    csource.Cancel();

                // This runs on every exit from Do, including the early returns and the caught
                // exception.
                Dispose();
            }
        }

        #region IDisposable Method
        internal bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag turns repeated calls into no-ops. id is disposed here, so the id given
        /// to UIEnd is no longer usable once Do returns.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    dcmd?.Dispose();

                    eventFlag?.Dispose();
                    csource?.Dispose();
                    id?.Dispose();

                    dcmd = null;
                    csource = null;
                    eventFlag = null;

                    base.Dispose();
                }

                disposed = true;
            }
        }
        #endregion

        public void Cancel()
        {
            // Shares lockObj with dcmd creation in Do. After Do has disposed the instance, dcmd
            // and csource are null, so this call only sets bCancel.
            lock (lockObj)
            {
                if (dcmd != null)
                    dcmd.Cancel();

                bCancel = true;

                if (csource != null)
                    csource.Cancel();
            }
        }


        public void SetOperaionName(string str)
        {
            opeName = str;
        }

        public string GetOperationName()
        {
            return opeName;
        }

        #endregion
    }
}
