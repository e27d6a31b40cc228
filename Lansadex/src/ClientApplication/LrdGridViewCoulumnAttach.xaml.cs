/*
 * Builds a GridView's columns from a collection set through the ColumnsSource attached property
 * and keeps them in step with it. When the source changes, the old default view's handlers are
 * removed, the columns are cleared, and CreateColumn builds one column for each item of the new
 * view. A static dictionary maps each collection view to the GridViews using it, so one
 * CollectionChanged subscription can serve several grids. Add, move, remove, replace and reset
 * changes in the source are applied to every registered grid. A drag that reorders a grid's
 * columns raises ChangeOrder instead, column width changes raise ChangeWidth, and header clicks
 * are raised again as HeaderClick.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.Properties;
using Days.Tools;
using Reactive.Bindings.Extensions;

namespace Days.ClientApplication
{
    /// <summary>
    /// GridView のカラムを外部のコレクションから生成するための添付プロパティ
    /// </summary>
    public static class LrdGridViewCoulumnAttach
    {
        /// <summary>
        /// ColumnsSourceの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty ColumnsSourceProperty =
            DependencyProperty.RegisterAttached("ColumnsSource", typeof(object), typeof(LrdGridViewCoulumnAttach),
                                                new UIPropertyMetadata(null, ColumnsSourceChanged));

        /// <summary>
        /// Raised from a header's Click, except in the Dlg sidebar, with Source set to that header.
        /// It bubbles up from the element that raised the Click.
        /// </summary>
        public static readonly RoutedEvent HeaderClickEvent =
            EventManager.RegisterRoutedEvent("HeaderClick", RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler), typeof(LrdGridViewCoulumnAttach));

        /// <summary>
        /// Raised on the ListView that holds the header each time a column's ActualWidth changes.
        /// The event args carry the column ID and the new width.
        /// </summary>
        public static readonly RoutedEvent ChangeWidthEvent =
            EventManager.RegisterRoutedEvent("ChangeWidth", RoutingStrategy.Bubble,
                                             typeof(LrdColumnWidthChangedHandler), typeof(LrdGridViewCoulumnAttach));

        /// <summary>
        /// Raised on the enclosing ListView when the user moves a column header. The event args
        /// wrap the GridView's own Move notification.
        /// </summary>
        public static readonly RoutedEvent ChangeOrderEvent =
            EventManager.RegisterRoutedEvent("ChangeOrder", RoutingStrategy.Bubble,
                                             typeof(LrdColumnOrderChangedHandler), typeof(LrdGridViewCoulumnAttach));

        /// <summary>
        /// Keyed by the default collection view, not the raw collection. GetDefaultView gives the
        /// same view for the same collection, so all grids bound to one source share one entry.
        /// </summary>
        private static IDictionary<ICollectionView, List<GridView>> _gridViewsByColumnsSource =
             new Dictionary<ICollectionView, List<GridView>>();
        /// <summary>
        /// Set while ChangeOrder handlers run, so that source changes made during them are not
        /// applied back to grids that already show the new order.
        /// </summary>
        private static bool IsReorderByDrag = false;

        /// <summary>
        /// ColumnsSourceChanged acts only on a GridView; on any other object, setting the value has
        /// no effect on columns.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridView))]
        public static object GetColumnsSource(DependencyObject obj)
        {
            return obj.GetValue(ColumnsSourceProperty);
        }

        public static void SetColumnsSource(DependencyObject obj, object value)
        {
            obj.SetValue(ColumnsSourceProperty, value);
        }

        #region ドラッグされてヘッダーがクリックされたときのイベント

        /// <summary>
        /// These Add/Remove methods follow the WPF naming pattern that lets XAML attach handlers to
        /// the HeaderClick attached event.
        /// </summary>
        public static void AddHeaderClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.AddHandler(HeaderClickEvent, handler);
            }
        }

        public static void RemoveHeaderClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.RemoveHandler(HeaderClickEvent, handler);
            }
        }

        #endregion ドラッグされてヘッダーがクリックされたときのイベント

        #region カラムの横幅が変更された時のイベント

        /// <summary>
        /// カラムの横幅が変更された時のイベントを追加
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void AddChangeWidthHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.AddHandler(ChangeWidthEvent, handler);
            }
        }

        /// <summary>
        /// カラムの横幅が変更された時のイベントを削除
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void RemoveChangeWidthHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.RemoveHandler(ChangeWidthEvent, handler);
            }
        }

        #endregion カラムの横幅が変更された時のイベント

        #region カラムの表示順が変更された時のイベント

        /// <summary>
        ///カラムの表示順が変更された時のイベントを追加
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void AddChangeOrderHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.AddHandler(ChangeOrderEvent, handler);
            }
        }

        /// <summary>
        /// カラムの表示順が変更された時のイベントを削除
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void RemoveChangeOrderHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.RemoveHandler(ChangeOrderEvent, handler);
            }
        }

        #endregion カラムの表示順が変更された時のイベント

        /// <summary>
        /// カラム情報の初期設定
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void ColumnsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is GridView gridView)
            {
                // The columns are cleared first. If the new value is null or has no default view,
                // the grid is left with no columns.
                gridView.Columns.Clear();

                if (e.OldValue != null)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(e.OldValue);
                    if (view != null)
                        RemoveHandlers(gridView, view);
                }

                if (e.NewValue != null)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(e.NewValue);
                    if (view != null)
                    {
                        // The handlers are attached before the columns are created. The Columns
                        // handler reacts only to Move, so the Add notifications from CreateColumns
                        // do not raise ChangeOrder.
                        AddHandlers(gridView, view);
                        CreateColumns(gridView, view);
                    }
                }
            }
        }

        /// <summary>
        /// Creates and stores an empty list on the first lookup, so callers always get a list back.
        /// </summary>
        private static List<GridView> GetGridViewsForColumnSource(ICollectionView columnSource)
        {
            List<GridView> grids;
            if (!_gridViewsByColumnsSource.TryGetValue(columnSource, out grids))
            {
                grids = new List<GridView>();
                _gridViewsByColumnsSource.Add(columnSource, grids);
            }
            return grids;
        }

        private static void AddHandlers(GridView gridView, ICollectionView view)
        {
            List<GridView> grids = GetGridViewsForColumnSource(view);
            // Only a view's first grid subscribes to it. Example: grid A and then grid B bind the
            // same source, giving one subscription and the list [A, B].
            if (grids.Count == 0)
                view.CollectionChanged += ColumnsSource_CollectionChanged;
            grids.Add(gridView);
            // Each grid listens to its own Columns collection so that header drags by the user can
            // be detected.
            gridView.Columns.CollectionChanged += ColumnsSourceOrder_CollectionChanged;
        }

        private static void CreateColumns(GridView gridView, ICollectionView view)
        {
            // Each item of the default view is passed to CreateColumn, which handles both
            // DetailFunction and DetailViewColumn entries.
            foreach (object item in view)
            {
                GridViewColumn col = CreateColumn(gridView, item);
                gridView.Columns.Add(col);
            }
        }

        private static void RemoveHandlers(GridView gridView, ICollectionView view)
        {
            gridView.Columns.CollectionChanged -= ColumnsSourceOrder_CollectionChanged;

            List<GridView> grids = GetGridViewsForColumnSource(view);
            grids.Remove(gridView);
            // The view is unsubscribed only when its last grid is removed, which matches the
            // subscribe-once rule in AddHandlers.
            if (grids.Count == 0)
                view.CollectionChanged -= ColumnsSource_CollectionChanged;
        }

        #region カレントリストの並び順が変わったとき

        private static void ColumnsSourceOrder_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // GridView reports a Move when the user drags a header to a new position. Other
            // actions, including the adds from CreateColumns, are ignored here.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                List<LrdDetailColumnID> listOrder = new List<LrdDetailColumnID>();
                GridViewColumnCollection collection = sender as GridViewColumnCollection;
                foreach (GridViewColumn column in collection)
                {
                    // Each header's Tag holds its column ID, which CreateColumn sets.
                    LrdDetailColumnID id = (LrdDetailColumnID)(column.Header as GridViewColumnHeader).Tag;
                    listOrder.Add(id);
                }
                //リストビューを取得
                var r = collection[0].Header as GridViewColumnHeader;
                // The first column's header is used to find the enclosing ListView in the visual
                // tree. If none is found, the event is not raised.
                ListView list = VirtualTreeTools.FindVisualParent<ListView>(r);

                //ドラッグによる並び替え中は列の再生成を行わない
                IsReorderByDrag = true;
                // Exceptions thrown by the handlers are swallowed, so IsReorderByDrag always goes
                // back to false afterwards.
                try
                {
                    list?.RaiseEvent(new LrdColumnOrderChangedArgs(e));
                }
                catch 
                { 
                }
                IsReorderByDrag = false;
            }
        }

        #endregion カレントリストの並び順が変わったとき

        #region 列要素を編集したとき（削除、移動）

        private static void ColumnsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ICollectionView view = sender as ICollectionView;
            // During a drag reorder the grid already shows the new order. Applying a matching
            // source change here would move the columns a second time.
            if (view == null || IsReorderByDrag == true) return;

            List<GridView> grids = GetGridViewsForColumnSource(view);
            if (grids == null || grids.Count == 0) return;

            switch (e.Action)
            {
                // Columns are inserted at NewStartingIndex + i, so column positions keep matching
                // source positions. Example: two items added at 3 go to columns 3 and 4. An item
                // whose column cannot be built or inserted is skipped, and the rest are still
                // added.
                case NotifyCollectionChangedAction.Add:

                    foreach (GridView grid in grids)
                    {
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            try
                            {
                                GridViewColumn col = CreateColumn(grid, e.NewItems[i]);
                                grid.Columns.Insert(e.NewStartingIndex + i, col);
                            }
                            catch
                            { 
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    foreach (GridView grid in grids)
                    {
                        List<GridViewColumn> temp = new List<GridViewColumn>();
                        // The moved columns are read at their old positions before being inserted
                        // at the new ones. Insert raises an error for a column that is already in
                        // the collection, so the columns are detached before being inserted.
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            // Example: one item moved from index 1 to 4 takes column 1, removes
                            // it, then inserts it at 4.
                            GridViewColumn col = grid.Columns[e.OldStartingIndex + i];
                            temp.Add(col);
                        }

                        foreach (GridViewColumn col in temp)
                            grid.Columns.Remove(col);

                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            GridViewColumn col = temp[i];
                            grid.Columns.Insert(e.NewStartingIndex + i, col);
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:

                    foreach (GridView grid in grids)
                    {
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            // The same index is removed again on each pass because every removal
                            // shifts the later columns down. Example: removing two items at index
                            // 2 removes columns 2 and 3.
                            grid.Columns.RemoveAt(e.OldStartingIndex);
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:

                    foreach (GridView grid in grids)
                    {
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            GridViewColumn col = CreateColumn(grid, e.NewItems[i]);
                            // A replaced item gets a newly built column in the same slot, not an
                            // update of the old column.
                            grid.Columns[e.NewStartingIndex + i] = col;
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:

                    foreach (GridView grid in grids)
                    {
                        // A reset rebuilds every registered grid from the whole view.
                        grid.Columns.Clear();
                        CreateColumns(grid, sender as ICollectionView);
                    }

                    break;
            }
        }

        #endregion 列要素を編集したとき（削除、移動）

        #region カレントリストの列要素を作成

        /// <summary>
        /// 指定された要素からカラムを作成
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="obj">列データ</param>
        /// <returns></returns>
        private static DetailViewColumn EditThumbnailColumn = null;
        /// <summary>
        /// Accepts two item shapes. A DetailFunction pair gives a fixed default width. A
        /// DetailViewColumn pair binds the width two-way to its ColumWidth.Value and uses its
        /// stored width and sidebar. Both shapes then share the context-menu, click, template,
        /// hidden-column and width-tracking setup.
        /// </summary>
        private static GridViewColumn CreateColumn(GridView gridView, object obj)
        {
            DetailFunction model = null;
            GridViewColumn col = new GridViewColumn();
            GridViewColumnHeader ch = new GridViewColumnHeader();

            // Defaults to Thum, so DetailFunction entries keep Thum: they get no context menu but
            // do forward header clicks.
            LrdDetail_CurrentSideBar? sidebar = LrdDetail_CurrentSideBar.Thum;
            double? originWidth = null;
            if (obj is KeyValuePair<LrdDetailColumnID, DetailFunction> pair)
            {
                model = pair.Value;

                // The Tag holds the column ID, which the order, width and lookup code all read
                // back.
                ch.Tag = pair.Key;
                LrdHeaderString h = new LrdHeaderString();

                h.HeaderName = model.HeaderName;
                ch.Content = h;
                col.Width = model.DefaultWidth;

                EditThumbnailColumn = null;
            }
            else if (obj is KeyValuePair<LrdDetailColumnID, DetailViewColumn> pair2)
            {
                model = pair2.Value?.defautlSetting;
                ch.Tag = pair2.Key;
                sidebar = pair2.Value?.current;
                originWidth = pair2.Value?.updatedWidth;
                ch.DataContext = pair2.Value;
                ch.Content = pair2.Value?.headerVm;
                // Keyが同一なとき
                Binding binding = new Binding
                {
                    Path = new PropertyPath("ColumWidth.Value"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Source = pair2.Value
                };

                // Because the binding is two-way, resizing by the user writes back to
                // ColumWidth.Value, and changes to ColumWidth.Value resize the column.
                BindingOperations.SetBinding(col, GridViewColumn.WidthProperty, binding);

                // In the Dlg sidebar, a FileName column with no stored width starts at 100.
                if (sidebar == LrdDetail_CurrentSideBar.Dlg)
                {
                    if ((LrdDetailColumnID)ch.Tag == LrdDetailColumnID.FileName)
                    {
                        if (pair2.Value.updatedWidth == 0)
                        {
                            originWidth = 100;
                            pair2.Value.actualWidth = 100;
                        }
                    }
                }

                // Uses the stored width unless it is 0, null or NaN; otherwise the model default.
                // Example: a stored 0 in View gives DefaultWidth, while Dlg FileName gives 100.
                // Through the binding, this also sets col.Width.
                pair2.Value.ColumWidth.Value =
                    originWidth == 0 || originWidth == null || Double.IsNaN((double)originWidth) ?
                    model.DefaultWidth : (double)originWidth;

                // Holds the last EditThumbnail column that was built. A DetailFunction entry
                // resets it to null.
                if (pair2.Key == LrdDetailColumnID.EditThumbnail) EditThumbnailColumn = pair2.Value;
                ch.ContextMenuOpening += LrdThumbnailDetailView.DContextMenu_Opening;
            }
            // ちょっと強引
            if (sidebar == LrdDetail_CurrentSideBar.View ||
                sidebar == LrdDetail_CurrentSideBar.Time ||
                sidebar == LrdDetail_CurrentSideBar.Dlg ||
                sidebar == LrdDetail_CurrentSideBar.Favorite ||
                sidebar == LrdDetail_CurrentSideBar.Nav ||
                // the detail view's sidebars (LrdDetailViewThumbanil_VM.GetCurretnSidebarItemForDetail)
                sidebar == LrdDetail_CurrentSideBar.Library || sidebar == LrdDetail_CurrentSideBar.Trash ||
                sidebar == LrdDetail_CurrentSideBar.Import || sidebar == LrdDetail_CurrentSideBar.System ||
                sidebar == LrdDetail_CurrentSideBar.Duplicate || sidebar == LrdDetail_CurrentSideBar.VideoEdit)
            {
                ch.ContextMenu = model.context;
            }
            // Header clicks are not forwarded in the Dlg sidebar.
            if (sidebar != LrdDetail_CurrentSideBar.Dlg) ch.Click += _HeaderClickEvent;
            col.Header = ch;
            // Looked up in the main window's resources. If the key is not found, the result is
            // null and no header template is used.
            col.HeaderTemplate = Application.Current.MainWindow.TryFindResource("HeaderTemplateDetail") as DataTemplate;

            // ダミーだった場合は想定外の挙動や　ほかの仕様と被る際に、非表示処理させる
            var id = ch.Tag as LrdDetailColumnID?;
            // Both placeholder IDs are hidden by a zero width, zero MaxWidth and a collapsed
            // header. temp stays visible in Favorite and Nav; Temp stays visible only in Nav.
            if (id == LrdDetailColumnID.temp)
            {
                if (sidebar != LrdDetail_CurrentSideBar.Favorite && sidebar != LrdDetail_CurrentSideBar.Nav)
                {
                    col.HeaderTemplate = Application.Current.MainWindow.TryFindResource("CellNormalNotVisible") as DataTemplate;
                    ch.MaxWidth = 0;
                    col.Width = 0;
                    ch.Visibility = Visibility.Collapsed;
                }
            }
            if (id == LrdDetailColumnID.Temp)
            {
                if (sidebar != LrdDetail_CurrentSideBar.Nav)
                {
                    col.HeaderTemplate = Application.Current.MainWindow.TryFindResource("CellNormalNotVisible") as DataTemplate;
                    ch.MaxWidth = 0;
                    col.Width = 0;
                    ch.Visibility = Visibility.Collapsed;
                }
            }
            // Template may be a DataTemplate itself or a string key that is resolved from the main
            // window's resources.
            if (model.Template != null)
            {
                if (model.Template is DataTemplate)
                    col.CellTemplate = model.Template as DataTemplate;
                else
                {
                    DataTemplate tem = Application.Current.MainWindow.TryFindResource(model.Template as string) as DataTemplate;
                    col.CellTemplate = tem;
                }
            }
            // In WPF, a non-null DisplayMemberBinding takes precedence over CellTemplate, so a
            // model with a binding shows that binding instead of the template.
            col.DisplayMemberBinding = model.binding;

            if (sidebar == LrdDetail_CurrentSideBar.Dlg)
            {
                // In the Dlg sidebar, the MediaType column shows editItem.clipMediaType as text
                // through MediaTypeString.
                if ((LrdDetailColumnID)ch.Tag == LrdDetailColumnID.MediaType)
                    col.DisplayMemberBinding = new Binding("editItem.clipMediaType") { Converter = new MediaTypeString() };
            }

            // GridViewColumn implements INotifyPropertyChanged and reports ActualWidth changes.
            // The handler captures sidebar, id, ch and gridView from this call.
            PropertyChangedEventHandler handler = delegate (object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(col.ActualWidth))
                {
                    GridViewColumn column = sender as GridViewColumn;
                    if (sidebar == LrdDetail_CurrentSideBar.Dlg)
                    {
                        GridViewColumnHeader header = column?.Header as GridViewColumnHeader;
                        // In Dlg, the first width change of a column that is not yet initialized
                        // only marks it as initialized. This keeps the initial layout from
                        // recalculating widths or raising ChangeWidth.
                        if (((DetailViewColumn)header?.DataContext)?.IsInit == false)
                        {
                            ((DetailViewColumn)header?.DataContext).IsInit = true;
                            return;
                        }
                        // ドラッグされて、カラム名の処理
                        if (header?.IsMouseOver ?? false)
                        {
                            if (LrdDetailColumnID.EditSettings == GetID(column))
                            {
                                column.Width = 0;
                            }
                            else
                                CalcThumbnailWidth(column, gridView);
                        }
                    }
                    // Every other width change is reported to the enclosing ListView with the
                    // column ID and ActualWidth.
                    ListView list = VirtualTreeTools.FindVisualParent<ListView>(ch);
                    list?.RaiseEvent(
                        new LrdColumnWidthChangedArgs((LrdDetailColumnID)id, column.ActualWidth
                                                     ));
                }
            };
            ((INotifyPropertyChanged)col).PropertyChanged += handler;
            return col;
        }

        #endregion カレントリストの列要素を作成

        #region ベースセル共通の表示順が変更された時のイベント

        /// <summary>
        /// Raised again on the click's source element with Source set to the header, so HeaderClick
        /// handlers receive the header.
        /// </summary>
        private static void _HeaderClickEvent(object sender, RoutedEventArgs e)
        {
            (e?.Source as UIElement)?.RaiseEvent(new RoutedEventArgs
            {
                RoutedEvent = HeaderClickEvent,
                Source = sender
            });
        }

        #endregion ベースセル共通の表示順が変更された時のイベント

        #region 特定のカラムを推移するメソッド補助

        /// <summary>
        /// 特定のカラムを検索
        /// </summary>
        /// <param name="id"></param>
        /// <param name="grid"></param>
        /// <returns></returns>
        private static GridViewColumn FindColumn(LrdDetailColumnID id, GridView grid)
        {
            // Matches on the header Tag and returns null when no column has that ID.
            return grid.Columns.FirstOrDefault(
                p => (LrdDetailColumnID)(p.Header as GridViewColumnHeader).Tag == id);
        }

        /// <summary>
        /// Gives the column after g whatever width the ListView has left. The loop adds up every
        /// column's ActualWidth except that following column. Example: ListView 800 and others 500
        /// gives 800 − 500 − 15 = 285; others of 790 give −5, which is raised to the minimum of 20.
        /// </summary>
        private static void CalcThumbnailWidth(GridViewColumn g, GridView grid)
        {
            ListView list = VirtualTreeTools.FindVisualParent<ListView>(g.Header as GridViewColumnHeader);
            var width = list?.ActualWidth;
            if (width == 0 || width == null)
                return;
            double othercolWidth = 0;
            GridViewColumn thumbWidth = null;
            bool next = false;
            foreach (var col in grid.Columns)
            {
                if (next)
                {
                    // サムネイルセルのときの処理　当該セル以外を取得

                    thumbWidth = col;
                    next = false;
                }
                else
                {
                    if (GetID(g) == GetID(col))
                    {
                        next = true;
                    }
                    //サムネイルセル以外処理追加
                    othercolWidth += col.ActualWidth;
                }
            }
            // サムネイルセルは取得分だけ
            if (thumbWidth != null)
            {
                // When the following column is EditSettings, the EditThumbnail column is sized
                // instead. Its width was already counted in the loop, so it is subtracted back
                // out.
                if (LrdDetailColumnID.EditSettings == GetID(thumbWidth))
                {
                    thumbWidth = FindColumn(LrdDetailColumnID.EditThumbnail, grid);
                    othercolWidth -= thumbWidth.ActualWidth;
                }

                DetailViewColumn viewModel = (thumbWidth?.Header as GridViewColumnHeader)?.DataContext as DetailViewColumn;
                // The result is written to the view model, and the two-way binding from
                // CreateColumn applies it to the column.
                if (viewModel != null) viewModel.ColumWidth.Value = (double)width - othercolWidth - 15 < 20 ? 20 : (double)width - othercolWidth - 15;
            }
        }

        /// <summary>
        /// Reads the column ID stored in the header Tag by CreateColumn.
        /// </summary>
        private static LrdDetailColumnID GetID(GridViewColumn col)
        {
            return (LrdDetailColumnID)(col.Header as GridViewColumnHeader).Tag;
        }

        #endregion 特定のカラムを推移するメソッド補助

        #region UIに通知を飛ばすためのクラス定義

        /// <summary>
        /// Width変更の際に、発生するイベントデリゲート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void LrdColumnWidthChangedHandler(object sender, LrdColumnWidthChangedArgs e);

        public delegate void LrdColumnOrderChangedHandler(object sender, LrdColumnOrderChangedArgs e);

        /// <summary>
        /// Width変更の際に、発生するイベントクラス
        /// </summary>
        /// <remarks>
        /// カスタムルーテッドイベントの引数
        /// 変更された対象のセル
        /// 変更されたセルの大きさ
        /// </remarks>
        public class LrdColumnWidthChangedArgs : RoutedEventArgs
        {
            /// <summary>
            /// The ID of the resized column and its ActualWidth at the time the event was raised.
            /// </summary>
            public LrdDetailColumnID columnID;
            public double width;

            public LrdColumnWidthChangedArgs(LrdDetailColumnID id, double w) : base(ChangeWidthEvent)
            {
                columnID = id;
                width = w;
            }
        }

        public class LrdColumnOrderChangedArgs : RoutedEventArgs
        {
            /// <summary>
            /// The GridView's own Move notification, passed on unchanged to ChangeOrder handlers.
            /// </summary>
            public NotifyCollectionChangedEventArgs e;

            public LrdColumnOrderChangedArgs(NotifyCollectionChangedEventArgs _e) : base(ChangeOrderEvent)
            {
                this.e = _e;
            }
        }

        #endregion UIに通知を飛ばすためのクラス定義


        /// <summary>
        /// Converts a media type into localized text for the Dlg MediaType column. Null and
        /// unlisted types give an empty string. Only one-way use is supported: ConvertBack throws
        /// NotSupportedException.
        /// </summary>
        public class MediaTypeString : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null) return "";
                else
                {
                    var type = (MediaType)value;
                    if (type == MediaType.STILL_IMAGE)
                    {
                        return Resources.RES_v02_strPhoto;
                    }
                    else if (type == MediaType.VIDEO)
                    {
                        return Resources.RES_v02_strMovie;
                    }
                    else if (type == MediaType.AUDIO)
                    {
                        return Resources.RES_v03_strAudio;
                    }
                    else return "";
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

    }
}
