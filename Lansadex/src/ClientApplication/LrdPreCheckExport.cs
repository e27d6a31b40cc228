/*
 * Runs the export pre-check for a storyboard while a modal LrdOfflineCheckForExport dialog is
 * shown, and turns the outcome into whether export may continue. The check runs on a thread-pool
 * task against a snapshot of the storyboard. The task then either closes the dialog through the
 * dispatcher or fills in its message for the user to answer. The state the task wrote and the
 * dialog's DialogResult together decide the return value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Days.JalveRio;

namespace Days.ClientApplication
{
    public class LrdPreCheckExport
    {
        /// <summary>
        /// Kept in a field so the dialog's cancel handler, running on the UI thread, can reach the
        /// executer the task created.
        /// </summary>
        private ILrdStoryboardPreCheckExecuter _executer;

        /// <summary>
        /// オフラインチェックを行います。
        /// returnで true の場合、エラーがない場合や、確認を果たした場合
        /// false の場合、キャンセルされた場合
        /// </summary>
        /// <param name="story"></param>
        /// <returns></returns>
        public bool PreCheckExport(ILrdStoryboard story,bool IsOfflineOnly = false)
        {
            if (story == null)
            {
                return false;
            }

            var dlg = new LrdOfflineCheckForExport();
            // キャンセルを入れる
            dlg.cancel = new LrdOfflineCheckForExport.CancelHandler(() =>
            {
                if (_executer != null)
                {
                    _executer.Cancel();
                }
            });

            // Written by the task and read after ShowDialog returns; if no executer is created, it
            // stays Executing.
            ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState state = ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.Executing;
            // The task starts before ShowDialog, so the check runs while the dialog is up.
            Task.Run(() =>
            {
                try
                {
                    var instory = story.GetSnapshot();

                    _executer = DaysCore.GetExportPreCheckExecuter(instory);
                }
                catch (Exception)
                {
                    // Any exception while taking the snapshot or creating the executer leads to
                    // the branch that closes the dialog.
                    _executer = null;
                }
                if (_executer != null)
                {
                    string strResult = string.Empty;
                    bool bOffline = false;
                    // オフラインチェックを行う
                    state = _executer.Execute();
                    // NotHasRender gives an error message and sets IsOffline; the two HDR states
                    // give a warning only when IsOfflineOnly is false; every other state gives no
                    // message, and the dialog is closed without asking.
                    switch (state)
                    {
                        case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.NotHasRender:
                            strResult = Properties.Resources.RES_v09_strCheckOfflineForExportError;
                            bOffline = true;
                            break;
                        case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.NotHasHDRSetting:
                            if (IsOfflineOnly == false)
                            {
                                strResult = Properties.Resources.RES_v140_strExportWarningNotSetHDR;
                            }
                            break;
                        case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.IncludesHDRNotHDRSetting:
                            if (IsOfflineOnly == false)
                            {
                                strResult = Properties.Resources.RES_v140_strExportWarningNotIncludeHDR;
                            }
                            break;
                        case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.NotInited:
                            break;
                        case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.Executing:
                        default:
                            break;
                    }


                    if (string.IsNullOrEmpty(strResult))
                    {
                        // windowの実用化を待つ
                        while (!dlg.IsInitialized)
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                        // The close is queued on the UI dispatcher because the window belongs to
                        // that thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action<LrdOfflineCheckForExport>((w) =>
                        {
                            w.Close();
                        }), dlg);
                    }
                    else
                    {
                        // ここで結果を問う
                        Application.Current.Dispatcher.BeginInvoke(new Action<LrdOfflineCheckForExport, string, bool, bool>((w, res_string, offline, only) =>
                        {
                            // In offline-only mode the message gets the export question appended
                            // and IsOffline is left unchanged; otherwise IsOffline tells whether
                            // the render check failed.
                            if (only == false)
                            {
                                w.IsOffline = offline;
                                w.ResultString = res_string;
                            }
                            else
                            {
                                w.ResultString = res_string + " " + Properties.Resources.RES_v150_strDoYouWanttoExport;
                            }

                        }), dlg, strResult, bOffline, IsOfflineOnly);
                    }
                }
                else
                {
                    // Without an executer the dialog is closed without a DialogResult.
                    while (!dlg.IsInitialized)
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action<LrdOfflineCheckForExport>((w) =>
                    {
                        w.Close();
                    }), dlg);
                }

            });


            dlg.Owner = Application.Current.MainWindow;
            // Blocks until the task closes the dialog or the user presses OK or Cancel.
            bool? result = dlg.ShowDialog();

            // NotInited returns true; Executing and NotHasRender return the user's answer, false
            // if there is none; the HDR states return true in offline-only mode, otherwise the
            // answer. Example: NotHasHDRSetting with IsOfflineOnly false and OK pressed gives
            // true. Any other state returns false.
            bool retVal = false;
            switch (state)
            {
                case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.NotInited:
                    retVal = true;
                    break;
                case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.Executing:
                case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.NotHasRender:
                    retVal = result ?? false;
                    break;
                case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.IncludesHDRNotHDRSetting:
                case ILrdStoryboardPreCheckExecuter.LrdExportPreCheckState.NotHasHDRSetting:
                    if (IsOfflineOnly == true)
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = result ?? false ? true : false;
                    }
                    break;
                default:
                    break;
            }

            return retVal;
        }
    }

}
