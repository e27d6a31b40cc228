/*
 * Holds the full-screen toolbar and its thumbnail strip, and wires that strip to the main window
 * while the control is loaded. Loaded and Unloaded are turned into Rx observables. Each Loaded
 * subscribes the thumbnail control's image and key events to MainWindow methods and installs the
 * list-update and remove-image callbacks, and each Unloaded removes them again. Both subscriptions
 * are kept in disposableList and disposed in the finalizer. If there is no MainWindow when the
 * control is constructed, none of this wiring is set up.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.Intrinsics.Arm;
using System.Windows;
using System.Windows.Controls;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.JalveRio;
using Days.LrdImageItem;
using System.Windows.Input;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdToolBarControl.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdToolBarControl : UserControl
    {
        public event ScrollChangedEventHandler ScrollChange_ToolBar;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private List<IDisposable> disposableList = new List<IDisposable>();

        public LrdToolBarControl()
        {
            InitializeComponent();

            var viewLoaded = Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                    h => (s, e) => h(e), (h) => Loaded += h, (h) => Loaded -= h);

            var viewUnloaded = Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (s, e) => h(e), (h) => Unloaded += h, (h) => Unloaded -= h);

            var main = System.Windows.Application.Current?.MainWindow as MainWindow;
            if (main is null) return;

            disposableList.Add(viewLoaded.Subscribe(e =>
            {
                this.tumbnailCtrl.GetCurrentImage += new LrdThumbNailControl.GetCurrentPreviewImage(main.GetSelectedImageFile);
                this.tumbnailCtrl.ProcessingKeyEvent += new ProcessingKeyEventWithExternal(main.ProcessingKeyEvent);

                // ## 切り出し再生成成功後の通知を受けるデリゲート設定
                main.MWVM.ListBarUpDate = new ListBarUpdateHander(this.tumbnailCtrl.UpdateListBoxByChangeList);
                main.RemoveImageFile    = new RemoveImageFileHandler(this.tumbnailCtrl.RemoveImageFileFromListBox);
            }));

            disposableList.Add(viewUnloaded.Subscribe(e =>
            {
                this.tumbnailCtrl.GetCurrentImage -= new LrdThumbNailControl.GetCurrentPreviewImage(main.GetSelectedImageFile);
                this.tumbnailCtrl.ProcessingKeyEvent -= new ProcessingKeyEventWithExternal(main.ProcessingKeyEvent);

                // ## 切り出し再生成成功後の通知を受けるデリゲート解除
                if (main.MWVM.ListBarUpDate is not null) main.MWVM.ListBarUpDate -= new ListBarUpdateHander(this.tumbnailCtrl.UpdateListBoxByChangeList);
                if (main.RemoveImageFile is not null)    main.RemoveImageFile -= new RemoveImageFileHandler(this.tumbnailCtrl.RemoveImageFileFromListBox);
            }));
        }

        ~LrdToolBarControl()
        {
            foreach (var disposable in disposableList)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// フルスクリーン解除ボタン押下処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReturnButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Leaves full screen by clearing IsOpenFullScreen on the main view model taken from
            // the shared store.
            MainWindow_VM MWVM = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
            MWVM.IsOpenFullScreen.Value = false;
            return;
        }

        /// <summary>
        /// リストバースクロール時の通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollChanging(object sender, ScrollChangedEventArgs e)
        {
            // Passes the list bar's scroll event on to ScrollChange_ToolBar subscribers with the
            // original sender.
            if (this.ScrollChange_ToolBar is not null) ScrollChange_ToolBar(sender, e);
        }

        /// <summary>
        /// カラーリングを変更する
        /// </summary>
        public void ChangeColor()
        {
            try
            {
                MenuIcon[] arr = new MenuIcon[]
                {
                    this.ReturnButton
                };
                foreach (var item in arr)
                {
                    // Only the return button is recoloured, and any exception is swallowed so it
                    // does not reach the caller.
                    item.ChangeColor(null);
                }
            }
            catch { }
        }

        public void SelectItem(ImageFile img)
        {
            this.tumbnailCtrl.SelectItem(img);
        }

        public void SetKeyboardFocus(ImageFile img)
        {
            // ContainerFromItem returns null when the item's container has not been generated,
            // such as an item that virtualisation has not realised, and focus is then left as it
            // is; an item that already has focus is also left alone.
            ListBoxItem focusItem = this.tumbnailCtrl.ThumbnailListBox.ItemContainerGenerator.ContainerFromItem(img) as ListBoxItem;
            if (focusItem is not null && !focusItem.IsKeyboardFocused)
            {
                System.Windows.Input.Keyboard.Focus(focusItem);
            }
        }
    }
}
