/*
 * Replaces a ComboBox's flat list with MenuItems that can hold submenus, and keeps the closed
 * box's text and its own SelectedItem property in step with the chosen leaf MenuItem.
 * OnApplyTemplate finds the template's ContentSite presenter and walks every MenuItem, including
 * nested ones, wiring Rx subscriptions for click, hover and leave. A click on a leaf sets
 * SelectedItem, and the property callback raises this control's own SelectionChanged routed event
 * and marks the enclosing ComboBoxItem as selected. Each time the drop-down opens or closes, the
 * header text is rewritten. Dispose removes every event subscription that was collected during the
 * walk.
 */
using Days.JalveRio;
using Days.Tools;
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;

namespace Days.JalveRio
{
    /// <summary>
    /// ContextMenuを使ったコンボボックス
    /// MenuSelectを変えずに機能を追加
    /// </summary>
    public class LrdComboboxWithSubMenu : ComboBox, IDisposable
    {
        /// <summary>
        /// The ContentSite presenter from the standard ComboBox template; it stays null until
        /// OnApplyTemplate runs, and header updates are skipped while it is null.
        /// </summary>
        private ContentPresenter _cPresenter;
        /// <summary>
        /// Every Rx subscription made in SetEvnet_Sub is kept here so that Dispose can detach the
        /// handlers.
        /// </summary>
        private List<IDisposable> unsubItems = new List<IDisposable>();

        /// <summary>
        /// Registers a routed event and a dependency property whose names match the base Selector's
        /// SelectionChanged and SelectedItem, so the members declared below hide the base ones.
        /// </summary>
        static LrdComboboxWithSubMenu()
        {
            SelectedEvent = EventManager.RegisterRoutedEvent("SelectionChanged",
                RoutingStrategy.Bubble,
                typeof(SelectionChangedEventHandler),
                typeof(LrdComboboxWithSubMenu));

            SelectedItemProperty = DependencyProperty.Register("SelectedItem",
                typeof(object), typeof(LrdComboboxWithSubMenu),
                new PropertyMetadata(null, OnSelectedItemChanged));
            // Points the default style key at ComboBox so the stock ComboBox style and template,
            // including ContentSite, are applied to this subclass.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LrdComboboxWithSubMenu),
                 new FrameworkPropertyMetadata(typeof(ComboBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The presenter has to be fetched before SetSelectedItemToHeader runs, because that
            // method returns early while it is null.
            _cPresenter = GetTemplateChild("ContentSite") as ContentPresenter;

            //Event-Set
            SetEvnet(Items);

            //Set SelectedItem to Header
            SetSelectedItemToHeader();
        }

        /// <summary>
        /// コレクションに属している要素にイベントを登録する
        /// </summary>
        /// <param name="items"></param>
        private void SetEvnet(ItemCollection items)
        {
            // Recursive walk: a MenuItem is accepted either directly or as the Content of a
            // ComboBoxItem, and its Items are walked in turn, so MenuItems at any depth get wired.
            // Any other item is skipped.
            if (items == null) return;
            foreach (var item in items)
            {
                if (item is MenuItem)
                {
                    //子要素があるMenuItmeに対して設定
                    var menu = item as MenuItem;
                    SetEvnet_Sub(menu);
                    SetEvnet(menu.Items);
                }
                else if (item is ComboBoxItem)
                {
                    //子要素があるComboBoxItemに対して設定
                    var comboItem = item as ComboBoxItem;
                    if (comboItem.Content is MenuItem)
                    {
                        var menu = comboItem.Content as MenuItem;
                        SetEvnet_Sub(menu);
                        SetEvnet(menu.Items);
                    }

                }
            }
        }

        /// <summary>
        /// MenuItemにイベントをセットする
        /// </summary>
        /// <param name="item"></param>
        private void SetEvnet_Sub(MenuItem item)
        {
            //子要素がない場合はクリックイベントを、ある場合は
            //マウスホバーイベントをセット
            var obserable = Observable.FromEvent<MouseButtonEventHandler, object>(
                      onNext => (s, e) => onNext(s),
                      h => item.PreviewMouseLeftButtonUp += h,
                      h => item.PreviewMouseLeftButtonUp -= h);

            // All three streams are attached to every MenuItem, whether or not it has children.
            // ItemClickEvent then ignores clicks on items that have children, so in practice only
            // leaves can be selected.
            var obserable2 = Observable.FromEvent<MouseEventHandler, object>(
                onNext => (sender, arg) => onNext(sender),
                h => item.MouseEnter += h,
                h => item.MouseEnter -= h);

            var obserable3 = Observable.FromEvent<MouseEventHandler, object>(
                    onNext => (sender, arg) => onNext(sender),
                    h => item.MouseLeave += h,
                    h => item.MouseLeave -= h);

            //unsbscribeに登録
            unsubItems.Add(obserable.Subscribe(p => ItemClickEvent(p)));
            // Moving the pointer onto an item opens its submenu, and leaving it closes the submenu
            // again, so the submenus follow the hover.
            unsubItems.Add(obserable2.Subscribe(p =>
            {
                var i = p as MenuItem;
                i.IsSubmenuOpen = true;
            }));
            unsubItems.Add(obserable3.Subscribe(p =>
            {
                var i = p as MenuItem;
                i.IsSubmenuOpen = false;
            }));
        }

        /// <summary>
        ///  クリック時の挙動　
        /// </summary>
        /// <param name="sender"></param>
        private void ItemClickEvent(object sender)
        {
            var item = sender as MenuItem;
            // Clicks on items that have children are ignored, so only a leaf can become the
            // selection.
            if (item.HasItems) return;

            this.SelectedItem = sender as MenuItem;
            // Closing the drop-down calls OnDropDownClosed, which writes the new header text.
            this.IsDropDownOpen = false;
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            SetSelectedItemToHeader();
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            // The header is written again on open as well as on close, so the closed box always
            // shows the selected MenuItem's header.
            SetSelectedItemToHeader();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>SelectedItemプロパティ</summary>
        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        public static readonly DependencyProperty SelectedItemProperty;

        #region イベントを定義

        /// <summary>選択された値を変更した時のイベント</summary>
        public static readonly RoutedEvent SelectedEvent;
        /// <summary>
        /// Handlers attach to SelectedEvent, the routed event registered by this class, not to the
        /// base Selector event.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            add { this.AddHandler(SelectedEvent, value); }
            remove { this.RemoveHandler(SelectedEvent, value); }
        }
        /// <summary>
        /// UpdateSelectedItem runs first. When the new value is a string, it swaps in the matching
        /// MenuItem, and that reassignment re-enters this callback before the outer call goes on.
        /// For example, setting "A" causes a nested call from "A" to MenuItem "A", where both
        /// extracted strings are "A", so the nested call returns at the equality check.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as LrdComboboxWithSubMenu)?.UpdateSelectedItem();

            // Both strings start as empty. So with a null old value and a new MenuItem headed "A",
            // prev is "" and next is "A", they differ, and the event is raised.
            string prev = string.Empty;
            string next = string.Empty;
            List<object> added = new List<object>();
            if (e.OldValue != null)
            {
                prev = (sender as LrdComboboxWithSubMenu)?.ExtractString(e.OldValue);
                if (prev != null) added.Add(prev);
            }

            List<object> removed = new List<object>();
            if (e.NewValue != null)
            {
                next = (sender as LrdComboboxWithSubMenu)?.ExtractString(e.NewValue);
                if (next != null) removed.Add(next);
            }

            // Values whose extracted text is equal are treated as no change: neither the
            // ComboBoxItem state nor the event is touched.
            if (prev == next) return;

            if (e.OldValue is MenuItem)
            {
                //ComboItemのIsSelectedを変更
                var m = e.OldValue as MenuItem;
                // The ComboBoxItem that VirtualTreeTools.FindVisualParent returns for the previous
                // MenuItem is deselected, so the base ComboBox selection follows this property.
                var parentItem = VirtualTreeTools.FindVisualParent<ComboBoxItem>(m);
                if (parentItem != null)
                {
                    if (parentItem.IsSelected) parentItem.IsSelected = false;
                }
            }

            if (e.NewValue is MenuItem)
            {
                //ComboItemのIsSelectedを変更
                var m = e.NewValue as MenuItem;
                var parentItem = VirtualTreeTools.FindVisualParent<ComboBoxItem>(m);
                if (parentItem != null)
                {
                    if (!parentItem.IsSelected) parentItem.IsSelected = true;
                }
            }

            (sender as LrdComboboxWithSubMenu)?.RaiseEvent(
                new SelectionChangedEventArgs(SelectedEvent,
                    added, removed));
        }
        #endregion イベントを定義

        /// <summary>
        /// sender.OldValue(NewValue)から文字列を取得します
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string ExtractString(object obj)
        {
            // A string is returned as it is. A MenuItem gives its Header only when that Header is
            // a string. Anything else, including a non-string header, yields null.
            if (obj is string)
            {
                return obj as string;
            }
            else if (obj is MenuItem)
            {
                var val = obj as MenuItem;
                return (val as HeaderedItemsControl)?.Header as string;
            }
            return null;
        }

        /// <summary>
        /// Item要素を更新
        /// </summary>
        private void UpdateSelectedItem()
        {
            var item = SelectedItem as MenuItem;
            if (item != null)
            {
                // A MenuItem value only needs the header text refreshed.
                SetSelectedItemToHeader();
                return;
            }
            var st = SelectedItem as string;
            // A null or empty string leaves the value as it is. Any other string is replaced by
            // the first MenuItem whose header matches, or by null when no header matches.
            if (string.IsNullOrEmpty(st)) return;
            var menuitem = FindMenuItemFromString(Items, st);

            //テキストステータスチェンジした時にこれが呼ばれる。
            SelectedItem = menuitem;
        }

        /// <summary>
        /// Checks every MenuItem at the current level before it descends into submenus, in item
        /// order, so the first match wins when headers repeat. Only MenuItems placed directly in a
        /// collection are searched; a MenuItem inside a ComboBoxItem is not reached.
        /// </summary>
        private MenuItem FindMenuItemFromString(ItemCollection items, string st)
        {
            var ret = items.OfType<MenuItem>().FirstOrDefault(p => p.Header as string == st);
            if (ret != null) return ret;

            var collections = items.OfType<MenuItem>().Where(p => p.Items != null).Select(p => p.Items);
            foreach (var item in collections)
            {
                ret = FindMenuItemFromString(item, st);
                if (ret != null) return ret;
            }
            return null;
        }

        private void SetSelectedItemToHeader(MenuItem item = null)
        {
            string st = null;
            if (item == null)
            {
                item = SelectedItem as MenuItem;
            }
            st = (item as HeaderedItemsControl)?.Header as string;
            if (_cPresenter == null) return;
            // The TextBlock is created once, named selItemText, and reused on later calls.
            var tBlock = _cPresenter?.Content as TextBlock;
            if (tBlock == null)
            {
                _cPresenter.Content = tBlock = new TextBlock();
                tBlock.Name = "selItemText";
            }
            // A missing or non-string header shows a single space.
            tBlock.Text = st ?? " ".ToString();
            // Clearing the template lets the presenter show the TextBlock directly.
            _cPresenter.ContentTemplate = default;
        }

        #region IDisposable Support

        private bool disposed = false;

        /// <summary>
        /// The disposed flag makes repeated calls harmless; disposing each subscription removes its
        /// handler from the MenuItem.
        /// </summary>
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        // Dispose managed resources.
                        unsubItems.ForEach(p => p.Dispose());
                    }
                    disposed = true;
                }
            }
            catch (ObjectDisposedException e)
            {
                Console.WriteLine("Dispose Error");
            }
        }
        #endregion
    }
}
