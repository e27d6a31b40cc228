/*
 * Drives a window of ten Ctrl+digit keys. Each key holds tag labels that are put on, or taken off,
 * the assets in `selItems`. Construction starts `InitializeAsync`, which creates the keys,
 * restores saved tag names from the layout settings, fills every key's combo with all tag names
 * read through `GD.DB`, and subscribes so the keys are saved when the window closes. Selection
 * arrives through `SetSelItems` or `SetCurrentSelectedItems` and is read later by `AddTagSub`.
 * `currentTagName` is filled on a worker task and copied into each key's `comboItem` under the
 * same lock, while the commands forward UI events to the private handlers.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Days.ClientApplication
{
    public class TaggingKeyWindowVM : ViewModelsBase
    {
        /// <summary>
        /// Invoked after a tagging pass only when exactly one asset is selected, with a temporary
        /// `LrdAssetID` for that asset that is disposed right after the call.
        /// </summary>
        internal UpdateAssetTagHandler? UpdateTag;
        /// <summary>
        /// Asset ids of the current selection; `InitializeAsync` sets it to null, and `AddTagSub`
        /// skips entries equal to 0.
        /// </summary>
        private ulong[] selItems;
        /// <summary>
        /// の名前リスト。
        /// </summary>
        public List<string> currentTagName = new();
        /// <summary>
        /// While false, `UpdateSelectedClipsTagList` does nothing, and every later change to false
        /// saves the keys through the subscription made in `InitializeAsync`.
        /// </summary>
        public ReactiveProperty<bool> IsOpenTagggingWindow { get; private set; } = new(false);
        public ReactiveProperty<bool?> CheckOwnerChange { get; private set; } = new(false);
        /// <summary>
        /// キーに組み合わせて表示するための
        /// </summary>
        public ObservableCollection<TaggingKeyClass> tagList { get; set; } = new();
        /// <summary>
        /// Holds the two subscriptions made in `InitializeAsync` so the finalizer can dispose them.
        /// </summary>
        private List<IDisposable> dispList = new();
        /// <summary>
        /// 現在選択しているアセットに付与されているタグ
        /// </summary>
        public ObservableCollection<TagLabelClass> CurrentTagList { get; set; } = new();
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Every value is pushed to each key's `KeyButtonEnable`, including the initial true that
        /// `ReactiveProperty` emits on subscribe.
        /// </summary>
        public ReactiveProperty<bool> IsEnabledShortCutKey { get; private set; } = new(true);
        /// <summary>
        /// The order sets which key `AddKey` hands out next: `D1` first through `D9`, then `D0`,
        /// which is shown as "Ctrl + 0".
        /// </summary>
        internal Key[] CanItem = { Key.D1, Key.D2, Key.D3, Key.D4, Key.D5, Key.D6, Key.D7, Key.D8, Key.D9, Key.D0 };
        public ReactiveProperty<bool> IsDelete { get; private set; } = new(false);

        /// <summary>
        /// Reloads the combos only when the window is open and `IsUpdateCombo` is true;
        /// `SetSelItems` passes false, so from there this call returns without work.
        /// </summary>
        public async Task UpdateSelectedClipsTagList(bool IsUpdateCombo = true)
        {
            if (IsOpenTagggingWindow.Value == false) return;
            if (IsUpdateCombo)
            {
                await InitializeTag();
            }
        }

        /// <summary>
        /// With `IsInitialization` set, it asks for ten keys, and `AddKey` stops at ten, so a
        /// repeated initialization adds none.
        /// </summary>
        public async Task SetSelItems(ulong[] arg, bool IsInitialization = false)
        {
            selItems = arg;
            if (IsInitialization)
            {
                for (int i = 0; i < 10; i++) AddKey();
            }

            await UpdateSelectedClipsTagList(false);
        }

        /// <summary>
        /// Creates the ten keys and reads the tag names (InitializeAsync).
        /// </summary>
        public TaggingKeyWindowVM()
        {
            // The task is discarded, but while the window is closed `SetSelItems` finishes
            // synchronously. As a result, the ten keys and their restored labels exist before the
            // constructor returns, while the combos are filled once `InitializeTag` completes.
            _ = InitializeAsync();
        }

        /// <summary>
        /// The subscription from InitializeAsync is released only when this object is finalized.
        /// </summary>
        ~TaggingKeyWindowVM()
        {
            foreach (var item in dispList) item?.Dispose();
        }

        public async Task InitializeTag()
        {
            // The name criteria built from "" together with the descending order setting supply
            // the tag ids; the method name is passed to `GD.TaskStart` alongside the task.
            await GD.TaskStart(Task.Factory.StartNew(() =>
            {
                if (GD.DB == null) return;
                lock (currentTagName)
                {
                    using (var n1 = GD.DB.GetTagCriteriaCreator())
                    using (var n2 = n1.Name(""))
                    using (var tag_ids = GD.DB.GetTagIDs(n2, LrdAssetTagOrderSetting.LrdAssetTagOrderSettingID_Descending))
                    {
                        // Cleared inside the lock so a reload replaces the list instead of
                        // appending to the last one.
                        currentTagName.Clear();
                        foreach (var item in tag_ids)
                        {
                            using (var assetTag = GD.DB.GetTag(item))
                            {
                                currentTagName.Add(assetTag.GetValue());
                            }
                        }
                    }
                }
            }), MethodBase.GetCurrentMethod().Name);
            // Runs after the worker task has been awaited; `comboItem` has collection
            // synchronization enabled in the `TaggingKeyClass` constructor, so it can be refilled
            // from whichever thread resumes here.
            foreach (var KeyClass in tagList)
            {
                KeyClass.comboItem.Clear();
                lock (currentTagName)
                {
                    foreach (var item in currentTagName)
                    {
                        KeyClass.comboItem.Add(new ComboItemClass(item));
                    }
                }
            }
        }

        /// <summary>
        /// Each getter builds a new `DelegateCommand` whose `CanExecute` is always true, as do the
        /// other commands below.
        /// </summary>
        public ICommand AddKeyBindingCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        ShowCombobox(obj as RoutedEventArgs);
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        public ICommand ShortCutForAddTagCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        ShortCutAddTag(obj as string);
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        public ICommand KeyDownForAddTagCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        KeyDownAddTag(obj as RoutedEventArgs);
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        /// <summary>
        /// Expects a `Tuple` of the key and the clicked tag name. For example, if the key already
        /// shows labels "A" and "B", clicking "B" adds nothing and leaves the dropdown open, while
        /// clicking "C" adds a label and closes it. Any exception is swallowed.
        /// </summary>
        public ICommand ComboItemClickCommnad
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        try
                        {
                            var TaggingClass = obj as Tuple<object, object>;
                            TaggingKeyClass? taggingClass = TaggingClass.Item1 as TaggingKeyClass;
                            if (taggingClass != null)
                            {
                                string tagName = TaggingClass.Item2 as string;
                                int icnt = taggingClass.CurrentTagList.OfType<LrdTagLabelVm>().Where(p => p.TagText.Value == tagName).Count();
                                if (icnt == 0)
                                {
                                    LrdTagLabelVm vm = new()
                                    {
                                    };
                                    vm.TagText.Value = tagName;
                                    vm.wrapList = taggingClass.CurrentTagList;
                                    // The handler later drops this label if its text is empty or
                                    // duplicated on the same key.
                                    vm.UpdateWrappanelView = new(taggingClass.FindTagIDTextBoxOperation);
                                    taggingClass.CurrentTagList.Add(vm);

                                    taggingClass.IsDropDownOpen.Value = false;
                                }
                            }
                        }
                        catch
                        {
                        }
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        /// <summary>
        /// First re-enables every combo item, then disables the names the key already shows, so
        /// only tags not yet on the key can be picked.
        /// </summary>
        public ICommand cmdOpenPopup
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        TaggingKeyClass tag = obj as TaggingKeyClass;
                        // The assignment expression yields true, so `All` never stops early and
                        // visits every item.
                        _ = tag.comboItem.All(p => p.IsEnabled.Value = true);
                        var ExtList = tag.comboItem.Select(p => p.Name.Value)
                            .Intersect(tag.CurrentTagList.OfType<LrdTagLabelVm>().Select(p => p.TagText.Value));


                        foreach (var it in ExtList)
                        {
                            // Each name comes from intersecting with the combo's own names, so a
                            // matching item is found.
                            var data = tag.comboItem.FirstOrDefault(p => p.Name.Value == it);
                            data.IsEnabled.Value = false;
                        }
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        /// <summary>
        /// Adds an empty label to the key whose `WrapPanel` or `Border` was clicked. It does
        /// nothing while any key already holds an `LrdAutoCompleteBox`, or when the click came from
        /// an `LrdTagLabel2`.
        /// </summary>
        public ICommand cmdNewTag
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        try
                        {
                            var taglist_exist = tagList.Where(p => p.CurrentTagList.OfType<LrdAutoCompleteBox>().Count() > 0);
                            if (taglist_exist != null && taglist_exist.Count() != 0) return;
                            var rooted = obj as RoutedEventArgs;
                            if (rooted.Source is LrdTagLabel2) return;
                            var wplist = rooted.Source as System.Windows.Controls.WrapPanel;
                            if (wplist != null)
                            {
                                TaggingKeyClass? taggingClass = wplist.DataContext as TaggingKeyClass;
                                if (taggingClass != null)
                                {
                                    LrdTagLabelVm vm = new()
                                    {
                                    };
                                    vm.wrapList = taggingClass.CurrentTagList;
                                    // The `+` combines with any handler the new view model already
                                    // has, rather than replacing it.
                                    vm.UpdateWrappanelView = vm.UpdateWrappanelView + new UpdateWrappanelViewHnadler(taggingClass.FindTagIDTextBoxOperation);
                                    taggingClass.CurrentTagList.Add(vm);
                                }
                            }
                            else
                            {
                                var border = rooted.Source as System.Windows.Controls.Border;
                                if (border != null)
                                {
                                    TaggingKeyClass? taggingClass = border.DataContext as TaggingKeyClass;
                                    if (taggingClass != null)
                                    {
                                        LrdTagLabelVm vm = new()
                                        {
                                        };
                                        vm.wrapList = taggingClass.CurrentTagList;
                                        vm.UpdateWrappanelView = vm.UpdateWrappanelView + new UpdateWrappanelViewHnadler(taggingClass.FindTagIDTextBoxOperation);
                                        taggingClass.CurrentTagList.Add(vm);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        public ICommand cmdCloseCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    ExecuteHandler = (obj) =>
                    {
                        // Setting this to false triggers the save subscription from
                        // `InitializeAsync`.
                        IsOpenTagggingWindow.Value = false;
                    },
                    CanExecuteHandler = (obj) => { return true; }
                };
            }
        }

        /// <summary>
        /// Ctrl + Key
        /// </summary>
        /// <param name="key"></param>
        private void ShortCutAddTag(string key)
        {
            // Matches on the display text, so the argument must look like "Ctrl + 3".
            var data = tagList.FirstOrDefault(p => p.BindKey.Value == key);
            if (data == null) return;
            AddTagSub(data);
        }

        private void ShortCutAddTag2(Key key)
        {
            // Matches on the `Key` value itself, e.g. `Key.D3` finds the key labelled "Ctrl + 3".
            var data = tagList.FirstOrDefault(p => p._Bindkey.Value == key);
            if (data == null) return;
            AddTagSub(data);
        }

        /// <summary>
        /// Opens the dropdown of the key whose button raised the event; anything other than a
        /// `Button` with a `TaggingKeyClass` context is ignored.
        /// </summary>
        private void ShowCombobox(RoutedEventArgs e)
        {
            try
            {
                var button = e?.Source as System.Windows.Controls.Button;
                if (button == null) return;
                var data = button.DataContext as TaggingKeyClass;
                if (data == null) return;
                data.IsDropDownOpen.Value = true;
            }
            catch
            {
            }
        }

        internal void KeyDownAddTag(RoutedEventArgs e)
        {
            // No tagging happens without a non-empty selection.
            if (selItems == null || selItems.Count() == 0) return;
            var button = e?.Source as System.Windows.Controls.Button;
            if (button == null) return;
            var data = button.DataContext as TaggingKeyClass;
            AddTagSub(data);
        }

        /// <summary>
        /// Applies all of one key's tags to the selection as a toggle. If every selected asset
        /// already carries at least one of the key's tags, all of those tags are removed from every
        /// selected asset; otherwise all of them are added. Afterwards it refreshes the shown
        /// items, notifies `UpdateTag` for a single selection, and reloads the combos.
        /// </summary>
        private async void AddTagSub(TaggingKeyClass? dat)
        {
            var vec = new ILrdAssetIDVector();
            var tagVec = new ILrdTagIDVector();
            try
            {
                var code = GD[LrdGlobalConst.CurrentSideBarItem];
                // Nothing is tagged while the current sidebar item is `Tagging`.
                if (code != null && (LrdCurrentSideBar)code == LrdCurrentSideBar.Tagging) return;
                string mode = "add";

                if (selItems != null)
                {
                    foreach (var iid in selItems)
                    {
                        // Ids of 0 are left out, so `vec.Count` can be smaller than
                        // `selItems.Length`.
                        if (iid != 0) vec.Add(new LrdAssetID(iid));
                    }
                }

                foreach (var tid in dat?.CurrentTagList)
                {
                    // Each label's text becomes a tag id through `FindTagID`, which calls
                    // `GD.DB.CreateTag` with that name.
                    var uid = FindTagID((tid as LrdTagLabelVm).TagText.Value);
                    using var o = new GarsavelTagID(uid);
                    tagVec.Add(o);
                }

                // Finds the selected assets that carry any of the key's tags (`Or`). For example,
                // with three selected assets and tags A and B, where assets 1 and 2 have A and
                // asset 3 has B, three ids match and the mode becomes "delete". If asset 3 had
                // neither tag, only two would match, so A and B are added to all three.
                using (var creator = GD.DB.GetAssetCriteriaCreator())
                using (var astCri = creator.AssetIDs(vec))
                using (var tagCri = creator.TagIDs(tagVec, LrdArrayOperatorType.LrdArrayOperatorOr))
                using (var cri = creator.And(astCri, tagCri))
                using (var aids = GD.DB.GetAssetIDs(cri))
                {
                    var ic = aids.Intersect(vec);
                    if (ic.Count() == vec.Count) mode = "delete";
                }

                foreach (var id in tagVec)
                {
                    using var tag = GD.DB.GetTag(id);

                    if (mode == "delete") tag.RemoveAssets(vec);
                    else tag.AddAssets(vec);
                    // Loaded image items for the selection re-read their user tags so the display
                    // follows the change.
                    var items = GD.PL?.FindItem(vec);
                    if (items != null)
                    {
                        foreach (ImageFile item in items)
                        {
                            item.UpdateUserTags();
                        }
                    }
                    foreach (var iiid in vec) iiid.Dispose();
                }

                if (selItems != null && IsOpenTagggingWindow.Value == true)
                    await SetSelItems(selItems);
                if (selItems != null && selItems.Count() == 1)
                {
                    // The temporary id is disposed as soon as the callback returns.
                    using (var aid = new LrdAssetID(selItems[0])) UpdateTag?.Invoke(aid);
                }
                // Reloads tag names so the combos show the tags as they are stored after this
                // pass.
                await InitializeTag();
            }
            catch
            {
            }
            finally
            {
                // Both vectors are disposed even when an exception was swallowed above.
                vec?.Dispose();
                tagVec?.Dispose();
            }
        }

        internal void AddKey()
        {
            // Besides capping the count, this keeps `CanAdditionalKey` from calling `First` on an
            // empty sequence once all ten keys are taken.
            if (tagList.Count == 10) return;
            var ad = new TaggingKeyClass();
            var s = CanAdditionalKey();
            _ = ad._Bindkey.Value = s;

            // `Key.D3.ToString()` is "D3", so stripping "D" gives "3" and the label "Ctrl + 3".
            var numkey = s.ToString().Replace("D", "");
            ad.BindKey.Value = "Ctrl + " + numkey;

            int num;
            _ = int.TryParse(numkey, out num);

            tagList.Add(ad);
        }

        /// <summary>
        /// キー組み合わせデータ作成
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, List<string>> GetTaggingKeyClassInfomation()
        {
            // Maps each key's digit to its non-empty label texts; for example, key `D0` holding
            // labels "A" and "" yields {0: ["A"]}. The digits are unique because `AddKey` never
            // reuses a key, so `Add` does not meet a duplicate.
            var OtamesiData = new Dictionary<int, List<string>>();
            foreach (TaggingKeyClass Item in tagList)
            {
                string Id = Item._Bindkey.Value.ToString().Replace("D", "");
                int.TryParse(Id, out int Value);
                List<string> TagNames = new List<string>();
                foreach (var ComboItem in Item.CurrentTagList.OfType<LrdTagLabelVm>())
                {
                    if (!string.IsNullOrEmpty(ComboItem.TagText.Value))
                        TagNames.Add(ComboItem.TagText.Value);
                }
                // 作られただけで、タグ付けされていなければデータ保存しない。
                if (TagNames.Count() != 0)
                    OtamesiData.Add(Value, TagNames);
            }
            return OtamesiData;
        }

        /// <summary>
        /// Puts the tag names saved for each key (LayoutSetting.TaggingKeys, by digit) back on the keys.
        /// </summary>
        private void LoadTaggingKeys()
        {
            // Uses the same digit numbering as `GetTaggingKeyClassInfomation`, so each saved list
            // returns to the key it came from; labels are appended, not merged.
            var saved = (GD[LrdGlobalConst.LayoutSetting] as LayoutSetting)?.TaggingKeys;
            if (saved == null) return;
            foreach (TaggingKeyClass key in tagList)
            {
                int.TryParse(key._Bindkey.Value.ToString().Replace("D", ""), out int number);
                if (!saved.TryGetValue(number, out List<string> names)) continue;
                foreach (var name in names)
                {
                    LrdTagLabelVm vm = new();
                    vm.TagText.Value = name;
                    vm.wrapList = key.CurrentTagList;
                    vm.UpdateWrappanelView = new(key.FindTagIDTextBoxOperation);
                    key.CurrentTagList.Add(vm);
                }
            }
        }

        /// <summary>
        /// Stores the current key data in the layout setting object and then writes the settings
        /// out through `LrdSerialize.SaveXml`.
        /// </summary>
        private void SaveTaggingKeys()
        {
            if (GD[LrdGlobalConst.LayoutSetting] is not LayoutSetting layout) return;
            layout.TaggingKeys = GetTaggingKeyClassInfomation();
            _ = new LrdSerialize().SaveXml();
        }

        /// <summary>
        /// Returns the first key in `CanItem` order that no existing key uses.
        /// </summary>
        Key CanAdditionalKey()
        {
            var ct = from item in tagList select item._Bindkey.Value;
            var src = CanItem.Except(ct);
            return src.First();
        }

        /// <summary>
        /// [<seealso cref="TagControl"/>]を参照されたし
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ulong FindTagID(string name)
        {
            // Calls `CreateTag` with an empty asset vector; both objects are disposed after the id
            // is read.
            using var vec = new ILrdAssetIDVector();
            using var tag = GD.DB.CreateTag("", name, vec);
            return tag.id;
        }

        /// <summary>
        /// A null selection is ignored, so the previous `selItems` stays in place.
        /// </summary>
        public async void SetCurrentSelectedItems(ulong[] ifiles)
        {
            if (ifiles == null) return;
            await SetSelItems(ifiles);
        }

        public void RaiseEvent(Key key)
        {
            ShortCutAddTag2(key);
        }

        private async Task InitializeAsync()
        {
            // The keys must exist before `LoadTaggingKeys` and `InitializeTag` run, because both
            // of them loop over `tagList`.
            await SetSelItems(null, true);
            LoadTaggingKeys();
            await InitializeTag();

            // The keys' tags are kept in the layout settings each time the window closes.
            dispList.Add(IsOpenTagggingWindow.Skip(1).Where(p => !p).Subscribe(p => SaveTaggingKeys()));

            dispList.Add(IsEnabledShortCutKey.Subscribe(p =>
            {
                foreach (TaggingKeyClass item in tagList)
                {
                    item.KeyButtonEnable.Value = p;
                }
            }));
        }
    }

    /// <summary>
    /// One shortcut key: its bound `Key` and display text, the labels it applies (`CurrentTagList`,
    /// which may also hold other controls), and the combo of every known tag name.
    /// </summary>
    public class TaggingKeyClass : ViewModelsBase
    {
        public ObservableCollection<object> CurrentTagList { get; set; } = new ObservableCollection<object>();
        public ReactiveProperty<Visibility> ComboVisible { get; set; } = new(Visibility.Collapsed);
        public ReactiveProperty<string> BindKey { get; private set; } = new();
        public ReactiveProperty<string> NewTagName { get; private set; } = new();

        public ReactiveProperty<bool> KeyButtonEnable { get; private set; } = new(true);
        public ReactiveProperty<Key> _Bindkey { get; private set; } = new(Key.None);
        public ReactiveProperty<ModifierKeys> _ModKey { get; private set; } = new(ModifierKeys.Control);
        public ReactiveProperty<bool> IsDropDownOpen { get; private set; } = new(false);
        public ulong _TagID = 0;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        public ObservableCollection<ComboItemClass> comboItem { get; set; } = new();

        public TaggingKeyClass()
        {
            // 複数スレッドから触られるので明示的に同期する。
            BindingOperations.EnableCollectionSynchronization(comboItem, new object());
        }

        /// <summary>
        /// Removes a label whose text is empty, or whose text is shared with another entry
        /// (compared by `GetHashCode`). For example, with "A" already present, a second label typed
        /// as "A" is removed. Exceptions are swallowed.
        /// </summary>
        internal void FindTagIDTextBoxOperation(LrdTagLabelVm vm)
        {
            try
            {
                if (vm == null) return;
                lock (CurrentTagList)
                {
                    if (string.IsNullOrEmpty(vm.TagText.Value))
                    {
                        CurrentTagList.Remove(vm);
                        return;
                    }
                    var con = CurrentTagList.Where(p => (p as LrdTagLabelVm).TagText.Value == vm.TagText.Value);
                    if ((con.Count() == 1 && con.ElementAt(0).GetHashCode() != vm.GetHashCode()) || con.Count() > 1)
                    {
                        CurrentTagList.Remove(vm);
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works the same as `TaggingKeyWindowVM.FindTagID`.
        /// </summary>
        public ulong FindTagID(string name)
        {
            using (var vec = new ILrdAssetIDVector())
            using (var tag = GD.DB.CreateTag("", name, vec))
            {
                return tag.id;
            }
        }
    }

    public class TagLabelClass : ViewModelsBase
    {
        public ReactiveProperty<string> Name { get; private set; } = new();
        public ReactiveProperty<DoubleCollection> StrokeDash { get; private set; } = new();
        public ulong TagID = 0;
        public bool isShared = false;

        /// <summary>
        /// Unshared tags get a dash pattern of {2}, while shared ones keep a null `StrokeDash`,
        /// meaning no dash pattern.
        /// </summary>
        public TagLabelClass(string name, bool IsShared)
        {
            Name.Value = name;
            isShared = IsShared;
            StrokeDash.Value = null;
            if (!IsShared) StrokeDash.Value = new DoubleCollection { 2 };
        }
    }

    /// <summary>
    /// One entry in a key's combo; `cmdOpenPopup` clears `IsEnabled` for names the key already
    /// shows.
    /// </summary>
    public class ComboItemClass : ViewModelsBase
    {
        public ReactiveProperty<string> Name { get; private set; } = new();
        public ReactiveProperty<bool> IsEnabled { get; private set; } = new(true);

        public ComboItemClass() : base()
        {
        }

        public ComboItemClass(string str) : base()
        {
            Name.Value = str;
        }
    }
}
