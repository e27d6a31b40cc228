/*
 * Drives paging and refreshing of the thumbnail list in the main window. Page_Selected is a XAML
 * trigger action: it moves the main view model's CurrentPage from a clicked page number or a
 * previous/next button, clears the shown list and notifies the main window to load that page.
 * UpdateThumbnail's static helpers put items for found asset ids into the global list on the UI
 * thread, queue a fresh search refresh and queue an update of the page text. It also holds a task
 * factory bound to a scheduler built with a concurrency level of 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Days.Tools;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdConstant;

namespace Days.ClientApplication
{
	///----------------------------------------------------------------------------------
	///     サムネイル更新判定フラグクラス \\n
	///     --------------------------------------------\\n
	///     ・UpdateThumbnailViewでサムネイル更新の判定するためのフラグクラスとする \\n
	///     ・bUseAssetは現在使用している場合　\\n
	///     ・bCancelは更新中止の場合　\\n
	///----------------------------------------------------------------------------------
	///     ・Mathod Version   : 1.0 \\n
	///     ・CheckSheet Rev.  : 1.0 \\n
	///----------------------------------------------------------------------------------
	internal class UpdateThumbanilViewFlag
	{
		///	アセットチェック判定フラグ
		internal bool bUseAsset = false;
		///	中止判定フラグ
		internal bool bCancel = true;
		internal bool bPassNonParam = false;
		internal bool bPassTypeCriteria = false;
		internal bool bExistCheck = false;
	}

    /// <summary>
    /// LrdPageBarコントロールの現在のページ番号が変更されたときの動作
    /// </summary>
    public class Page_Selected : Microsoft.Xaml.Behaviors.TriggerAction<UIElement>
    {
        protected override void Invoke(object obj)
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            RoutedEventArgs eve = obj as RoutedEventArgs;
            // A page number is a TextBlock; otherwise the source is checked below as a Button.
            System.Windows.Controls.TextBlock pagebtn = eve.Source as System.Windows.Controls.TextBlock;
            MainWindow main = System.Windows.Application.Current?.MainWindow as MainWindow;
            if (main == null) return;
            if (pagebtn != null)
            {
                // The Tag must hold a boxed int: it is unboxed as int and then converted to uint,
                // and any other type throws InvalidCastException.
                uint iPage = (uint)(int)pagebtn.Tag;
                // Re-selecting the current page returns before the selection is cleared or
                // anything is reloaded.
                if (main.MWVM.CurrentPage == iPage) return;
                main.MWVM.CurrentPage = iPage;
            }
            else
            {
                // ボタンのときは、最大ページ数を超えていないか、0ページ未満になっていないか調べる
                System.Windows.Controls.Button pagebtn2 = eve.Source as System.Windows.Controls.Button;
                // Sources that are neither a page number nor a button are ignored.
                if (pagebtn2 == null) return;
                if (pagebtn2.Name == "PreButton")
                {
                    // Page 0 is the first page, so Previous stops there.
                    if (main.MWVM.CurrentPage == 0) return;
                    main.MWVM.CurrentPage--;
                }
                else if (pagebtn2.Name == "NextButton")
                {
                    // Next stops when the following page would start at or past TotalCount; with
                    // 45 items and 20 per page, page 1 moves to 2 (40 < 45), but page 2 stays (60
                    // >= 45).
                    if (main.MWVM.TotalCount <= (main.MWVM.CurrentPage + 1) * main.MWVM.AssetCountOf1Page) return;
                    main.MWVM.CurrentPage++;
                }
            }
            // Pageを変えたときに、選択が残っているとクリックすれば再生が始まってしまうので、選択をクリアする。
            GD.PL.Clear();  //既存の選択をクリア。
            // The main window loads the page now in CurrentPage.
            LrdUtility.NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UpdateThumbnailViewForPageUpdate.ToString(), main.MWVM.CurrentPage);
            object cur_view = main.GetCurrentViewObject();
            // The current view is either a ListBox or a ListView form; whichever it is scrolls
            // back to its first item.
            if (cur_view is ISelectedAssetList<System.Windows.Controls.ListBoxItem, System.Windows.Controls.ListBox> lb) lb.ScrollIntoView(0, true);   //再描画を依頼。
            if (cur_view is ISelectedAssetList<System.Windows.Controls.ListViewItem, System.Windows.Controls.ListView> lv) lv.ScrollIntoView(0, true);   //再描画を依頼。
            LrdUtility.NotificationMessage.Instance.Send(NotifyMessageEnum.Notify_UpdateThumbanil.ToString());   //プレビュー領域のヘッダ部分を更新
        }
    }

	internal class UpdateThumbnail
	{
		/// <summary>
		/// Tasks started through updateThumbTF below are queued on this scheduler.
		/// </summary>
		internal static Days.Tools.LimitedConcurrencyLevelTaskScheduler updateThumb = new Days.Tools.LimitedConcurrencyLevelTaskScheduler( 1 );
		internal static System.Threading.Tasks.TaskFactory updateThumbTF = new System.Threading.Tasks.TaskFactory( updateThumb );

		/// <summary>
		/// False while a batch of found items is being put in the list (InsertItems), true once
		/// it is there.
		/// </summary>
		internal static bool bUpdateEnd = true;

		/// <summary>
		/// Puts the items of the given asset ids of the current database in the shown list, on
		/// the UI thread, after the items already there (bClear: in place of them).
		/// </summary>
		internal static void InsertItems(List<ulong> ids, bool bClear)
		{
			try
			{
				// An early return still runs the finally block, so bUpdateEnd is set back to true.
				if (ids == null || System.Windows.Application.Current == null) return;
				// Falls back to the global data's database when no current database is set or its
				// target is null.
				var db = CurrentDataBase.GetCurrentDB()?.get ?? LrdGlobalData.GetInstance().DB;
				// Items are built on the calling thread; only adding them to the list is done on
				// the UI thread.
				var items = ids.Select(id => new ImageFile(new LrdAssetID(id), db)).ToList();
				// Invoke blocks until the UI thread has added the items, so bUpdateEnd becomes
				// true only after they are in the list.
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
				{
					var list = LrdGlobalData.GetInstance().PL;
					if (list == null) return;
					// Adds are made under the list's addlock, so they do not interleave with other
					// code that takes the same lock.
					lock (list.addlock)
					{
						if (bClear) list.Clear();
						foreach (var item in items) list.Add(item);
					}
				});
			}
			finally
			{
				bUpdateEnd = true;
			}
		}

		internal static void Update( )
		{
            if (System.Windows.Application.Current != null)
            {
                // BeginInvoke only queues the work, so this returns before the list is cleared.
                System.Windows.Application.Current.Dispatcher.BeginInvoke( (Action)( () =>
					{
						// Checked again on the UI thread because the application may have shut
						// down while the work was queued.
						if (System.Windows.Application.Current != null)
						{
							MainWindow window = System.Windows.Application.Current.MainWindow as MainWindow;
							if ( window != null && LrdGlobalData.GetInstance().PL != null )
							{
                                // The list is emptied before UpdateThumbnailViewAddSearch runs on
                                // window.MWVM.up, so the new results do not follow the old ones.
                                LrdGlobalData.GetInstance().PL.Clear();
								window.MWVM.up.UpdateThumbnailViewAddSearch();
							}
						}
					} ) );
			}
		}

		internal static void UpdateDetailViewCount()
		{
			if( System.Windows.Application.Current != null )
			{
				System.Windows.Application.Current.Dispatcher.BeginInvoke( (Action)( () =>
				{
					if( System.Windows.Application.Current != null )
					{
						MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
						if( main != null )
						{
							// Runs on the UI thread through the queued delegate, and only while
							// the main window is a MainWindow.
							main.MWVM.PageStrinUpdate();
						}
					}
				} ) );
			}
		}
	}
}
