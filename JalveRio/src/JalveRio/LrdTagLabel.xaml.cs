/*
 * Two WPF tag controls swap a tag shown as text for an auto-complete box while it is edited.
 * LrdTagLabel does this in code. A click hides the label, builds an LrdTagAutoCompleteBox filled
 * with tag names from the global content database, and puts the box in the label's place in a
 * WrapPanel. Ending the edit copies the text back into Tex and reports through EndOfTextChange.
 * LrdTagLabel2 does the same through its LrdTagLabelVm, swapping the view model's entry in
 * wrapList for a box and back. In both, a semicolon, focus loss or Enter ends the edit, and an
 * open IME makes the next Enter only confirm a conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Days.LrdGlobalDataName;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdTagLabel.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdTagLabel : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// DataContext is the control itself so the XAML can bind to Tex and RectangleStrokeDash
        /// directly; no edit box is created here, so GetTextBox returns null until a click makes
        /// one.
        /// </summary>
        public LrdTagLabel()
        {
            this.InitializeComponent();
            this.SnapsToDevicePixels = true;
            this.DataContext = this;
        }       
        /// <summary>
        /// tex is the tag text to show and e the container the label sits in; a non-null e lets a
        /// click start editing. margin is applied to all four sides of LabelGrid, e.g. 3 gives
        /// Thickness(3,3,3,3).
        /// </summary>
        public LrdTagLabel(string tex, object e, int margin = 0)
        {
            this.InitializeComponent();

            this.SnapsToDevicePixels = true;
            this.DataContext = this;
            uielement = e;

            this.LabelGrid.Margin = new System.Windows.Thickness((double)margin);

            // Empty tex starts a new tag: the label is Hidden, so it keeps its layout space, and
            // an edit box is built at once; it is not inserted anywhere here, and GetTextBox
            // exposes it.
            if (tex == "")
            {
                this.Visibility = System.Windows.Visibility.Hidden;
                auText = new LrdTagAutoCompleteBox(true);
                auText.TextChanged += TexChange;
                auText.LostKeyboardFocus += TexChanged;
                auText.KeyUp += TextKeyUp;
                auText.TextFilter += ContainedFilter;
                ((LrdTagAutoCompleteBox)auText).ListBoxMinWidth = 250;
            }
            else
            {
                this.Tex = tex;
            }
        }
        /// <summary>
        /// Case-insensitive substring match used as the box's TextFilter: an empty search keeps
        /// every item, otherwise value must contain serch, e.g. serch "ab" keeps "CAB" because
        /// "cab".IndexOf("ab") is 1, and drops "xyz".
        /// </summary>
        bool ContainedFilter(string serch, string value)
        {
            if (serch != string.Empty)
            {
                if (value.ToLower().IndexOf(serch.ToLower()) == (-1))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// auText exists only after the empty-text constructor or a click has created it.
        /// </summary>
        public void SetItemSource(List<string> list)
        {
            auText.ItemsSource = list;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyChanged(string prop)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
        /// <summary>
        /// Tex is a dependency property so bindings update when the tag text changes; EndProc
        /// writes it and Escape restores from it.
        /// </summary>
        public static readonly DependencyProperty TexProperty =
          DependencyProperty.Register("Tex", typeof(string), typeof(LrdTagLabel));


        public string Tex
        {
            get { return (string)GetValue(TexProperty); }
            set
            {
                SetValue(TexProperty, value);
            }
        }
        public void SetText(string tex)
        {
            this.Tex = tex;
        }
        public AutoCompleteBox GetTextBox()
        {
            return auText;
        }

        /// <summary>
        /// Builds the suggestion list: every tag id in the database is looked up, a tag without a
        /// category contributes its value, and a tag with a category leaves tag empty, so all such
        /// tags add at most one empty entry. Duplicates are skipped with a linear Contains, and a
        /// tag whose lookup throws ILrdCoreException is left out rather than ending the list.
        /// </summary>
        private List<string> GetTagList()
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            ILrdContentDB db = GD.DB;
            ILrdTagIDVector tag_id_vector = db.GetTagIDs();
            List<string> searchItems = new List<string>();
            foreach (GarsavelTagID i in tag_id_vector)
            {
                try
                {
                    ILrdAssetTag tmpag = db.GetTag(i);
                    string tag = string.Empty;

                    if (tmpag.GetCategoryName() == string.Empty)
                    {
                        tag = tmpag.GetValue();
                    }                    
                    if (!searchItems.Contains(tag))
                    {
                        searchItems.Add(tag);
                    }
                }
                catch (ILrdCoreException)
                {
                }
            }
            return searchItems;
        }

        /// <summary>
        /// Runs on every text change of the box. It first checks the IME of the window holding the
        /// inner TextBox: if it is open, ImeCount becomes 1 so TextKeyUp treats the next Enter as
        /// confirming a conversion. Then a semicolon anywhere in the text ends the edit with bNext
        /// true.
        /// </summary>
        private void TexChange(object sender, RoutedEventArgs e)
        {
            if (sender is LrdTagAutoCompleteBox lb)
            {
                var tx = lb.GetTextBox();
                if (tx != null)
                {
                    var hsource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(tx);
                    int hIMC = 0;
                    //ハンドルが取得できないときは漢字変換無視。
                    System.IntPtr hWnd = System.IntPtr.Zero;
                    try
                    {
                        if (hsource != null)
                        {
                            hWnd = hsource.Handle;
                            // The input context taken from the window handle must be released with
                            // ImmReleaseContext, which the finally block does whenever a non-zero
                            // context was obtained, even if ImmGetOpenStatus throws.
                            hIMC = LrdNative.ImmGetContext(hWnd);
                            int imeOpenStatus = LrdNative.ImmGetOpenStatus(hIMC);
                            if (imeOpenStatus != 0)
                            {
                                ImeCount = 1;
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        if (hIMC != 0)
                        {
                            LrdNative.ImmReleaseContext(hWnd, hIMC);
                        }
                    }
                }
            }
            // Any AutoCompleteBox sender reaches the semicolon check, not only
            // LrdTagAutoCompleteBox; other senders return here.
            if (!(sender is AutoCompleteBox tb))
            {
                return;
            }
            string text = tb.Text;
            int l = text.IndexOf(';');
            if (l != -1)
            {
                EndProc(tb,true);
            }
        }
        /// <summary>
        /// Losing keyboard focus commits the edit without asking to move on to a next tag.
        /// </summary>
        private void TexChanged(object sender, RoutedEventArgs e)
        {
            if (!(sender is AutoCompleteBox tb))
            {
                return;
            }
            EndProc(tb,false);
        }
        /// <summary>
        /// Backspace clears the IME flag. Enter commits only when the flag is 0; otherwise it just
        /// clears the flag, so one Enter confirms a conversion and the next one commits. Escape
        /// puts back the last committed Tex, selects all text and clears the flag.
        /// </summary>
        private void TextKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                ImeCount = 0;
                return;
            }
            else if (e.Key == Key.Return)
            {
                if (!(sender is AutoCompleteBox tb))
                {
                    return;
                }
                if (ImeCount == 0)
                {
                    EndProc(tb,false);
                }
                else
                {
                    //入力変換後のEnterなので
                    ImeCount = 0;
                }
            }
            else if(e.Key == Key.Escape)
            {
                auText.Text = Tex;
                if (!(sender is AutoCompleteBox tb))
                {
                    return;
                }
                // Selection works on the inner TextBox found in the box's visual tree; if the
                // template has not produced it yet, nothing is selected.
                TextBox tx = Days.Tools.VirtualTreeTools.FindVisualChild<TextBox>(tb);
                if (tx != null)
                {
                    tx.SelectAll();
                }
                ImeCount = 0;
            }
        }
        /// <summary>
        /// Commits the typed text. Null or empty text reports bContain false and bNext false and
        /// returns when a listener is set. Otherwise every semicolon is removed, e.g. "red;"
        /// becomes "red"; a non-empty result goes into Tex and makes the label visible again, and
        /// the listener gets bContain true with bNext as passed. The listener receives this
        /// control's auText as the box argument.
        /// </summary>
        private void EndProc(AutoCompleteBox tb,bool bNext)
        {
            var txt = tb.Text;
            bool bContain = false;
          
            if ((txt == null)||(txt==string.Empty))
            {
                if (EndOfTextChange != null)
                {
                    EndOfTextChange(this.auText, this, bContain, false);
                    return;
                }
            }

            // Text made only of semicolons, e.g. ";;", leaves tags empty, so Tex and visibility
            // stay unchanged and bContain stays false.
            var tags = txt.Replace(";", "");
             
            if (tags.Length != 0)
            {
                bContain = true;
                this.SetText(tags);
                this.Visibility = System.Windows.Visibility.Visible;
            }

            if (EndOfTextChange != null)
                EndOfTextChange(this.auText, this,bContain, bNext);
        }
        /// <summary>
        /// Asked before editing starts; true means the parent is in its create state and the click
        /// must not open an edit box.
        /// </summary>
        public delegate bool GetCreateStateFromParent();
        public GetCreateStateFromParent GetCreateState;
        /// <summary>
        /// Container passed to the constructor; null makes a click raise TagLabelMouseLeftDown
        /// instead of editing, and only a WrapPanel lets the box take the label's place.
        /// </summary>
        object uielement;

        /// <summary>
        /// Called when an edit ends: tb is the box, lb the label, bContain whether non-empty tag
        /// text was committed, and bNext whether a semicolon ended the edit.
        /// </summary>
        public delegate void NotiyTextChanged(AutoCompleteBox tb,LrdTagLabel lb,bool bContain,bool bNext);
        public NotiyTextChanged EndOfTextChange;

        public delegate void TagClickedLabel(object sender, MouseButtonEventArgs e);
        public event TagClickedLabel TagLabelMouseLeftDown;

        private AutoCompleteBox auText;

        /// <summary>
        /// 1 after a text change while the IME was open, 0 otherwise; TextKeyUp reads it to tell a
        /// conversion Enter from a commit Enter.
        /// </summary>
        private int ImeCount;
        /// <summary>
        /// With a container, and unless GetCreateState reports true, the label is hidden and a
        /// fresh box is built with the same handlers as the empty-text constructor. The box is
        /// filled from GetTagList, takes Tex and Tag, and is swapped in at the label's own index in
        /// the WrapPanel, and the event is marked handled. Any exception here is swallowed. Without
        /// a container, the click is forwarded as TagLabelMouseLeftDown.
        /// </summary>
        private void MouserLeftUpCommand(object sender, MouseButtonEventArgs e)
        {            
            if (uielement != null)
            {
                try
                {
                    bool bParentCanEdit = false;
                    this.Focus();
                    if (GetCreateState != null)
                    {
                        bParentCanEdit = GetCreateState();
                    }
                    if (!bParentCanEdit)
                    {
                        this.Visibility = System.Windows.Visibility.Hidden;

                        this.auText = new LrdTagAutoCompleteBox(true);
                        this.auText.TextChanged += TexChange;
                        this.auText.LostKeyboardFocus += TexChanged;
                        this.auText.KeyUp += TextKeyUp;
                        this.auText.TextFilter += ContainedFilter;

                        SetItemSource(GetTagList());
                        this.auText.Text = this.Tex;
                        this.auText.Tag = this.Tag;
                        ((LrdTagAutoCompleteBox)this.auText).ListBoxMinWidth = 250;

                        if (uielement == null)
                        {
                            return;
                        }
                        WrapPanel wpel = uielement as WrapPanel;
                        if (wpel != null)
                        {
                            // Replacing at the same index keeps the tag order in the panel; if the
                            // label is not a child of the panel, the box is built but not shown.
                            int rm = wpel.Children.IndexOf(this);
                            if (rm != (-1))
                            {
                                wpel.Children.Remove(this);
                                wpel.Children.Insert(rm, this.auText);
                            }
                        }

                        e.Handled = true;
                    }
                }
                catch { }
            }
            else
            {
                if (TagLabelMouseLeftDown != null)
                {
                    TagLabelMouseLeftDown(sender, e);
                }
            }
        }

        /// <summary>
        /// Kept as a dependency property so bindings can set or read the dash pattern.
        /// </summary>
        public DoubleCollection RectangleStrokeDash
        {
            get { return (DoubleCollection)GetValue(RectangleStrokeDashProperty); }
            set { SetValue(RectangleStrokeDashProperty, value); }
        }

        public static readonly DependencyProperty RectangleStrokeDashProperty =
          DependencyProperty.Register("RectangleStrokeDash", typeof(DoubleCollection), typeof(LrdTagLabel));
    }

    /// <summary>
    /// LrdAutoCompleteBox subclass that, once its template is applied, takes its foreground from
    /// the resource Brush-Foreground-Default and, when constructed with true, focuses the
    /// template's Text part so typing can start at once.
    /// </summary>
    public class LrdTagAutoCompleteBox2 : LrdAutoCompleteBox
    {
        public LrdTagAutoCompleteBox2() : base()
        {
        }
        public LrdTagAutoCompleteBox2(bool bInitFocus) : base()
        {
            this.initFocus = bInitFocus;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var cgbrush = FindResource("Brush-Foreground-Default") as SolidColorBrush;            
            this.Foreground = cgbrush;
            if (initFocus)
            {
                // The template must contain a TextBox named Text for the focus step.
                var lsbox = this.Template.FindName("Text", this) as TextBox;
                lsbox.Focus();
            }
        }
        private bool initFocus;
    }

    /// <summary>
    /// View model behind LrdTagLabel2: TagText and TagID hold the tag, wrapList is the shared
    /// collection the view model sits in and that an edit box replaces it in while editing, and the
    /// delegates carry the create-state query and the end-of-edit and panel-refresh callbacks.
    /// </summary>
    public class LrdTagLabelVm : Days.LrdUtility.ViewModelsBase
    {
        public NotiyTextChanged EndOfTextChange;
        public LrdTagLabelVm() : base()
        {
        }
        public Reactive.Bindings.ReactiveProperty<string> TagText { get; private set; } = new Reactive.Bindings.ReactiveProperty<string>("");
        public Reactive.Bindings.ReactiveProperty<ulong> TagID { get; private set; } = new Reactive.Bindings.ReactiveProperty<ulong>(0);
        public System.Collections.ObjectModel.ObservableCollection<object> wrapList { get; set; }
        public Reactive.Bindings.ReactiveProperty<System.Windows.Media.DoubleCollection> RectangleStrokeDash { get; private set; }=new Reactive.Bindings.ReactiveProperty< System.Windows.Media.DoubleCollection>();
        public GetCreateStateFromParent GetCreateState;
        public UpdateWrappanelViewHnadler UpdateWrappanelView;
    }
    /// <summary>
    /// LrdTagLabel2.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdTagLabel2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Edit setup waits for Loaded, observed through Rx, because the view model comes from
        /// DataContext. A view model with empty TagText is a new tag: its entry in wrapList is
        /// replaced at once by an edit box, and suggestions load afterwards. Any exception in this
        /// setup is swallowed.
        /// </summary>
        public LrdTagLabel2()
        {
            this.InitializeComponent();
            this.SnapsToDevicePixels = true;
            var ldrevent = Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
               h => (s, e) => h(e),
               h => this.Loaded += h,
               h => this.Loaded -= h);
            dispList.Add(ldrevent.Subscribe(async (p) =>
            {
                try
                {
                    var vmLocal = this.DataContext as LrdTagLabelVm;
                    this.vm = vmLocal;
                    if (string.IsNullOrEmpty(vmLocal?.TagText.Value))
                    {
                        System.Windows.Controls.AutoCompleteBox _auText = createTagAutoCompleteBox();
                        int indx = vmLocal.wrapList.IndexOf(vmLocal);
                        if (indx != -1)
                        {
                            vmLocal.wrapList[indx] = _auText;
                        }
                        // ItemsSource is set after the box is already in wrapList, so the box can
                        // appear before its suggestions arrive.
                        _auText.ItemsSource = await GetTagList(); ;
                        _auText.Text = "";
                    }
                }
                catch
                {

                }
            }));
        }

        /// <summary>
        /// Disposes the Loaded subscriptions kept in dispList; this happens only when the finalizer
        /// runs.
        /// </summary>
        ~LrdTagLabel2()
        {
            foreach (var item in dispList)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Builds an edit box wired to this control's four handlers, vertically centred, with a
        /// small left and top margin and a list at least 250 wide; EndProc detaches the same four
        /// handlers.
        /// </summary>
        private System.Windows.Controls.AutoCompleteBox createTagAutoCompleteBox()
        {
            System.Windows.Controls.AutoCompleteBox newBox = null;
            var _auText = new LrdTagAutoCompleteBox(true);
            _auText.VerticalAlignment = VerticalAlignment.Center;
            _auText.Margin = new Thickness(2d, 1d, 0, 0);
            _auText.TextChanged += TexChanged;
            _auText.LostKeyboardFocus += KeyboardFocusChanged;
            _auText.KeyUp += TextKeyUp;
            _auText.TextFilter += ContainedFilter;
            _auText.ListBoxMinWidth = 250;

            newBox = _auText;
            return newBox;
        }
        /// <summary>
        /// Same case-insensitive substring filter as in LrdTagLabel, except that any exception,
        /// e.g. from a null value, counts as a match.
        /// </summary>
        bool ContainedFilter(string serch, string value)
        {
            try
            {
                if (serch != string.Empty)
                {
                    if (value.ToLower().IndexOf(serch.ToLower()) == (-1))
                    {
                        return false;
                    }
                }
            }
            catch
            {

            }
            return true;
        }


        /// <summary>
        /// Container used for clicks; only a WrapPanel value lets a click start editing.
        /// </summary>
        public object uiElement
        {
            get { return GetValue(uiElementProperty); }
            set { SetValue(uiElementProperty, value); }
        }

        public static readonly DependencyProperty uiElementProperty =
          DependencyProperty.Register("uiElement", typeof(object), typeof(LrdTagLabel2));

        /// <summary>
        /// Builds the same suggestion list as LrdTagLabel.GetTagList, but inside a task started
        /// with Task.Factory.StartNew and handed to LrdGlobalData.TaskStart; the list is taken from
        /// Item2 of the awaited result.
        /// </summary>
        private async Task<List<string>> GetTagList()
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            var retTask = await GD.TaskStart(Task.Factory.StartNew(() =>
            {
                ILrdContentDB db = GD.DB;
                ILrdTagIDVector tag_id_vector = db.GetTagIDs();
                List<string> searchItems = new List<string>();
                foreach (GarsavelTagID i in tag_id_vector)
                {
                    try
                    {
                        ILrdAssetTag tmpag = db.GetTag(i);
                        string tag = string.Empty;

                        if (tmpag.GetCategoryName() == string.Empty)
                        {
                            tag = tmpag.GetValue();
                        }
                        if (!searchItems.Contains(tag))
                        {
                            searchItems.Add(tag);
                        }
                    }
                    catch (ILrdCoreException)
                    {
                    }
                }
                return searchItems;
            }),"");
            return retTask.Item2;

        }

        /// <summary>
        /// Same IME check and semicolon handling as LrdTagLabel.TexChange, with any exception
        /// swallowed.
        /// </summary>
        private void TexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is LrdTagAutoCompleteBox lb)
                {
                    var tx = lb.GetTextBox();
                    if (tx != null)
                    {
                        var hsource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(tx);
                        int hIMC = 0;
                        //ハンドルが取得できないときは漢字変換無視。
                        System.IntPtr hWnd = System.IntPtr.Zero;
                        try
                        {
                            if (hsource != null)
                            {
                                hWnd = hsource.Handle;
                                hIMC = LrdNative.ImmGetContext(hWnd);
                                int imeOpenStatus = LrdNative.ImmGetOpenStatus(hIMC);
                                if (imeOpenStatus != 0)
                                {
                                    ImeCount = 1;
                                }
                            }
                        }
                        catch { }
                        finally
                        {
                            if (hIMC != 0)
                            {
                                LrdNative.ImmReleaseContext(hWnd, hIMC);
                            }
                        }
                    }
                }
                if (!(sender is System.Windows.Controls.AutoCompleteBox tb))
                {
                    return;
                }
                string text = tb.Text;
                int l = text.IndexOf(';');
                if (l != -1)
                {
                    EndProc(tb, true);
                }
            }
            catch
            {
                 
            }
        }

        /// <summary>
        /// Losing focus commits without asking for a next tag; EndProc's list check ignores a box
        /// that is no longer in wrapList.
        /// </summary>
        private void KeyboardFocusChanged(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.AutoCompleteBox tb))
            {
                return;
            }
            EndProc(tb, false);
        }
        /// <summary>
        /// Same key handling as LrdTagLabel.TextKeyUp, except that non-AutoCompleteBox senders are
        /// ignored for every key and Escape restores the view model's TagText.
        /// </summary>
        private void TextKeyUp(object sender, KeyEventArgs e)
        {
            if (!(sender is System.Windows.Controls.AutoCompleteBox tb))
            {
                return;
            }
            if (e.Key == Key.Back)
            {
                ImeCount = 0;
                return;
            }
            else if (e.Key == Key.Return)
            {
                if (ImeCount == 0)
                {
                    EndProc(tb, false);
                }
                else
                {
                    //入力変換後のEnterなので
                    ImeCount = 0;
                }
            }
            else if (e.Key == Key.Escape)
            {
                tb.Text = vm.TagText.Value;//tag text change

                TextBox tx = Days.Tools.VirtualTreeTools.FindVisualChild<TextBox>(tb);
                if (tx != null)
                {
                    tx.SelectAll();
                }
                ImeCount = 0;
            }
        }
        /// <summary>
        /// Commits the box's text into the view model. The box must still be in vm.wrapList,
        /// otherwise nothing happens, so a second end such as focus loss after Enter is a no-op.
        /// Handlers are detached first, so events from this box no longer reach these handlers.
        /// Blank text removes the box and reports bContain false and bNext false. Otherwise
        /// semicolons are stripped, e.g. "blue;" gives "blue", TagText is set and the view model
        /// returns to the box's index; then EndOfTextChange and UpdateWrappanelView run.
        /// </summary>
        private void EndProc(System.Windows.Controls.AutoCompleteBox tb, bool bNext)
        {
            try
            {
                var txt = tb.Text;
                bool bContain = false;

                int? indexLocal = vm?.wrapList?.IndexOf(tb);
                if ((indexLocal ?? -1) == -1)
                {
                    return;
                }
                tb.TextChanged -= TexChanged;
                tb.LostKeyboardFocus -= KeyboardFocusChanged;
                tb.KeyUp -= TextKeyUp;
                tb.TextFilter -= ContainedFilter;

                // E.g. " ; " becomes "  " once semicolons are removed, which IsNullOrWhiteSpace
                // treats as blank.
                if ((txt == null) || (txt == string.Empty) || (string.IsNullOrWhiteSpace(txt.Replace(";", ""))))
                {                    
                    vm?.wrapList?.Remove(tb);
                    vm?.EndOfTextChange?.Invoke(tb, this, bContain, false);
                    return;
                }
                var tags = txt.Replace(";", "");

                if (tags.Length != 0)
                {
                    bContain = true;
                    vm.TagText.Value = tags;
                    // Swapping at the same index keeps the tag's position among its neighbours in
                    // wrapList.
                    vm.wrapList.RemoveAt((int)(indexLocal));
                    vm.wrapList.Insert(((int)indexLocal), vm);
                }

                vm?.EndOfTextChange?.Invoke(tb, this, bContain, bNext);
                vm?.UpdateWrappanelView?.Invoke(vm);
            }
            catch { }
        }
        /// <summary>
        /// Runs on a left-button release when uiElement is a WrapPanel and the parent's create
        /// state is not true. The view model's entry in wrapList is replaced by a new box showing
        /// TagText, suggestions are awaited, and the text is selected. The event is always marked
        /// handled. A click arriving while IsEnter is set only waits 200 ms and returns. Exceptions
        /// are swallowed.
        /// </summary>
        private async void MouserLeftUpCommand(object sender, MouseButtonEventArgs e)
        {
            if (uiElement is WrapPanel ie)
            {
                try
                {
                    e.Handled = true;
                    if (IsEnter == true)
                    {
                        await Task.Delay(200);
                        return;
                    }

                    IsEnter = true;
                    bool bParentCanEdit = false;
                    this.Focus();
                    if (vm.GetCreateState != null)
                    {
                        bParentCanEdit = vm.GetCreateState();
                    }
                    if (!bParentCanEdit)
                    {
                        System.Windows.Controls.AutoCompleteBox _auText = createTagAutoCompleteBox();
                        int indx = vm.wrapList.IndexOf(vm);
                        if (indx != -1)
                        {
                            vm.wrapList[indx] = _auText;
                            // An empty Invoke at Background priority returns only after the
                            // dispatcher has run queued work of higher priority, such as layout,
                            // giving the swapped-in box a chance to be generated before the code
                            // goes on.
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                            (Action)(() =>
                            {
                            }));
                        }
                        _auText.Text = vm.TagText.Value;
                        _auText.ItemsSource = await GetTagList();
                        // Selecting all lets the next keystroke replace the old tag text.
                        TextBox tx = Days.Tools.VirtualTreeTools.FindVisualChild<TextBox>(_auText);
                        if (tx != null)
                        {
                            tx.SelectAll();
                        }
                    }                    
                }
                catch { }
                finally
                {
                    IsEnter = false;
                }
            }
        }
        /// <summary>
        /// Set from DataContext on Loaded; the edit handlers read TagText, wrapList and the
        /// callbacks from it.
        /// </summary>
        public LrdTagLabelVm vm { get; set; }
        /// <summary>
        /// Same IME flag as in LrdTagLabel: 1 makes the next Enter only confirm a conversion.
        /// </summary>
        private int ImeCount;
        /// <summary>
        /// True while a click is being handled, including its awaits; cleared in the finally block.
        /// </summary>
        private bool IsEnter;

        /// <summary>
        /// Subscriptions disposed by the finalizer.
        /// </summary>
        private System.Collections.Generic.List<IDisposable> dispList = new List<IDisposable>();

    }
}
