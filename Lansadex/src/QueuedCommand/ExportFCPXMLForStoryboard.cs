/*
 * Queued operation that exports a storyboard to FCPXML. Do obtains an exporter from the global
 * media controller, registers itself as its progress notifier and runs it on the calling thread.
 * The exporter then calls Update, which reads progress under a lock and drives a status window
 * through the application dispatcher. Cancel can come from that window or from the queue; it sets
 * a flag that Do checks and asks the exporter to stop. Do disposes the exporter under the same
 * lock, and failures are shown as message boxes on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;

namespace Days.QueuedCommand
{
    public class ExportFCPXMLForStoryboard : ILrdFcpXmlExportNotifier, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private string opeName = string.Empty;

        private ILrdContentDB db;
        private bool IsCopyAsset;
        private GarsavelStoryboardID storyID = null;
        /// <summary>
        /// Set by Cancel, which may run on another thread, and read by Do both before and after
        /// Execute.
        /// </summary>
        private bool IsExeCancel;
        /// <summary>
        /// Guards exe between its disposal in Do and the progress reads in GetSetStatusWindow.
        /// </summary>
        private object lockObj = new object();
        private ILrdFcpXmlExportExecuter exe;

        /// <summary>
        /// Null when the constructor was told not to create a status window; every use checks for
        /// null.
        /// </summary>
        private LrdStatusControl status;
        private String OutputPath = string.Empty;

        private Boolean IsRemoveStoryboard;

        /// <summary>
        /// Only changes visibility; the window is first shown by GetSetStatusWindow.
        /// </summary>
        public void Open()
        {
            if (status != null)
            {
                this.status.Visibility = Visibility.Visible;
            }
        }

        public ExportFCPXMLForStoryboard(
            string str,
            GarsavelStoryboardID id,
            Boolean IsCopy,
            String outPath,
            ILrdContentDB d,
            bool statusDialog = true,
            bool RemoveStoryboard = false
            )
        {
            this.opeName = str;
            this.storyID = id;
            this.IsCopyAsset = IsCopy;
            this.OutputPath = outPath;
            this.db = d;
            this.IsRemoveStoryboard = RemoveStoryboard;

            // The window is created here, so the constructor must run on a thread that can create
            // WPF windows. Its thumbnail is sized to zero and its Cancel button is wired to
            // UserCancel.
            if (statusDialog)
            {
                status = new LrdStatusControl();
                status.UpThumbanil.Width = 0.0;
                status.UpThumbanil.Height = 0.0;
                status.TitleDesc = Days.Properties.Resources.RES_v09_strExport;
                status.CancelClicked += new LrdStatusControl.CancelHandler(UserCancel);
            }
        }

        public void Do(object argument)
        {
            string errMssage;
            bool errFlag = false;
            try
            {
                var controller = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                // Without a controller, Do returns before UIBegin, so no event is raised.
                if (controller == null)
                {
                    return;
                }

                if (UIBegin != null)
                {
                    UIBegin(this, null);
                }

                // Returns after UIBegin without raising UIEnd; the finally block still runs, with
                // exe still null.
                if (this.storyID == null || db == null || string.IsNullOrEmpty(OutputPath))
                {
                    return;
                }

                exe = controller.GetFcpXmlExportExecuter(this.storyID, OutputPath, IsCopyAsset);

                // The notifier is set before the cancel check, so a cancel that arrived earlier
                // skips Execute and the finally block disposes the unused exporter.
                exe.SetProgressUpdater(this);
                if (this.IsExeCancel)
                    return;

                // Execute blocks until the export ends, calling Update along the way; a nonzero
                // result means failure.
                int ret = exe.Execute();

                // Results are handled only while someone listens to UIEnd, so without a listener a
                // failed export shows no message.
                if (UIEnd != null)
                {
                    // A nonzero result after a cancel goes to the else branch and is reported
                    // through UIEnd in the same way as a success.
                    if (ret != 0 && !this.IsExeCancel)
                    {
                        errMssage = exe.GetErrorMessage();
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (status?.IsVisible == true)
                                status.Close();
                            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorStoryboareXMLExport, errMssage, null);
                        }));
                    }
                    else
                    {
                        // Any other argument type gives null, and UIEnd then gets null. A key
                        // already in the dictionary makes Add throw, which the general catch turns
                        // into the export error box.
                        var ret_dic = argument as Dictionary<LrdCopyParamType, object>;
                        ret_dic?.Add(LrdCopyParamType.OperationName, this.opeName);

                        if (this.IsRemoveStoryboard)
                        {
                            // The storyboard id is added only when the caller asked for it to be
                            // removed.
                            ret_dic?.Add(LrdCopyParamType.StoryboardID, this.storyID);
                        }
                        UIEnd(ret_dic, null);
                    }
                }
            }
            catch (System.ApplicationException)
            {
                // All three catches do the same thing; the message box is shown only after the
                // exporter is disposed.
                errFlag = true;
            }
            catch (System.NullReferenceException)
            {
                errFlag = true;
            }
            catch (Exception)
            {
                errFlag = true;
            }
            finally
            {
                // The lock keeps GetSetStatusWindow from reading exe while it is being disposed.
                lock (this.lockObj)
                {
                    if (exe != null)
                    {
                        exe.Dispose();
                        exe = null;
                    }
                }
            }
            if (errFlag)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorExport, null, null);
                }));
            }
        }

        /// <summary>
        /// Set the first time the status window is shown, so placement happens only once.
        /// </summary>
        private bool isOpened;

        /// <summary>
        /// Called from Update on the exporter's thread: it snapshots the progress object under the
        /// lock and queues UI work. Because it is async void, exceptions after its first await do
        /// not reach Update's catch.
        /// </summary>
        private async void GetSetStatusWindow()
        {
            ILrdFcpXmlExportProgress pro = null;
            lock (this.lockObj)
            {
                if (this.exe == null)
                {
                    return;
                }
                pro = this.exe.GetProgress();
                if (pro == null)
                {
                    return;
                }
            }
            // Progress is shown only for exports that copy assets.
            if (!this.IsCopyAsset)
            {
                return;
            }

            // When current equals total, the close is queued first; the update below still runs
            // after it.
            if (pro.GetProgressCurrent() == pro.GetProgressTotal())
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.status?.Close();
                }));
            }

            // Current and total are read now on this thread and passed as arguments; for 30 of
            // 120, the label shows "25.0 %".
            await Application.Current.Dispatcher.BeginInvoke(new Action<double, double>((cur, total) =>
            {
                try
                {
                    if (this.status == null)
                    {
                        return;
                    }
                    String estimatedTimeCaption = TimeUtil.GetEstimatedTimeFormat(pro.GetProgressRemainingTime(), Days.Properties.Resources.RES_v10_strAbout);
                    this.status.Description = Resources.RES_v09_strEdit_CopyClips + Environment.NewLine + estimatedTimeCaption;
                    this.status.Progress = (cur / total * 100.0).ToString("0.0") + " %";
                    this.status.SetTotalCount = total;
                    this.status.SetCurrentCount = cur;

                    if (!isOpened)
                    {
                        if (Application.Current == null)
                        {
                            return;
                        }
                        // The window is shown before it is placed so that ActualWidth and
                        // ActualHeight are measured. Screen values are pixels, so they are divided
                        // by dpi / 96: a 1920 x 1040 working area starting at 0 at 144 dpi gives a
                        // scale of 1.5 and 1280 units of width, so a 400-wide window lands at Left
                        // = 1280 - 400 - 20 = 860.
                        Window owner = Application.Current.MainWindow;
                        System.Windows.Forms.Screen scr = System.Windows.Forms.Screen.PrimaryScreen;
                        System.Drawing.Rectangle ractangle = scr.WorkingArea;
                        var dpi = scr.GetDpi(DpiType.Effective, Application.Current.MainWindow);
                        double dpiScale = ((double)dpi.Item1 / 96.0);

                        this.status.Owner = owner;
                        this.status.Show();
                        status.Visibility = Visibility.Visible;
                        this.status.Top = ractangle.Top / dpiScale + (ractangle.Height / dpiScale - this.status.ActualHeight - 40.0);
                        this.status.Left = ractangle.Left / dpiScale + (ractangle.Width / dpiScale - this.status.ActualWidth - 20.0);
                        this.isOpened = true;
                    }
                }
                catch (global::ILrdCoreException)
                {
                }
                catch (Exception)
                {
                }
            }), (double)pro.GetProgressCurrent(), (double)pro.GetProgressTotal());
        }

        /// <summary>
        /// Notifier callback invoked by the exporter while Execute runs.
        /// </summary>
        public override void Update()
        {
            try
            {
                this.GetSetStatusWindow();
            }
            catch (global::ILrdCoreException)
            {
            }
            catch (System.ApplicationException)
            {
            }
        }

        private void UserCancel(object sender, RoutedEventArgs e)
        {
            this.Cancel();
        }

        /// <summary>
        /// The flag is set before the exporter is told to stop, so Do sees it after Execute
        /// returns. All exceptions, including any from closing the window, are swallowed.
        /// </summary>
        public void Cancel()
        {
            try
            {
                IsExeCancel = true;
                if (exe != null)
                {
                    exe.Cancel();
                }
                status?.Close();
            }
            catch
            {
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

        public string GetOperationPath()
        {
            return "";
        }

        /// <summary>
        /// True once Cancel has run.
        /// </summary>
        public bool IsCancel()
        {
            return IsExeCancel;
        }

        /// <summary>
        /// No-op, and GetObject always returns null.
        /// </summary>
        public void SetObject(object obj)
        {

        }

        public object GetObject()
        {
            return null;
        }
    }
}
