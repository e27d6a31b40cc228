/*
 * Backs a settings screen with three parts: a tag page that lists the content database's tags by
 * category as editable rows, a view-settings model, and a small column descriptor. The tag page
 * renames a row when that row's text box loses focus, and deletes the selected rows. Database
 * writes run on background tasks, and their results come back to the UI through the dispatcher.
 * There the UpdateTag callback, set by the page's owner, is told which tag id changed. The
 * view-settings model seeds its properties from the shared global ViewPage entry and writes user
 * choices straight back to that entry before firing its callbacks.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSettingsTagPage.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class TagPage : UserControl
    {
        /// <summary>
        /// Shared global data; its DB member is the content database that every tag method here
        /// queries.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Called on the UI thread with the id of each tag that was renamed or deleted; null means
        /// nothing is notified.
        /// </summary>
        internal UpdateTagHandler? UpdateTag = null;
        /// <summary>
        /// Index of the plain tags entry in CategoryName. It stays -1 if the category load fails
        /// before that entry is added, and Tag_Loaded then selects nothing.
        /// </summary>
        private int TagIndex = -1;

        public TagPage()
        {
            InitializeComponent();
            // A click on the selected row starts its rename; the row's text box losing focus
            // commits it.
            TagList.MouseLeftButtonUp += (o, e) => e.Handled = MouseButtonUp(e);
            TagList.AddHandler(LostFocusEvent, new RoutedEventHandler((o, e) => LostFocusEvents(e.OriginalSource, e)));
            TagList.Items.Clear();
            CategoryName.Items.Clear();
            try
            {
                ILrdStringVector stringvec = GD.DB.GetTagCategoryNames();
                // Three known ids get localized display names, and every other category is shown
                // as stored. The combo order must match the database order, because
                // TagCateSettng_SelectionChanged maps the selected index back into this same list.
                foreach (string s in stringvec)
                {
                    string name = s;
                    if (s == "CtsMetaDataId_323")
                    {
                        name = Properties.Resources.RES_strMaker;
                    }
                    else if (s == "CtsMetaDataId_324")
                    {
                        name = Properties.Resources.RES_strModel;
                    }
                    else if (s == "CtsMetaDataId_308")
                    {
                        name = Properties.Resources.RES_v02_strArtist;
                    }

                    CategoryName.Items.Add(name);
                }

                // The plain tags entry goes last, so its index equals the category count; with
                // three categories TagIndex is 3.
                TagIndex = CategoryName.Items.Add(Properties.Resources.RES_strTags);
            }
            catch (ILrdCoreException)
            {
                return;
            }
        }

        private void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            ILrdContentDB ldCon = GD.DB;
            System.Collections.IList selectedItems = this.TagList.SelectedItems;
            if (selectedItems.Count == 0)
                return;

            try
            {
                var tb = ldCon.GetAssetTrashBox();
                var tlist = new ILrdTagIDVector();
                // Loops once per originally selected row and always reads index 0. Removing a row
                // from TagList also drops it from SelectedItems, so the next selected row moves to
                // the front.
                for (int idx = selectedItems.Count; idx > 0; idx--)
                {
                    var item = selectedItems[0] as LrdEditBox;
                    tlist.Add((GarsavelTagID)item.Tag);
                    this.TagList.Items.Remove(item);
                }

                // The database delete runs off the UI thread and is not awaited. The ids were
                // gathered first, so the task needs no access to the controls.
                Task.Factory.StartNew(() => tb.DeleteTag(tlist));
                if (UpdateTag != null)
                {
                    // Listeners are notified later on the dispatcher, one call per deleted id.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<ILrdTagIDVector>((tlist) =>
                    {
                        foreach (GarsavelTagID tid in tlist)
                        {
                            UpdateTag.Invoke(tid);
                        }
                    }), tlist);
                }
            }
            catch (ILrdCoreException)
            {
                return;
            }
            catch
            {
                return;
            }
        }

        private void Tag_Loaded(object sender, RoutedEventArgs e)
        {
            // When the index actually changes, selecting the tags entry raises SelectionChanged,
            // which refills the list with the tags that have no category.
            TagList.Items.Clear();
            if (TagIndex != -1)
                this.CategoryName.SelectedIndex = TagIndex;
        }

        /// <summary>
        /// Returns true, marking the click handled, only when the click landed on the row that is
        /// already selected; that row is then passed to its own SetTag. A click on any other row
        /// returns false, so normal selection proceeds.
        /// </summary>
        private bool MouseButtonUp(MouseButtonEventArgs e)
        {
            if (e.Source is not LrdEditBox item)
                return false;

            if (TagList.SelectedValue is not LrdEditBox selectItem)
                return false;

            if (selectItem.GetHashCode() == item.GetHashCode())
            {
                item.SetTag(item);
                return true;
            }
            return false;
        }

        private void LostFocusEvents(object sender, RoutedEventArgs e)
        {
            // sender is the event's original source. Only text boxes are handled, and their Tag is
            // the owning LrdEditBox row.
            if (sender is not TextBox item)
                return;

            // The row, its tag id, the typed text and the old name are read here on the UI thread
            // and handed to the task as its state, so the task never touches the controls.
            GD.TaskStart(Task.Factory.StartNew((arg) =>
            {
                try
                {
                    if (arg is not Tuple<LrdEditBox, GarsavelTagID, string, string> tup)
                        return;

                    string newstring = tup.Item3;
                    // An empty entry keeps the old name, so clearing the text of "Beach" leaves it
                    // "Beach".
                    if (string.IsNullOrEmpty(tup.Item3))
                        newstring = tup.Item4;

                    using (var tag = GD.DB.GetTag(tup.Item2))
                    {
                        string oldstring = tag.GetValue();
                        // Writes only when the text differs from the stored value. If SetValue
                        // reports failure, an error message is queued and the row falls back to
                        // its old name.
                        if (oldstring != newstring)
                        {
                            bool rt = tag.SetValue(newstring);
                            if (!rt)
                            {
                                // 変更に失敗したので表示を元に戻し変更できない旨のダイアログが表示される
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                    LrdCreateMessagebox.createMessagebox(
                                        LrdCreateMessage.ErrorSameTag);
                                }));

                                newstring = tup.Item4;
                            }
                        }
                        else
                            newstring = oldstring;
                    }

                    // データベース更新処理が終了次第Viewを更新する
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<GarsavelTagID>((t) =>
                    {
                        if (UpdateTag != null)
                            UpdateTag.Invoke(t);

                        // Rebuilds the row text from the name and the asset count; "Trip" with 12
                        // assets gives "Trip [12]".
                        tup.Item1.Value = newstring + " [" + tup.Item1.NumberOfAsset.ToString() + "]";
                        tup.Item1.AlbumName = newstring;
                    }), tup.Item2);
                }
                catch (ILrdCoreException)
                {
                    return;
                }
                catch
                {
                    return;
                }
            }, new Tuple<LrdEditBox, GarsavelTagID, string, string>((LrdEditBox)item.Tag, (GarsavelTagID)((LrdEditBox)item.Tag).Tag, item.Text, ((LrdEditBox)item.Tag).AlbumName)));
        }

        private void Tag_unloaded(object sender, RoutedEventArgs e)
        {
            // Disposes the tag id that each row holds. Rows are not removed here, so callers clear
            // TagList afterwards.
            foreach (var item in TagList.Items)
            {
                if (item is not LrdEditBox tagLdlr)
                    continue;
                if (tagLdlr.Tag is GarsavelTagID ID)
                    ID.Dispose();
            }
        }
        private void TagList_SelectedChange(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Lists the chosen category's tags as rows "name [count]"; the plain tags entry (the last
        /// one) lists the tags without a category. Each row holds its own copy of the tag id.
        /// </summary>
        private void TagCateSettng_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The old rows' ids are disposed before the list is cleared, since each row owns its
            // own id.
            Tag_unloaded(sender, e);
            TagList.Items.Clear();
            if (CategoryName.SelectedIndex < 0)
                return;
            try
            {
                // The tags entry queries with an empty category name. Any other index is looked up
                // in a freshly read category list, whose order must match the one the constructor
                // added.
                string category = CategoryName.SelectedIndex == TagIndex ? "" : GD.DB.GetTagCategoryNames()[CategoryName.SelectedIndex];
                using (var creator = GD.DB.GetTagCriteriaCreator())
                using (var cri = creator.Name(category))
                using (var ids = GD.DB.GetTagIDs(cri))
                using (var assetCreator = GD.DB.GetAssetCriteriaCreator())
                {
                    foreach (GarsavelTagID tid in ids)
                    {
                        using (var tag = GD.DB.GetTag(tid))
                        using (var assetCri = assetCreator.TagID(tid))
                        {
                            // The row takes a new id built from tid.id rather than tid itself, and
                            // Tag_unloaded later disposes that copy.
                            var row = new LrdEditBox { Tag = new GarsavelTagID(tid.id), AlbumName = tag.GetValue(), NumberOfAsset = GD.DB.GetCountOfAsset(assetCri) };
                            row.Value = row.AlbumName + " [" + row.NumberOfAsset.ToString() + "]";
                            TagList.Items.Add(row);
                        }
                    }
                }
            }
            catch (ILrdCoreException)
            {
                return;
            }
        }
    }

    public class LrdViewPageVM : ViewModelsBase
    {
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        internal UpdatePriverHandle UpdatePreview = null;
        internal UpdatePreviewHandler? UpdateTree = null;
        internal SetTheNumberOfPageHandler? SetProjectTreeNumber = null;
        public Reactive.Bindings.ReactiveProperty<Visibility> FramelightXLicense { get; private set; } =
         new Reactive.Bindings.ReactiveProperty<Visibility>(Visibility.Visible, Reactive.Bindings.ReactivePropertyMode.Default);
        
        /// <summary>
        /// Starts from the saved ViewPage settings when they exist. Otherwise it keeps the field
        /// defaults: drop frame on, tree shown, 25 projects.
        /// </summary>
        public LrdViewPageVM()
        {
            var data = (Days.LrdGlobalDataName.ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage];
            if (data != null)
            {
                _bDropFrame = data.bDropFrame;
                IsShowEDIUSTree = data.bShowEDIUSTree;
                NumberOfEdiusProject = data.numberEDIUSProject;
            }
            var vm = GD[(LrdConstant.LrdGlobalConst)4138] as MainWindow_VM;
            // The bound element is shown unless the main window model's flag is true, and it is
            // also shown when that model is missing.
            FramelightXLicense.Value = (vm?.FramelightXLicense.Value == true) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Exposes the flag as 0 or 1 for binding. Setting 0 stores false and any other number
        /// stores true, so setting 2 reads back as 1.
        /// </summary>
        public int bDropFrame 
        {
            get
            {
                if (_bDropFrame == true)
                    return 1;
                else
                    return 0;
            }
            set
            {
                if ((value == 0) == true)
                    _bDropFrame = false;
                else
                    _bDropFrame = true;
                OnPropertyChanged("bDropFrame");
            }
        }         
        private bool _bDropFrame = true;

        public ICommand CmdDropDownChange
        {
            get
            {
                // Each read builds a new command object, and execution is always allowed.
                return new LrdUtility.DelegateCommand()
                {
                    ExecuteHandler =
                        (obj) => OnDropDownChange(obj as SelectionChangedEventArgs),
                    CanExecuteHandler = (obj) => true
                };
            }
        }

        private void OnDropDownChange(SelectionChangedEventArgs e)
        {
            if (e.AddedItems[0] is not ComboBoxItem item)
                return;

            // The chosen item's Tag must be bool text such as "True", or bool.Parse throws. The
            // value is saved to the global ViewPage entry, not to this model's own property, and
            // the preview is then asked to refresh.
            bool bDropFrame = bool.Parse((string)item.Tag);
            ((LrdGlobalDataName.ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).bDropFrame = bDropFrame;
            this.UpdatePreview?.Invoke(null);
        }

        public ICommand CmdRemoveProjectTree
        {
            get
            {
                return new LrdUtility.DelegateCommand()
                {
                    ExecuteHandler =
                        (obj) => OnRemoveProjectTree(obj as RoutedEventArgs),
                    CanExecuteHandler = (obj) => true
                };
            }
        }

        private void OnRemoveProjectTree(RoutedEventArgs e)
        {
            if (e.Source is not CheckBox cb)
                return;

            ((LrdGlobalDataName.ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).bShowEDIUSTree = cb.IsChecked.GetValueOrDefault();
            this.UpdateTree?.Invoke();
        }

        public bool IsShowEDIUSTree
        {
            set
            {
                _IsShowEDIUSTree = value;
                OnPropertyChanged("IsShowEDIUSTree");
            }
            get
            {
                return _IsShowEDIUSTree;
            }
        }

        private bool _IsShowEDIUSTree = true;

        public ICommand CmdSelectedProjectNumber
        {
            get
            {
                return new LrdUtility.DelegateCommand()
                {
                    ExecuteHandler =
                        (obj) => OnSelectedProjectNumber(obj as SelectionChangedEventArgs),
                    CanExecuteHandler = (obj) => true
                };
            }
        }

        private void OnSelectedProjectNumber(SelectionChangedEventArgs e)
        {
            if (e.AddedItems[0] is not ComboBoxItem item)
                return;
            // Tag holds the project count as text, so "50" becomes 50, which is saved globally and
            // passed to the tree callback; non-numeric text makes int.Parse throw.
            int number = int.Parse((string)item.Tag);
            ((LrdGlobalDataName.ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).numberEDIUSProject = number;
            this.SetProjectTreeNumber?.Invoke(number);
        }

        public int NumberOfEdiusProject
        {
            set
            {
                _NumberOfEdiusProject = value;
                OnPropertyChanged("NumberOfEdiusProject");
            }
            get
            {
                return _NumberOfEdiusProject;
            }
        }
        private int _NumberOfEdiusProject = 25;

    }

    /// <summary>
    /// Describes one column by its header text, width, template, binding and context menu, each
    /// stored as given.
    /// </summary>
    public class DetailFunction
    {
        public string HeaderName = string.Empty;
        /// <summary>
        /// NaN stands for no width given.
        /// </summary>
        public double DefaultWidth = double.NaN;
        public object? Template = null;
        public Binding? binding = null;
        public ContextMenu? context = null;
        public DetailFunction(string s, double width = double.NaN, object? template = null,Binding? b = null,ContextMenu? menu = null)
        {
            HeaderName = s;
            DefaultWidth = width;
            Template = template;
            binding = b;
            context = menu;
        }
    }
}
