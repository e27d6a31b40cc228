/*
 * Shared helpers, most of them extension methods: enumeration shortcuts, setting a list's
 * selection and anchor through WPF non-public members found by reflection, a null check along a
 * member chain, and screen, DPI and window-position queries with fallbacks. LimitConcurrentQueue
 * bounds a concurrent queue by evicting from its head. DBQueue builds on it, storing shared copies
 * of database handles and disposing what it evicts or drains. LrdFileOperation resolves folders
 * under the user's special folders and, for import, transcode and snapshot paths, reads overrides
 * from the ImportPage entry of the LrdGlobalData singleton. DupsizeInfo turns a database's size
 * totals for a selection into bindable strings and a ratio.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Days.Tools;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Days.LrdImageItem;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Threading;

using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using ListBox = System.Windows.Controls.ListBox;
using ListView = System.Windows.Controls.ListView;
using Application = System.Windows.Application;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Days.LrdUtility
{
    public static class Extension
    {
        /// <summary>
        /// Runs the action on each element in order. No element is skipped and there is no early
        /// exit.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumrable, Action<T> action)
        {
            foreach (T i in enumrable)
                action(i);
        }

        /// <summary>
        /// Cancellation is checked only after each action, so the current element's action always
        /// finishes, and the first element runs even when the token is already canceled.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumrable, Action<T> action, CancellationToken ct)
        {
            foreach (T i in enumrable)
            {
                action(i);

                if (ct.IsCancellationRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Count() followed by ElementAt(0) can enumerate a lazy sequence twice. An empty sequence
        /// gives null.
        /// </summary>
        public static T FirstObject<T>(this IEnumerable<T> enumrable) where T : class
        {
            if (enumrable.Count() > 0)
                return enumrable.ElementAt(0);
            return null;
        }

        /// <summary>
        /// For an empty sequence Count() - 1 is -1, so the result is null. Otherwise Count() is
        /// called twice and ElementAt walks again, which can mean up to three passes.
        /// </summary>
        public static T LastObject<T>(this IEnumerable<T> enumrable) where T : class
        {
            if (enumrable.Count() - 1 >= 0)
                return enumrable.ElementAt(enumrable.Count() - 1);
            return null;
        }

        /// <summary>
        /// ListBoxに選択状態を指示できるパッチ　SetSelectedItems
        /// </summary>
        /// <param name="box"></param>
        /// <param name="enumrable"></param>
        public static void SetSelectedItems(this ListBox box, IEnumerable<ImageFile> enumrable)
        {
            // Looks up a non-public instance method named "SetSelectedItems" on ListBox and calls
            // it with the enumerable as its single argument. If the lookup finds nothing, the call
            // does nothing; there is no try/catch, so errors from Invoke reach the caller.
            MethodInfo dynMethod = typeof(ListBox).GetMethod("SetSelectedItems", BindingFlags.Instance | BindingFlags.NonPublic);
            if (dynMethod != null)
            {
                object[] arg = new object[] { enumrable };
                dynMethod.Invoke(box, arg);
            }
        }

        /// <summary>
        /// ListViewに選択状態を指示できるパッチ　SetSelectedItems
        /// </summary>
        /// <param name="box"></param>
        /// <param name="enumrable"></param>
        public static void SetSelectedItems(this ListView box, IEnumerable<ImageFile> enumrable)
        {
            // Same reflection call as the ListBox overload, but the lookup is made against
            // ListView.
            MethodInfo dynMethod = typeof(ListView).GetMethod("SetSelectedItems", BindingFlags.Instance | BindingFlags.NonPublic);
            if (dynMethod != null)
            {
                object[] arg = new object[] { enumrable };
                dynMethod.Invoke(box, arg);
            }
        }

        /// <summary>
        /// ListBoxに選択状態を指示できるパッチ　SetAnchorItem
        /// </summary>
        /// <param name="box"></param>
        /// <param name="item"></param>
        public static void SetAnchorItem(this ListBox box, object item)
        {
            // Scans every non-public instance property of ListBox for one named "AnchorItem" and
            // sets it on the box. Unlike SetSelectedItems, any failure is swallowed.
            try
            {
                PropertyInfo[] pin = typeof(ListBox).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic);
                if (pin != null)
                {
                    PropertyInfo pine = pin.FirstOrDefault(p => p.Name == "AnchorItem");
                    if (pine != null)
                    {
                        pine.SetValue(box, item);
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 日時文字列をXP/Vistaの両対応の日時文字列に変更する
        /// string date = dt.GetDateTimeDaysDefaultString();
        /// </summary>
        /// <param name="date"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string GetDateTimeDaysDefaultString(this DateTime date, CultureInfo info)
        {
            // DateTime.ToString("G") 以下
            return date.ToString("G", info);
        }

        /// <summary>
        /// Mouse arguments are tried first, then touch. Any other input type yields (0,0), which
        /// cannot be told apart from a real top-left hit.
        /// </summary>
        public static Point GetPostionFromArgs(this InputEventArgs e, System.Windows.FrameworkElement img)
        {
            MouseEventArgs ee = e as MouseEventArgs;
            if (ee != null)
                return ee.GetPosition(img);
            else
            {
                TouchEventArgs te = e as TouchEventArgs;
                if (te != null)
                    return te.GetTouchPoint(img).Position;
            }

            return new Point();
        }

        /// <summary>
        /// Formats with at most six decimals and drops trailing zeros, always using '.' as the
        /// separator. For example, 2.0 gives "2", 1.5 gives "1.5" and 0.12345678 gives "0.123457".
        /// </summary>
        public static string ConvertForAddress(this double input)
        {
            // XAMLのパーサーが推奨するCultureInfo.InvariantCultureで変換
            return input.ToString(@"0.######", System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// base.VisitMember visits the inner expression first, so members are read from the root
        /// outward. Each property or field replaces CurrentObject, and once it is null the
        /// remaining members are skipped. Parts that are neither property nor field, such as method
        /// calls, leave it unchanged.
        /// </summary>
        private class IsNullVisitor : ExpressionVisitor
        {
            public bool IsNull
            {
                get
                {
                    return CurrentObject == null;
                }
            }
            public object CurrentObject { get; set; }

            protected override System.Linq.Expressions.Expression VisitMember(MemberExpression node)
            {
                base.VisitMember(node);

                if (!IsNull)
                {
                    PropertyInfo property = node.Member as PropertyInfo;
                    if (property != null)
                        CurrentObject = property.GetValue(CurrentObject, null);
                    else
                    {
                        FieldInfo field = node.Member as FieldInfo;
                        if (field != null)
                            CurrentObject = field.GetValue(CurrentObject);
                    }
                }

                return node;
            }
        }

        /// <summary>
        /// For root.IsNull(x =&gt; x.A.B), the visitor starts at root, reads A and then A.B. It
        /// returns true if root, A or A.B is null.
        /// </summary>
        public static bool IsNull<T>(this T root, Expression<Func<T, object>> getter)
        {
            var visitor = new IsNullVisitor() { CurrentObject = root };
            visitor.Visit(getter);
            return visitor.IsNull;
        }

        /// <summary>
        /// Simply passes obj to the action, with no null test despite the name.
        /// </summary>
        public static void nullSub<T>(this T obj, Action<T> action) => action(obj);

        /// <summary>
        /// First asks the monitor nearest a point 10 pixels inside the screen's top-left corner. If
        /// that throws, it reads DpiX/DpiY from a Graphics on the window handle, used only when
        /// non-zero. The last fallback is (96, 96).
        /// </summary>
        public static (uint x, uint y) GetDpi(this Screen screen, DpiType dpiType, System.Windows.Window win)
        {
            uint dpiX, dpiY;
            try
            {
                var point = new System.Drawing.Point(screen.Bounds.Left + 10, screen.Bounds.Top + 10);
                IntPtr monitor = LrdNative.MonitorFromPoint(point, 2);
                LrdNative.GetDpiForMonitor(monitor, dpiType, out dpiX, out dpiY);

                return (dpiX, dpiY);
            }
            catch
            {

            }

            if (win != null)
            {
                try
                {
                    WindowInteropHelper helper = new WindowInteropHelper(win);
                    using (Graphics g = Graphics.FromHwnd(helper.Handle))
                    {
                        if (g.DpiX != 0)
                        {
                            return ((uint)g.DpiX, (uint)g.DpiY);
                        }
                    }
                }
                catch
                {
                }
            }


            return (96, 96);
        }


        /// <summary>
        /// Finds the window's center in DIPs and converts it to device pixels by multiplying by
        /// PixelsPerDip. For example, position (100,50) and size 800x600 at 1.5 give a center of
        /// (500,350), which becomes (750,525). On any error it falls back to
        /// ScreenClass.CurrentScreen(win) with a scale of 1.
        /// </summary>
        public static (Screen, DpiScale) GetScreenInfo(this System.Windows.Window win)
        {
            try
            {
                DpiScale dpi = VisualTreeHelper.GetDpi(win);
                Point point = win.ActualPosition();
                return (ScreenClass.CurrentScreen(new POINT((int)((point.X + win.ActualWidth / 2) * dpi.PixelsPerDip), (int)((point.Y + win.ActualHeight / 2) * dpi.PixelsPerDip))), dpi);
            }
            catch
            {

            }
            return (ScreenClass.CurrentScreen(win), new DpiScale(1, 1));
        }

        /// <summary>
        /// Takes the element's top-left in screen pixels and converts it back to DIPs through
        /// TransformFromDevice. It returns (0,0) when the element has no presentation source or on
        /// any error.
        /// </summary>
        public static Point ActualPosition(this UIElement control)
        {
            try
            {
                var visualTarget = PresentationSource.FromVisual(control);
                if (visualTarget != null)
                {
                    var targetPoints = control.PointToScreen(new Point(0, 0));
                    var matrix = visualTarget.CompositionTarget.TransformFromDevice;
                    return matrix.Transform(targetPoints);
                }
            }
            catch
            {
            }

            return new Point(0, 0);
        }

        /// <summary>
        /// The work is queued on the application dispatcher and awaited, so Application.Current
        /// must exist. SWP_NOSIZE moves the window without resizing it, with x and y passed to
        /// SetWindowPos unchanged. With setPos, the resulting position is read back in DIPs and
        /// written to Left/Top so the WPF properties match. Errors are swallowed.
        /// </summary>
        public static async System.Threading.Tasks.Task SetPositionToWindow(this System.Windows.Window window, int x, int y, bool setPos = false)
        {
            // すぐに変更すると効かないのでとにかく遅らせてセットする。
            await Application.Current.Dispatcher.BeginInvoke(new Action<System.Windows.Window, int, int, bool>((_win, _left, _top, _setPos) =>
            {
                try
                {
                    var hwndsrc = PresentationSource.FromVisual(_win) as HwndSource;
                    if (hwndsrc != null)
                    {
                        IntPtr hwnd = hwndsrc.Handle;
                        LrdNative.SetWindowPos(hwnd, IntPtr.Zero, _left, _top, 0, 0,
                            SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_DRAWFRAME);
                    }

                    if (_setPos)
                    {
                        var wpoint = _win.ActualPosition();
                        _win.Left = wpoint.X;
                        _win.Top = wpoint.Y;
                    }
                }
                catch
                {

                }
            }), window, x, y, setPos);
        }

        /// <summary>
        /// Tests a 1x1 rectangle at the point against every screen's bounds. The result is true if
        /// any screen contains it; all screens are visited, and an exception leaves the result
        /// false.
        /// </summary>
        public static bool ValidPointInScreen(this System.Drawing.Point point)
        {
            bool bValidPosition = false;
            try
            {
                Screen[] screens = Screen.AllScreens;
                var currentPos = new Rectangle(point, new Size(1, 1));
                screens.ForEach(p =>
                {
                    if (p.Bounds.Contains(currentPos))
                        bValidPosition = true;
                });

                return bValidPosition;
            }
            catch
            {
            }

            return bValidPosition;
        }

        /// <summary>
        /// Return String "YY/MM/DD HH:MM"...localized
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string ImportHistoryDateString(this DateTime dt, CultureInfo info)
        {
            // Joins the culture's short date pattern with a 24-hour HH:mm time, separated by one
            // space.
            return dt.ToString("d", info) + " " + dt.ToString("HH:mm", info);
        }

        /// <summary>
        /// Builds the value from the parts read off ILrdAssetTime, with no milliseconds and an
        /// unspecified Kind. Out-of-range parts make the DateTime constructor throw.
        /// </summary>
        public static DateTime DateTime(this ILrdAssetTime tim)
        {
            return new DateTime(tim.GetYear(), tim.GetMonth(), tim.GetDay(), tim.GetHour(), tim.GetMinute(), tim.GetSecond());
        }
    }

    /// <summary>
    /// A bounded queue of database handles in which each stored entry is a shared copy, and handles
    /// pushed out or drained are disposed here.
    /// </summary>
    public class DBQueue : LimitConcurrentQueue<shared_ref<ILrdContentDB>>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="maxQueue">キューの最大数</param>
        public DBQueue(int maxQueue) : base(maxQueue) { }

        /// <summary>
        /// This hides the base method rather than overriding it, so a call made through a
        /// LimitConcurrentQueue or ConcurrentQueue reference skips the copy and the disposal. The
        /// caller keeps ownership of its own db reference.
        /// </summary>
        new public void Enqueue(shared_ref<ILrdContentDB> db)
        {
            shared_ref<ILrdContentDB> overItem;
            Enqueue(db.shared_copy(), out overItem);

            // 解放する
            if (overItem != null)
                overItem.Dispose();
        }

        /// <summary>
        /// Drains the queue through toList and disposes each handle, leaving the queue empty. This
        /// is a separate method from Dispose.
        /// </summary>
        public void dispose()
        {
            List<shared_ref<ILrdContentDB>> list = toList();
            foreach (var i in list)
                i.Dispose();
        }
    }

public class LimitConcurrentQueue<T> : ConcurrentQueue<T>
         where T : class
    {
        /// <summary>
        /// Overwritten by the constructor.
        /// </summary>
        private int maxQueuLevel = 1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="MaxQueue">キューの最大数</param>
        public LimitConcurrentQueue(int MaxQueue)
        {
            maxQueuLevel = MaxQueue;
        }

        /// <summary>
        /// Enqueue（キューの末尾に要素を追加）を実行する
        /// キューの個数が最大数を超えてい場合は登録しない
        /// </summary>
        /// <param name="inPut">キューに追加する値</param>
        public void Enqueue(T inPut, out T overItem)
        {
            overItem = null;
            while (this.Count() > maxQueuLevel)
            {
                bool dequeOk = this.TryDequeue(out overItem);
            }

            base.Enqueue(inPut);
        }

        // 指定した個数以下になるまでDequeueする
        public T Dequeue()
        {
            T data = null;
            if (this.Count() == 0)
                return data;

            while (this.Count() > maxQueuLevel)
            {

                bool dequeOk = this.TryDequeue(out data);

            }

            return data;
        }

        /// <summary>
        /// 購読と同時に開放
        /// </summary>
        /// <returns></returns>
        public List<T> toList()
        {
            var list = new List<T>();

            while (this.Count() > 0)
            {
                T data = null;

                bool dequeOk = this.TryDequeue(out data);
                if (data != null)
                    list.Add(data);
            }

            return list;
        }
    }

    public static class LrdFileOperation
    {
        public static string GetMyDocmentFolderPath()
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            return folderpath;
        }

        /// <summary>
        /// The data folder sits under the roaming application-data folder, with its name supplied
        /// by DaysCore.LrdDataFolder().
        /// </summary>
        public static string GetDaysFolderPath(bool createDirectory = true)
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string filepath = folderpath + "\\" + DaysCore.LrdDataFolder();

            // No folder creation is made is createDirectory=false.
            if (createDirectory)
            {
                if (!Directory.Exists(filepath))
                    Directory.CreateDirectory(filepath);
            }
            return filepath;
        }

        /// <summary>
        /// A fixed older location under application data. It is never created or checked here.
        /// </summary>
        public static string GetDaysFolderPathOld()
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string filepath = folderpath + "\\IxmeZo\\GV Browser"; //old directory
            return filepath;
        }

        public static string GetMyVideosPath()
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos);
            return folderpath;
        }

        public static string GetMyPicturesPath()
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            return folderpath;
        }

        public static string GetMyDesktopPath()
        {
            string folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            return folderpath;
        }

        public static string GetApplicationPath()
        {
            string folderpath = AppDomain.CurrentDomain.BaseDirectory;
            return folderpath;
        }

        public static string GetUserTempPath()
        {
            // GetTempPath already ends with a separator, so the result is the temp folder plus
            // "Lansadex\".
            return Path.GetTempPath() + "Lansadex\\";
        }

        public static string GetProgramDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }
        /// <summary>
        /// A fixed subfolder of the common program-data folder, returned with a trailing separator
        /// and not created.
        /// </summary>
        public static string GetEHPath()
        {
            return GetProgramDataPath() + "\\IxmeZo\\EDIUS HUB\\";
        }

        /// <summary>
        /// bDef returns the default path without creating it. Otherwise a non-null strImportFolder
        /// from the settings replaces the default and the folder is created if missing. If creation
        /// throws one of the listed exceptions, for example ArgumentException for an empty string,
        /// the default path is returned and written back into the settings without being created.
        /// Other exception types propagate.
        /// </summary>
        public static string GetImportFolderPath(bool bDef = false)
        {
            LrdGlobalData gd = LrdGlobalData.GetInstance();

            // bDef      importpath
            // true       Default path('Lansadex\Library')
            // false      Global setting path

            string FileLibDefaultPath = GetMyVideosPath() + "\\Lansadex\\Library";

            string filepathlib = FileLibDefaultPath;

            if (bDef)
                return filepathlib;

            string mainpath = filepathlib;
            bool bthrow = false;
            if (gd[LrdGlobalConst.ImportPage] != null)
            {
                if (((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strImportFolder != null)
                    filepathlib = ((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strImportFolder;
            }

            // check exist folder. (no) create folder. and copy files.
            try
            {
                if (!Directory.Exists(filepathlib))
                    Directory.CreateDirectory(filepathlib);
            }
            catch (DirectoryNotFoundException)
            {
                bthrow = true;
            }
            catch (NotSupportedException)
            {
                bthrow = true;
            }
            catch (PathTooLongException)
            {
                bthrow = true;
            }
            catch (ArgumentNullException)
            {
                bthrow = true;
            }
            catch (IOException)
            {
                bthrow = true;
            }
            catch (UnauthorizedAccessException)
            {
                bthrow = true;
            }
            catch (ArgumentException)
            {
                bthrow = true;
            }
            finally
            {
                if (bthrow)
                {
                    // Abnormality
                    filepathlib = mainpath;
                    ((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strImportFolder = filepathlib;
                }
            }

            return filepathlib;
        }

        /// <summary>
        /// Same flow as GetImportFolderPath, but any exception during creation brings back the
        /// default transcode path and stores it into strTranscodeFolder.
        /// </summary>
        public static string GetTrenscodeFolderPath(bool bDef = false)
        {
            LrdGlobalData gd = LrdGlobalData.GetInstance();

            string Transcode_DefaultPath = GetMyVideosPath() + "\\Lansadex\\Transcode";
            if (bDef)
                return Transcode_DefaultPath;

            string filepathlib = Transcode_DefaultPath;

            string mainpath = filepathlib;
            bool bthrow = false;
            if (gd[LrdGlobalConst.ImportPage] != null)
            {
                if (((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strTranscodeFolder != null)
                    filepathlib = ((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strTranscodeFolder;
            }

            // check exist folder. (no) create folder. and copy files.
            try
            {
                if (!Directory.Exists(filepathlib))
                    Directory.CreateDirectory(filepathlib);
            }
            catch
            {
                bthrow = true;
            }
            finally
            {
                if (bthrow)
                {
                    // Abnormality
                    filepathlib = mainpath;
                    ((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strTranscodeFolder = filepathlib;
                }
            }

            return filepathlib;
        }

        /// <summary>
        /// Creates the data folder and its thumbnail subfolder if missing, then returns the path of
        /// the database file inside it. The file itself is not created here.
        /// </summary>
        public static string GetDaysThumbNailPath()
        {
            string filepath = LrdFileOperation.GetDaysFolderPath() + "\\" + DaysCore.LrdThumbnailFolderName();
            if (!Directory.Exists(filepath))
                Directory.CreateDirectory(filepath);

            return filepath + "\\" + DaysCore.LrdThumbnailDBName();
        }

        /// <summary>
        /// Unlike the import and transcode paths, nothing is created or checked here; the override
        /// is returned as stored.
        /// </summary>
        public static string GetSnapshotPath()
        {
            LrdGlobalData gd = LrdGlobalData.GetInstance();
            // Set default path(-->"My Video\\Lansadex\\Library\\Snapshot")
            string FileSnapshotDefaultPath = GetMyVideosPath() + "\\Lansadex\\Library\\Snapshot";

            // Overwrite with user value set in the XML file
            string filepathlib = FileSnapshotDefaultPath;
            if (gd[LrdGlobalConst.ImportPage] != null)
            {
                if (((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strSnapshotFolder != null)
                    filepathlib = ((ImportPageDlg)gd[LrdGlobalConst.ImportPage]).strSnapshotFolder;
            }

            return filepathlib;
        }

        /// <summary>
        /// Extensions include the leading dot to match FileInfo.Extension, and comparisons ignore
        /// case, so "clip.MP4" matches. A file with no extension matches neither list.
        /// </summary>
        static String[] SupportedMovieContainer = new string[] { ".mov", ".m2ts", ".mts", ".mp4", ".3gp", ".avi" };
        static String[] SupportedPhotoContainer = new string[] { ".jpg", ".jpeg", ".png", ".bmp" };

        /// <summary>
        /// Checks the photo list first and returns as soon as it matches, then checks the movie
        /// list.
        /// </summary>
        public static bool IsSupportedFile(String file)
        {
            FileInfo fileInfo = new FileInfo(file);

            bool result = false;
            foreach (string container in SupportedPhotoContainer)
            {
                if (String.Compare(container, fileInfo.Extension, true) == 0)
                {
                    result = true;
                    break;
                }
            }
            if (result) return result;

            foreach (string container in SupportedMovieContainer)
            {
                if (String.Compare(container, fileInfo.Extension, true) == 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public static bool IsSupportedMovie(String file)
        {
            FileInfo fileInfo = new FileInfo(file);

            bool result = false;
            foreach (string container in SupportedMovieContainer)
            {
                if (String.Compare(container, fileInfo.Extension, true) == 0)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }


        public static bool IsSupportedPhoto(String file)
        {
            FileInfo fileInfo = new FileInfo(file);

            bool result = false;
            foreach (string container in SupportedPhotoContainer)
            {
                if (String.Compare(container, fileInfo.Extension, true) == 0)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// A free path is returned unchanged. Otherwise the name gets " (1)", " (2)" and so on
        /// before the extension, so "clip.mp4" becomes "clip (1).mp4". After 32767 tries the loop
        /// stops and returns the last candidate, even if it exists.
        /// </summary>
        public static String CheckFileName(String file)
        {
            FileInfo fileInfo = new FileInfo(file);

            String fileName = fileInfo.Name;
            int index_ = fileName.IndexOf(fileInfo.Extension);
            String strTmp = fileName.Remove(index_); //元ファイルの名前

            int i = 1;
            while (File.Exists(file))
            {
                fileName = strTmp + " (" + i.ToString() + ")" + fileInfo.Extension;
                file = fileInfo.DirectoryName + "\\" + fileName;

                ++i;
                if (i > Int16.MaxValue)
                {
                    break;
                }
            }
            return file;
        }

        /// <summary>
        /// メディアフォルダーの残り視座の容量を取得する
        /// </summary>
        public static void GetDiskUsed(out ulong TotalSize, out ulong FreeSize)
        {
            String path = LrdFileOperation.GetImportFolderPath();

            try
            {
                UInt64 totalFreeBytes = 0;
                NativeMethods.GetDiskFreeSpaceEx(path, out FreeSize, out TotalSize, out totalFreeBytes);
            }
            catch
            {
                TotalSize = 0;
                FreeSize = 0;
            }
        }

        /// <summary>
        /// The file name comes from the UTC time in seconds, and the writer appends in UTF-16.
        /// Reports written within the same second therefore land in the same file.
        /// </summary>
        public static void WirteErrorMessage(String error_str, String folder_str)
        {
            // エラーファイル字　制作
            // ファイル エンコードとファイルを開く
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-16");
            String str = System.DateTime.UtcNow.ToString("yyyy-MM-dd-hh-mm-ss");
            String file = folder_str + "\\" + str + "-ErrorReport.txt";
            var fs = new System.IO.StreamWriter(file, true, enc);
            // 書き込む
            fs.WriteLine(error_str);

            fs.Close();
        }

        /// <summary>
        /// Formats the byte count through the native byte-size formatter into a 64-character
        /// buffer, truncating decimal digits that are not displayed.
        /// </summary>
        public static string SizeToString(UInt64 size)
        {
            var buffer = new StringBuilder(64);

            LrdNative.StrFormatByteSizeEx(size,
                SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS,
                buffer, (uint)buffer.Capacity);

            return buffer.ToString();
        }
    }

    /// <summary>
    /// Bindable size summary of a selection. Each setter raises PropertyChanged every time, even
    /// when the value is unchanged.
    /// </summary>
    public class DupsizeInfo : System.ComponentModel.INotifyPropertyChanged
    {
        private ulong TotalSizeInt = 0;
        private String _UnSelectedItemSize;
        private ulong SelectedItemSizeInt = 0;
        private String _SelectedItemSize;
        private double _SelectedItemSizeRate = 0;
        private bool _SelectedCountBool = false;
        private string _countString;

        public void ChangeSelectedItem(ILrdContentDB db, ILrdAssetIDVector vec, ILrdAssetIDVector selVec)
        {
            // Shows selected over total, e.g. "3/10".
            countString = (selVec.Count()).ToString() + "/" + (vec.Count()).ToString();

            SelectedCountBool = selVec.Count() != 0;

            // これ避ける
            TotalSizeInt = db.GetTotalSize(vec);
            SelectedItemSizeInt = db.GetTotalSize(selVec);

            {
                var selMemBuffer = new StringBuilder(64);
                LrdNative.StrFormatByteSizeEx(SelectedItemSizeInt,
                    SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS,
                    selMemBuffer, (uint)selMemBuffer.Capacity);
                SelectedItemSize = selMemBuffer.ToString();
            }
            {
                var memBuffer = new StringBuilder(64);

                // The unselected size is derived as the total minus the selected size rather than
                // queried.
                LrdNative.StrFormatByteSizeEx(TotalSizeInt - SelectedItemSizeInt,
                    SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS,
                    memBuffer, (uint)memBuffer.Capacity);

                UnSelectedItemSize = memBuffer.ToString();
            }

            // The ratio of selected to total bytes, e.g. 250 MB of 1000 MB gives 0.25.
            SelectedItemSizeRate = (double)SelectedItemSizeInt / (double)TotalSizeInt;
        }

        #region binding item

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when there is at least one subscriber.
        /// </summary>
        private void NotifyChanged(String prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }

        public String UnSelectedItemSize
        {
            get { return _UnSelectedItemSize; }
            set
            {
                _UnSelectedItemSize = value;
                NotifyChanged("UnSelectedItemSize");
            }
        }

        public String SelectedItemSize
        {
            get { return _SelectedItemSize; }
            set
            {
                _SelectedItemSize = value;
                NotifyChanged("SelectedItemSize");
            }
        }

        public double SelectedItemSizeRate
        {
            get { return _SelectedItemSizeRate; }
            set
            {
                _SelectedItemSizeRate = value;
                NotifyChanged("SelectedItemSizeRate");
            }
        }

        public bool SelectedCountBool
        {
            get { return _SelectedCountBool; }
            set
            {
                _SelectedCountBool = value;
                NotifyChanged("SelectedCountBool");
            }
        }

        public String countString
        {
            get { return _countString; }
            set
            {
                _countString = value;
                NotifyChanged("countString");
            }
        }
        #endregion
    }
}
