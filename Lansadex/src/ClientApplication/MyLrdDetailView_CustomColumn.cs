/*
 * Backs a column chooser for the detail view with two lists: SelectedList holds the shown columns
 * in display order and AllList holds the remaining ones. CreateItems fills both from the internal
 * item lists and stores the detail view model, which ResetList later asks for the open side
 * panel's default columns, so CreateItems must run first. The move commands shift selected entries
 * between the lists in three steps: they insert blank placeholder rows, wait 300 ms, then write
 * the real entries into those slots. isMoving keeps a second move from starting meanwhile.
 * Reactive subscriptions made in the constructor drive the button states until PostProc disposes
 * them.
 */
using Days.LrdGlobalDataName;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Days.LrdConstant;
using System.Collections.ObjectModel;
using System.Collections;
using Reactive.Bindings;
using System.Windows.Input;
using Newtonsoft.Json;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// One row of either list: a column ID with its display name, both reactive so they can be
    /// bound; an instance with neither set serves as the blank placeholder row during moves.
    /// </summary>
    public class IDAndString
    {
        public ReactiveProperty<LrdDetailColumnID> id { get; private set; } = new ReactiveProperty<LrdDetailColumnID>();
        public ReactiveProperty<string> name { get; private set; } = new ReactiveProperty<string>(string.Empty);
        /// <summary>
        /// Set for Mut_Code and FileName in CreateItems and ResetList; MoveRightToLeft leaves such
        /// rows in place, and the remove button is disabled while one is the current item.
        /// </summary>
        public bool CannotRemove = false;
    }
    public class LrdDetailViewColumnSeelctionWindowVm : ViewModelsBase
    {
        /// <summary>
        /// selectItems, allItems and ExceptList are filled before CreateItems runs, and their
        /// entries are read as KeyValuePair&lt;LrdDetailColumnID, string&gt;; AllList gets allItems
        /// minus the other two.
        /// </summary>
        internal List<object> selectItems;
        internal List<object> allItems;
        internal List<object> ExceptList;
        public ObservableCollection<IDAndString> SelectedList { get; set; } = new ObservableCollection<IDAndString>();
        public ObservableCollection<IDAndString> AllList { get; set; } = new ObservableCollection<IDAndString>();
        /// <summary>
        /// The setter replaces the whole list and raises change notification; the move methods also
        /// clear and refill whichever instance is current.
        /// </summary>
        private IList<IDAndString> _Current_SelectedItems = new ObservableCollection<IDAndString>();
        public IList<IDAndString> Current_SelectedItems { get => _Current_SelectedItems; set { _Current_SelectedItems = value; OnPropertyChanged(nameof(Current_SelectedItems)); } }
        private IList<IDAndString> _All_SelectedItems = new ObservableCollection<IDAndString>();
        public IList<IDAndString> All_SelectedItems { get => _All_SelectedItems; set { _All_SelectedItems = value; OnPropertyChanged(nameof(All_SelectedItems)); } }

        public ReactiveProperty<bool> IsFocuesd_CurrentList { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsFocuesd_AllList { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> UpDownButtonEnable { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> RemoveButtonEnable { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> AllBorderColor { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<object> CurrentSelectedItem { get; set; } = new ReactiveProperty<object>();
        /// <summary>
        /// Subscriptions made in the constructor, kept so PostProc can dispose them.
        /// </summary>
        private List<IDisposable> diposeObject = new List<IDisposable>();
        private bool _IsActiveAnimation = true;
        /// <summary>
        /// Stored by CreateItems; ResetList uses it to find the open side panel and that panel's
        /// default columns.
        /// </summary>
        private LrdDetailViewThumbanil_VM dvvm = null;
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        public LrdDetailViewColumnSeelctionWindowVm()
        {
            // Both focus handlers write UpDownButtonEnable, so the last focus change decides it:
            // up and down are enabled only while the current-column list has focus, matching the
            // guard in ListDownToUp and ListUpToDown.
            diposeObject.Add(IsFocuesd_AllList.Subscribe((p) => { if (p) UpDownButtonEnable.Value = false; else UpDownButtonEnable.Value = true; }));
            diposeObject.Add(IsFocuesd_CurrentList.Subscribe((p) => { if (p) UpDownButtonEnable.Value = true; else UpDownButtonEnable.Value = false; }));
            diposeObject.Add(CurrentSelectedItem.Subscribe((p) =>
                                                            {
                                                                // Remove is disabled for a required column, or when
                                                                // only one column is left so the last one cannot be
                                                                // taken out; any other item, or no item, enables it.
                                                                if ((p as IDAndString)?.CannotRemove == true)
                                                                    RemoveButtonEnable.Value = false;
                                                                else if (SelectedList.Count == 1)
                                                                    RemoveButtonEnable.Value = false;
                                                                else
                                                                    RemoveButtonEnable.Value = true;
                                                            }));
        }

        /// <summary>
        /// Call when the window is done with this view model; afterwards focus and selection
        /// changes no longer update the button flags.
        /// </summary>
        public void PostProc()
        {
            foreach (var d in diposeObject)
                d.Dispose();
        }
        private bool isMoving = false;      // 二重移動防止のためのフラグ
        /// <summary>
        /// Rebuilds both lists from scratch; an entry whose building throws InvalidCastException is
        /// skipped without notice.
        /// </summary>
        internal void CreateItems(LrdDetailViewThumbanil_VM _dvvm)
        {
            dvvm = _dvvm;
            SelectedList.Clear();
            foreach (var p in selectItems)
            {
                try
                {
                    IDAndString ids = new IDAndString();
                    var kv = p as KeyValuePair<LrdDetailColumnID, string>?;
                    ids.id.Value = kv.Value.Key;
                    ids.name.Value = kv == null ? default : kv.Value.Value;
                    // Only these two IDs are marked required; every other column can be moved out.
                    if (ids.id.Value == LrdDetailColumnID.Mut_Code || ids.id.Value == LrdDetailColumnID.FileName)
                        ids.CannotRemove = true;
                    SelectedList.Add(ids);
                }
                catch (InvalidCastException)
                {
                }
            }

            // The initial remove state depends only on the count: a single column disables
            // removal.
            if (SelectedList.Count == 1)
                RemoveButtonEnable.Value = false;
            else
                RemoveButtonEnable.Value = true;

            AllList.Clear();
            // Except compares the boxed pairs by value and also drops duplicate entries of
            // allItems, so each available column appears once, in the order of allItems.
            var p_AllList = allItems.Except(selectItems).Except(ExceptList);

            foreach (var p in p_AllList)
            {
                try
                {
                    IDAndString ids = new IDAndString();
                    var kv = p as KeyValuePair<LrdDetailColumnID, string>?;
                    ids.id.Value = kv.Value.Key;
                    ids.name.Value = kv == null ? default : kv.Value.Value;

                    // Columns with no display name are not offered in AllList.
                    if (string.IsNullOrEmpty(ids.name.Value))
                    {
                        continue;
                    }
                    AllList.Add(ids);
                }
                catch (InvalidCastException)
                {
                }
            }
        }

        /// <summary>
        /// Each getter returns a new, always executable command; the guards live in the methods it
        /// calls.
        /// </summary>
        public ICommand ListMoveLeftToRightCommand
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = (obj) => MoveLeftToRight(),
                    CanExecuteHandler = (obj) => true
                };
            }
        }

        public ICommand ListMoveRightToLeftCommand
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = (obj) => MoveRightToLeft(),
                    CanExecuteHandler = (obj) => true
                };
            }
            set { }
        }

        public ICommand ListDownToUpCommand
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = (obj) => ListDownToUp(),
                    CanExecuteHandler = (obj) => true
                };
            }
        }
        public ICommand ListUpToDownCommand
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = (obj) => ListUpToDown(),
                    CanExecuteHandler = (obj) => true
                };
            }
        }
        /// <summary>
        /// Scratch list shared by all four move methods; each overwrites it before use.
        /// </summary>
        private List<IDAndString> moveData = null;
        /// <summary>
        /// Moves the selected current columns up one place each, starting from the topmost so items
        /// do not overtake one another. Example: selections at indices 2 and 3 end at 1 and 2;
        /// selections at 0 and 3 move nothing, because the item already at the top ends the loop.
        /// </summary>
        private void ListDownToUp()
        {
            if (!IsFocuesd_CurrentList.Value)
                return;
            var items = Current_SelectedItems;
            if (items.Count == 0)
                return;
            moveData = items.Select(p => new { K = SelectedList.IndexOf(p), P = p }).OrderBy(p => p.K).Select(p => p.P).ToList(); //選択された順番を保証させる為
            foreach (var item in moveData)
            {
                int index = 0;
                index = SelectedList.IndexOf(item) - 1;
                if (!(index > -1))
                    break;
                SelectedList.Move(index + 1, index);
            }
        }

        /// <summary>
        /// Mirror of ListDownToUp: the walk starts at the bottommost selected item and each item
        /// moves down one. Example: with five columns and selections at 3 and 4, the item at 4 has
        /// no slot below, so the loop ends and neither moves.
        /// </summary>
        private void ListUpToDown()
        {
            if (!IsFocuesd_CurrentList.Value)
                return;
            var items = Current_SelectedItems;
            if (items.Count == 0)
                return;

            moveData = items.Select(p => new { K = SelectedList.IndexOf(p), P = p }).OrderBy(p => p.K).Select(p => p.P).ToList(); //選択された順番を保証させる為
            moveData.Reverse();
            foreach (var item in moveData)
            {
                int index = 0;
                index = SelectedList.IndexOf(item) + 1;
                if  ((index==-1)|| (!(index < SelectedList.Count)))
                    break;
                SelectedList.Move(index - 1, index);
            }
        }

        /// <summary>
        /// Current内の項目(ID＿FilePath以外)をAllに移動し選択状態を消す
        /// </summary>
        internal async void MoveRightToLeft()
        {
            // isMoving rejects a second move while this one awaits its delay; the finally resets
            // it even when the body returns early or throws, and any exception is swallowed.
            if (isMoving) return;
            isMoving = true;
            try
            {
                var items = Current_SelectedItems;
                if (items.Count == 0) return;
                moveData = items.Where(p => !p.CannotRemove).ToList();      // 移動先での動作フラッシュとリンクしている
                // Example: if every selected column is removable and all of them are selected, the
                // last one in the selection stays behind.
                if (moveData.Count == SelectedList.Count)
                    moveData.Remove(moveData.Last());   // 現在使われていない項目[カラムが無い状態]になるケースへの対処
                var _AllList = AllList.ToList();
                // Target positions come from merging the moving rows into AllList and sorting by
                // name, so moved columns land in name order.
                _AllList = _AllList.Concat(moveData).OrderBy(p => p.name.Value).ToList();

                // Working in ascending target index lets each placeholder go straight to its final
                // index, because earlier inserts have already shifted what follows. Example:
                // AllList [B, D] receiving [C, A] merges to [A, B, C, D]; placeholders go to 0
                // then 2, giving [_, B, _, D], and after the delay A and C fill those slots.
                var tmp = moveData.Select(p => new { K = _AllList.IndexOf(p), P = p }).OrderBy(p => p.K).Select(p => p.P).ToList();

                // (index, value)を作る
                var insertPlan = new List<KeyValuePair<int, IDAndString>>();
                foreach (var item in tmp)
                {
                    int index = _AllList.IndexOf(item);
                    insertPlan.Add(new KeyValuePair<int, IDAndString>(index, item));
                    // 空コンテナ挿入
                    var dummy = new IDAndString();
                    AllList.Insert(index, dummy);
                }

                // 挿入完了時のSTDDがわかるようにタイマーをかける
                await Task.Delay(300);

                // Each real row replaces its placeholder by index and leaves SelectedList in the
                // same step.
                foreach (var item in insertPlan)
                {
                    SelectedList.Remove(item.Value);
                    AllList[item.Key] = item.Value;
                }
                // The moved rows become the selection in AllList.
                All_SelectedItems.Clear();
                foreach (var ii in tmp)
                    All_SelectedItems.Add(ii);

                // This only disables; enabling again happens through CurrentSelectedItem or
                // MoveLeftToRight.
                if (SelectedList.Count == 1)
                    RemoveButtonEnable.Value = false;
            }
            catch
            {
            }
            finally
            {
                isMoving = false;
            }
        }

        /// <summary>
        /// Moves the AllList selection into SelectedList above the first entry of
        /// Current_SelectedItems, or at the top when nothing is selected there or that entry is not
        /// found; it is guarded and swallows errors in the same way as MoveRightToLeft.
        /// </summary>
        private async void MoveLeftToRight()
        {
            if (isMoving) return;
            isMoving = true;
            try
            {
                var items = All_SelectedItems;
                if (items.Count == 0)
                    return;

                // Rows are ordered by AllList position and then reversed, so the loop below fills
                // the placeholder slots from the bottom up and keeps the AllList order.
                moveData= items.Select(p => new { P = p, I = AllList.IndexOf(p) }).OrderBy(p => p.I).Select(p => p.P).ToList();
                moveData.Reverse();

                int index = 0;
                if (Current_SelectedItems.Count > 0)
                {
                    index = SelectedList.IndexOf(Current_SelectedItems[0]);
                    if (index == -1) index = 0;
                }

                List<IDAndString> addedList = new List<IDAndString>();
                foreach (var i in moveData)
                {
                    var dummy = new IDAndString();
                    SelectedList.Insert(index, dummy);
                }
                await Task.Delay(300);
                // Example: rows X (AllList index 1) and Y (index 4) going in at 2: moveData is [Y,
                // X], two placeholders sit at 2 and 3, index starts at 3, Y fills 3 and X fills 2.
                index = index + moveData.Count - 1;
                foreach (var i in moveData)
                {
                    AllList.Remove(i);
                    
                    SelectedList[index] = i;
                    addedList.Add(SelectedList[index--]);
                }

                // Moving focus to the current list also enables up and down through the
                // constructor subscriptions, and the new rows become its selection.
                IsFocuesd_AllList.Value = false;
                IsFocuesd_CurrentList.Value = true;

                Current_SelectedItems.Clear();
                foreach (var ii in addedList)
                    Current_SelectedItems.Add(ii);


                // With more than one column present, removal is possible again.
                if (SelectedList.Count > 1)
                    RemoveButtonEnable.Value = true;
            }
            catch
            {
            }
            finally
            {
                isMoving = false;
            }
        }

        public ICommand ListResetCommand
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = (obj) => ResetList(),
                    CanExecuteHandler = (obj) => true
                };
            }
        }


        /// <summary>
        /// Restores the open panel's default column set in that set's order and returns every other
        /// column to AllList sorted by name.
        /// </summary>
        private void ResetList()
        {
            // This runs on the UI thread, so the bound collections are changed where the view reads them.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                IsActiveAnimation = false;//アニメーションをOFFにして再構築を実現する

                var _AllList = AllList.ToList();
                foreach (var p in SelectedList)
                {
                    _AllList.Add(p);
                }
                // The default column set depends on which side panel is open; every panel that
                // GetCurretnSidebarItemForDetail reports has one.
                var cu = dvvm.GetCurretnSidebarItemForDetail();//現在表示しているアイテムはどれか
                List<LrdDetailColumnID> cur_default = null;
                // Library, Trash and Import share cIdDefault; Duplicate, VideoEdit and System each
                // have their own list.
                if (cu == LrdDetail_CurrentSideBar.Library)
                    cur_default = dvvm.cIdDefault;
                else if (cu == LrdDetail_CurrentSideBar.Duplicate)
                    cur_default = dvvm.cIDDuplicate;
                else if (cu == LrdDetail_CurrentSideBar.Trash)
                    cur_default = dvvm.cIdDefault;
                else if (cu == LrdDetail_CurrentSideBar.Import)
                    cur_default = dvvm.cIdDefault;
                else if (cu == LrdDetail_CurrentSideBar.VideoEdit)
                    cur_default = dvvm.cIDEdit;
                else if (cu == LrdDetail_CurrentSideBar.System)
                    cur_default = dvvm.cIDDevice;
                var _AllList2 = _AllList.OrderBy(p => p.name.Value).ToList();

                var _SelectedList2 = new List<IDAndString>();
                // Default IDs with no matching row are skipped, and each match is taken out of the
                // remainder so it appears only once.
                foreach (var kv in cur_default)
                {
                    var d = _AllList2.FirstOrDefault(p => p.id.Value == kv);
                    if (d != null)
                    {
                        _AllList2.Remove(d);
                        _SelectedList2.Add(d);
                    }
                }
                AllList.Clear();
                SelectedList.Clear();
                // New instances are created, so CannotRemove is set again for the required
                // columns.
                foreach (var p in _SelectedList2)
                {
                    IDAndString ids = new IDAndString();
                      ids.name.Value = p.name.Value;
                       ids.id.Value=p.id.Value;
                    if (ids.id.Value == LrdDetailColumnID.Mut_Code || ids.id.Value == LrdDetailColumnID.FileName)
                        ids.CannotRemove = true;
                    SelectedList.Add(ids);
                }
                // The remainder keeps the name order of _AllList2.
                foreach (var p in _AllList2)
                {
                    IDAndString ids = new IDAndString();
                     ids.name.Value = p.name.Value;
                    ids.id.Value=p.id.Value;
                    AllList.Add(ids);
                }

                // Animation is turned back on only after both lists are rebuilt.
                IsActiveAnimation = true;
            });
        }

        /// <summary>
        /// ResetList turns this off for the length of its rebuild and back on afterwards.
        /// </summary>
        public bool IsActiveAnimation
        {
            get => _IsActiveAnimation;
            set
            {
                _IsActiveAnimation = value;
                // The change is raised through the synchronous notifier so the view sees it
                // before the lists are rebuilt.
                OnPropertyChangedSync(nameof(IsActiveAnimation));
            }
        }
    }
}
