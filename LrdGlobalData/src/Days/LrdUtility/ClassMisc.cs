/*
 * Gathers desktop helpers for a WPF app that also uses Windows Forms and Win32 calls. Screen and
 * taskbar helpers map a window or point to a monitor and ask the shell's app bar for taskbar
 * position and auto-hide state. GUI helpers format dates, shortcut keys and file names and build
 * icons. shared_ref wraps a disposable object in a shared_ref_counter: the count rises on
 * construction and on each shared_copy, and the object is disposed when release brings the count
 * to zero. Other classes pump the dispatcher, show or close the touch keyboard, push the import
 * folder into user settings and build remaining-time text from the static timeString words.
 */
using System.Linq;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdGlobalDataName.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.IO;
using Days.Tools;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using System.Windows.Threading;

namespace Days.LrdUtility
{
	/// <summary>
	/// Only stores the string and integer given to the constructor.
	/// </summary>
	public class indextag
	{
		public string str;
		public int tagindex;
		public indextag(string s,int i) { str = s;tagindex = i; }
	}
	public class ScreenClass
	{
		/// <summary>
		/// Finds the monitor under the window's center. The center is multiplied by PixelsPerDip
		/// because Screen.Bounds are in device pixels: a window at (100,100) sized 800x600 at 1.5
		/// pixels per DIP tests (750,600). If several screens contain the point, the last one in
		/// AllScreens wins; if none does, the primary screen is returned.
		/// </summary>
		public static System.Windows.Forms.Screen CurrentScreen(System.Windows.Window w)
		{
            var pos = w.ActualPosition();
            var (screen, dpi) = w.GetScreenInfo();
			System.Drawing.Point pp = new System.Drawing.Point();
			pp.X = (int)((pos.X + (w.ActualWidth / 2)) * dpi.PixelsPerDip);
			pp.Y = (int)((pos.Y + (w.ActualHeight / 2)) * dpi.PixelsPerDip);

			System.Windows.Forms.Screen theScreen = null;

			foreach (var i in System.Windows.Forms.Screen.AllScreens) 
			{
				if (i.Bounds.Contains(pp))
					theScreen = i;
			}
			if (theScreen == null)
				theScreen = System.Windows.Forms.Screen.PrimaryScreen;
			return theScreen;
		}

		/// <summary>
		/// Same lookup, but the point is used as device pixels directly with no DPI scaling.
		/// </summary>
		public static System.Windows.Forms.Screen CurrentScreen(Days.Tools.POINT pos)
		{
			System.Windows.Forms.Screen theScreen = null;

			foreach (System.Windows.Forms.Screen i in System.Windows.Forms.Screen.AllScreens)
			{
				if (i.Bounds.Contains((System.Drawing.Point)pos))
					theScreen = i;
			}
			if (theScreen == null)
				theScreen = System.Windows.Forms.Screen.PrimaryScreen;
			return theScreen;
		}

		/// <summary>
		/// Returns the DIP-to-device scale per axis, for example (1.5,1.5) at 144 DPI. A window
		/// with no presentation source yet, such as one not shown, gets (1,1).
		/// </summary>
		public static Point ScaleFactor(System.Windows.Window w)
		{
			DpiScale dpiscale = VisualTreeHelper.GetDpi(w);
			var presentationSource = PresentationSource.FromVisual(w);
			if (presentationSource != null && presentationSource.CompositionTarget != null)
			{
				return new Point(presentationSource.CompositionTarget.TransformToDevice.M11,
								 presentationSource.CompositionTarget.TransformToDevice.M22);
			}
			return new Point(1, 1);
		}
		/// <summary>
		/// Top-left corner of each monitor in device pixels, in Screen.AllScreens order.
		/// </summary>
		public static List<Point> ListUpScreen()
		{
			var screens = System.Windows.Forms.Screen.AllScreens;
			List<Point> list = new List<Point>();

			foreach (var screen in screens)
			{
				Point p = new Point(screen.Bounds.X, screen.Bounds.Y);
				list.Add(p);
			}
			return list;
		}
		/// <summary>
		/// Static and shared by all callers; each GetListScreen call replaces its contents.
		/// </summary>
		static List<MonitorInfo> ScreenInfoList = new List<MonitorInfo>();
		/// <summary>
		/// The native enumeration calls back once per monitor, and each callback adds one entry
		/// sized right minus left by bottom minus top. A monitor is marked primary only when its
		/// top-left is at (0,0).
		/// </summary>
		public static void GetListScreen()
		{
			ScreenInfoList.Clear();
			LrdNative.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, delegate (IntPtr hDesktop, IntPtr hdc, ref ScreenInfo prect,int  d)
			{
				ScreenInfoList.Add(new MonitorInfo()
				{
					Bounds = new Rect()
					{
						X = prect.left,
						Y = prect.top,
						Width = prect.right - prect.left,
						Height = prect.bottom - prect.top
					},
					IsPrimary = prect.left == 0 && prect.top == 0
				});
				// Returning true keeps the enumeration going to the next monitor.
				return true;
			}, 0);
		}
	}
	public class MonitorInfo
	{
		public Rect Bounds;
		public bool IsPrimary;
	}
	/// <summary>
	/// タスクバー情報
	/// </summary>
	public class TaskBarInfo
	{
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr SHAppBarMessage(int msg, ref APPBARDATA data);

		static class ABS
		{
			public const int Autohide = 0x0000001;
			public const int AlwaysOnTop = 0x0000002;
		}

		/// <summary>
		/// Sequential layout so the struct matches the native APPBARDATA; GetAppBarMsg fills cbSize
		/// with Marshal.SizeOf before each send.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct APPBARDATA
		{
			public int cbSize;
			public IntPtr hWnd;
			public int uCallbackMessage;
			public int uEdge;
			public RECT rc;
			public IntPtr lParam;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// Left to Bottom take 0 to 3 because GetPosition casts uEdge straight to this enum.
		/// </summary>
		public enum TaskbarPosition
		{
			Unknown = -1,
			Left,
			Top,
			Right,
			Bottom,
		}

		// データ取得用メッセージ
		private const int ABM_GETSTATE = 0x00000004;
		private const int ABM_GETTASKBARPOS = 0x00000005;
		/// <summary>
		/// Index 0 is the primary taskbar class and index 1 the class on other monitors;
		/// GetTaskBarHandle picks by bPrimary.
		/// </summary>
		private static string[] ClassName = new string[] { "Shell_TrayWnd", "Shell_SecondaryTrayWnd" };
		/// <summary>
		/// AppBarにメッセージを送る
		/// </summary>
		static IntPtr GetAppBarMsg(bool bPrimary, int msg, ref APPBARDATA data)
		{
			// With no taskbar window the shell is not called and zero is returned, which each
			// caller treats as failure.
			IntPtr hWnd = GetTaskBarHandle(bPrimary);
			if (hWnd == IntPtr.Zero)
			{
				return IntPtr.Zero;
			}
			// The caller's struct is replaced, so only the shell's reply comes back in it.
			data = new APPBARDATA();
			data.cbSize = Marshal.SizeOf(data);
			data.hWnd = hWnd;

			return SHAppBarMessage(msg, ref data);
		}
		/// <summary>
		/// タスクバーのハンドルを取得
		/// </summary>
		static IntPtr GetTaskBarHandle(bool bPrimary)
		{
			int i = bPrimary == true ? 0 : 1;
            IntPtr	hWnd = Days.Tools.NativeMethods.FindWindow(ClassName[i], null);

			return hWnd;
		}

		/// <summary>
		/// タスクバーの有無
		/// </summary>
		public static bool HasTaskBar(Screen screen)
		{
			// Any secondary taskbar window makes this true for every screen passed in. Only
			// otherwise is the primary taskbar's top-left corner tested against the screen bounds.
			if(GetTaskBarHandle(false)!=IntPtr.Zero)
				return true;

			APPBARDATA data=new APPBARDATA();
			if (GetAppBarMsg(true, ABM_GETTASKBARPOS, ref data) != IntPtr.Zero)
			{
				return screen.Bounds.Contains(data.rc.left, data.rc.top);
			}
			return false;
		}

		/// <summary>
		/// タスクバー位置
		/// </summary>
		public static TaskbarPosition GetPosition()
		{
			// Unknown when no primary taskbar is found or the message returns zero.
			APPBARDATA data=new APPBARDATA();
			IntPtr result = GetAppBarMsg(true, ABM_GETTASKBARPOS, ref data);
			if (result == IntPtr.Zero)
				return TaskbarPosition.Unknown;

			return (TaskbarPosition)data.uEdge;

		}

		/// <summary>
		/// 自動的に隠すかどうか
		/// </summary>
		public static bool IsAutoHide()
		{
			APPBARDATA data=new APPBARDATA();
			IntPtr ret = GetAppBarMsg(true, ABM_GETSTATE, ref data);
			// ABM_GETSTATE returns its bits in the return value, not in data. With no taskbar ret
			// is zero, so the result is false.
			bool bAutoHide = ((ret.ToInt32() & ABS.Autohide) == ABS.Autohide);
			return bAutoHide;
		}
	}
	/// <summary>
	/// lrdプロファイリング用クラス
	/// </summary>
	public class LrdStopWatch : System.IDisposable
	{
		/// <summary>
		/// Timing starts in the constructor and runs until Stop or Dispose, which suits a using
		/// block. A negative border is clamped to zero.
		/// </summary>
		public LrdStopWatch(string text, long border = 0)
		{
			strOutput = text;
			Threshold = Math.Max(0, border);
			sw = System.Diagnostics.Stopwatch.StartNew(); // インスタンス生成後、処理の計測をスタートする
		}
		~LrdStopWatch()
		{
			Dispose(false);
		}

		private string strOutput;
		private long Threshold;
		System.Diagnostics.Stopwatch sw = null;
		private bool disposed = false;

		/**
		* すべてのリソースを解放します 
		*/
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Stop runs on every call, including the finalizer's. Repeated calls do nothing more
		/// because Stop acts only while the watch runs.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
				}
				this.disposed = true;
			}
			Stop();
		}
		/// <summary>
		/// Reads the elapsed milliseconds before stopping. Only the first call after construction
		/// enters this branch.
		/// </summary>
		public void Stop()
		{
			if (sw.IsRunning == true)
			{
				long elapsedTime = sw.ElapsedMilliseconds; // 一連の処理終了後にストップウォッチを止め、
				sw.Stop();								   // ストップウォッチクラスのプロパティElapsedMillisecondsを利用して、処理にかかった時間(ミリ秒)を取得する
				if (elapsedTime < Threshold)
					return;
			}
		}
	}

	public class LrdGUIHelper
	{
		/// <summary>
		/// Only the width is scaled, by the pixel aspect ratio: a 720x480 frame with aspect 8/9
		/// gives 640x480.
		/// </summary>
		public static Size GetDisplayFrameSize(SIZE frameSize, CtsFraction pixAspect)
		{
			return new Size((double)frameSize.cx * (double)pixAspect.nNumerator / (double)pixAspect.nDenominator, (double)frameSize.cy);
		}

		/// <summary>
		/// A null vinfo yields a 0x0 Size. The frame size and aspect objects are disposed once the
		/// size is computed.
		/// </summary>
		public static Size GetDisplayFrameSize(ICtsVideoInfo vinfo)
		{
			Size size = new Size();
			if (vinfo != null)
			{
				using (SIZE frameSize = vinfo.GetFrameSize())
				{
					using (CtsFraction pixAspect = vinfo.GetPixelAspect())
					{
						size = LrdGUIHelper.GetDisplayFrameSize(frameSize, pixAspect);
					}
				}
			}

			return size;
		}

		/// <summary>
		/// Uses DTime unless it equals the default DateTime, then falls back to ModifiedTime. A
		/// null file gives the default DateTime.
		/// </summary>
		public static DateTime GetDisplayDate(ImageFile file)
		{
			if (file == null)
				return new DateTime();

			DateTime MinDate = file.DTime;

			if (MinDate == new DateTime())
				MinDate = file.ModifiedTime;

			return MinDate;
		}

		public static string MakeMonthString(DateTime date, CultureInfo culture)
		{
			return date.ToString(Resource.RES_strMMMM, culture);
		}
		/// <summary>
		/// For a culture whose LCID is 1041, the year is formatted with the resource pattern and
		/// any month name inside it is removed. Any other or null culture gets the digits of
		/// date.Year.
		/// </summary>
		public static string MakeYearString(DateTime date, CultureInfo culture)
		{
			if (culture != null && culture.LCID == 1041)
			{
				string strYear = date.ToString(Resource.RES_strY, culture);
				if (strYear != string.Empty)
				{
					string strMonthName = date.ToString(Resource.RES_strMMMM, culture);
					int index = strYear.IndexOf(strMonthName);
					if (index != -1)
					{
						strYear = strYear.Remove(index, strMonthName.Count());
						strYear.Trim();
					}
				}

				return strYear;
			}
			return date.Year.ToString();
		}

		/// <summary>
		/// Builds text such as "Ctrl+Shift+S" for Key.S with Control and Shift, with modifiers
		/// always in the order Ctrl, Shift, Alt, Win. Key.None gives an empty string even when
		/// modifiers are set.
		/// </summary>
		public static string MakeShortcutKeyString(Key key, ModifierKeys mods)
		{
			string text = string.Empty;

			if (key != Key.None)
			{
				if ((mods & ModifierKeys.Control) == ModifierKeys.Control) text += "Ctrl+";
				if ((mods & ModifierKeys.Shift) == ModifierKeys.Shift) text += "Shift+";
				if ((mods & ModifierKeys.Alt) == ModifierKeys.Alt) text += "Alt+";
				if ((mods & ModifierKeys.Windows) == ModifierKeys.Windows) text += "Win+";

				string keyString = key.ToString();

				// Only Delete and Return get short names; other keys use the enum name, such as
				// "F5". Key.Enter has Return's value, so it also shows "Enter".
				switch (key)
				{
					case Key.Delete:
						keyString = "Del";
						break;
					case Key.Return:
						keyString = "Enter";
						break;
				}

				text += keyString;
			}

			return text;
		}

        /// <summary>
        /// Returns src unchanged when it or chars is null, or when none of the chars occur.
        /// Otherwise the chars form one escaped regex character class: '&lt;' and '&gt;' give
        /// "[&lt;&gt;]", and every match is replaced.
        /// </summary>
        public static string ReplaceChars(string src, char[] chars, string replacement)
		{
			if (src == null || chars == null || src.IndexOfAny(chars) < 0)
				return src;

			string sChars = new string(chars);
			string pattern = string.Format(@"[{0}]", Regex.Escape(sChars) );
			string retval = Regex.Replace(src, pattern, replacement);
			return retval;
		}

		/// <summary>
		/// ファイル名に無効な文字を空文字列に置き換えます
		/// </summary>
		public static string RemoveInvalidFileNameChars(string fname)
		{
			// The replacement is empty, so invalid characters are deleted: "a:b?.txt" becomes
			// "ab.txt".
			char[] badChars = Path.GetInvalidFileNameChars();
			string retval = ReplaceChars(fname, badChars, "");
			return retval;
		}

		/// <summary>
		/// Width in DIPs using the TextBlock's font settings and DPI. Culture and flow direction
		/// are set here, and wrapping and trimming are not applied.
		/// </summary>
		public static double MeasureString(string candidate,TextBlock Tex)
		{
			var formattedText = new FormattedText(
				candidate,
				CultureInfo.CurrentUICulture,
				System.Windows.FlowDirection.LeftToRight,
				new Typeface(Tex.FontFamily, Tex.FontStyle, Tex.FontWeight, Tex.FontStretch),
				Tex.FontSize,
				Brushes.Black,
                VisualTreeHelper.GetDpi(Tex).PixelsPerDip);

			return formattedText.Width;
		}


		public static BitmapFrame GetFolderIcon(ILrdMediaDeviceNode node)
		{
            if (node != null)
            {
	            IntPtr hIcon = node.GetIcon();
	            return GetIcon(hIcon);
            }
			return null;
		}

		/// <summary>
		/// Returns null for a zero handle or when a conversion yields null. The handle is not
		/// destroyed here.
		/// </summary>
		public static BitmapFrame GetIcon(IntPtr hIcon)
		{
			BitmapFrame bmpFrame = null;
			if (hIcon != IntPtr.Zero)
            {
                var image = System.Drawing.Bitmap.FromHicon(hIcon);
				if( image != null )
				{
			        BitmapSource source = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
					if( source != null)
						bmpFrame = BitmapFrame.Create(source);
				}

                return bmpFrame;
            }
			return bmpFrame;
		}

		/// <summary>
		/// ウィンドウを最前面に
		/// </summary>
		/// <param name="w"></param>
		/// <param name="flag"></param>
		public static void SetWindowPos(System.Windows.Window w, SetWindowPosFlags flag)
		{
			// The window must already have an HwndSource, so it must be shown. Its current
			// rectangle is passed back so position and size stay the same. If GetWindowRect fails,
			// nothing changes.
			HwndSource source = PresentationSource.FromVisual(w) as HwndSource;
			IntPtr hWnd = source.Handle;
			Days.LrdGlobalDataName.RECT rect;
			if (!LrdNative.GetWindowRect(hWnd, out rect))
				return;

			LrdNative.SetWindowPos(hWnd, (IntPtr)(-2), rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top, flag);
		}

	}

	/// <summary>
	/// Answers only IProvideValueTarget, returning itself, so a markup extension's ProvideValue can
	/// be called from code once SetData has set the target. Any other service type gets null.
	/// </summary>
	public class ServiceProvider : IServiceProvider, IProvideValueTarget
	{
		public object GetService(Type service)
		{
			if (service == typeof(IProvideValueTarget))
			{
				return this;
			}
			return null;
		}

		internal void SetData(object targetObject, object targetProperty)
		{
			TargetObject = targetObject;
			TargetProperty = targetProperty;
		}

		public object TargetObject
		{
			get;
			private set;
		}

		public object TargetProperty
		{
			get;
			private set;
		}
	}

	public class TouchKeyborad
	{
		/// <summary>
		/// ソフトキーボードを表示する
		/// </summary>
		public static void ShowKeyboard()
		{
			// Starts the tablet input program only when TabletSupport reports a system other than
			// Windows 10. Any exception, such as a missing executable, is swallowed.
			try
			{
				var t = new TabletSupport();
				if (!t.IsWindows10)
				{
					Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// ソフトキーボードを閉じる
		/// </summary>
		public static void CloseKeyboard()
		{
			// Posts a close command to the main window of the first TabTip process without
			// waiting. Does nothing when none is running.
			var p = System.Diagnostics.Process.GetProcessesByName("TabTip");
			if (p.Count() > 0)
			{
				var hWnd = p[0].MainWindowHandle;
                const int WM_SYSCOMMAND = 0x0112;
                const int SC_CLOSE = 0xf060;
				LrdNative.PostMessage(hWnd, WM_SYSCOMMAND, (IntPtr)SC_CLOSE, 0);
			}
		}
	}


	/// <summary>
	/// DispatcherのEvent処理を実行する
	/// </summary>
	public class DispatcherHelper
	{
		/// <summary>
		/// Pushes a nested frame and queues its exit at Background priority, so pending
		/// higher-priority work such as input and rendering runs first. Works on the calling
		/// thread's dispatcher.
		/// </summary>
		public static void DoEvents()
		{
			var frame = new DispatcherFrame();
			var exitOperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
            Dispatcher.PushFrame(frame);
			// If the frame ended before the exit callback ran, the callback is aborted so it
			// cannot fire later.
			if (exitOperation.Status != DispatcherOperationStatus.Completed)
			{
				exitOperation.Abort();
			}
		}
		private static object ExitFrame(object state)
		{
			var frame = state as DispatcherFrame;
			frame.Continue = false;
			return null;
		}
		private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);
	}

	public class LrdPellarixCoreSettings
	{
		public static void UpdateAllSettings()
		{
			UpdateImportFolderPath();
		}
		/// <summary>
		/// データ取込先フォルダを更新する
		/// </summary>
		public static void UpdateImportFolderPath()
		{
			// Writes the import folder path into the core user settings and skips a null settings
			// object. All exceptions are swallowed, so a failure leaves the setting unchanged
			// without notice.
			try
			{
				using (ILrdUserSetting lus = DaysCore.GetUserSetting())
				{
					if (lus != null)
					{
						string strImportFolder = LrdFileOperation.GetImportFolderPath(false);
						lus.SetTransferTargetFolder(strImportFolder);
					}
				}
			}
			catch { }
		}
	}

	/// <summary>
	/// Holds one disposable object and a count that starts at 0. retain adds one and release
	/// subtracts one; reaching exactly 0 disposes the object. Example: construct 0, retain 1,
	/// retain 2, release 1, release 0 and Dispose. Access locks on the held object, and a null
	/// object makes every member return 0 or null.
	/// </summary>
	public class shared_ref_counter<T> where T : class, IDisposable
	{
		T cls = default(T);
		int counter = 0;

		public shared_ref_counter(T t)
		{
			counter = 0;
			cls = t;
		}

		public void release()
		{
			if (cls == null)
				return;

			lock (cls)
			{
				// Only the step to zero disposes; a release at zero drops the count to -1.
				if (--counter == 0)
				{
					cls.Dispose();
				}
			}
		}

		public void retain()
		{
			if (cls == null)
				return;

			lock (cls)
			{
				counter++;
			}
		}

		public T get()
		{
			if (cls == null)
				return default(T);

			lock (cls)
			{
				return cls;
			}
		}

		public int count
		{
			get
			{
				if (cls == null)
					return 0;

				lock (cls)
				{
					return counter;
				}
			}
		}
	}

	/// <summary>
	/// Each constructor makes its own counter and retains once, so a new wrapper starts at count 1.
	/// Two wrappers built from the same object count separately.
	/// </summary>
	public class shared_ref<T> : IDisposable where T : class, IDisposable
	{
		shared_ref_counter<T> cls = null;
		bool _disposed = false;

		public shared_ref(T i)
		{
			cls = new shared_ref_counter<T>(i);
			if (cls.get() == null)
				return;

			cls.retain();
		}

		public static shared_ref<T> shared_reference(T i)
		{
			return new shared_ref<T>(i);
		}

		public static shared_ref<T> make_shared(T i)
		{
			return new shared_ref<T>(i);
		}

		/// <summary>
		/// コピーを複製する
		/// </summary>
		public shared_ref<T> shared_copy()
		{
			// Adds a reference and returns this same wrapper, not a new one. null means the count
			// is already 0. Each successful copy needs one matching Dispose.
			if (cls.count == 0)
				return null;
			cls.retain();
			return this;
		}

		public int ref_count
		{
			get { return cls.count; }
		}

		/// <summary>
		/// メソッドを呼び出す
		/// </summary>
		public object invoke(string methodName, object[] param = null)
		{
			var cls1 = this.shared_copy();
			if (cls1 == null)
				return null;

			try
			{
				Type type = typeof(T);
				MethodInfo mi = type.GetMethod(methodName);
				if (mi != null)
				{
					if (param == null)
						param = new object[] { };
					object a = mi.Invoke(get, param);
					return a;
				}
				return null;
			}
			catch
			{
			}
			finally
			{
				cls1.Dispose();
			}
			return null;
		}

		/// <summary>
		/// Each call releases one reference. Only at count 0 is the wrapper marked disposed and
		/// later calls ignored, so it can be disposed once per retain.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				if (cls != null)
				{
					cls.release();
					if (cls.count == 0)
					{
						_disposed = true;
					}
				}
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public T get
		{
			get
			{
				if (cls == null)
					return default(T);
				return cls.get();
			}
		}
	}

	public static class EncodeClass
	{
		/// <summary>
		/// ログイン名を取得
		/// </summary>
		public static string getUserName()
		{
			// URL-encodes the login name, so a space becomes "+".
			string _username = System.Environment.UserName;
			return HttpUtility.UrlEncode(_username);
		}
	}

	/// <summary>
	/// 時間に関する操作を提供
	/// </summary>
	public static class TimeUtil
	{
		public struct timeStringStruct
		{
			public string hour;
			public string hours;
			public string minute;
			public string minutes;
			public string second;
			public string seconds;
		}
		/// <summary>
		/// Callers must fill this before formatting; an unset word is null and adds only its
		/// leading space.
		/// </summary>
		public static timeStringStruct timeString;
		/// <summary>
		/// 残り時間の文字列を作成
		/// </summary>
		/// <param name="remaining_time"></param>
		/// <param name="aboutString"></param>
		public static string GetEstimatedTimeFormat(uint remaining_time, string aboutString)
		{
			// A unit of -1 is left out, and all three at -1 give "". With "About", 1 hour, 5
			// minutes and seconds -1, the result is "About 1 hour 5 minutes" in timeString's
			// words. The singular is used only for exactly 1, so 0 takes the plural.
			LrdDisplayRemainingTime displayRemainingTime = DaysCore.GetDisplayRemainingTime(remaining_time);

			int hoursRemaining = displayRemainingTime.hour;
			int minutesRemaining = displayRemainingTime.minite;
			int secondsRemaining = displayRemainingTime.second;

			if (hoursRemaining == -1 && minutesRemaining == -1 && secondsRemaining == -1)
			{
				//制作時間表示が不要の場合は時間表示削除
				return "";
			}
			string timeText = aboutString;
			if (hoursRemaining != -1)
			{
				timeText += " " + hoursRemaining.ToString();
				if (hoursRemaining == 1)
					timeText += " " + timeString.hour;
				else
					timeText += " " + timeString.hours;
			}
			if (minutesRemaining != -1)
			{
				timeText += " " + minutesRemaining.ToString();
				if (minutesRemaining == 1)
					timeText += " " + timeString.minute;
				else
					timeText += " " + timeString.minutes;
			}
			if (secondsRemaining != -1)
			{
				timeText += " " + secondsRemaining.ToString();
				if (secondsRemaining == 1)
					timeText += " " + timeString.second;
				else
					timeText += " " + timeString.seconds;
			}
			return timeText;
		}
	}
}
