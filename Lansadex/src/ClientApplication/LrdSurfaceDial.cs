/*
 * Connects a Windows RadialController (a rotary wheel device) to the app's WPF windows. createMenu
 * creates the controller once per instance for a window handle through COM interop and fills its
 * menu with custom items chosen by window type and side-bar state. It also removes the system menu
 * items. Rotation events go to RotationChanged or RotationChanged_Full, depending on the window
 * the controller was first created for. Each handler picks its action by comparing the selected
 * item's display text with the same resource strings used to build the menu, and a button press
 * toggles play/pause.
 */
using Days.LrdConstant;
using Days.LrdImageItem;
using GalsaVia;
using Reactive.Bindings;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using Days.Properties;
using System.ServiceModel;
using System.Runtime.CompilerServices;
using Windows.Storage.Streams;
using Windows.Graphics.Display;
using Windows.UI.Input;
using Windows.UI.Core;
using Windows.Foundation;
using Windows.ApplicationModel;
using Days.LrdGlobalDataName;


namespace Days.ClientApplication
{
    /// <summary>
    /// Holds one controller per instance; createMenu must run before any handler can fire, and
    /// RotationChanged_Full relies on full_window having been set by it.
    /// </summary>
    public class LrdSurfaceDial
    {
        /// <summary>
        /// WM_APPCOMMAND carries its command code in the high word of lParam, so the two command
        /// constants below are stored already shifted left by 16 bits.
        /// </summary>
        private const int WM_APPCOMMAND = 0x0319;
        private const int APPCOMMAND_VOLUME_UP = 0xA0000;
        private const int APPCOMMAND_VOLUME_DOWN = 0x90000;

        /// <summary>
        /// Shared application state; createMenu reads the current side-bar item from it to decide
        /// which menu items to show.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Created on the first createMenu call only; later calls reuse it, so the rotation handler
        /// chosen on that first call stays attached for the controller's lifetime.
        /// </summary>
        private RadialController radialController;
        /// <summary>
        /// Assigned only when createMenu receives a full-screen window; RotationChanged_Full
        /// dereferences it without a null check, relying on the surrounding catch.
        /// </summary>
        private LrdFullScreenWindow full_window;
        /// <summary>
        /// Re-entrancy flag shared by both rotation handlers: while one event is being processed,
        /// further rotation events are dropped rather than queued.
        /// </summary>
        private bool IsOperating;


        /// <summary>
        /// async void, so callers cannot await it; menu items that need a custom icon are added
        /// after awaits, and the method returns to its caller before they appear.
        /// </summary>
        public async void createMenu(Window window)
        {
            var hwndSource = (HwndSource)PresentationSource.FromVisual(window);
            // The activation factory is cast to an interop interface because
            // RadialController.CreateForWindow is not directly callable from a desktop WPF window;
            // the interface GUID is passed by ref to request the matching projection.
            var factory = (LrdNative.IRadialController)WindowsRuntimeMarshal.GetActivationFactory(typeof(RadialController));

            var interop = typeof(RadialController).GetInterface("IRadialController");
            // The window type picks the rotation handler: full-screen windows get
            // RotationChanged_Full, all others get RotationChanged; both share the same button
            // handler.
            if (window is LrdFullScreenWindow)
            {
                if (this.radialController == null)
                {
                    var Interop_radialController_full = interop.GUID;
                    // Only runs when no controller exists yet, so a full-screen call after a
                    // main-window call keeps the main-window handler attached.
                    this.radialController = factory.CreateForWindow(hwndSource.Handle, ref Interop_radialController_full); ;
                    this.radialController.RotationChanged += this.RotationChanged_Full;
                    this.radialController.ButtonClicked += this.Dial_ButtonClick;
                }
                // Stored on every full-screen call, even when the controller already existed, so
                // RotationChanged_Full always targets the most recent full-screen window.
                this.full_window = window as LrdFullScreenWindow;
            }
            else
            {
                if (this.radialController == null)
                {
                    var Interop_radialController = interop.GUID;
                    this.radialController = factory.CreateForWindow(hwndSource.Handle, ref Interop_radialController);
                    this.radialController.RotationChanged += this.RotationChanged;
                    this.radialController.ButtonClicked += this.Dial_ButtonClick;

                }
            }
            var factory_config = (LrdNative.IRadialControllerConfiguration)WindowsRuntimeMarshal.GetActivationFactory(typeof(RadialControllerConfiguration));
            var Interop_config = typeof(RadialControllerConfiguration).GetInterface("IRadialControllerConfiguration");
            var config_guid = Interop_config.GUID;
            // The configuration object is obtained the same way as the controller, via the factory
            // and interface GUID for this window's handle.
            var  config= factory_config.GetForWindow(hwndSource.Handle, ref config_guid);

            // Clearing out the default menu option and replacing the custom options.
            this.radialController?.Menu.Items.Clear();

            // Menu contents and order: in the video-edit side bar, clip selection, zoom, volume,
            // undo/redo, trim in, trim out and move clip; otherwise, and in full screen, only clip
            // selection, zoom and volume.
            if (window is MainWindow)
            {
                // The side-bar value read from shared state must unbox to LrdCurrentSideBar; the
                // extra editing items depend on it being VideoEdit.
                if ((LrdCurrentSideBar)this.GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.VideoEdit)
                {
                    var uri = Application.GetResourceStream(LrdIconResources.LrdSelectCheckURIForDial);
                    using (Stream stream = uri.Stream)
                    {
                        // Convert stram into byte array.
                        Byte[] buffer = new Byte[stream.Length];
                        // The whole resource is read in one Read call into a buffer sized from
                        // stream.Length, then copied into a WinRT stream because CreateFromIcon
                        // needs a stream reference, not a .NET Stream.
                        stream.Read(buffer, 0, buffer.Length);

                        // Convert byte array into IBuffer.
                        using (var ms = new InMemoryRandomAccessStream())
                        {
                            await ms.WriteAsync(buffer.AsBuffer());
                            // The display text given here is the key RotationChanged compares
                            // against, so it must stay identical to the strings used there.
                            this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromIcon(Resources.RES_v120_strClipSelection, RandomAccessStreamReference.CreateFromStream(ms)));
                        }
                    }
                    this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v120_strZoom, RadialControllerMenuKnownIcon.Zoom));
                    this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v11_strVolume, RadialControllerMenuKnownIcon.Volume));
                    // Undo and redo share one item whose label is the two resource strings joined
                    // with "/"; the rotation direction picks which command runs.
                    this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v09_strUndo + "/" + Resources.RES_v09_strRedo, RadialControllerMenuKnownIcon.UndoRedo));
                    var uri_ti = Application.GetResourceStream(LrdIconResources.LrdTrimInURIForDial);
                    using (Stream stream = uri_ti.Stream)
                    {
                        // Convert stram into byte array.
                        Byte[] buffer = new Byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        // Convert byte array into IBuffer.
                        using (var ms = new InMemoryRandomAccessStream())
                        {
                            await ms.WriteAsync(buffer.AsBuffer());
                            // Trim in and trim out use the same "Trim/" prefix joined with a
                            // different second string; RotationChanged tells them apart only by
                            // the full joined text.
                            this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromIcon(Resources.RES_v120_strTrim + "/" + Resources.RES_v120_strInPoint, RandomAccessStreamReference.CreateFromStream(ms)));
                        }
                    }
                    var uri_to = Application.GetResourceStream(LrdIconResources.LrdTrimOutURIForDial);
                    using (Stream stream = uri_to.Stream)
                    {
                        // Convert stram into byte array.
                        Byte[] buffer = new Byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        // Convert byte array into IBuffer.
                        using (var ms = new InMemoryRandomAccessStream())
                        {
                            await ms.WriteAsync(buffer.AsBuffer());
                            this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromIcon(Resources.RES_v120_strTrim + "/" + Resources.RES_v120_strOutPoint, RandomAccessStreamReference.CreateFromStream(ms)));
                        }
                    }
                    var uri_move = Application.GetResourceStream(LrdIconResources.LrdMoveClipURIForDial);
                    using (Stream stream = uri_move.Stream)
                    {
                        // Convert stram into byte array.
                        Byte[] buffer = new Byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        // Convert byte array into IBuffer.
                        using (var ms = new InMemoryRandomAccessStream())
                        {
                            await ms.WriteAsync(buffer.AsBuffer());
                            this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromIcon(Resources.RES_v09_strEdit_MoveClip, RandomAccessStreamReference.CreateFromStream(ms)));
                        }
                    }
                }
                else
                {
                    var uri = Application.GetResourceStream(LrdIconResources.LrdSelectCheckURIForDial);
                    using (Stream stream = uri.Stream)
                    {
                        // Convert stram into byte array.
                        Byte[] buffer = new Byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        // Convert byte array into IBuffer.
                        using (var ms = new InMemoryRandomAccessStream())
                        {
                            await ms.WriteAsync(buffer.AsBuffer());
                            this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromIcon(Resources.RES_v120_strClipSelection, RandomAccessStreamReference.CreateFromStream(ms)));
                        }
                    }
                    this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v120_strZoom, RadialControllerMenuKnownIcon.Zoom));
                    this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v11_strVolume, RadialControllerMenuKnownIcon.Volume));
                }
            }
            else if (window is LrdFullScreenWindow)
            {
                var uri = Application.GetResourceStream(LrdIconResources.LrdSelectCheckURIForDial);
                using (Stream stream = uri.Stream)
                {
                    // Convert stram into byte array.
                    Byte[] buffer = new Byte[stream.Length];
                    stream.Read(buffer, 0, buffer.Length);

                    // Convert byte array into IBuffer.
                    using (var ms = new InMemoryRandomAccessStream())
                    {
                        await ms.WriteAsync(buffer.AsBuffer());
                        this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromIcon(Resources.RES_v120_strClipSelection, RandomAccessStreamReference.CreateFromStream(ms)));
                    }
                }
                this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v120_strZoom, RadialControllerMenuKnownIcon.Zoom));
                this.radialController?.Menu.Items.Add(RadialControllerMenuItem.CreateFromKnownIcon(Resources.RES_v11_strVolume, RadialControllerMenuKnownIcon.Volume));

            }
            // Passing an empty set removes every built-in system menu item, leaving only the
            // custom items added above.
            config?.SetDefaultMenuItems(Enumerable.Empty<RadialControllerSystemMenuItemKind>());
        }

        /// <summary>
        /// Creates a RadialControllerMenuItem and populates it with an image read from the application resource represented by the URI parameter.
        /// </summary>
        /// <param name="uri">Relative URI of the image to use for the new RadialControllerMenuItem.</param>
        /// <returns>RadialControllerMenuItem</returns>
        private async Task<RadialControllerMenuItem> CreateMenuItem(string displayText, System.Uri uri)
        {
            // Builds one icon menu item in the same way as the inline blocks in createMenu, but
            // returns null when the resource cannot be found.
            var resourceInfo = Application.GetResourceStream(uri);
            if(resourceInfo == null)
            {
                return null;
            }
            using (Stream fileStream = resourceInfo.Stream)
            {
                // Convert stram into byte array.
                Byte[] buffer = new Byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);

                // Convert byte array into IBuffer.
                using (var ms = new InMemoryRandomAccessStream())
                {
                    await ms.WriteAsync(buffer.AsBuffer());

                    // The menu item is created while the in-memory stream is still inside its
                    // using block, before the stream is disposed.
                    return RadialControllerMenuItem.CreateFromIcon(displayText, RandomAccessStreamReference.CreateFromStream(ms));

                }
            }
        }

        /// <summary>
        /// Handles rotation for the main window; every branch reads the selected item's display
        /// text and compares it with resource strings, so unknown labels do nothing.
        /// </summary>
        internal void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // Any event that arrives while a previous one is still running is discarded; the
            // finally block clears the flag even on the early returns below.
            if (IsOperating) return;
            IsOperating = true;
            try
            {
                // If the application's main window is not a MainWindow, mWin is null and the
                // resulting exception is swallowed by the outer catch.
                MainWindow mWin = Application.Current.MainWindow as MainWindow;
                if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v09_strUndo + "/" + Properties.Resources.RES_v09_strRedo)
                {
                    if (mWin.CurrentSideBarItem != LrdCurrentSideBar.VideoEdit)
                        return;

                    // Negative rotation undoes and any other delta, including zero, redoes.
                    if (args.RotationDeltaInDegrees < 0)
                    {
                        MainWindow.cmdEditUndoCommand.Execute(null);
                    }
                    else
                    {
                        MainWindow.cmdEditRedoCommand.Execute(null);
                    }

                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v120_strZoom)
                {
                    // When the full-screen view is shown, zoom adjusts the full-screen view model
                    // in steps of 0.01; otherwise the main zoom slider moves in larger 0.05 steps.
                    if (mWin.IsFullScreenAndIntersect)
                    {
                        if (mWin.MWVM.fvm.Value != null)
                        {
                            if (args.RotationDeltaInDegrees < 0)
                            {
                                mWin.MWVM.fvm.Value.MinMaxSliderValue -= 0.01;
                            }
                            else
                            {
                                mWin.MWVM.fvm.Value.MinMaxSliderValue += 0.01;
                            }
                        }
                    }
                    else
                    {
                        if (args.RotationDeltaInDegrees < 0)
                        {
                            mWin.zoomSlider.Value -= 0.05;
                        }
                        else
                        {
                            mWin.zoomSlider.Value += 0.05;
                        }
                    }
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v120_strTrim + "/" + Properties.Resources.RES_v120_strInPoint)
                {
                    if (mWin.CurrentSideBarItem != LrdCurrentSideBar.VideoEdit)
                        return;


                    // Trimming only works when the current page is the detail view, because the
                    // trim slider lives inside the selected row's visual tree.
                    var dtvist = mWin.uPage as LrdThumbnailDetailView;
                    if (dtvist == null)
                        return;
                    // ContainerFromItem returns null when the selected row has no generated
                    // container, for example when nothing is selected, and then the rotation is
                    // ignored.
                    var listViewItem = dtvist.DetailView.ItemContainerGenerator.ContainerFromItem(dtvist.DetailView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                    {
                        //SELECTEDアイテムのListViewItemからThumbnailTrimSlider取得　
                        var myTrimSlider = Days.Tools.VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(listViewItem);
                        if (myTrimSlider != null)
                        {
                            if (args.RotationDeltaInDegrees < 0)
                            {
                                // Each rotation event moves the trim start by exactly one slider
                                // unit, whatever the size of the rotation delta.
                                myTrimSlider.LowSlider.Value -= 1;
                            }
                            else
                            {
                                myTrimSlider.LowSlider.Value += 1;
                            }
                        }
                    }
                    
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v120_strTrim + "/" + Properties.Resources.RES_v120_strOutPoint)
                {
                    if (mWin.CurrentSideBarItem != LrdCurrentSideBar.VideoEdit)
                        return;


                    var dtvist = mWin.uPage as LrdThumbnailDetailView;
                    if (dtvist == null)
                        return;
                    var listViewItem = dtvist.DetailView.ItemContainerGenerator.ContainerFromItem(dtvist.DetailView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                    {
                        //SELECTEDアイテムのListViewItemからThumbnailTrimSlider取得　
                        var myTrimSlider = Days.Tools.VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(listViewItem);
                        if (myTrimSlider != null)
                        {
                            if (args.RotationDeltaInDegrees < 0)
                            {
                                // Same lookup as the in-point branch, but it moves the upper
                                // slider, which is the trim end point.
                                myTrimSlider.HiSlider.Value -= 1;
                            }
                            else
                            {
                                myTrimSlider.HiSlider.Value += 1;
                            }
                        }
                    }
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v09_strEdit_MoveClip)
                {
                    if (mWin.CurrentSideBarItem != LrdCurrentSideBar.VideoEdit)
                        return;


                    // Positive rotation moves the clip down the storyboard; zero or negative
                    // rotation moves it up.
                    if (args.RotationDeltaInDegrees > 0)
                    {
                        MainWindow.cmdDownSortStoryboard.Execute(null, null);

                    }
                    else
                    {
                        MainWindow.cmdUpSortStoryboard.Execute(null, null);
                    }
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v11_strVolume)
                {
                    WindowInteropHelper hlpr = new WindowInteropHelper(mWin);

                    if (args.RotationDeltaInDegrees > 0)
                    {
                        // The message is sent to the app's own window handle, with the handle also
                        // passed as wParam; default window processing then applies the volume
                        // change.
                        LrdNative.SendMessage(hlpr.Handle, WM_APPCOMMAND, hlpr.Handle, (IntPtr)APPCOMMAND_VOLUME_UP);
                    }
                    else
                    {
                        LrdNative.SendMessage(hlpr.Handle, WM_APPCOMMAND, hlpr.Handle, (IntPtr)APPCOMMAND_VOLUME_DOWN);
                    }
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v120_strClipSelection)
                {
                    try
                    {

                        // The cast yields null when nothing is selected or the selection is not an
                        // ImageFile; that case jumps to the first item below.
                        ImageFile ifo = mWin.GetCurrentSelectionItem() as ImageFile;
                        PhotoList list = mWin.GetCurrentPhotoList();

                        if (list == null || list.Count == 0)
                            return;

                        var datelist = mWin.GetValidGuidImageFiles(list);

                        if(datelist == null || datelist.Count == 0)
                            return;

                        // IndexOf gives -1 when the current item is not in the filtered list;
                        // stepping forward then gives 0, and stepping back also clamps to 0.
                        int  index = datelist.IndexOf(ifo);

                        if (ifo == null)
                        {
                            index = 0;
                        }
                        else
                        {
                            if (args.RotationDeltaInDegrees > 0)
                            {

                                // The index is clamped to the list bounds: with 5 items and index
                                // 4, a forward step stays at 4, and at index 0 a backward step
                                // stays at 0.
                                index = index + 1 >= datelist.Count ? datelist.Count - 1 : index + 1;

                            }
                            else
                            {
                                index = index - 1 < 0 ? 0 : index - 1;
                            }


                        }

                        ImageFile i = datelist[index];
                        // The chosen item is pushed back to the main window, so the next rotation
                        // starts from it.
                        mWin.SetSelectionItemToList(i);
                    }
                    catch
                    {
                        return;
                    }

                }





            }
            catch { return; }
            finally
            {
                IsOperating = false;
            }

        }
        /// <summary>
        /// Handles rotation while the controller is bound to a full-screen window; it supports only
        /// clip selection, volume and zoom, acting on full_window instead of the main window.
        /// </summary>
        internal void RotationChanged_Full(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            if (IsOperating) return;
            IsOperating = true;
            try
            {
                if (sender.Menu.GetSelectedMenuItem().DisplayText == Days.Properties.Resources.RES_v120_strClipSelection)
                {
                    try{

                        MainWindow mWin2 = Application.Current.MainWindow as MainWindow;

                        ImageFile ifo = null;
                        if (args.RotationDeltaInDegrees > 0)
                        {
                            // Rotation is turned into a simulated Right or Left key press on the
                            // full-screen window, which returns the image it moved to.
                            ifo = this.full_window.RaiseKeyDownEmuration(Key.Right,false);
                        }
                        else
                        {
                            ifo = this.full_window.RaiseKeyDownEmuration(Key.Left,false);
                        }

                     // The main window's list box selection is updated to the item shown in full
                     // screen, so both windows show the same image.
                     mWin2.GetCurrentListBox().SelectedItem = ifo;
                    }catch
                    {
                        return;
                    }
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v11_strVolume)
                {
                    // Volume messages go to the full-screen window's handle here instead of the
                    // main window's.
                    WindowInteropHelper hlpr = new WindowInteropHelper(this.full_window);

                    if (args.RotationDeltaInDegrees > 0)
                    {
                        LrdNative.SendMessage(hlpr.Handle, WM_APPCOMMAND, hlpr.Handle, (IntPtr)APPCOMMAND_VOLUME_UP);
                    }
                    else
                    {
                        LrdNative.SendMessage(hlpr.Handle, WM_APPCOMMAND, hlpr.Handle, (IntPtr)APPCOMMAND_VOLUME_DOWN);
                    }
                }
                else if (sender.Menu.GetSelectedMenuItem().DisplayText == Properties.Resources.RES_v120_strZoom)
                {
                    if (args.RotationDeltaInDegrees < 0)
                    {
                        // Zoom uses the full-screen window's own view model with the same 0.01
                        // step as the main window's full-screen branch.
                        this.full_window.vm.MinMaxSliderValue -= 0.01;
                    }
                    else
                    {
                        this.full_window.vm.MinMaxSliderValue += 0.01;
                    }
                }





            }
            catch { return; }
            finally
            {
                IsOperating = false;
            }

        }

        /// <summary>
        /// A button press always toggles play/pause, whichever menu item is selected and whichever
        /// window owns the controller.
        /// </summary>
        internal void Dial_ButtonClick(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            MainWindow.cmdPlayPause.Execute(null, null);
        }


    }
}
