/*
 * Puts the application icon in the Windows notification area, shows balloon notifications and
 * shows a context menu when the icon is clicked. Attach first calls Detach, which runs the full
 * Dispose path. It then builds a fresh NotifyIcon from the embedded icon resource, wires the click
 * handlers and creates the menu. On each click, the menu's single item appears only while the
 * upload or copy queue in the global data holds work; choosing it opens the front operation of
 * each queue. ShowBallon turns a message kind and its payload into localized text and shows it for
 * 3000 ms with the application name as title.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using Days.Properties;
using Days.LrdConstant;
using Days.LrdGlobalDataName;

namespace Days.ClientApplication
{
	///----------------------------------------------------------------------------------
	///     タスクトレイアイコンクラス \n
	///     --------------------------------------------\n
	///     ・タスクトレイへのアイコン配置を行うクラスとする \n
	///----------------------------------------------------------------------------------
	///     ・Mathod Version   : 1.0 \n
	///     ・CheckSheet Rev.  : 1.0 \n
	///----------------------------------------------------------------------------------
	public class LrdNotifyIcon : IDisposable
	{
		/// <summary>
		/// Used to load the tray icon from the manifest resource "Days.bmp.lansadex.ico".
		/// </summary>
		System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

		/// <summary>
		/// Singleton global data; myMouseClick and open_click look up the upload and copy queues in
		/// it by key.
		/// </summary>
		LrdGlobalData GD = LrdGlobalData.GetInstance();			//!<	GlobalDataへのポインタ
		Window myWindow = null;                                 //!<    ウインドウハンドル

		/// <summary>
		/// Null until Attach and again after Dispose(true); ShowBalloonTip checks for null, but
		/// ToolTipText does not, so ToolTipText must only be called while attached.
		/// </summary>
		NotifyIcon myNotifyIcon = null;							//!<	通知アイコン

		/// <summary>
		/// Once set, Dispose(bool) does nothing; Attach clears it again so an instance that was
		/// detached can be attached and later released once more.
		/// </summary>
		bool disposed = false;									//!<	明示的解放済フラグ

		/// <summary>
		/// Both the strip and its one item are created by AddClickMenu and released and nulled by
		/// Dispose(true).
		/// </summary>
		private ContextMenuStrip menuStrip;						//!<	アイコンメニュー
		private ToolStripMenuItem opne;

		///----------------------------------------------------------------------------------
		///     デストラクタ \n
		///     --------------------------------------------\n
		///     ・ガーベージコレクタの動作でのDispose()呼出しを行う。\n
		///----------------------------------------------------------------------------------
		///     戻り値  void : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///----------------------------------------------------------------------------------
		~LrdNotifyIcon()
		{
			//		明示的解放でないのでマネージド、アンマネージドの両リソースを解放対象とする。
			Dispose(false);
		}

		///----------------------------------------------------------------------------------
		///     ウインドウへのタスクトレイアイコンの登録 \n
		///     --------------------------------------------\n
		///     ・ウインドウに紐づけられたタスクトレイアイコンを登録する。\n
		///     ・すでに登録されている場合は一度解除し再登録する。\n
		///     ・ウインドウへの登録順は関係ない\n
		///----------------------------------------------------------------------------------
		///     window           : (Window)    タスクトレイアイコン登録先のウインドウ   \n
		///     入力               : なし \n
		///     出力               : なし \n
		///     戻り値  void     : なし \n
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///     ・CheckSheet Rev.  : 1.0 \n
		///----------------------------------------------------------------------------------
		public void Attach(System.Windows.Window window)
		{
			//		現在の登録をアンポスト
			Detach();

			//		明示的解放フラグを初期化しておく
			this.disposed = false;

			// Kept for the life of the attachment; the window is not otherwise touched here.
			myWindow = window;		//		ウインドウ

			String[] resNames = myAssembly.GetManifestResourceNames();
			//		新しいNotifyIconオブジェクトを作る
			myNotifyIcon = new NotifyIcon();
			//		アイコンの設定
			myNotifyIcon.Text = Resources.RES_strApplication;
			
			//アイコンを設定する
			myNotifyIcon.Icon = new Icon(myAssembly.GetManifestResourceStream("Days.bmp.lansadex.ico"));
			
			//アイコンを表示する
			myNotifyIcon.Visible = true;
			
			//イベントの登録
			myNotifyIcon.BalloonTipClicked += new System.EventHandler(BallonClickHandle);
			// Handles every button, so both left and right clicks go through myMouseClick to show
			// the menu.
			myNotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(myMouseClick);
			
			// Builds the menu after the icon exists; myMouseClick attaches it to the icon only for
			// the moment it is shown.
			AddClickMenu();
		}

		///----------------------------------------------------------------------------------
		///     明示的解放 \n
		///     --------------------------------------------\n
		///     ・ＩDisposableインターフェイスの実装\n
		///----------------------------------------------------------------------------------
		///     なし                  
		///----------------------------------------------------------------------------------
		///     戻り値  void : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///----------------------------------------------------------------------------------
		public void Dispose()
		{
			//		明示的解放なので、マネージド、アンマネージリソース双方を解放対象とする。
			Dispose(true);
			//		【ガベコレ解放条件からDispose()が解除されてしまうのを抑止する】
			GC.SuppressFinalize(this);
		}

		///----------------------------------------------------------------------------------
		///     タスクトレイアイコンのToolTipテキストを変更する \n
		///     --------------------------------------------\n
		///     なし                  
		///----------------------------------------------------------------------------------
		///     戻り値  void : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///----------------------------------------------------------------------------------
		internal void ToolTipText( string str )
		{
			// Assigned straight to NotifyIcon.Text, so the string is subject to that property's
			// length limit.
			myNotifyIcon.Text = str;
		}

		///----------------------------------------------------------------------------------
		///     明示的解放　（のサブ） \n
		///     --------------------------------------------\n
		///     ・明示的・暗示的（ガべコレ）解放をすべてこの部分にまとめるべし。\n
		///----------------------------------------------------------------------------------
		///     disposing : (bool)    明示的解放フラグ(明示的なら、true) \n
		///     入力               : なし \n
		///     出力               : なし \n
		///     戻り値  void : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///----------------------------------------------------------------------------------
		protected virtual void Dispose( bool disposing )
		{
			//		明示的・暗示的解放要求がある場合　かつ　未解放状態の場合
			if ( !disposed){

				//		明示的解放要求の場合(暗示的だったり今回でない場合は何もしない)
				if ( disposing) {

					//		アイコンを開放
					//		NotifyIcon
					if ( myNotifyIcon != null) {
						// Disposing the NotifyIcon takes the icon out of the notification area.
						myNotifyIcon.Dispose();		//		登録してもしていなくても、NullのIDisposable.Dispose()はしてOK

						// Nulling the field makes ShowBalloonTip a no-op after detaching and lets
						// Attach start from a clean state.
						myNotifyIcon = null;

					}
					// The menu and its item are released and nulled separately, so a later Attach
					// creates new ones through AddClickMenu.
					if( menuStrip != null )
					{
						((IDisposable)menuStrip).Dispose();
						menuStrip = null;
					}
					if( opne != null )
					{
						((IDisposable)opne).Dispose();
						opne = null;
					}
				}

				//		明示的解放フラグセット(明示的、暗示的問わずセットする。明示的解放後の明示的要求は無視する)
				disposed = true;
			}
		}

		///----------------------------------------------------------------------------------
		///     ウインドウからのタスクトレイアイコンの解除 \n
		///     --------------------------------------------\n
		///     ・ウインドウに紐づけられたタスクトレイアイコンを解除する。\n
		///----------------------------------------------------------------------------------
		///     なし \n
		///     入力               : なし \n
		///     出力               : なし \n
		///     戻り値  void     : なし \n
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///     ・CheckSheet Rev.  : 1.0 \n
		///----------------------------------------------------------------------------------
		public void Detach()
		{
			// Detach is the explicit Dispose, so it also suppresses finalization; the finalizer
			// path, Dispose(false), releases nothing, so the icon is removed only by an explicit
			// Detach or Dispose.
			Dispose();

		}

		///	クリックメニュー追加
		private void AddClickMenu()
		{
			// A new strip and item are made on every Attach, because Dispose(true) discards the
			// previous ones.
			this.menuStrip = new System.Windows.Forms.ContextMenuStrip();
			this.opne = new ToolStripMenuItem();

			// The item starts in the menu, but myMouseClick removes it or puts it back at index 0
			// on each click, depending on the queues.
			menuStrip.Items.Add(opne);
			// Choosing the item runs open_click, which opens the front operation of the upload and
			// copy queues.
			this.opne.Click += new System.EventHandler(this.open_click);

			//	見栄えを変更する
			this.menuStrip.ShowCheckMargin = false;
			// With both margins off, the menu shows only the text column.
			this.menuStrip.ShowImageMargin = false;
		}
		
		///----------------------------------------------------------------------------------
		///     バルーン表示 \n
		///     --------------------------------------------\n
		///     ・バルーンを表示\n
		///     ・只のWrapperメソッド
		///----------------------------------------------------------------------------------
		///     timeout, tipTitle, tipText, tipIcon : NotifyIcon.ShowBalloonTipへ渡す値 \n
		///     入力               : なし \n
		///     出力               : なし \n
		///     戻り値  void     : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///----------------------------------------------------------------------------------
		public void ShowBalloonTip( Int32 timeout, String tipTitle, String tipText, ToolTipIcon tipIcon )
		{
			// A balloon appears only when both title and text are non-empty; ShowBallon leaves the
			// text empty for its default case and for Log_Event, so those show nothing.
			if( !String.IsNullOrEmpty( tipTitle ) && !String.IsNullOrEmpty( tipText ) )
			{
				// After Detach the icon is null and the request is dropped silently.
				if( myNotifyIcon != null )	myNotifyIcon.ShowBalloonTip( timeout, tipTitle, tipText, tipIcon );
			}
		}

		///----------------------------------------------------------------------------------
		///     バルーンのクリックハンドラ \n
		///     --------------------------------------------\n
		///     ・バルーンがクリックされた場合の処理を実装する\n
		///----------------------------------------------------------------------------------
		///     sener, e           : イベント引数 \n
		///     入力               : なし \n
		///     出力               : なし \n
		///     戻り値  void     : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///     ・CheckSheet Rev.  : 1.0 \n
		///----------------------------------------------------------------------------------
		private void BallonClickHandle( Object sener, EventArgs e )
		{
		}

		///----------------------------------------------------------------------------------
		///     マウスクリック \n
		///     --------------------------------------------\n
		///     ・マウスクリック押下時処理\n
		///----------------------------------------------------------------------------------
		///     なし                  
		///----------------------------------------------------------------------------------
		///     戻り値  なし
		///----------------------------------------------------------------------------------
		private void myMouseClick( Object sender, MouseEventArgs e )
		{
			// menuStrip is null when the icon was never attached or has been detached, and then a
			// click does nothing.
			if( menuStrip != null )
			{
				//クリックメニューを表示する
				this.opne.Text = Resources.RES_strOpenStatus;
				// Both queues must be registered in the global data as LrdOperationTask, because
				// Count is read below without a null check.
				LrdOperationTask lrdOpTask1 = GD[ LrdGlobalConst.UploadQueue ] as LrdOperationTask;
				LrdOperationTask lrdOpTask2 = GD[ LrdGlobalConst.CopyQueue ] as LrdOperationTask;
				if( lrdOpTask1.Count > 0 || lrdOpTask2.Count > 0 )
				{
					// The item is inserted at index 0 only when it is absent, so repeated clicks
					// never add it twice.
					if( !menuStrip.Items.Contains( this.opne ) ) menuStrip.Items.Insert(0, this.opne);
				}
				else
				{
					// When both queues are empty, the item is removed and the menu shown is empty.
					if( menuStrip.Items.Contains( this.opne ) )	menuStrip.Items.Remove( this.opne );
				}
				// The strip is set only around the call, because the private ShowContextMenu shows
				// the icon's own ContextMenuStrip; clearing it afterwards leaves the icon with no
				// menu of its own.
				myNotifyIcon.ContextMenuStrip = this.menuStrip;

				//privateメソッドShowContextMenuを呼び出す
				System.Reflection.MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				// NotifyIcon has no public way to open its menu from code, so its non-public
				// instance method is looked up by name and invoked on every click.
				mi.Invoke(myNotifyIcon, null);

				myNotifyIcon.ContextMenuStrip = null;
			}
		}

		///----------------------------------------------------------------------------------
		///     メニューからの呼出処理（開く押下時処理） \n
		///     --------------------------------------------\n
		///     ・メニューの「開く」を押下した際に実行中の処理のOpen()を呼び出す\n
		///----------------------------------------------------------------------------------
		///     なし                  
		///----------------------------------------------------------------------------------
		///     戻り値  なし
		///----------------------------------------------------------------------------------
		private void open_click( Object sender, EventArgs e )
		{
			LrdOperationTask lrdOpTask;
			ILrdOperation ope;

			// Peeks, not dequeues, so the operation stays in the queue after being opened.
			lrdOpTask = GD[ LrdGlobalConst.UploadQueue ] as LrdOperationTask;
			ope = lrdOpTask.PeekLrdOperation();

			UploaderClass uploader = ope as UploaderClass;
			// Open is called only when the front upload operation is an UploaderClass; any other
			// kind, or an empty result, is skipped.
			if ( uploader != null )
			{
				uploader.Open();
			}

			// The copy queue is checked independently, so one click can open both an upload and a
			// copy operation.
			lrdOpTask = GD[ LrdGlobalConst.CopyQueue ] as LrdOperationTask;
			ope = lrdOpTask.PeekLrdOperation();

			QueuedCommand.LrdFileCopyClass copyCls = ope as QueuedCommand.LrdFileCopyClass;
			if( copyCls != null )
			{
				copyCls.Open();
			}
		}
		
		///----------------------------------------------------------------------------------
		///     バルーン表示 \n
		///     --------------------------------------------\n
		///     ・タスクトレイからバルーン表示要求処理\n
		///----------------------------------------------------------------------------------
		///     no     : (Enum)   メッセージ種別 \n
		///     obj    : (object) 表示に使うオブジェクト \n
		///     入力               : なし \n
		///     出力               : なし \n
		///     戻り値  void        : なし
		///----------------------------------------------------------------------------------
		///     ・Mathod Version   : 1.0 \n
		///     ・CheckSheet Rev.  : 1.0 \n
		///----------------------------------------------------------------------------------
		internal void ShowBallon( LrdBallonMessage no, object obj )
		{
			// Every balloon uses the Info icon and the application name as title; only the text
			// varies by case.
			ToolTipIcon type = ToolTipIcon.Info;					//	アイコンのタイプ
			String strTitle = Resources.RES_strApplication;			//	バルーンタイトル
			// The text stays empty for the default case and for Log_Event, and ShowBalloonTip then
			// shows nothing.
			String strMes = String.Empty;							//	バルーンメッセージ

			switch (no)
			{
				//	ソフト起動中
				default:
				{
					break;
				}
				//	インポート：開始
				case LrdBallonMessage.StartImport:
				{
					string drv = obj as string;
					String m_strDrv = String.Empty;
					// The drive line is added only for a non-empty string payload; the three
					// spaces indent the start message on the next line.
					if ( !String.IsNullOrEmpty( drv ) ) m_strDrv = Resources.RES_strDrive + " : " + drv + Environment.NewLine + "   ";
					strMes = m_strDrv + Resources.RES_v03_strStartImport;
					break;
				}
				//	インポート：キャンセル終了
				case LrdBallonMessage.CancelImport:
				{
					string drv = obj as string;
					String m_strDrv = String.Empty;
					// Same drive prefix as StartImport; a non-string payload leaves only the
					// cancel text.
					if ( !String.IsNullOrEmpty( drv ) ) m_strDrv = Resources.RES_strDrive + " : " + drv + Environment.NewLine + "   ";
					strMes = m_strDrv + Resources.RES_v03_strImportCancel;
					break;
				}
				//	インポート：終了
				case LrdBallonMessage.FinishImport:
				{
					// obj must be exactly Tuple<String,UInt64,UInt64>, holding (path, success
					// count, total count) as the import commands send it; any other type leaves
					// inputPara null.
					Tuple<String,UInt64,UInt64> inputPara = obj as Tuple<String,UInt64,UInt64>;
					string targetPath = String.Empty;
					// The path line is prefixed only when Item1 is non-empty.
					if ( !String.IsNullOrEmpty( inputPara.Item1 ) ) targetPath = Resources.RES_strDrive + " : " + inputPara.Item1 + Environment.NewLine;
					UInt64 failed = inputPara.Item3 - inputPara.Item2;
					// With no failures, only the total from Item3 is shown; for example (path, 10,
					// 10) gives the end text and 10.
					if (failed == 0)
					{
						strMes = targetPath + Resources.RES_strImportEnd + Environment.NewLine + (inputPara.Item3).ToString() + " " + Resources.RES_strImportEnd2;
					}
					else
					{
						// Failures are total minus successes, so 10 files with 8 successes shows 8
						// imported and 2 errors.
						strMes = targetPath + Resources.RES_strImportError + Environment.NewLine + Resources.RES_strTotalNumberofFileHead + inputPara.Item2.ToString() + " " + Resources.RES_strImportEnd2 + Environment.NewLine + Resources.RES_strImportErrorHead + failed.ToString() + " " + Resources.RES_strImportError;
					}
					break;
				}
				//	登録：開始
				case LrdBallonMessage.StartRegister:
				{
					strMes = Resources.RES_strStartRegister;
					break;
				}
				//	登録：終了
				case LrdBallonMessage.FinishRegister:
				{
					// Only a boxed ulong adds the count line through RES_v03_strAddLibrary; any
					// other payload, including a boxed int, shows just the end text.
					if(obj is ulong)
					{
						strMes = Resources.RES_strEndRegister + Environment.NewLine + String.Format(Resources.RES_v03_strAddLibrary, (ulong)obj);
					}
					else strMes = Resources.RES_strEndRegister;
					break;
				}
				//	登録：終了(既に登録済み)
				case LrdBallonMessage.AlreadyExistRegister:
				{
					strMes = Resources.RES_v03_strEndRegisterExist;
					break;
				}
				//	ログイベントバルーン発生によるタスクトレイからバルーン発生
				case LrdBallonMessage.Log_Event:
				{
					break;
				}
				//	コピー：開始
				case LrdBallonMessage.StartCopy:
				{
					string copyStart = obj as string;
					// A non-string payload becomes null, which String.Format writes as an empty
					// string.
					strMes = String.Format( Resources.RES_strCopyStart, copyStart );
					break;
				}
				//	コピー：終了（キャンセルが押されたときは、キャンセルメッセージを表示して終了）
				case LrdBallonMessage.CancelCopy:
				{
					strMes = Resources.RES_v03_strCancelCopy;
					break;
				}
				//	コピー：終了
				case LrdBallonMessage.FinichCopy:
				{
					// Unlike FinishImport, Item2 here is the failure count and Item1 is not read:
					// (path, 2, 10) shows 8 copied and 2 errors, while (path, 0, 10) shows 10.
					Tuple<String,UInt64,UInt64> inputPara = obj as Tuple<String,UInt64,UInt64>;
					if (inputPara.Item2 == 0){//	失敗数
						strMes = Resources.RES_strEndofCopy + Environment.NewLine + (inputPara.Item3).ToString() + " " + Resources.RES_strTotalNumberofFile;
					}
					else{
						strMes = Resources.RES_v02_strErrorCopy + Environment.NewLine + Resources.RES_strTotalNumberofFileHead + (inputPara.Item3 - inputPara.Item2).ToString() + " " + Resources.RES_strTotalNumberofFile + Environment.NewLine + Resources.RES_strImportErrorHead + inputPara.Item2.ToString() + " " + Resources.RES_v02_strErrorCopyDesc;
					}
					break;
				}
				//	アップロード：開始
				case LrdBallonMessage.StartUpload:
				{
					string upload = obj as string;
					strMes = String.Format( Resources.RES_strStartUpload, upload );
					break;
				}
				//	アップロード：キャンセル終了
				case LrdBallonMessage.CancelUpload:
				{
					string file = obj as string;
					// A null file name is joined as an empty string, so the line ends after the
					// colon.
					strMes = Resources.RES_strUploadCancel + Environment.NewLine + Resources.RES_strFile + " : " + file;
					break;
				}
				//	アップロード：終了
				case LrdBallonMessage.FinishUpload:
				{
					string file = obj as string;
					strMes = Resources.RES_strUploadEnd + Environment.NewLine + Resources.RES_strFile + " : " + file;
					break;
				}
				//	アップロード:失敗
				case LrdBallonMessage.FailUpload:
				{
					string file = obj as string;
					strMes = Resources.RES_strUploadFail + Environment.NewLine + Resources.RES_strFile + " : " + file;
					break;
				}
				//	存在しない
				case LrdBallonMessage.Notexist:
				{
					strMes = Resources.RES_v03_strNotExits;
					break;
				}
				//	転送：終了(ファイル数指定)　※現在、ライブラリ登録で使用
				case LrdBallonMessage.FinishUploadMulti:
				{
					string path = obj as string;
					// The payload is put after the end text without a label.
					strMes = Resources.RES_strUploadEnd + Environment.NewLine + "  : " + path;
					break;
				}
				//	まとめ取り込み：開始
				case LrdBallonMessage.BulkImport:
				{
					string str = obj as string;
					// The path line uses the upload path label from the resources.
					strMes = Resources.RES_v03_strBulkImportStartBallon + System.Environment.NewLine + Resources.RES_strUpInfo_Path + " : " + str;
					break;
				}
				//	まとめ取り込み：キャンセル終了
				case LrdBallonMessage.CancelBulkImport:
				{
					strMes = Resources.RES_v03_strBulkImportCancelBallon;
					break;
				}
				//	登録：失敗(権限)
				case LrdBallonMessage.CannotRegister:
				{
					strMes = Resources.RES_v03_strCannotReg;
					break;
				}
			}

			//	通知バルーンを表示
			ShowBalloonTip(3000, strTitle, strMes, type);
		}

	}
}
