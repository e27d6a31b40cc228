/*
 * View model for one labeled item in a list of folders or devices: it holds the bound text, image,
 * styles and progress state, and turns mouse, drag and remove-button commands into calls out to
 * its owner. Commands subscribed in the constructor route button presses to selection and the
 * TextMouseLeftButtonDown event, drags to the drag-over flag and drop handling, and the remove
 * button to either a context menu or the RemoveDevice callback. The owner fills it through
 * SetContent and the bitmap setters, then drives the label text with SetCount and the progress bar
 * with VisibleProgressBar, SetProgressBarValue and CollapsedProgressBar. An item whose name is
 * TrashBox accepts a different set of drag formats.
 */
using Reactive.Bindings;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Days.JalveRio
{
    public class LrdAlbumTextBlockVm : Days.LrdUtility.ViewModelsBase
    {
        public delegate void MouseLeftButtonDownHandler(object sender/*クリックされたラベルのこのクラス*/, System.Windows.Input.MouseButtonEventArgs e);

        /// <summary>
        /// Raised after a left or right button press has marked this item selected, with this item
        /// as sender.
        /// </summary>
        public event MouseLeftButtonDownHandler TextMouseLeftButtonDown;

        public delegate void SelectedChangedHandler(object sender, bool bNewValue);
        /// <summary>
        /// A public delegate field rather than an event, so assigning replaces any earlier handler;
        /// IsSelected invokes it only when the value actually changes.
        /// </summary>
        public SelectedChangedHandler SelectedChanged = null;

        public delegate void DropItemsFromThumbnail(object sender, DragEventArgs e);
        /// <summary>
        /// Raised from Dropitems with this item as sender; which drag formats reach it depends on
        /// whether ItemName is TrashBox.
        /// </summary>
        public event DropItemsFromThumbnail DropItem = null;

        public delegate void RemoveDeviceEvent(object sender);
        /// <summary>
        /// Called by the remove button only when the item is not in menu-icon mode; assigning
        /// replaces any earlier handler.
        /// </summary>
        public RemoveDeviceEvent RemoveDevice = null;

        public string Name;

        private bool _IsSelected;

        /// <summary>
        /// 画像データ
        /// </summary>
        public ReactiveProperty<object> Img { get; private set; } = new ReactiveProperty<object>(string.Empty);
        /// <summary>
        /// 下地色有無
        /// </summary>
        public ReactiveProperty<bool> ColorChange { get; private set; } = new ReactiveProperty<bool>(false);
        /// <summary>
        /// ×ﾎﾞﾀﾝ表示
        /// </summary>
        public ReactiveProperty<System.Windows.Visibility> RemoveItemVisible { get; private set; } = new ReactiveProperty<System.Windows.Visibility>(Visibility.Collapsed);
        /// <summary>
        /// 表示テキスト
        /// </summary>
        public ReactiveProperty<string> Tex { get; private set; } = new ReactiveProperty<string>(string.Empty);
        /// <summary>
        /// ドラッグオーバーフラグ
        /// </summary>
        public ReactiveProperty<bool> IsDragOver { get; private set; } = new ReactiveProperty<bool>(false);
        /// <summary>
        /// 削除ボタンのサイズ
        /// </summary>
        public ReactiveProperty<System.Windows.GridLength> RearButtonWidth { get; private set; } = new ReactiveProperty<System.Windows.GridLength>();
        /// <summary>
        /// 削除ボタンの×画像
        /// </summary>
        public ReactiveProperty<object> RemoveImageDataContext { get; private set; } = new ReactiveProperty<object>();
        /// <summary>
        /// 削除ボタンのmenu
        /// </summary>
        public ReactiveProperty<ContextMenu> cMenu { get; private set; } = new ReactiveProperty<ContextMenu>();
        /// <summary>
        /// フォルダ名ラベルの背景
        /// </summary>
        public ReactiveProperty<Style> labelStyle { get; private set; } = new ReactiveProperty<Style>();
        /// <summary>
        /// 選択時の枠線
        /// </summary>
        public ReactiveProperty<Style> EditBorderStyle { get; private set; } = new ReactiveProperty<Style>();
        /// <summary>
        /// フォーカスのあるアイテム
        /// </summary>
        public ReactiveProperty<bool> IsFocused { get; private set; } = new ReactiveProperty<bool>(false);
        /// <summary>
        /// Base label text; SetCount and UpdateString build Tex from it, so SetContent must set it
        /// before they are used.
        /// </summary>
        public string TextOrg = string.Empty;
        private GeometryDrawing? xbmp;  // リムーバブルメディアのXボタン
        private GeometryDrawing? mebmp;  // メニューアイコン
        /// <summary>
        /// Once true, the remove button opens cMenu and selection toggles the button's visibility;
        /// nothing in the class sets it back to false.
        /// </summary>
        private bool bMuenuIcon = false;  // アイコンをリムーバブルのXボタンから窓メニューに変える(AssetsFolder用)
        public Style? labelStyleDef;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Computed before any early return, so the callback and notification below fire
                // only on a real change.
                var b = (value != _IsSelected);
                // Before any border style is assigned, or after setLabeColor clears it, every set
                // is ignored: the stored value, the remove button and the notifications all stay
                // as they were.
                if (EditBorderStyle.Value == null)
                {
                    return;
                }
                // In menu-icon mode the remove button is shown only while the item is selected.
                if (bMuenuIcon)
                {
                    // AssetsFolder用  Xボタン表示切替
                    if (value)
                    {
                        RemoveItemVisible.Value = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        RemoveItemVisible.Value = System.Windows.Visibility.Collapsed;
                    }
                }
                _IsSelected = value;
                // The SelectedChanged callback runs before the PropertyChanged notification.
                if (b && SelectedChanged != null) SelectedChanged(this, value);
                if (b) OnPropertyChanged("IsSelected");
            }
        }
        public Reactive.Bindings.ReactiveCommand<MouseButtonEventArgs> leftDown { get; private set; } = new Reactive.Bindings.ReactiveCommand<MouseButtonEventArgs>();
        public Reactive.Bindings.ReactiveCommand<MouseButtonEventArgs> rightDown { get; private set; } = new Reactive.Bindings.ReactiveCommand<MouseButtonEventArgs>();
        public Reactive.Bindings.ReactiveCommand<DragEventArgs> DragItem { get; private set; } = new Reactive.Bindings.ReactiveCommand<DragEventArgs>();
        public Reactive.Bindings.ReactiveCommand<DragEventArgs> DragLeaveEvent { get; private set; } = new Reactive.Bindings.ReactiveCommand<DragEventArgs>();
        public Reactive.Bindings.ReactiveCommand<DragEventArgs> DragEnterEvent { get; private set; } = new Reactive.Bindings.ReactiveCommand<DragEventArgs>();
        /// <summary>
        /// Each read builds a new command that forwards to TextDragEnter and can always execute.
        /// </summary>
        public System.Windows.Input.ICommand DragOverEvent
        {
            get
            {
                return (new Days.LrdUtility.DelegateCommand
                {
                    ExecuteHandler = obj =>
                    {
                        TextDragEnter(obj as DragEventArgs);
                    },
                    CanExecuteHandler = (obj) =>
                    {
                        return true;
                    }
                });
            }
        }
        public Reactive.Bindings.ReactiveCommand<RoutedEventArgs> removeButtonClick { get; private set; } = new Reactive.Bindings.ReactiveCommand<RoutedEventArgs>();
        private string ItemName = string.Empty;
        public LrdAlbumTextBlockVm()
        {
            leftDown.Subscribe(x =>
            {
                MouseLeftButtonDownLabal(x);
            });
            // Right-button presses take the same path as left ones, so they also select the item
            // and raise TextMouseLeftButtonDown.
            rightDown.Subscribe(x =>
            {
                MouseLeftButtonDownLabal(x);
            });
            DragItem.Subscribe(x =>
            {
                Dropitems(x);
            });
            // Enter and leave only toggle the highlight flag; the allowed drop effects are decided
            // by DragOverEvent.
            DragEnterEvent.Subscribe(xbmp =>
            {
                IsDragOver.Value = true;
            });
            DragLeaveEvent.Subscribe(x =>
            {
                IsDragOver.Value = false;
            });
            removeButtonClick.Subscribe((x) =>
            {
                RemoveClick(x);
            });
        }

        /// <summary>
        /// 内容設定
        /// </summary>
        public void SetContent(string name, string text, object path, System.Windows.Visibility vis = Visibility.Collapsed)
        {
            // ItemName is what TextDragEnter and Dropitems compare against TrashBox.
            ItemName = name;
            Img.Value = path;
            TextOrg = text;
            // Sets the remove button's starting visibility; in menu-icon mode IsSelected later
            // overrides it.
            RemoveItemVisible.Value = vis;
        }

        public void SetBitmap(System.Windows.Media.Imaging.BitmapFrame b)
        {
            Img.Value = b;
        }

        public void SetCount(string Count)
        {
            // Unlike the uint overload, this one rewrites the text even while the progress bar is
            // showing.
            Tex.Value = TextOrg + global::JalveRio.Properties.Resources.RES_strOpenKakko + Count + global::JalveRio.Properties.Resources.RES_strCloseKakko;
        }
        public void SetCount(uint Count)
        {
            // While the progress bar is showing, counts are ignored so the label keeps its text;
            // CollapsedProgressBar hides the bar first so its final count gets through. With
            // TextOrg "Photos" and a count of 12, Tex becomes "Photos", the open-bracket resource,
            // "12" and the close-bracket resource.
            if (ProgressVisible.Value == Visibility.Visible)
            {
                return;
            }
            Tex.Value = TextOrg + global::JalveRio.Properties.Resources.RES_strOpenKakko + Count.ToString() + global::JalveRio.Properties.Resources.RES_strCloseKakko;
        }
        public void UpdateString()
        {
            var t = Tex.Value;
            if (string.IsNullOrEmpty(t))
            {
                return;
            }
            // Searching starts after TextOrg when Tex begins with it, so a bracket inside the name
            // itself is not taken as the count's bracket.
            var from = t.StartsWith(TextOrg, StringComparison.Ordinal) ? TextOrg.Length : 0;
            var startI = t.IndexOf(global::JalveRio.Properties.Resources.RES_strOpenKakko, from);
            var endl = t.IndexOf(global::JalveRio.Properties.Resources.RES_strCloseKakko, from);
            if (startI != -1)
            {
                // The piece starts one character past the open bracket and is endl - startI
                // characters long; it is appended after TextOrg and a space, and with no open
                // bracket Tex stays as it was.
                t = t.Substring(startI + 1, endl - startI);
            }
            else
            {
                return;
            }
            Tex.Value = TextOrg + " " + t;
        }
        public ReactiveProperty<System.Windows.Visibility> ProgressVisible { get; private set; } = new ReactiveProperty<System.Windows.Visibility>(Visibility.Collapsed);
        /// <summary>
        /// Shown until VisibleProgressBar replaces it with the localized searching text.
        /// </summary>
        public ReactiveProperty<string> Progresstext { get; private set; } = new ReactiveProperty<string>("Searching...");
        public ReactiveProperty<uint> ProgressMax { get; private set; } = new ReactiveProperty<uint>(1);
        public ReactiveProperty<uint> ProgressValue { get; private set; } = new ReactiveProperty<uint>(0);

        public void VisibleProgressBar(uint number)
        {
            ProgressVisible.Value = Visibility.Visible;
            Progresstext.Value = global::JalveRio.Properties.Resources.RES_v02_strSearching;
            ProgressMax.Value = number;
            // Shows the X drawing on the remove button during the search, so SetXBitmap must have
            // been called first or the image becomes null.
            RemoveImageDataContext.Value = xbmp;
        }
        public void SetXBitmap(System.Windows.Media.GeometryDrawing _b)
        {
            xbmp = _b;
        }
        public void SetMenuBitmap(System.Windows.Media.GeometryDrawing _b)
        {
            mebmp = _b;
        }
        public void SetRightMenuIcon()
        {
            bMuenuIcon = true;
            // Copies the current menu drawing, so SetMenuBitmap must come before this call.
            RemoveImageDataContext.Value = mebmp;
        }
        public void SetProgressText(string str)
        {
            Progresstext.Value = str;
        }
        public void SetProgressBarValue(uint cnt)
        {
            ProgressValue.Value = cnt;
        }
        public void CollapsedProgressBar(uint cnt)
        {
            ProgressVisible.Value = Visibility.Collapsed;
            SetCount(cnt);
        }
        public void setLabeColor()
        {
            labelStyle.Value = labelStyleDef;
            // Clearing EditBorderStyle also makes IsSelected ignore every later set.
            EditBorderStyle.Value = null;
        }

        private void TextDragEnter(DragEventArgs e)
        {
            // Set before the format checks, so the highlight shows even when the drop is refused.
            this.IsDragOver.Value = true;
            // Edit-box drags are allowed only onto TrashBox and folder-item drags onto anything
            // but TrashBox. Assets-folder drags are refused on TrashBox and otherwise keep the
            // default effects, as do drags carrying Assets. Every other drag is refused.
            if (e.Data.GetDataPresent(typeof(LrdAlbumEditBoxVm)))
            {
                // テキストエディットBoxのドラッグ
                if (ItemName == "TrashBox")  // ゴミ箱の時は有効
                {
                    e.Effects = DragDropEffects.Move;
                    return;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    return;
                }
            }
            else if (e.Data.GetDataPresent("FolderItem"))
            {
                // リムーバブルサムネイルのドラッグ
                if (ItemName == "TrashBox")  // ゴミ箱の時は無効
                {
                    e.Effects = DragDropEffects.None;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }
                e.Handled = true;
                return;
            }
            else if (e.Data.GetDataPresent("AssetsFolder"))
            {
                // アセットフォルダからのドラッグ
                if (ItemName == "TrashBox")  // ゴミ箱の時は無効
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }
            }
            else if (!e.Data.GetDataPresent("Assets"))
            {
                // その他のドラッグは無効
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }
        public void MouseLeftButtonDownLabal(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Selecting first lets SelectedChanged and the property notification run before
            // listeners of TextMouseLeftButtonDown see the press.
            IsSelected = true;
            if (TextMouseLeftButtonDown != null)
            {
                TextMouseLeftButtonDown(this, e);
            }
        }

        private void Dropitems(DragEventArgs e)
        {
            // Clears the highlight that the drag set, since a drop ends the drag over this item.
            this.IsDragOver.Value = false;
            // リムーバブルサムネイルのドラッグ
            if (e.Data.GetDataPresent("FolderItem") || e.Data.GetDataPresent("AssetsFolder"))
            {
                if (DropItem != null)
                {
                    DropItem(this, e);
                }
            }
            // Edit-box drags and any drag without an Assets format reach DropItem here only on
            // TrashBox; drags carrying Assets and no edit box reach it on any item.
            if (e.Data.GetDataPresent(typeof(LrdAlbumEditBoxVm)) || !e.Data.GetDataPresent("Assets"))
            {
                if (ItemName == "TrashBox" && DropItem != null)
                {
                    DropItem(this, e);
                    return;
                }
            }
            // リムーバブルローカルサムネイルのドラッグ
            else if (DropItem != null)
            {
                DropItem(this, e);
            }
        }
        private void RemoveClick(RoutedEventArgs e)
        {
            if (bMuenuIcon)
            {
                // Expects cMenu to hold a menu; its default style is refreshed before the menu is
                // opened.
                cMenu.Value.UpdateDefaultStyle();
                cMenu.Value.IsOpen = true;
            }
            else
            {
                if (RemoveDevice != null)
                {
                    RemoveDevice(this);
                }
            }
        }
    }
}
