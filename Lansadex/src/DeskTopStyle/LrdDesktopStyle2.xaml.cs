/*
 * Forwards photo-list item events to the application's main window, when it exists as a
 * MainWindow, and tracks whether the latest press came from touch. A touch down sets the flag,
 * while a mouse button up or mouse move clears it. Opening the operation popup passes the flag to
 * the main window and then resets it. Selecting an item makes the main window's menu transparent,
 * and dragging over an item with the left button held shows that item as the preview image.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using Days.ClientApplication;
using Days.LrdImageItem;

namespace Days.DeskTopStyle
{
    /// <summary>
    /// 独自Style Event
    /// </summary>
    public partial class LrdDesktopStyle2
    {
        #region Variables

        /// <summary>
        /// True only between a touch down and the next popup open, mouse button up or mouse move,
        /// so the popup can tell a touch press from a mouse press.
        /// </summary>
        bool bTouchDownEvent = false;

        #endregion

        public LrdDesktopStyle2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// リストのアイテムをクリックした場合、右メニューを表示する
        /// </summary>
        void OpenOperationPopup2(object sender, InputEventArgs e)
        {
            if (Application.Current != null)
            {
                MainWindow pWindow = Application.Current.MainWindow as MainWindow;
                if (pWindow != null)
                {
                    var item = sender as ListBoxItem;
                    if (item is null) return;
                    // If the item's content is not an ImageFile, null is passed on as the image.
                    var pImageFile = item.Content as ImageFile;

                    //左の拡大画像操作が有効かの状態変数を渡す
                    pWindow.OpenOperationPopupProcess(sender, pImageFile, bTouchDownEvent, false);
                    // Reset after use, so a later open is treated as touch only if a new touch
                    // down happens first.
                    bTouchDownEvent = false;

                }
            }
        }

        /// <summary>
        /// Touchダウンのイベント（マウスダウンイベントの後に発生する為、内容はアイテム側で処理する）
        /// </summary>
        void PhotoListItem_TouchDown(object sender, TouchEventArgs e)
        {
            bTouchDownEvent = true;
        }

        /// <summary>
        /// マウスを離したら、タッチイベントをオフにする
        /// </summary>
        void PhotoListItem_MouserLeftButtonUp(object sender, MouseEventArgs e)
        {
            bTouchDownEvent = false;
        }

        /// <summary>
        /// マウスを移動したら、タッチイベントをオフにする
        /// </summary>
        void PhotoListItem_MouseMove(object sender, RoutedEventArgs e)
        {
            bTouchDownEvent = false;
        }

        /// <summary>
        /// 選択したら、右メニューを非表示実行する
        /// </summary>
        void OnSelectedPhotoListItem(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                MainWindow pWindow = Application.Current.MainWindow as MainWindow;
                if (pWindow != null)
                {
                    var pCtxMenuContainer = pWindow.GetMenu();
                    // Hides the menu by setting its opacity to zero instead of removing it from
                    // the window.
                    if (pCtxMenuContainer != null) pCtxMenuContainer.Opacity = 0;
                }
            }
        }

        /// <summary>
        /// 項目を離した時
        /// </summary>
        void RegisterCancel(object sender, RoutedEventArgs e)
        {
            if (Application.Current == null) return;

            MainWindow pWindow = Application.Current.MainWindow as MainWindow;
            if (pWindow != null)
            {
                // Passes the original sender and event arguments through unchanged.
                pWindow.RegisterCancel(sender, e);
            }
        }

        /// <summary>
        /// 項目にマウスを合わせた時
        /// </summary>
        void PhotoListItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // Returns early unless the left button is pressed, so the preview changes only while
            // dragging across items, not on plain hovering.
            if (Mouse.LeftButton == MouseButtonState.Released) return;
            if (Application.Current == null) return;

            MainWindow pWindow = Application.Current.MainWindow as MainWindow;
            if (pWindow != null)
            {
                var item = sender as ListBoxItem;
                pWindow.SetPreviewImage(item.DataContext as ImageFile);
            }
        }
    }
}
