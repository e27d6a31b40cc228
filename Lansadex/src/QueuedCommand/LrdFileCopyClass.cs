/*
 * Copies a set of assets to the folder given by SetStoreFolder and shows the progress in an
 * LrdStatusControl window. Do resolves each asset ID through the content DB into media, builds a
 * copy executer over them, registers this object as its progress updater and runs the copy on the
 * calling thread. During the copy, the executer calls Update, which raises UIUpdate and refreshes
 * the window through the WPF dispatcher. lockObj guards exe, which is shared by the worker thread,
 * the progress path and Cancel. When the copy ends, Do disposes the executer, the media and the
 * IDs it was given, and then shows a cancel or finish balloon.
 */
using Days.ClientApplication;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;
using GalsaVia;
using static GalsaVia.LrdIconResources;

namespace Days.QueuedCommand
{
    public class LrdFileCopyClass : ILrdCopyNotifier, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;
        /// <summary>
        /// The window is shown again only while it exists and Dispose has not yet run, so calling
        /// this after Do has finished does nothing.
        /// </summary>
        public void Open()
        {
            if (status != null && !disposed)
            {
                this.status.Visibility = Visibility.Visible;
            }
        }
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        private string stored_path = string.Empty;
        private string opeName = string.Empty;
        /// <summary>
        /// Created in Do and read under lockObj by the progress path and by Cancel. Cancel and
        /// Dispose set it to null, and GetSetStatusWindow uses that null to tell that the copy is
        /// no longer running.
        /// </summary>
        private ILrdCopyExecuter exe = null;
        private object lockObj = new object();
        private object UserInfo = null;
        private ILrdContentDB db = null;
        private bool bCancel = false;
        private LrdStatusControl status = null;
        /// <summary>
        /// Holds the media built from the IDs, in the same order as the IDs, so that
        /// GetSetStatusWindow can use the processed-file count as an index into it. It is filled in
        /// Do and released by Dispose.
        /// </summary>
        private ILrdMediaVector vec = null;
        private object tag = new object();
        /// <summary>
        /// Holds the last thumbnail fetched, so an update for the same index reuses it instead of
        /// reading the media again.
        /// </summary>
        private BitmapSource bip;

        /// <summary>
        /// The thumbnail area is set to 120 by 67.5, a 16:9 ratio. The window's cancel button is
        /// wired to UserCancel.
        /// </summary>
        public LrdFileCopyClass(string str, ILrdContentDB _db, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;
            this.db = _db;

            status = new LrdStatusControl();
            status.UpThumbanil.Width = 120;
            status.UpThumbanil.Height = 67.5;
            status.TitleDesc = Resources.RES_strCopy;

            status.CancelClicked += new LrdStatusControl.CancelHandler(UserCancel);
        }

        public void SetStoreFolder(string path)
        {
            stored_path = path;
        }

        public string GetOperationPath()
        {
            return null;
        }

        public bool IsCancel()
        {
            return bCancel;
        }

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
            // arg may be an LrdAssetID[] or a ulong[]; raw numbers are wrapped in new IDs. The
            // finally block disposes every ID in the array, including IDs the caller passed in
            // directly.
            LrdAssetID[] vec = arg as LrdAssetID[];
            if (vec == null)
            {
                ulong[] vec_test = arg as ulong[];
                vec = vec_test.Select(p => new LrdAssetID(p)).ToArray();
            }

            int nSize = vec.Count();
            // An empty list returns before UIBegin is raised, so no UIEnd or balloon follows.
            if (nSize == 0)
            {
                return;
            }

            if (UIBegin != null)
                UIBegin(UserInfo, null);

            ShowBallon.show(LrdBallonMessage.StartCopy, stored_path);

            ILrdCopyExecuteResult resExe = null;
            this.vec = new ILrdMediaVector();
            try
            {
                foreach (LrdAssetID id in vec)
                {
                    ILrdAsset asset = db.GetAsset(id);
                    ILrdMedia mm = DaysCore.CreateMedia(asset, null);
                    this.vec.Add(mm);
                }

                exe = DaysCore.GetMediaCopyExecuter(this.vec, stored_path);
                // The executer must have this object as its updater before Execute, or Update is
                // never called during the copy.
                exe.SetProgressUpdater(this);

                // A cancel that arrives while the media are being created stops the copy before it
                // starts; the finally block still disposes everything and shows the cancel
                // balloon.
                if (bCancel == true)
                    return;

                resExe = exe.Execute();

                // Status.Close is queued to the UI thread because Do runs off it. On an
                // ILrdCoreException the window is closed too and UIEnd gets null, as from
                // CopyFinished.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => status.Close()));

                if (UIEnd != null)
                {
                    UIEnd(resExe);
                }
            }
            catch (ILrdCoreException)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => status.Close()));
                if (UIEnd != null)
                {
                    UIEnd(null);
                }
            }
            finally
            {
                // Dispose runs under lockObj so that a concurrent progress call or Cancel never
                // sees exe while it is being torn down. Once it has run, exe is null and
                // GetSetStatusWindow returns early.
                lock (lockObj)
                {
                    Dispose();
                }

                // A cancel takes priority over a result. After an ILrdCoreException, resExe is
                // null and no finish balloon is shown. The finish balloon carries the folder, the
                // failed-file count and the total file count.
                if (bCancel)
                    ShowBallon.show(LrdBallonMessage.CancelCopy, stored_path);
                else
                {
                    if (resExe != null)
                        ShowBallon.show(LrdBallonMessage.FinichCopy, new Tuple<string, ulong, ulong>(stored_path, resExe.GetNumberOfFailedFile(), resExe.GetNumberOfFile()));
                }
                if (resExe != null)
                {
                    resExe.Dispose();
                }

                // vec here is the local ID array, which hides the media field of the same name.
                if (vec != null)
                {
                    foreach (LrdAssetID id in vec)
                    {
                        id.Dispose();
                    }
                }
            }
        }

        internal bool disposed = false;
        private string name = string.Empty;

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes each ILrdMedia first and then the vector holding them. The content DB passed to
        /// the constructor is the caller's (the library or the current DB) and is left open.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // The executer is released before the media it was built from.
                    if (exe != null)
                    {
                        exe.Dispose();
                        exe = null;
                    }
                    if (vec != null)
                    {
                        foreach (ILrdMedia iMa in vec)
                        {
                            iMa.Dispose();
                        }
                    }
                    if (vec != null)
                    {
                        vec.Dispose();
                        vec = null;
                    }

                    // Dispose managed resources.
                    base.Dispose();
                }
                // Note disposing has been done.
                disposed = true;
            }
        }

        /// <summary>
        /// preIndex starts at -1, so the first progress call fetches a thumbnail. It is written
        /// only on the UI thread, when the window is shown at index 0. cnt counts the progress
        /// calls seen at index 0 before the window appears.
        /// </summary>
        private int preIndex = -1;
        private int cnt = 0;
        /// <summary>
        /// async void, called from Update on the copy thread. It takes a snapshot of the index and
        /// file name under the lock, loads the thumbnail on this thread and then posts the window
        /// update to the dispatcher.
        /// </summary>
        private async void GetSetStatusWindow()
        {
            int index = 0;
            string fileName = string.Empty;
            lock (lockObj)
            {
                if (exe != null)
                {
                    index = (int)exe.GetNumberOfProcessedFile();
                    fileName = exe.GetCurrentCopiedFileName();
                }
                else
                {
                    return;
                }
            }

            // When the processed count reaches the media count, every file is done, so the window
            // is closed and nothing is updated.
            if (vec.Count <= index)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => status.Close()));
                return;
            }

            ILrdMedia ms = vec[index];
            if (index != preIndex) //Avoid continously access media
            {
                try
                {
                    // The height is 9/16 of the width; for example, a width of 160 gives a height
                    // of 90. Freezing the bitmap lets the dispatcher thread use a bitmap created
                    // on this thread. A null result falls back to the image at LrdAudioThumbPath.
                    bip = ms.GetThumbnailPix(int.MinValue, DaysCore.LrdThumbnailSizeS, (int)(DaysCore.LrdThumbnailSizeS * 9.0f / 16.0f), 3);
                    if (bip != null)
                        bip.Freeze();
                    else
                    {
                        bip = BitmapFrame.Create(new Uri(LrdAudioThumbPath));
                    }
                }
                catch (ILrdCoreException) { }
            }
            // The thumbnail, name and index are passed as arguments, so the UI code works with
            // this call's snapshot rather than with fields that may change.
            await Application.Current.Dispatcher.BeginInvoke(new Action<BitmapSource, string, int>((arg1, arg2, arg3) =>
            {
                try
                {
                    if (status == null)
                        return;

                    status.Thumbanil = arg1;
                    status.Description = string.Format(Resources.RES_v03_strCopyFileDesc, arg2);

                    // exe is checked again under the lock because Cancel or Dispose may have
                    // cleared it after the snapshot. The progress is the copied size over the
                    // total size, to one decimal; for example, 250 of 1000 gives "25.0 %".
                    lock (lockObj)
                    {
                        if (exe != null)
                        {
                            status.SetTotalCount = exe.GetFileSize();
                            status.SetCurrentCount = exe.GetCopiedFileSize();
                            var tt = exe.GetEstimatedRemainingTime();
                            var timeByString = LrdUtility.TimeUtil.GetEstimatedTimeFormat(tt, Days.Properties.Resources.RES_v10_strAbout);
                            status.Description += Environment.NewLine + timeByString;
                            status.Progress = ((double)exe.GetCopiedFileSize() / (double)exe.GetFileSize() * 100).ToString("0.0") + " %";
                        }
                    }

                    // The window is first shown on the second progress call at index 0, when cnt
                    // reaches 2. It is placed at the bottom right of the primary working area,
                    // with pixels divided by the DPI scale; at 144 DPI the scale is 1.5, so a
                    // 1040-pixel-high area gives Top = 693.3 minus the window height minus 40.
                    if(index != preIndex && index == 0)
                    {
                        cnt++;

                        if (cnt < 2)
                            return;

                        if (Application.Current == null)
                            return;

                        Window mainWindow = Application.Current.MainWindow;
                        System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
                        System.Drawing.Rectangle screenRectangle = primaryScreen.WorkingArea;
                        double scale = primaryScreen.GetDpi(DpiType.Effective, Application.Current.MainWindow).Item1 / 96.0;

                        cnt = 0;
                        this.status.Topmost = true;
                        // Show comes before positioning because ActualWidth and ActualHeight are
                        // only measured once the window has been laid out.
                        status.Show();
                        status.Top = ((screenRectangle.Top) / scale) + ((screenRectangle.Height) / scale - status.ActualHeight - 40);
                        status.Left = ((screenRectangle.Left) / scale) + ((screenRectangle.Width) / scale - status.ActualWidth - 20);
                        status.Visibility = Visibility.Visible;
                        preIndex = index;
                    }
                }
                catch (ILrdCoreException) { }
            }), bip, fileName, index);
        }

        /// <summary>
        /// Under the lock, this stops the executer, sets bCancel for Do to see and clears exe, so
        /// the progress path stops reading it.
        /// </summary>
        public void Cancel()
        {
            lock (lockObj)
            {
                if (exe != null)
                {
                    exe.Cancel();
                }
                bCancel = true;
                exe = null;
            }
        }

        /// <summary>
        /// Called from the window's own cancel button on the UI thread, so the window can be closed
        /// directly.
        /// </summary>
        protected void UserCancel(object sender, RoutedEventArgs e)
        {
            Cancel();
            status.Close();
        }

        public void SetOperaionName(string str)
        {
            opeName = str;
        }

        public string GetOperationName()
        {
            return opeName;
        }

        /// <summary>
        /// Called by the executer as progress is made. UIUpdate receives the operation name and the
        /// executer. Core and application exceptions are swallowed so that a failure in the UI
        /// refresh does not reach the copy.
        /// </summary>
        public override void Update()
        {
            try
            {
                if (UIUpdate != null)
                {
                    UIUpdate(new Tuple<string, ILrdCopyExecuter>(opeName, exe));
                }
                GetSetStatusWindow();
            }
            catch (ILrdCoreException) { }
            catch (ApplicationException) { }
        }

        /// <summary>
        /// Listeners can receive UIEnd twice: once with null from here and once with the result
        /// from Do.
        /// </summary>
        public override void CopyFinished(string str)
        {
            if (UIEnd != null)
            {
                UIEnd(null);
            }
        }
    }
}
