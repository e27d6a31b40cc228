/*
 * View model for one editable album label. It holds the display text, selection, drag-over and
 * editing state, and forwards mouse, drop and lost-focus events to handlers attached by the owning
 * expander or view. Both constructors run the same init routine, which wires the reactive commands
 * bound from the view. Value normally shows AlbumName followed by the count between the open and
 * close resource strings. NewEdit switches it to the bare name, and losing focus commits a
 * non-empty Value back into AlbumName. Most handlers do nothing until the Loaded command has fired
 * and set IsLoaded.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Days.LrdConstant;
using Days.Tools;

using System.Windows.Media.Imaging;
using Days.LrdUtility;
using Reactive.Bindings;
using System.Reactive.Linq;
using JalveRio.Properties;

namespace Days.JalveRio
{
    public class LrdAlbumEditBoxVm : ViewModelsBase
    {
        /// <summary>
        /// Raised by the IsSelected setter only when the new value differs from the old one.
        /// </summary>
        public delegate void SelectedChangedHandler(object sender, bool bNewValue);

        public SelectedChangedHandler SelectedChanged;

        public delegate bool MousetDownEvent(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// LeftDown calls only the first non-null bridge. This one receives the box control set by
        /// SetBox as sender and takes precedence over MouseLeftDownBridgeVm, which receives this
        /// view model.
        /// </summary>
        public MousetDownEvent MouseLeftDownBridge;
        public MousetDownEvent MouseLeftDownBridgeVm;

        public delegate void DropItemsFromThumbnail(object sender, DragEventArgs e);

        /// <summary>
        /// Raised by Dropitems with the box as sender. SetEvent attaches the expander's DropItems
        /// here unless the expander is an import type.
        /// </summary>
        public event DropItemsFromThumbnail DropItem;

        public delegate void LostEditBox(object sender, RoutedEventArgs e);

        /// <summary>
        /// Invoked by LostEditBoxEventE only when the edit commits a non-empty value.
        /// </summary>
        public LostEditBox LostEditBoxEvent;

        private string _AlbumName = string.Empty;
        private string _Value = string.Empty;

        public string AlbumName
        {
            get
            {
                return _AlbumName;
            }

            set
            {
                // Both setters filter through the same _InvalidChars set, so copying Value into
                // AlbumName or back keeps the same filtering.
                _AlbumName = LrdGUIHelper.ReplaceChars(value, _InvalidChars, "");
                OnPropertyChanged("AlbumName");

            }
        }
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = LrdGUIHelper.ReplaceChars(value, _InvalidChars, "");
                OnPropertyChanged("Value");
                
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand. It can always execute and routes its argument to
        /// TextDragEnter as DragEventArgs.
        /// </summary>
        public ICommand DragOverEvent
        {
            get
            {
                return new DelegateCommand
                {
                    ExecuteHandler = obj => TextDragEnter(obj as DragEventArgs),
                    CanExecuteHandler = obj => true
                };
            }
        }

        /// <summary>
        /// While true, SetCount stores the count but does not rewrite Value, so an edit in progress
        /// is not overwritten.
        /// </summary>
        public ReactiveProperty<bool> IsEditing { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<string> Img { get; private set; } = new ReactiveProperty<string>(string.Empty);

        public ReactiveProperty<Visibility> DelteItemVisible { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Collapsed);
        
        public ReactiveProperty<bool> IsDragOver { get; private set;} = new ReactiveProperty<bool>(false);
        public ReactiveProperty<BitmapFrame> IconBitmap { get; private set; } = new ReactiveProperty<BitmapFrame>();

        public ReactiveProperty<string> PreName { get; private set; } = new ReactiveProperty<string>(string.Empty);
        public ReactiveProperty<object> Tag { get; private set; } = new ReactiveProperty<object>();
        public ReactiveProperty<ContextMenu> cMenu { get; private set; } = new ReactiveProperty<ContextMenu>();
        
        public ReactiveProperty<bool> ColorChange { get; private set; } = new ReactiveProperty<bool>(false);

        public ReactiveProperty<double> ActualHeight { get; private set; } = new ReactiveProperty<double>(0);
        
        
        private bool _IsSelected;
        
        /// <summary>
        /// Stays null when the parameterless constructor is used. SetEvent and the folder branch of
        /// TextDragEnter read it.
        /// </summary>
        internal LrdAlbumExpanderVM ExpanderVM;

        //VM command
        public ReactiveProperty<bool> IsFocused { get; private set; } = new ReactiveProperty<bool>();
        public ReactiveCommand<MouseButtonEventArgs> MouseLeftButtonDownLabal { get; private set; } = new ReactiveCommand<MouseButtonEventArgs>();
        public ReactiveCommand<DragEventArgs> DragEnterEvent { get; private set; } = new ReactiveCommand<DragEventArgs>();
        public ReactiveCommand<DragEventArgs> DragLeaveEvent { get; private set; } = new ReactiveCommand<DragEventArgs>();
        public ReactiveCommand<DragEventArgs> DragItem { get; private set; } = new ReactiveCommand<DragEventArgs>();

        public ReactiveCommand<RoutedEventArgs> LoadedEvent { get; private set; } = new ReactiveCommand<RoutedEventArgs>();
        public ReactiveCommand<RoutedEventArgs> MenuOpen { get; private set; } = new ReactiveCommand<RoutedEventArgs>();
        public ReactiveCommand<RoutedEventArgs> RightDown { get; private set; } = new ReactiveCommand<RoutedEventArgs>();

        public LrdAlbumEditBoxVm(LrdAlbumExpanderVM vm)
        {
            ExpanderVM = vm;
            LrdAlbumEditBoxVmInit();
        }

        public LrdAlbumEditBoxVm()
        {
            LrdAlbumEditBoxVmInit();
        }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // The change test runs before assignment. PropertyChanged is raised on every set,
                // but SelectedChanged only fires on a real change.
                var notify = (value != _IsSelected);
                _IsSelected = value;
                OnPropertyChanged("IsSelected");

                if (notify)
                {
                    SelectedChanged?.Invoke(this, value);

                }
            }
        }

        private string currentCount;
        LrdAlbumEditBox box;
        public string GetCount() { return currentCount; }

        /// <summary>
        /// Accepts string, uint, ulong or int; any other type leaves currentCount unchanged but
        /// Value is still rebuilt. Example: AlbumName "Trip" and count 12 give "Trip" + open string
        /// + "12" + close string.
        /// </summary>
        public void SetCount<T>(T Count)
        {
            if (Count is string)
                currentCount = Count as string;
            else if (Count is uint || Count is ulong || Count is int)
                currentCount = Count.ToString();
            if (!IsEditing.Value)
                Value = AlbumName + global::JalveRio.Properties.Resources.RES_strOpenKakko + currentCount + global::JalveRio.Properties.Resources.RES_strCloseKakko;

        }


        /// <summary>
        /// Does nothing when already editing. Otherwise it shows the bare name so the user edits it
        /// without the count suffix.
        /// </summary>
        public void NewEdit()
        {
            if (!IsEditing.Value)
            {
                Value = AlbumName;
                IsEditing.Value = true;
            }
        }


        private void LrdAlbumEditBoxVmInit()
        {
            MouseLeftButtonDownLabal
                .Subscribe(x => LeftDown(x));

            // Copies the album's Tag onto the context menu so its handlers can tell which album
            // was clicked.
            RightDown
                .Subscribe(x =>
                {
                    if (cMenu.Value != null)
                        cMenu.Value.Tag = Tag.Value;
                });

            DragEnterEvent
                .Subscribe(xbmp =>
                {

                    IsDragOver.Value = true;
                });
            DragLeaveEvent
                .Subscribe(x => { IsDragOver.Value = false; });

            DragItem
                .Subscribe(x => { Dropitems(x); });

            LoadedEvent
                .Subscribe(_ => {EditBox_Loaded();

                });

            MenuOpen
                .Subscribe(_ => RemoveAlbumClick());
        }

        /// <summary>
        /// Returns false before the box has loaded. Selection is set before forwarding, and the
        /// result comes from whichever bridge handles the click.
        /// </summary>
        internal bool LeftDown(MouseButtonEventArgs e)
        {
            if (!IsLoaded) return false;
            this.IsSelected = true;
            if (MouseLeftDownBridge != null)
                return MouseLeftDownBridge(this.box, e);

            if (MouseLeftDownBridgeVm != null)
                return MouseLeftDownBridgeVm(this, e);

            return false;

        }


        public void SetBitmap(BitmapFrame b)
        {
            if (b == null) return;
            IconBitmap.Value = b;

        }

        /// <summary>
        /// Returns early when the drag data is null or the box is not loaded. Data carrying an
        /// album edit box view model leaves the effects untouched. Folder items are refused on
        /// smart or import expanders. Any other data is accepted only if it has the "Assets"
        /// format.
        /// </summary>
        private void TextDragEnter(DragEventArgs e)
        {
            if (e.IsNull(p => p.Data) || !IsLoaded) return;
            IsDragOver.Value = true;

            if (e.Data.GetDataPresent(typeof(LrdAlbumEditBoxVm)))
            {

            }
            else
            {
                if (e.Data.GetDataPresent("FolderItem")
                    || e.Data.GetDataPresent("AssetsFolder"))
                {
                    // Without a box the method returns here without refusing the drag.
                    if (box == null) return;
                    var thumbnailExpander = VirtualTreeTools.FindVisualParent<LrdAlbumExpander>(box);
                    if (ExpanderVM.IstSmartType || ExpanderVM.IsImportType)
                    {
                        // Setting Effects to None and marking the event handled tells the drag
                        // source this target refuses the drop.
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    if (!e.Data.GetDataPresent("Assets"))                  // Find out we are dragging something we accept
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        public void SetBox(LrdAlbumEditBox _box)
        {
            box = _box;
        }
        /// <summary>
        /// Clears the drag-over highlight before raising DropItem, and does nothing before load.
        /// </summary>
        private void Dropitems(DragEventArgs e)
        {
            if (!IsLoaded) return;
            IsDragOver.Value = false;

            if (DropItem != null)
                DropItem(box, e);
        }

        internal bool IsLoaded = false;
        /// <summary>
        /// Set through EditNewFlag and used once by EditBox_Loaded.
        /// </summary>
        internal bool EditWhenNew = false;
        internal static char[] _InvalidChars = { '\\' };
        public bool IsMenuOpenTest = false;
        public void EditNewFlag() { EditWhenNew = true; }
        /// <summary>
        /// Enters edit mode first if flagged, then clears the flag so a later Loaded does not start
        /// editing again.
        /// </summary>
        private void EditBox_Loaded()
        {
            if (EditWhenNew) this.NewEdit();
            EditWhenNew = false;
            IsLoaded = true;

        }

        /// <summary>
        /// The sender must be a TextBox; it gets the album's Tag so downstream handlers can
        /// identify the album. A non-empty Value becomes AlbumName and LostEditBoxEvent is raised.
        /// An empty Value restores the name-with-count display without raising the event.
        /// </summary>
        internal void LostEditBoxEventE(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if(textBox == null) return;
            textBox.Tag = Tag.Value;
            if (!string.IsNullOrEmpty(Value))
            {
                AlbumName =  Value;
                if (LostEditBoxEvent != null)
                    LostEditBoxEvent(sender, e);
                return;
            }else
            {
                Value =  AlbumName + global::JalveRio.Properties.Resources.RES_strOpenKakko + GetCount() + global::JalveRio.Properties.Resources.RES_strCloseKakko; 
            }
        }
        /// <summary>
        /// IsMenuOpenTest is set even when no menu exists. The Tag is copied before the style
        /// refresh and opening.
        /// </summary>
        private void RemoveAlbumClick()
        {
            IsMenuOpenTest = true;
            if (cMenu.Value == null) return;
            cMenu.Value.Tag = Tag?.Value;
            cMenu.Value.UpdateDefaultStyle();
            cMenu.Value.IsOpen = true;
        }


        /// <summary>
        /// Flips ColorChange on each call; the argument is not used.
        /// </summary>
        public void ChangeColor(object b)
        {
            ColorChange.Value = !ColorChange.Value;
        }


        /// <summary>
        /// Each call adds the handlers again, so calling it twice makes each event reach the
        /// expander handler twice.
        /// </summary>
        internal void SetEvent()
        {
            LostEditBoxEvent += ExpanderVM.LostFocusEventE;
            if(!ExpanderVM.IsImportType)
                DropItem += ExpanderVM.DropItems;
        }
    }
}
