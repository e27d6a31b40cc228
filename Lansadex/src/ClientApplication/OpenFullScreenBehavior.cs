/*
 * Opens and closes a full-screen image viewer owned by the main window when the attached
 * IsOpenFullScreen property changes. OnAttached stores the window in a static field, and the
 * change handler does nothing until that field is set. Opening picks a start point from the layout
 * settings or from the main window's screen. It then creates LrdFullScreenWindow2 when ImageFiles
 * holds more than one id, and otherwise the single-image window kept on the parent. A change to
 * ImageFiles refills the list of the open multi-image window. The close handlers unhook events,
 * reset the main view model's full-screen state and reactivate the parent. All of this state is
 * static, so it is shared across every instance of the behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.LrdConstant;
using Days.LrdImageItem;
using Days.Tools;

namespace Days.ClientApplication;

internal class OpenFullScreenBehavior : Behavior<Window>
{
    /// <summary>
    /// Defaults to false; OnDialogVisibleChange opens the viewer on a false-to-true change and
    /// closes it on a true-to-false change.
    /// </summary>
    public static readonly DependencyProperty IsOpenFullScreenProperty =
       DependencyProperty.RegisterAttached("IsOpenFullScreen", typeof(bool), typeof(OpenFullScreenBehavior),
           new PropertyMetadata(false, OnDialogVisibleChange));

    /// <summary>
    /// Receives the single-image window's view model through SetCurrentValue when that window is
    /// created.
    /// </summary>
    public static readonly DependencyProperty FullScreenVMProperty =
        DependencyProperty.RegisterAttached("FullScreenVM",
                                            typeof(LrdFullScreenWindowVM),
                                            typeof(OpenFullScreenBehavior));

    /// <summary>
    /// Asset ids to show; a list of more than one selects the multi-image window, and a new list
    /// reloads that window's images.
    /// </summary>
    public static readonly DependencyProperty ImageFilesProperty =
        DependencyProperty.RegisterAttached("ImageFiles",
                                    typeof(List<ulong>),
                                    typeof(OpenFullScreenBehavior),
                                    new PropertyMetadata(OnImagesChange));

    /// <summary>
    /// Set in OnAttached and read by every handler; OnDialogVisibleChange returns at once while it
    /// is null.
    /// </summary>
    static MainWindow parent = null;
    /// <summary>
    /// The open multi-image window, or null; it is set when that window is created and cleared when
    /// IsOpenFullScreen turns false.
    /// </summary>
    static LrdFullScreenWindow2 ful = null;
    /// <summary>
    /// The top-left corner of the chosen screen plus 5 pixels, recomputed on each opening.
    /// </summary>
    public static POINT StartPoition = new POINT();
    internal static JalveRio.LrdPropertiesMain pmain = null;

    protected override void OnAttached()
    {
        // If the associated window is not a MainWindow, parent stays null and the viewer never
        // opens.
        parent = AssociatedObject as MainWindow;
    }

    protected override void OnDetaching()
    {
    }

    void Clicked(object sender, EventArgs e)
    {
    }

    public static void SetIsOpenFullScreen(DependencyObject source, bool value) =>
        source.SetValue(IsOpenFullScreenProperty, value);

    public static bool GetIsOpenFullScreen(DependencyObject source) =>
        (bool)source.GetValue(IsOpenFullScreenProperty);

    public static void SetFullScreenVM(DependencyObject source, LrdFullScreenWindowVM value) =>
        source.SetValue(FullScreenVMProperty, value);

    public static LrdFullScreenWindowVM GetFullScreenVM(DependencyObject source) =>
        (LrdFullScreenWindowVM)source.GetValue(FullScreenVMProperty);

    public static void SetImageFiles(DependencyObject source, List<ulong> value) =>
        source.SetValue(ImageFilesProperty, value);

    public static List<ulong> GetImageFiles(DependencyObject source) =>
        (List<ulong>)source.GetValue(ImageFilesProperty);

    private static void OnImagesChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Clears the images and count, adds one still-image ImageFile per id from the new list,
        // then sets the count to the list size; a value that is not a List<ulong> leaves the
        // window unchanged.
        ful.nullSub((LrdFullScreenWindow2 p) =>
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            if (e.NewValue is List<ulong> imagelist)
            {
                p.vm.FullScreeenImages?.Clear();
                p.vm.ImagesCount.Value = 0;

                foreach (ulong imageId in imagelist)
                {
                    // Uses the current database when one is returned with a non-null get, and
                    // otherwise the global data's DB.
                    ImageFile file = new ImageFile(new LrdAssetID(imageId), MediaType.STILL_IMAGE, CurrentDataBase.GetCurrentDB()?.get ?? GD.DB);
                    p.vm.FullScreeenImages.Add(file);
                }

                p.vm.ImagesCount.Value = imagelist.Count();
            }
        });
    }

    public static LrdFullScreenWindow2 CompFullScreenWindow
    {
        get => ful;
    }

    private static void OnDialogVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (parent == null) return;
        OpenFullScreenBehavior sd = d as OpenFullScreenBehavior;
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        // Acts only on a real change: true opens a window and false closes whichever window
        // exists.
        if ((bool)e.NewValue && e.OldValue != e.NewValue)
        {
            try
            {
                POINT p;
                LayoutSetting setting = (LayoutSetting)GD[LrdGlobalConst.LayoutSetting];
                // A saved position of (10,10) counts as unset, so the start point comes from the
                // main window's screen bounds. For example, a screen at (1920,0) gives (1925,5).
                if (setting.FullScreenPositionX == 10 && setting.FullScreenPositionY == 10)
                {
                    System.Drawing.Rectangle bound = Application.Current.MainWindow.GetScreenInfo().Item1.Bounds;
                    p = new POINT(bound.X + 5, bound.Y + 5);
                }
                else
                {
                    p = new POINT(setting.FullScreenPositionX, setting.FullScreenPositionY);
                }
                MainWindow_VM mvm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;

                // The point only selects the screen; it is then replaced by that screen's top-left
                // corner plus 5.
                var screen = ScreenClass.CurrentScreen(p);

                var dpi = screen.GetDpi(DpiType.Effective, parent);

                (double X, double Y) d1financeX = (dpi.Item1 / 96.0, dpi.Item2 / 96.0);
                if (d1financeX.X == 0.0 || d1financeX.Y == 0.0)
                {
                    DpiScale ds1 = VisualTreeHelper.GetDpi(parent);
                    d1financeX = (ds1.PixelsPerInchX / 96.0, ds1.PixelsPerInchY / 96.0);
                }

                p.X = screen.Bounds.Left + 5;
                p.Y = screen.Bounds.Top + 5;

                StartPoition.X = screen.Bounds.Left + 5;
                StartPoition.Y = screen.Bounds.Top + 5;

                // ImageFiles is read from the behavior object itself, the same object that carries
                // IsOpenFullScreen.
                var imagelist = sd.GetValue(OpenFullScreenBehavior.ImageFilesProperty) as List<ulong>;
                // A new multi-image window is created on each opening, while the single-image
                // window is created only if the parent has none.
                if (imagelist != null && imagelist.Count > 1)
                {
                    ful = new LrdFullScreenWindow2();
                    mvm.IsFullScreen2 = true;
                    ful.vm.StartPos = new Point(p.X, p.Y);
                    ful.Width = 0;
                    ful.Height = 0;
                    ful.vm.FullScreeenImages.Clear();
                    foreach (ulong imageId in imagelist)
                    {
                        ImageFile file = new ImageFile(new LrdAssetID(imageId), MediaType.STILL_IMAGE, CurrentDataBase.GetCurrentDB()?.get ?? GD.DB);
                        ful.vm.FullScreeenImages.Add(file);
                    }
                    ful.vm.ImagesCount.Value = imagelist.Count();
                    // Owning the window to the parent keeps it above the main window and ties it
                    // to the main window's lifetime.
                    ful.Owner = parent;
                    ful.Closed += FullScreenClosed2;
                    ful.Closing += FullScreenClosing;
                    // The Loaded handler binds Topmost after the window loads.
                    ful.Loaded += FullScreenLoadedBehavior;
                    ful.Show();
                }
                else
                {
                    if (parent.FullScreenWindow == null)
                    {
                        parent.FullScreenWindow = new LrdFullScreenWindow();
                        // SetCurrentValue stores the view model without removing any binding on
                        // FullScreenVM.
                        sd.SetCurrentValue(OpenFullScreenBehavior.FullScreenVMProperty, parent.FullScreenWindow.vm);
                        parent.FullScreenWindow.Width = 0;
                        parent.FullScreenWindow.Height = 0;
                        parent.FullScreenWindow.vm.StartPos = p;
                        parent.FullScreenWindow.Owner = parent;
                        parent.FullScreenWindow.Closed += FullScreenClosed;
                        // The window gets two Loaded handlers, the parent's own and the Topmost
                        // binding; FullScreenClosed removes both.
                        parent.FullScreenWindow.Loaded += parent.FullScreenLoaded;
                        parent.FullScreenWindow.Loaded += FullScreenLoadedBehavior;
                        parent.FullScreenWindow.Closing += FullScreenClosing;
                        parent.FullScreenWindow.Show();
                    }
                }
            }
            catch (InvalidOperationException) { }
            catch (NullReferenceException) { }
        }
        else if (!(bool)e.NewValue && e.OldValue != e.NewValue)
        {
            // Closing the windows raises their Closed handlers, which reset the view model;
            // afterwards ful is dropped so the next opening starts fresh.
            parent?.FullScreenWindow?.Close();
            ful?.Close();
            ful = null;
        }
    }

    /// <summary>
    /// Removes the four handlers added at opening, clears the parent's reference, sets
    /// postFullScreenOperation, and resets IsOpenFullScreen and fvm on the main view model.
    /// </summary>
    private static void FullScreenClosed(object sender, EventArgs e)
    {
        try
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            MainWindow_VM vm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
            if (parent.FullScreenWindow != null)
            {
                parent.FullScreenWindow.Closed -= FullScreenClosed;
                parent.FullScreenWindow.Loaded -= parent.FullScreenLoaded;
                parent.FullScreenWindow.Loaded -= FullScreenLoadedBehavior;
                parent.FullScreenWindow.Closing -= FullScreenClosing;
                parent.FullScreenWindow.Close();
                parent.FullScreenWindow = null;
                parent.postFullScreenOperation = true;
                vm.IsOpenFullScreen.Value = false;
                vm.fvm.Value = null;
            }
            // Returns activation to the main window whether or not the single-image window was
            // still referenced.
            parent?.Activate();
        }
        catch (NullReferenceException) { }
    }

    /// <summary>
    /// Unhooks ful's handlers, clears IsFullScreen2, resets IsOpenFullScreen and fvm, and empties
    /// the view model's FullScreeenImages; any NullReferenceException along the way is swallowed.
    /// </summary>
    private static void FullScreenClosed2(object sender, EventArgs e)
    {
        try
        {
            ful.Loaded -= FullScreenLoadedBehavior;
            ful.Closed -= FullScreenClosed2;
            ful.Closing -= FullScreenClosing;
            LrdGlobalData GD = LrdGlobalData.GetInstance();
            MainWindow_VM vm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
            vm.nullSub((MainWindow_VM p) => p.IsFullScreen2 = false);
            if (ful != null)
            {
                vm.IsOpenFullScreen.Value = false;
                vm.fvm.Value = null;
            }
            vm.FullScreeenImages.Value = null;
            parent?.Activate();
        }
        catch (NullReferenceException) { }
    }

    private static void FullScreenClosing(object sender, EventArgs e)
    {
        // Moves the tagging keyword window's owner to the main window, because in WPF an owned
        // window closes along with its owner.
        if (LrdTaggingKeywordWindowBehavior.tw != null) LrdTaggingKeywordWindowBehavior.tw.Owner = Application.Current.MainWindow;
    }

    private static void FullScreenLoadedBehavior(object sender, EventArgs e)
    {
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        MainWindow_VM vm = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
        // Binds Topmost to the main view model's IsTopMostFullScreen and updates on every property
        // change; the binding is applied to whichever viewer window exists.
        Binding topmostbinding = new Binding("IsTopMostFullScreen")
        {
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Source = vm
        };
        parent?.FullScreenWindow?.SetBinding(Window.TopmostProperty, topmostbinding);
        ful?.SetBinding(Window.TopmostProperty, topmostbinding);
    }
}
