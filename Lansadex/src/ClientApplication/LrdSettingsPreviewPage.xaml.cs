/*
 * Builds a settings panel that edits one shared view-settings object, fetched from the global data
 * store, and asks its host to redraw a preview after most edits. The constructor copies stored
 * values into the controls and wires their change events. It also lays out scaled icons for each
 * connected monitor on a canvas. Each handler writes its control's new value back to that shared
 * object, then calls UpdatePreview, which runs the host delegate only once the control is loaded.
 * Reactive subscriptions are collected in a list and disposed when the control unloads.
 */
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSettingsPreviewPage.xaml の相互作用ロジック
    /// </summary>
    public partial class PreviewPage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shared global store; the view-settings object and the layout settings are read from it
        /// by key on each use.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Set by the host; UpdatePreview invokes it with null after a setting changes.
        /// </summary>
        internal UpdatePriverHandle UpdatePreviewWindow = null;

        /// <summary>
        /// Set by the host; called with a screen's top-left point when a monitor is picked, or with
        /// null when the selection is cleared.
        /// </summary>
        internal SetFullScreenPositionHandler SetFullScreenPosition = null;

        private object[] imges = null;
        private List<LrdDisplayIcon> dispList = new List<LrdDisplayIcon>();
        private Dictionary<string, Point> screenDict = new Dictionary<string, Point>();

        public PreviewPage() 
        {
            InitializeComponent();

            // OSD position targets indexed by position number; entries 9 to 17 are the long-OSD
            // set, so index 9 + n pairs with n. Entry 13 is a plain object, so the Image and
            // Ellipse checks below never match it.
            imges = new object[] { Pos0, Pos1, Pos2, Pos3, Pos4, Pos5, Pos6, Pos7, Pos8, Pos01, Pos11, Pos21, Pos31, new object(), Pos51, Pos61, P0s71, Pos81 };


            // Every control initialisation below depends on this object; if it is missing, the
            // controls keep their XAML defaults and the method returns before the closed-caption
            // handlers are wired.
            var page = (ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage];
            if (page != null)
            {
                checkEnableZebra.IsChecked = page.bShowZebra;

                // Handlers are attached after IsChecked is assigned, so the initial assignment
                // does not write back or refresh the preview.
                checkEnableZebra.Checked += checkEnableZebra_Checked;
                checkEnableZebra.Unchecked += checkEnableZebra_Checked;

                textZebraOver.Text = page.nZebraOver.ToString();
                // As with the checkbox, TextChanged is hooked only after the stored number is
                // shown.
                textZebraOver.TextChanged += textZebraOverUnder_TextChanged;
                textZebraUnder.Text = page.nZebraUnder.ToString();
                textZebraUnder.TextChanged += textZebraOverUnder_TextChanged;

                // Shared by both zebra colour combos; the Color is the item key that
                // combo_SelectionChanged later unboxes.
                var clrTups = new Tuple<Color, string>[]
                {
                    new(Colors.White, Days.Properties.Resources.RES_v06_strColorWhite),
                    new(Colors.Red, Days.Properties.Resources.RES_v06_strColorRed),
                    new(Colors.Blue, Days.Properties.Resources.RES_v06_strColorBlue),
                    new(Colors.Yellow, Days.Properties.Resources.RES_v06_strColorYellow),
                };

                InitComboBoxItems(comboZebraOverColor, page.clrZebraOver, clrTups);
                InitComboBoxItems(comboZebrUnderColor, page.clrZebraUnder, clrTups);

                var sizeTups = new Tuple<int, string>[]
                {
                    new(0, Days.Properties.Resources.RES_v03_strOSDSizeBig),
                    new(1, Days.Properties.Resources.RES_v03_strOSDSizeMid),
                    new(2, Days.Properties.Resources.RES_v03_strOSDSizeSml),
                };
 
                // Size keys 0, 1 and 2 are written back to OSDSize unchanged, so their order here
                // must match the values the settings object expects.
                InitComboBoxItems(DisplayAudioMeterSizeCombobox, page.OSDSize, sizeTups);

                DisplayAudioMeterCheck.IsChecked = page.bDisplayAudioLevelOSD;
                // Example: OSDPosition 4 with a non-zero OSDOption gives index 13; if the entry
                // there is not an Image, the index drops back to 4 and an Ellipse there is marked.
                int IconOffset = page.OSDPosition;
                bool bLongOSD = ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).OSDOption != 0;
                if (bLongOSD)
                    IconOffset += 9;

                // The "YES" tag marks the current OSD position; PosDownEvent moves it later.
                if (imges[IconOffset] is Image iconOne)
                    iconOne.Tag = "YES"; 
                else
                {
                    if (bLongOSD)
                        IconOffset -= 9;
                    if (imges[IconOffset] is Ellipse ellipse)
                        ellipse.Tag = "YES";
                }

                // The screen list is used only to decide whether the monitor picker is shown; the
                // icons themselves come from System.Windows.Forms.Screen.AllScreens.
                var screenList = ScreenClass.ListUpScreen();

                if (screenList is null || screenList.Count == 1)
                {
                    panelFullscreen.Visibility = Visibility.Collapsed;
       
                }
                else
                {
                    int ct = 0;
                    var allscreen = System.Windows.Forms.Screen.AllScreens;

                    // Bounding box of the whole desktop in pixels. Example: two 1920x1080 screens
                    // at x=0 and x=1920 give x 0..3840 and y 0..1080.
                    int xMin = allscreen.Min(p => p.Bounds.X);
                    int xMax = allscreen.Max(p => p.Bounds.X + p.Bounds.Width);
                    int yMin = allscreen.Min(p => p.Bounds.Y);
                    int yMax = allscreen.Max(p => p.Bounds.Y + p.Bounds.Height);


                    var scaleSize = new Size(xMax - xMin, yMax - yMin);

                    // Canvas size is the desktop size divided by 10, with the width further scaled
                    // by 9/16; for the example, 3840/10*9/16 = 216 wide and 108 high.
                    var canvas = new Canvas()
                    {
                        Width = scaleSize.Width / 10 * 9 / 16 ,
                        Height =  scaleSize.Height / 10,
                    };

                    int selectID = -1;

                    var layout = (LayoutSetting)GD[LrdConstant.LrdGlobalConst.LayoutSetting];

                    LrdDisplayIcon selectPanel = null;

                    // Icon IDs are "1", "2" and so on in AllScreens order, and the same strings
                    // key screenDict.
                    dispList.Clear();

                    foreach(var s in allscreen)
                    {
                        var disp = new LrdDisplayIcon();
                        dispList.Add(disp); 

                        // Integer arithmetic matching the canvas scale: a 1920x1080 screen at
                        // x=1920 is placed at left (192*9)/16 = 108 and sized 108 by 108.
                        Canvas.SetTop(disp, (s.Bounds.Y - yMin) / 10);
                        Canvas.SetLeft(disp,((s.Bounds.X - xMin) / 10) * 9 / 16 );
                        disp.Width = s.Bounds.Width / 10 * 9 / 16 ;
                        disp.Height = s.Bounds.Height / 10;
                        disp.ID = (ct+1).ToString();
                        disp.selectionScreen = new SelectionScreenHandler(this.SelectionScreen);
                        disp.unSelectionScreen = new SelectionScreenHandler(this.UnSelectionScreen);
                        disp.SetScreenText((ct+1).ToString() + ". " + s.Bounds.Width.ToString() + "x" + s.Bounds.Height.ToString());

                        canvas.Children.Add(disp);
                        // Maps each icon ID to its screen's top-left pixel point, which
                        // SelectionScreen passes to SetFullScreenPosition.
                        screenDict.Add( (ct+1).ToString(), new Point(s.Bounds.X,  s.Bounds.Y));

                        // The icon whose screen origin equals the stored full-screen position
                        // becomes the selection; if several screens match, the last one wins.
                        if( s.Bounds.X == layout.FullScreenPositionX && s.Bounds.Y == layout.FullScreenPositionY)
                        {
                            selectID = ct + 1;
                            selectPanel = disp;
                        }

                        ct++;
                    }

                    DisplayPositionSettingView.Child = canvas;

                    // The "same monitor" text appears when the stored position is (10, 10) or when
                    // no screen origin matched it; otherwise the matching icon is checked.
                    if( (layout.FullScreenPositionX == 10 && layout.FullScreenPositionY == 10) || selectID == -1)
                    PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strSameMonitor;
                    else
                    {
                        PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strMonitor + " : " + selectID.ToString();
                        if( selectPanel is not null)
                            selectPanel.Check();
                    }
                }
            }

            String edtion = DaysCore.GetEditionString();
            // Only the caption panel is hidden for this edition; the closed-caption handlers below
            // are still wired.
            if (edtion.Contains("Basic"))
            {
                //Basic
                this.panelCaption.Visibility = Visibility.Collapsed;
            }

            string[] captions = new string[]
            {
            Days.Properties.Resources.RES_v150_strClosedCaption608,
            Days.Properties.Resources.RES_v150_strClosedCaption708
            };

            comboCCType.DataContext = captions;

            if (page == null)
                return;

            // ClosedCaptionType is unsigned and 1-based. A stored 0 wraps to uint.MaxValue, which
            // casts to -1 and is clamped to index 0; a stored 2 selects index 1.
            comboCCType.SelectedIndex = (int)((int)(page.ClosedCaptionType - 1) < 0 ? 0 : page.ClosedCaptionType - 1);

            DisplayCC.IsChecked = page.ClosedCaption;

            // Subscribed after SelectedIndex is set, so the initial selection does not go through
            // this handler.
            Observable.FromEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                h => (o, e) => h(e),
                h => comboCCType.SelectionChanged += h,
                h => comboCCType.SelectionChanged -= h)
            .Subscribe(p =>
            {
                // Rebuilds the stream list for the chosen caption type, saves the type as index +
                // 1, then picks the stored stream in the new list.
                if (p.AddedItems.Count > 0)
                {
                    var key = p.AddedItems[0] as string;
                    List<string> streamList = new();
                    if (key == Days.Properties.Resources.RES_v150_strClosedCaption708)
                    {
                        // The 708 type offers six services, numbered 1 to 6.
                        for (int i = 1; i < (7); ++i)
                        {
                            streamList.Add(String.Format(Days.Properties.Resources.RES_v150_strClosedCaption708Service, i));
                        }
                    }
                    else if (key == Days.Properties.Resources.RES_v150_strClosedCaption608)
                    {
                        // The 608 type offers only CC1 and CC3, so list index 1 stands for stream
                        // 3.
                        streamList.Add(String.Format(Days.Properties.Resources.RES_v150_strClosedCaption608CC, 1));
                        streamList.Add(String.Format(Days.Properties.Resources.RES_v150_strClosedCaption608CC, 3));
                    }
                    page.ClosedCaptionType = (uint)(comboCCType.SelectedIndex + 1);

                    // Setting the stream selection below raises comboCCSteam.SelectionChanged when
                    // it changes. That handler saves the stream and refreshes the preview, so this
                    // handler never calls UpdatePreview itself.
                    comboCCSteam.DataContext = streamList;
                    if (key == Days.Properties.Resources.RES_v150_strClosedCaption708)
                        comboCCSteam.SelectedIndex = (int)page.ClosedCaptionStream - 1;
                    else if (key == Days.Properties.Resources.RES_v150_strClosedCaption608)
                    {
                        // Stored stream 3 maps to list index 1; any other stream maps to index 0.
                        if (page.ClosedCaptionStream == 3)
                            comboCCSteam.SelectedIndex = 1;
                        else
                            comboCCSteam.SelectedIndex = 0;

                    }
                }
            }).AddTo(disp);

            // Converts the selected list index back to a stored stream number, the reverse of the
            // mapping above.
            Observable.FromEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                h => (o, e) => h(e),
                h => comboCCSteam.SelectionChanged += h,
                h => comboCCSteam.SelectionChanged -= h)
            .Subscribe(p =>
            {
                if (p.AddedItems.Count > 0)
                {
                    int index = comboCCSteam.SelectedIndex;
                    if (comboCCType.SelectedValue as string == Days.Properties.Resources.RES_v150_strClosedCaption708)
                        page.ClosedCaptionStream = (uint)(index + 1);
                    else if (comboCCType.SelectedValue as string == Days.Properties.Resources.RES_v150_strClosedCaption608)
                    {
                        // Example for 608: index 0 stores 1 and index 1 stores 1 + 2 = 3.
                        if (index == 0)
                            page.ClosedCaptionStream = (uint)(index + 1);
                        else
                            page.ClosedCaptionStream = ((uint)index + 2);
                    }
                    else
                    {
                        // Stream 0 is stored when the type combo holds neither caption string.
                        page.ClosedCaptionStream = 0;
                    }
                    UpdatePreview();
                }
            }).AddTo(disp);

            // Flips the stored flag instead of reading IsChecked, so the value relies on each
            // click matching one toggle of the checkbox.
            Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (o, e) => h(e),
                h => DisplayCC.Click += h,
                h => DisplayCC.Click -= h)
            .Subscribe(p =>
            {
                page.ClosedCaption = !page.ClosedCaption;
                UpdatePreview();
            }).AddTo(disp);

            // Disposing every collected subscription on Unloaded detaches all the handlers added
            // above.
            Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (o, e) => h(e),
                h => Unloaded += h,
                h => Unloaded -= h)
            .Subscribe(p => UnloadControl(this, p)).AddTo(disp);

        }

        /// <summary>
        /// Does nothing until the host assigns the delegate and the control is loaded; writes made
        /// while the constructor runs therefore redraw nothing.
        /// </summary>
        void UpdatePreview()
        {
            if (UpdatePreviewWindow != null )
            {
                if ( IsLoaded )
                    UpdatePreviewWindow.Invoke(null);
            }
        }

    
        /// <summary>
        /// Fills a combo with key/label pairs and selects the item whose key equals the given key.
        /// If no key matches, nothing is selected.
        /// </summary>
        private void InitComboBoxItems<T>(ComboBox box, T key,  Tuple<T, string>[] tups)
        {
            if (box is null) return;

            // An empty combo is treated as a first fill, so the shared selection handler is
            // attached only once per combo.
            if (box.Items.IsEmpty)
            {
                // 初めてのアイテム登録（おそらくxamlからEventHandlerを登録したので、2回めを呼び出さないため、ココで登録する）
                box.SelectionChanged += combo_SelectionChanged;
            }
            else
            {
                // 一度登録している場合は、初期化しておく
                foreach (var item in box.Items)
                {
                    // Resets the layout of the existing item containers before the items are
                    // removed.
                    if (box.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem listBoxItem)
                    {
                        listBoxItem.HorizontalAlignment = HorizontalAlignment.Left;
                        listBoxItem.HorizontalContentAlignment = HorizontalAlignment.Left;
                        listBoxItem.VerticalAlignment = VerticalAlignment.Center;
                        listBoxItem.VerticalContentAlignment = VerticalAlignment.Center;
                    }
                }
           
                box.Items.Clear();
            }

            // The selection handler is already attached, so selecting the matching item here runs
            // combo_SelectionChanged and writes the same value back.
            foreach (var t in tups)
            {
                var item = new LrdComboBoxItem(t.Item1, t.Item2);
                var index = box.Items.Add(item);

                if ( t.Item1.Equals(key))
                {
                    box.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Serves all three combos filled by InitComboBoxItems; the sender decides which field is
        /// written, and the key is unboxed to the type that combo was filled with.
        /// </summary>
        private void combo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox) is not { } combo)
                return ;

            if (combo.SelectedItem is not LrdComboBoxItem selectItem ) 
            {
                return ;
            }

            if ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage] is not { } page )
                return ;

            // Equality is by reference to the named combo, so another combo sharing this handler
            // returns before UpdatePreview.
            if (sender.Equals(comboZebraOverColor))
            {
                page.clrZebraOver = (Color)selectItem.Key;
            }
            else if (sender.Equals(comboZebrUnderColor))
            {
                page.clrZebraUnder = (Color)selectItem.Key;
            }
            else if (sender.Equals(DisplayAudioMeterSizeCombobox ))
            {
                page.OSDSize = (int)selectItem.Key;
            }
            else return ;

            UpdatePreview();
        }

        /// <summary>
        /// Attached to both Checked and Unchecked, so either state is copied to bShowZebra.
        /// </summary>
        private void checkEnableZebra_Checked(object sender, RoutedEventArgs e)
        {
            if(checkEnableZebra.Equals(sender))
            {
                if ( ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]) is { } page)
                {
                    page.bShowZebra = checkEnableZebra.IsChecked.Value;
                    UpdatePreview();
                }
            }
        }

        /// <summary>
        /// Shared by both zebra text boxes; text that Parse2Int32 does not turn into a value leaves
        /// the stored numbers unchanged.
        /// </summary>
        private void textZebraOverUnder_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((sender as TextBox) is { } texBox)
            {
                // テキストボックスに入力されたものが数値のみか。
                if (LrdTextBox.Parse2Int32(texBox.Text) is { } value)
                {
                    if (((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]) is { } page)
                    {
                        if (sender.Equals(textZebraOver))
                            page.nZebraOver = value;
                        else if (sender.Equals(textZebraUnder))
                            page.nZebraUnder = value;
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a cell of a 5x5 grid of Borders, turning the cell into an OSD
        /// position and a long/short option.
        /// </summary>
        private void PosDownEvent(object sender, RoutedEventArgs e) 
        {

            try
            {
                Border? selected = sender as Border;
                if (selected == null) return;

                // Row and column come from the Border's Grid attached properties, giving the
                // lookup index row * 5 + col.
                int row = (int)selected.GetValue(Grid.RowProperty);  // 行の位置を取得
                int col = (int)selected.GetValue(Grid.ColumnProperty);  // 列位置を取得

                // In each entry, bit 0x10 selects the long OSD and the low four bits give the
                // position.
                int[] translateTable = new int[]
                { 16, 16, 17, 18, 18,
                  16, 00, 01, 02, 18,
                  19, 03, 04, 05, 21,
                  22, 06, 07, 08, 24,
                  22, 22, 23, 24, 24
            };

                // Example: row 0, column 2 reads 17 (0x11), which means long OSD at position 1, so
                // imges[1 + 9] is marked. Row 1, column 1 reads 0, which means short OSD at
                // imges[0].
                int Index = translateTable[row * 5 + col];
                bool bLongOSD = ((Index & 0x10) > 0);
                // 今のを消す

                var preImage = imges.FirstOrDefault(p => {
                    // Clears the tag from the first Image carrying it, then the first Ellipse, so
                    // that only the new target is marked.
                    if( p is Image i)
                    return i.Tag as string == "YES";
                    return false;
                }
                );
                if (preImage != null)
                    (preImage as Image).Tag = string.Empty;

                var preEllipse = imges.FirstOrDefault(p => {
                    if (p is Ellipse i)
                        return i.Tag as string == "YES";
                    return false;
                }
                );
                if (preEllipse != null)
                    (preEllipse as Ellipse).Tag = string.Empty;
                
                int varIndex = Index & 0x0f;
                // If the entry is neither an Image nor an Ellipse, no icon is marked, but the
                // position and option are still saved below.
                if (imges[varIndex + (bLongOSD ? 9 : 0)] is Image image )
                {
                    image.Tag = "YES";
                }
                else if (imges[varIndex + (bLongOSD ? 9 : 0)] is Ellipse ellip)
                {
                    ellip.Tag = "YES";
                }

                ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).OSDPosition = varIndex;
                // OSDOption is stored as 1 or 0 here, while the constructor treats any non-zero
                // value as long.
                if (bLongOSD)
                    ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).OSDOption = 1;
                else
                    ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).OSDOption = 0;

                UpdatePreview();

           }
            catch
            {
            }
    
        }

        private void MouseUp_Select(object sender, RoutedEventArgs e)
        {
            try { 
                  }
            catch (ApplicationException)
            {
            }

        }



        /// <summary>
        /// Runs only when the checkbox has a definite value; the indeterminate state changes
        /// nothing.
        /// </summary>
        private void DisplayOSD_click(object sender, RoutedEventArgs e)
        {
            if (DisplayAudioMeterCheck.IsChecked.HasValue)
            {
                ((ViewPageDlg)GD[LrdConstant.LrdGlobalConst.ViewPage]).bDisplayAudioLevelOSD = DisplayAudioMeterCheck.IsChecked.Value;
                UpdatePreview();
            }
       
        }

        /// <summary>
        /// True while a selection change is being applied; UnSelectionScreen returns at once while
        /// it is set, so it cannot re-enter.
        /// </summary>
        private bool IsSelectProcess = false;

        /// <summary>
        /// A click on empty canvas clears every monitor icon and tells the host no full-screen
        /// monitor is chosen. Handled is set so the click goes no further.
        /// </summary>
        private void DisplayPositionSettingGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsSelectProcess = true;

            // すべての選択を解除
            dispList.ForEach(p => p.UnCheck());

            // If an icon's UnCheck above raises its unSelectionScreen callback, the flag set above
            // makes that call return without repeating this work.
            if (SetFullScreenPosition is not null)
               SetFullScreenPosition.Invoke(null,false);

            IsSelectProcess = false;
            PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strSameMonitor;
            updateActive();
            e.Handled = true;
        }

        /// <summary>
        /// Called by a monitor icon with its ID; the icon keeps its own checked state while all
        /// other icons are unchecked.
        /// </summary>
        private void SelectionScreen(string? sel)
        {
            try
            {
                IsSelectProcess = true;

                // The early returns still pass through the finally block, which resets the flag.
                if (string.IsNullOrEmpty(sel))
                    return;


                bool exist = this.screenDict.ContainsKey(sel);
                if (!exist)
                    return;

                // Reads the icons back from the canvas; a Child that is not a Canvas throws
                // InvalidCastException, which is caught below.
                var activeList = ((Canvas)(DisplayPositionSettingView.Child)).Children.OfType<LrdDisplayIcon>();

                foreach (var items in activeList)
                    if (items.ID != sel) items.UnCheck();
                

                // Passes the screen's top-left pixel point recorded in the constructor.
                if (SetFullScreenPosition is not null)
                    SetFullScreenPosition.Invoke(this.screenDict[sel], false);

                PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strMonitor + " : " + sel;

                updateActive();
            }
            catch(InvalidCastException)
            {

            }   
            catch(NullReferenceException)
            {

            }
            finally
            {
                IsSelectProcess= false;
            }
        }

        /// <summary>
        /// Called when a monitor icon is unchecked directly; with no monitor selected, the host is
        /// told null.
        /// </summary>
        private void UnSelectionScreen(string? sel)
        {
            if (IsSelectProcess) return;

            IsSelectProcess = true;

            dispList.ForEach(p => p.UnCheck());

            if (SetFullScreenPosition is not null)
                SetFullScreenPosition.Invoke(null, false);

            IsSelectProcess = false;

            PreviewPositionString.Text = Days.Properties.Resources.RES_v03_strSameMonitor;
            updateActive();
        }


        private void updateActive()
        {
            // Queued on the dispatcher, so the window holding this control is activated after the
            // current input finishes; with no current Application, nothing is queued.
            Application.Current?.Dispatcher.BeginInvoke(() => VirtualTreeTools.FindVisualParent<Window>(this)?.Activate());
        }
        /// <summary>
        /// Declared here, but as a field initializer it is created before the constructor body adds
        /// subscriptions to it.
        /// </summary>
        private List<IDisposable> disp = new List<IDisposable>();

        /// <summary>
        /// Disposes every subscription but leaves them in the list.
        /// </summary>
        private void UnloadControl(object? sender, RoutedEventArgs args)
        {
            disp.ForEach(p => p.Dispose());
        }
    }
}
