/*
 * Hosts the video preview page. On load it gets the shared media player from the main window's
 * view model, binds it to a native render view and a player control, and opens the item in the
 * page's data context. Open results come back through PlayerNotify, which moves to the dispatcher,
 * fits the view to the frame, adjusts a full-screen host and shows the controls. The player
 * control lives in a separate popup window that is created on first show and kept aligned to the
 * bottom edge of the page or full-screen window. Raw mouse and touch messages from the native view
 * are forwarded to the internal delegates. Loaded wires events and three view-model subscriptions;
 * Unloaded and the parent's Closing undo them and dispose, and Loaded clears the disposed flag so
 * the page can be reused.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using DaysCoreDotNet;
using Days.ClientApplication;
using Days.JalveRio;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;
using Days.Tools;
using static Days.Tools.VirtualTreeTools;   // FindVisualParent<TParent>
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdPreviewForVideo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LrdPreviewForVideo : Page, IDisposable, IPreviewForXXX
    {
        /// <summary>
        /// Process-wide data store, looked up by LrdGlobalConst keys for the main view model,
        /// player settings, the view page, tab mode and the plug-in open queue.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        /// <summary>
        /// Single-touch callbacks raised from Player_Event. Points are the touch coordinates
        /// divided by 100, and the last two arguments are the touch id and touch time.
        /// </summary>
        internal TouchDownHandler TouchDown_PreviewForMovie;
        internal TouchMoveHandler TouchMove_PreviewForMovie;
        internal TouchUpHandler TouchUp_PreviewForMovie;
        /// <summary>
        /// Raised when one touch message carries several contacts. It receives the OR of their
        /// phase flags and one point per distinct touch id.
        /// </summary>
        internal MultiTouchHandler MultiTouch_Handle = null;
        /// <summary>
        /// Raised for native mouse moves with a screen-space cursor point. RegisterEvent attaches
        /// OnMouseMove here so moving over the video shows the controls.
        /// </summary>
        internal MousePlayserHandler MouseMoveOnPlayer = null;
        internal _MouseDoubleClick MouseDoubleClickOnPlayer = null;
        internal MousePlayserHandler MouseDownPlayer = null;
        internal MousePlayserHandler MouseXDownPlayer = null;
        internal MousePlayserHandler MouseUpPlayer = null;
        /// <summary>
        /// Shared player instance from MainWindow_VM.GetPlayerInstanceAsync. CleanupPlayer sets it
        /// to null before disposing, so on that path the player itself is not disposed by this
        /// page.
        /// </summary>
        private ILrdMediaPlayer Player = null;


        /// <summary>
        /// Separate window that holds _playerControl. It is created lazily by ShowControl and
        /// closed on Unloaded.
        /// </summary>
        private LrdPopup2 _popupControl = null;
        /// <summary>
        /// Created in the constructor and again in Loaded if a previous Dispose set it to null.
        /// </summary>
        private LrdPlayerControl _playerControl = null;
        private MainWindow_VM MWWM;
        /// <summary>
        /// Supplies the slider's MarkerUpdate and InOutUpdate callbacks.
        /// </summary>
        private LrdPreviewForVideoVm vm;
        /// <summary>
        /// Cleared in ForVideo_Loaded so a page that was unloaded and loaded again can be disposed
        /// a second time.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Cache for ParentWindow. It stays null until a Window ancestor is found.
        /// </summary>
        private Window parentWnd = null;

        /// <summary>
        /// Touch phase bits tested against TOUCHINPUT.dwFlags in Player_Event.
        /// </summary>
        private const uint TOUCHEVENTF_MOVE = 0x0001;
        private const uint TOUCHEVENTF_DOWN = 0x0002;
        private const uint TOUCHEVENTF_UP = 0x0004;

        /// <summary>
        /// Delegate shapes for the forwarded input. Points come from GetCursorPos or touch data, so
        /// they are in screen space rather than page space.
        /// </summary>
        internal delegate void MousePlayserHandler(object sender, System.Windows.Point pt, uint timestamp);
        internal delegate void _MouseDoubleClick(object sender, System.Windows.Point pt);
        internal delegate void TouchDownHandler(System.Windows.Point point, uint id, uint time);
        internal delegate void TouchMoveHandler(System.Windows.Point point, uint id, uint time);
        internal delegate void TouchUpHandler(System.Windows.Point point, uint id, uint time);
        internal delegate void MultiTouchHandler(uint flag, Dictionary<uint, System.Windows.Point> gesture);

        /// <summary>
        /// Subscriptions to MainWindow_VM flags made in Loaded and disposed in Dispose(true).
        /// </summary>
        private IDisposable PopOpenRx = null;
        private IDisposable ReOpenRx = null;
        private IDisposable ColorchangeRx = null;

        /// <summary>
        /// Returns null once Dispose has released the player control.
        /// </summary>
        public LrdMultiRangePreviewSliderVm GetPlayerControlVm() => _playerControl?.GetViewMode();

        public LrdPreviewForVideo()
        {
            InitializeComponent();

            // The view stays collapsed until UpdateMediaplayerViewRect has a positive frame size
            // to fit it to.
            MediaplyerView.Visibility = Visibility.Collapsed;
            // The native view's mouse, touch and position messages (Player_Event).
            MediaplyerView.GarsavelPlayerMessage += Player_Event;

            // Created here so GetPlayerControl is non-null before Loaded. Loaded reuses it unless
            // Dispose has released it.
            _playerControl = new LrdPlayerControl();

            // Built from the main view model in the global store at construction time.
            vm = new LrdPreviewForVideoVm(GD[LrdGlobalConst.MainViewMode] as MainWindow_VM);
        }

        internal LrdPlayerControl GetPlayerControl()
        {
            return _playerControl;
        }

        public bool StartLoadingCircle()
        {
            // Shows the loading indicator. OpenPlayer starts the same marker, and PlayerNotify's
            // open handling or Unloaded finishes it.
            this.LoadingMarker.Begin(70);

            return true;
        }

        public bool EndLoadingCircle()
        {
            this.LoadingMarker.Finish();

            return true;
        }

        /// <summary>
        /// True only when the application's main window is a MainWindow whose own popup is open.
        /// CanHideControl uses this to keep the controls visible while that popup is up.
        /// </summary>
        public bool IsShowedPopup()
        {
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;

            if (null != main && true == main.PopupIsOpen())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The finalizer path only sets the flag. Managed members are released only through
        /// Dispose().
        /// </summary>
        ~LrdPreviewForVideo()
        {
            Dispose(false);
        }

        /// <summary>
        /// SuppressFinalize runs after cleanup, so a disposed page is not finalized again.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose is reached from both CleanupPlayer and Unloaded. The disposed flag makes every
        /// call after the first do nothing until the page is loaded again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Releases the Rx subscriptions, the player control, the native view and any player
            // still held. _playerControl is set to null so Loaded knows to build a new one.
            if (false == disposed)
            {
                if (disposing)
                {
                    PopOpenRx?.Dispose();
                    ReOpenRx?.Dispose();
                    ColorchangeRx?.Dispose();
                    if (null != _playerControl)
                    {
                        _playerControl.Dispose();
                        _playerControl = null;
                    }
                    MediaplyerView?.Dispose();
                    (Player as IDisposable)?.Dispose();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Finds the nearest Window ancestor on first use and keeps it. If none is found yet, the
        /// search repeats on each access.
        /// </summary>
        private Window ParentWindow
        {
            get
            {
                if (null == parentWnd)
                    parentWnd = this.FindVisualParent<Window>();

                return parentWnd;
            }
        }

        //이미지 타입  GetMediaType
        public LrdImageItem.MediaType GetMediaType()
        {
            // Items that are not an ImageFile are reported as still images.
            if (this.DataContext is LrdImageItem.ImageFile imageFile)
                return imageFile.mediaType;
            else
                return LrdImageItem.MediaType.STILL_IMAGE;
        }

        /// <summary>
        /// Pass true to attach and false to detach. Each attach must be matched by a detach with
        /// the same windows, or the handlers keep this page alive through the windows' events.
        /// </summary>
        private void RegisterEvent(bool bregister)
        {
            // During application shutdown there is no Application.Current, so nothing is attached
            // or detached.
            if (null == System.Windows.Application.Current)
                return;

            // Main-window moves must move the popup too, because it is a separate top-level window
            // positioned in screen pixels.
            MainWindow main = this.FindVisualParent<MainWindow>();
            if (null != main)
            {
                if (bregister)
                    main.LocationChanged += main_LocationChanged;
                else
                    main.LocationChanged -= main_LocationChanged;
            }

            if (null != ParentWindow)
            {
                if (bregister == true)
                    ParentWindow.Closing += parent_Closing;
                else
                    ParentWindow.Closing -= parent_Closing;
            }

            // Connects the native mouse-move stream to the show-controls logic in OnMouseMove.
            if (bregister)
                this.MouseMoveOnPlayer += this.OnMouseMove;
            else
                this.MouseMoveOnPlayer -= this.OnMouseMove;
        }

        /// <summary>
        /// Detaches the player control from the player and from this page's handlers, drops the
        /// player reference, then disposes. Unloaded calls this before its own Dispose, which then
        /// does nothing.
        /// </summary>
        private void CleanupPlayer()
        {
            if (null != _playerControl)
            {
                // Detaching with null callbacks first stops PlayerNotify from being invoked during
                // teardown.
                _playerControl.SetPlayer(null, null);
                _playerControl.OpenPopupMenu -= OpenOperationPopup;
                _playerControl.StatusChanged -= PlayerStatusChanged;
            }
            this.Player = null;
            this.Dispose();
        }

        public FrameworkElement ViewElement => this.MediaplyerView;

        private void parent_Closing(object sender, CancelEventArgs e)
        {
            CleanupPlayer();
        }

        /// <summary>
        /// Full-screen and normal views keep separate pin flags. If the setting object is missing,
        /// nothing is saved.
        /// </summary>
        static public void SavePinSetting(bool bPin, bool bFullScreen)
        {
            LrdGlobalData GD = LrdGlobalData.GetInstance();

            PlayerSetting setting = GD[LrdGlobalConst.PlayerSetting] as PlayerSetting;
            if (null != setting)
            {
                if (bFullScreen)
                    setting.IsPinFullScreen = bPin;
                else
                    setting.IsPin = bPin;
            }
        }

        /// <summary>
        /// Called by the player control when its pin state changes. The choice between the two
        /// flags depends on whether the host window is the full-screen window.
        /// </summary>
        private void PlayerStatusChanged(bool bPin)
        {
            bool bFullScreen = ParentWindow is LrdFullScreenWindow;
            SavePinSetting(bPin, bFullScreen);
        }

        /// <summary>
        /// Teardown order: detach window events, stop the loading marker, release the player,
        /// unbind the native view, then close the popup after detaching its handlers while its
        /// Owner is still known.
        /// </summary>
        private void ForVideo_unloaded(object sender, RoutedEventArgs e)
        {
            this.RegisterEvent(false);

            this.LoadingMarker.Finish();

            CleanupPlayer();

            if (null != this.MediaplyerView)
                this.MediaplyerView.SetPlayer(null);

            // _popupControl.Owner is the window CreatePopup registered with, so the same handlers
            // are removed from the same window.
            if (null != _popupControl)
            {
                RegisterPopupControls(_popupControl.Owner, false);
                _popupControl.Close();
                _popupControl = null;
            }
            this.Dispose();
        }

        /// <summary>
        /// async void handler. A NullReferenceException anywhere in the sequence is swallowed, and
        /// the page is left partly wired.
        /// </summary>
        private async void ForVideo_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-arms Dispose for this load cycle, because the previous Unloaded left disposed
                // set to true.
                this.disposed = false;
                this.RegisterEvent(true);

                var main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (null != main)
                {
                    // Nothing else is wired when the main window or the player is unavailable.
                    this.Player = await main.MWVM.GetPlayerInstanceAsync();
                    if (null != Player)
                    {
                        bool bFullScreen = ParentWindow is LrdFullScreenWindow;
                        // The control is null if an earlier Unloaded disposed it.
                        if (this._playerControl == null)
                        {
                            this._playerControl = new LrdPlayerControl();
                        }
                        // Restores the pin state saved for this window kind, then syncs the
                        // buttons with the player's current state.
                        this._playerControl.IsPin.Value = main.MWVM.LoadPinSetting(bFullScreen);
                        this._playerControl.UpdateButtonState(Player.GetState());
                        this._playerControl.Tag = main;

                        // In full screen the control merges the dark colour and brush dictionaries
                        // into its own resources, so only its lookups change.
                        if (bFullScreen)
                        {
                            this._playerControl.IsFullscreen = true;
                            ResourceDictionary dict1 = Application.LoadComponent(new Uri("/GalsaVia;component/GV_Colour_RD_dark.xaml", UriKind.Relative)) as ResourceDictionary;
                            ResourceDictionary dict2 = Application.LoadComponent(new Uri("/GalsaVia;component/GV_Brush_RD.xaml", UriKind.Relative)) as ResourceDictionary;
                            this._playerControl.Resources.MergedDictionaries.Add(dict1);
                            this._playerControl.Resources.MergedDictionaries.Add(dict2);

                            dict1 = null;
                            dict2 = null;
                        }

                        // The native view renders the player. Zebra overlay settings are copied
                        // from the view page when one is registered.
                        this.MediaplyerView.SetPlayer(this.Player);
                        ViewPageDlg _viewPage = GD[LrdGlobalConst.ViewPage] as ViewPageDlg;
                        if (null != _viewPage)
                        {
                            this.MediaplyerView.SetZebraParam(_viewPage.bShowZebra, _viewPage.nZebraUnder, _viewPage.nZebraOver, _viewPage.clrZebraUnder, _viewPage.clrZebraOver);
                        }
                        if (null != this._playerControl)
                        {
                            // PlayerNotify becomes the player's notification callback, so open and
                            // close results reach this page.
                            this._playerControl.SetPlayer(this.Player, this.PlayerNotify);
                            this._playerControl.OpenPopupMenu += OpenOperationPopup;
                            this._playerControl.StatusChanged += PlayerStatusChanged;
                        }

                        // Opens the current data-context item now that the player is bound.
                        OpenPlayer();

                        var mwvm = this.GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                        // Each handler resets its flag to false after running, so every true value
                        // is handled once. Popup requests show the controls unless the popup is
                        // owned by a full-screen window that is not above the browser and the
                        // audio sidebar is not active.
                        this.PopOpenRx = mwvm?.PlayerPopUpOpen.Subscribe(p =>
                        {
                            if (p)
                            {
                                if (!(_popupControl?.Owner is LrdFullScreenWindow)
                                    || (mwvm?.fvm.Value?.IsAboveBrowser ?? false)
                                    || (this.GD[LrdGlobalConst.CurrentSideBarItem] as LrdCurrentSideBar?).GetValueOrDefault() == LrdCurrentSideBar.eAudio)
                                    ShowControl();
                            }
                            mwvm?.nullSub(m => m.PlayerPopUpOpen.Value = false);
                        });

                        // Reopen requests force a reopen only while OpenPlayerOnceCalling is
                        // false. The flag is then set so later requests are skipped until it is
                        // cleared again.
                        this.ReOpenRx = mwvm?.OpenPlayer.Subscribe(p =>
                        {
                            if (p)
                            {
                                if (!mwvm.OpenPlayerOnceCalling)
                                {
                                    OpenPlayer(true);
                                    mwvm.OpenPlayerOnceCalling = true;  // video 미리보기에서 다른메뉴 갔다가 다시 진입시.
                                }

                            }
                            mwvm?.nullSub(m => m.OpenPlayer.Value = false);
                        });

                        // Applies a colour change to the player control when the flag becomes
                        // true.
                        this.ColorchangeRx = mwvm?.ColorChangeFlag.Subscribe(p =>
                        {
                            if (p)
                            {
                                ChangeColor();
                            }
                            mwvm?.nullSub(m => m.ColorChangeFlag.Value = false);
                        });

                        MWWM = this.GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;

                        // slider marker
                        var ck = _playerControl?.GetViewMode();
                        // Connects the slider view model to vm's marker and in/out callbacks, as
                        // ConnectSliderCallbacks does.
                        ck?.nullSub(p => {
                            p.MarkerUpdate = vm.MarkerUpdate;
                            p.InOutUpdate = vm.InOutUpdate;
                        });

                        main = null;
                        _viewPage = null;
                    }
                }
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Player callback. The frame size is read here on the calling thread, and the UI work is
        /// queued on the dispatcher with that size, the event type and the result code.
        /// </summary>
        private void PlayerNotify(object sender, uint type, int hr)
        {
            // Stays 0×0 when there is no player. The open branch then skips UpdateImageArea and
            // uses the 1920×1080 full-screen fallback.
            Size szDisplayFrameSize = new Size();
            if (null != this.Player)
            {

                // The display size combines the frame size with the pixel aspect ratio. Both
                // native objects are disposed right after use.
                using (SIZE sz = this.Player.GetFrameSize())
                using (CtsFraction par = this.Player.GetPixelAspect())
                {
                    szDisplayFrameSize = LrdGUIHelper.GetDisplayFrameSize(sz, par);
                }
            }

            // BeginInvoke joins szDisplayFrameSize with the object array into the three lambda
            // arguments (Size, uint, int).
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<Size, uint, int>((Size argSize, uint argType, int argHr) =>
            {
                switch (argType)
                {
                    case (int)LrdPlayerControlEventListener.LRDPC_OPEN_SUCCEEDED:
                        {
                            try
                            {
                                LrdFullScreenWindow fullScreen = this.FindVisualParent<LrdFullScreenWindow>();

                                // A negative result shows the no-image state for the preview item,
                                // using id 0 when it has no Guid. The break still runs the finally
                                // block, so the loading marker stops.
                                if (argHr < 0)
                                {
                                    //if it has problem..
                                    MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                                    if (null != main)
                                    {
                                        var img = main.PreviewPane.DataContext as ImageFile;
                                        ulong id = 0;

                                        if (img?.Guid != null)
                                            id = img.Guid.id;
                                        main.SetNoImage(id);
                                    }
                                    break;
                                }

                                // Stores the size and refits the view. Zero sizes are ignored
                                // inside.
                                UpdateImageArea(argSize);

                                if (null != fullScreen)
                                {
                                    // A zero dimension falls back to 1920×1080 bounds. Otherwise
                                    // the frame size sets the full-screen min and max size.
                                    if (argSize.Width == 0 || argSize.Height == 0)
                                    {
                                        fullScreen.FullScreenMinMaxSize(new Size(1920, 1080), 1920, 1080, new Size(0, 0));
                                    }
                                    else
                                    {
                                        fullScreen.FullScreenMinMaxSize(argSize, argSize.Width, argSize.Height, new Size(0, 0));
                                    }

                                    fullScreen.FullScreenCanvasReset(false);//전체 화면 Canvas Reset


                                    var mwvm = this.GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                                    mwvm?.nullSub(p =>
                                    {
                                        var fvm = p.fvm.Value;
                                        fvm?.nullSub(pp => pp.FrameVisible.Value = Visibility.Visible);
                                    });
                                }
                                // Set before the show calls below, because ShowControl does
                                // nothing while this is false.
                                bOpenedPlayer = true;

                                // Full screen shows its own popup when pinned or above the
                                // browser. Otherwise the controls are shown only when pinned.
                                if (null != fullScreen)
                                {
                                    if (IsPinPlayer() || fullScreen.vm.IsAboveBrowser)
                                        fullScreen.ShowPopupFull();

                                }
                                else
                                {
                                    if (IsPinPlayer())
                                        ShowControl();
                                }
                            }
                            catch (ILrdCoreException)
                            {
                            }
                            finally
                            {
                                LoadingMarker.Finish();
                            }
                        }
                        break;
                    // Hides whichever popup is active: the full-screen window's popup, or this
                    // page's popup through the normal unforced HideControl checks.
                    case (int)LrdPlayerControlEventListener.LRDPC_CLOSE_SUCCEEDED:
                        LrdFullScreenWindow fullWindow = null != _popupControl ? _popupControl.Owner as LrdFullScreenWindow : null;

                        if (null != fullWindow) fullWindow.HidePopup(false, true);
                        else HideControl();

                        // Saves the pointer position so a later move event at the same point does
                        // not show the controls again right after close.
                        _ptHideControl = Mouse.GetPosition(this);
                        break;
                    case (int)LrdPlayerControlEventListener.LRDPC_PLAY_SUCCEEDED:
                        break;
                }
            }), szDisplayFrameSize, new object[] { type, hr });
        }

        /// <summary>
        /// Forwards the player control's menu request to the main window with the current preview
        /// item, or null if the data context is not an ImageFile.
        /// </summary>
        private void OpenOperationPopup(object sender)
        {
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (null != main)
            {
                ImageFile info = this.DataContext as ImageFile;
                main.OpenOperationPopupProcess(sender, info, false, false);
            }
        }

        public void HideControl()
        {
            HideControl(false);
        }

        /// <summary>
        /// Unless forced, hiding is skipped while the player is pinned or a main-window popup is
        /// open.
        /// </summary>
        public void HideControl(bool bForce)
        {
            if (!bForce && CanHideControl() == false)
                return;
            if (null != _popupControl)
                _popupControl.HidePopup(bForce);
        }

        /// <summary>
        /// Hides the popup and blocks later shows through bCanShow. Only CanShowControl clears that
        /// block.
        /// </summary>
        public void HideControl2()
        {
            if (null != _popupControl)
            {
                _popupControl.bCanShow = false;
                _popupControl.HidePopup(true);
            }
        }
        public void CanShowControl()
        {
            if (null != _popupControl)
                _popupControl.bCanShow = true;
        }

        /// <summary>
        /// Also registered on the popup as its CanHidePopup check, so the popup asks the same pin
        /// and popup rules.
        /// </summary>
        public bool CanHideControl()
        {
            if (IsPinPlayer() == true)
                return false;

            return !IsShowedPopup();
        }

        /// <summary>
        /// Answers the full-screen window's question. With no popup yet, hiding is always allowed.
        /// </summary>
        public bool CanHideControl4FullScreen()
        {
            if (null != _popupControl)
                return _popupControl.CanHide();
            return true;
        }

        /// <summary>
        /// The popup's handlers are always changed. A full-screen host also gets the page's hide
        /// check and hide action, so it can route hides through this page.
        /// </summary>
        private void RegisterPopupControls(Window w, bool bRegister)
        {
            if (bRegister == true)
            {
                _popupControl.CanHidePopup += CanHideControl;
                _popupControl.SizeChanged += PopupControl_SizeChanged;
            }
            else
            {
                _popupControl.CanHidePopup -= CanHideControl;
                _popupControl.SizeChanged -= PopupControl_SizeChanged;
            }

            if (w is LrdFullScreenWindow)
            {
                LrdFullScreenWindow fullScreen = w as LrdFullScreenWindow;

                if (true == bRegister)
                {
                    fullScreen.CanHideControl += CanHideControl4FullScreen;
                    fullScreen.HideControl += HideControl;
                }
                else
                {
                    fullScreen.CanHideControl -= CanHideControl4FullScreen;
                    fullScreen.HideControl -= HideControl;
                }
            }
        }

        /// <summary>
        /// Builds the popup around _playerControl, parents it to ParentWindow and wires its
        /// handlers. Any exception ends creation quietly, and _popupControl may then be only partly
        /// set up.
        /// </summary>
        private void CreatePopup()
        {
            try
            {
                _popupControl = new LrdPopup2();

                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (null != main && null != main.infomationWindow)
                {
                    // When the main window has an information window, its native handle is passed
                    // as TopWindow. Otherwise 0 is used.
                    IntPtr ptrMain = new WindowInteropHelper(main.infomationWindow).Handle;

                    _popupControl.TopWindow = ptrMain;
                }
                else
                {
                    _popupControl.TopWindow = 0;
                }

                // ShowActivated false keeps focus on the main window when the popup appears.
                _popupControl.ShowActivated = false;
                // Height follows the control's content. Width starts at 0 and UpdateControlRect
                // later sets it to match the host.
                _popupControl.SizeToContent = SizeToContent.Height;

                _popupControl.Content = _playerControl;

                _popupControl.Width = 0;

                // Handlers are attached before Owner is set, and Unloaded detaches them against
                // this same Owner.
                RegisterPopupControls(ParentWindow, true);
                _popupControl.Owner = ParentWindow;

            }
            catch (InvalidOperationException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
        }


        /// <summary>
        /// Shows the controls only after a successful open, while the page is visible with positive
        /// width, and not while a context menu has keyboard focus.
        /// </summary>
        public void ShowControl()
        {
            if (bOpenedPlayer == false)
                return;

            if (!IsVisible || ActualWidth <= 0)
                return;

            if (Keyboard.FocusedElement is ContextMenu)
                return;

            // Only a newly created popup keeps the information window's handle. Reusing the popup
            // resets TopWindow to 0.
            if (_popupControl == null)
            {
                CreatePopup();
            }
            else
                _popupControl.TopWindow = 0;


            // In full screen the popup does not hide itself. The full-screen window drives hiding
            // through HideControl instead.
            if (_popupControl.Owner is LrdFullScreenWindow)
                _popupControl.AutoHide = false;

            _popupControl.ShowPopup(1500, 1.0);
        }

        /// <summary>
        /// Unpinned when there is no player control.
        /// </summary>
        private bool IsPinPlayer()
        {
            return _playerControl != null ? _playerControl.IsPin.Value : false;
        }

        /// <summary>
        /// Ignores changes under half a unit. For example, a width going from 640.3 to 640.4 rounds
        /// to 640 both times, so the popup is not moved.
        /// </summary>
        private void PopupControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            if (Math.Round(e.NewSize.Width) == Math.Round(e.PreviousSize.Width) && Math.Round(e.NewSize.Height) == Math.Round(e.PreviousSize.Height))
                return;

            UpdateControlRect();
        }

        /// <summary>
        /// Last screen position applied to the popup. Because they start at 0, a first computed
        /// position of exactly (0,0) is skipped.
        /// </summary>
        private int oldLeftValue = 0;
        private int oldTopValue = 0;

        /// <summary>
        /// Places the popup flush with the bottom edge of the host at the host's width, then moves
        /// its native window in device pixels. Null-reference and invalid-operation errors abort
        /// without moving it.
        /// </summary>
        private void UpdateControlRect()
        {
            if (_popupControl != null)
            {
                try
                {
                    int nNewLeftValue, nNewTopValue;

                    LrdFullScreenWindow fullScreen = this.FindVisualParent<LrdFullScreenWindow>();
                    DpiScale scale = VisualTreeHelper.GetDpi(this);
                    // In full screen the popup aligns with the full-screen window. Example at 150%
                    // scaling: top Y 0, height 1080 and popup height 80 give a top of
                    // (0+1080−80)×1.5 = 1500.
                    if (null != fullScreen)
                    {
                        Point obj = fullScreen.ActualPosition();

                        if (Math.Round(_popupControl.Width) != Math.Round(fullScreen.ActualWidth))
                            _popupControl.Width = fullScreen.ActualWidth;

                        nNewLeftValue = (int)(obj.X * scale.PixelsPerDip);
                        nNewTopValue = (int)((obj.Y + fullScreen.ActualHeight - _popupControl.ActualHeight) * scale.PixelsPerDip);
                    }
                    else
                    {
                        // The page must be connected to a presentation source to map its
                        // coordinates. If it is not, nothing moves.
                        PresentationSource source = PresentationSource.FromVisual(this);
                        if (source == null)
                            return;

                        // PointToScreen returns device pixels for the page's bottom-left corner.
                        // TransformFromDevice converts them to DIPs so the popup's DIP height can
                        // be subtracted before scaling back with PixelsPerDip.
                        Matrix matrix = source.CompositionTarget.TransformFromDevice;
                        var tPoint = PointToScreen(new Point(0, ActualHeight));
                        Point pt = matrix.Transform(tPoint);

                        if (Math.Round(_popupControl.Width) != Math.Round(ActualWidth))
                            _popupControl.Width = ActualWidth;

                        nNewLeftValue = (int)(pt.X * scale.PixelsPerDip);
                        nNewTopValue = (int)((pt.Y - _popupControl?.ActualHeight) * scale.PixelsPerDip).Value;
                    }

                    // Skips the native move when the pixel position is unchanged.
                    if (oldLeftValue == nNewLeftValue && oldTopValue == nNewTopValue)
                        return;

                    oldLeftValue = nNewLeftValue;
                    oldTopValue = nNewTopValue;

                    HwndSource hWndSource = PresentationSource.FromVisual(_popupControl) as HwndSource;
                    if (hWndSource != null)
                    {
                        IntPtr handle = hWndSource.Handle;
                        // SWP_NOSIZE keeps the popup's WPF-managed size, and SWP_NOACTIVATE keeps
                        // focus where it is.
                        LrdNative.SetWindowPos(handle, IntPtr.Zero, nNewLeftValue, nNewTopValue, 0, 0, SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_NOACTIVATE | SetWindowPosFlags.SWP_DRAWFRAME);
                    }
                }
                catch (NullReferenceException) { return; }
                catch (InvalidOperationException) { return; }
            }
        }

        /// <summary>
        /// Keeps the popup attached to the page while the main window is dragged.
        /// </summary>
        private void main_LocationChanged(object sender, EventArgs e)
        {
            UpdateControlRect();
        }

        /// <summary>
        /// Moves the popup to the new bottom edge and refits the video to the new grid size.
        /// </summary>
        private void ForVideo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateControlRect();

            UpdateMediaplayerViewRect();
        }

        /// <summary>
        /// Last pointer point seen by the mouse-move handlers or recorded at close. A move shows
        /// the controls only when the point differs from it.
        /// </summary>
        private Point _ptHideControl;

        /// <summary>
        /// Page-space mouse move. It shares _ptHideControl with OnMouseMove, which stores
        /// screen-space points.
        /// </summary>
        private void ForVideo_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point pt = e.GetPosition(this);
            if (_ptHideControl != pt)
                ShowControl();
            _ptHideControl = pt;
        }

        /// <summary>
        /// Clicking the page gives keyboard focus to the host window.
        /// </summary>
        private void ForVideo_MouseDown(object sender, MouseEventArgs e)
        {
            Keyboard.Focus(this.ParentWindow);
        }

        /// <summary>
        /// Last screen point forwarded as a move or button down, used to drop repeated native move
        /// messages at the same point. Button up resets it to (0,0).
        /// </summary>
        private Point _ptPrevMouse;

        /// <summary>
        /// Set by a touch message. The next native button or double-click message that checks it is
        /// swallowed and clears it, so the mouse message produced from the same touch is not
        /// handled twice.
        /// </summary>
        private bool bTouchEvent = false;

        /// <summary>
        /// Attached to MouseMoveOnPlayer by RegisterEvent. It shows the controls whenever the
        /// native cursor point changes.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Point pt, uint timestamp)
        {
            if (_ptHideControl != pt)
                ShowControl();
            _ptHideControl = pt;
        }

        public System.Windows.Size CanvasSize
        {
            get
            {
                return new System.Windows.Size(this.MediaplyerView.ActualWidth, this.MediaplyerView.ActualHeight);
            }
        }

        /// <summary>
        /// Fits the view inside PreviewGrid while keeping the frame's aspect ratio. Example with a
        /// 1920×1080 frame (ratio about 1.78): a 1000×400 grid (2.5) gives 711×400, and an 800×600
        /// grid (1.33) gives 800×450.
        /// </summary>
        private void UpdateMediaplayerViewRect()
        {
            if (null == this.MediaplyerView || ImageSize.Width <= 0 || ImageSize.Height <= 0)
                return;

            // Returns early until a positive frame size is known, so ratio is never a division by
            // zero.
            double ratio = ImageSize.Width / ImageSize.Height;

            double gridRatio = this.PreviewGrid.ActualWidth / this.PreviewGrid.ActualHeight;
            // A wider grid is height-bound; otherwise the fit is width-bound. A grid with zero
            // height and width gives NaN, which takes the width-bound branch with size 0.
            if (gridRatio > ratio)
            {
                MediaplyerView.Width = this.PreviewGrid.ActualHeight * ratio;
                MediaplyerView.Height = this.PreviewGrid.ActualHeight;
            }
            else
            {
                MediaplyerView.Width = this.PreviewGrid.ActualWidth;
                MediaplyerView.Height = this.PreviewGrid.ActualWidth / ratio;
            }

            // First successful fit reveals the view that the constructor collapsed.
            if(MediaplyerView.Visibility != Visibility.Visible)
            MediaplyerView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Non-positive sizes are ignored, so a failed frame-size read keeps the previous layout.
        /// </summary>
        private void UpdateImageArea(Size size)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return;

            ImageSize = size;
            // Inside the main window the view is capped at the frame's display size, so it is
            // never drawn larger than that. Other hosts such as full screen are not capped.
            if (ParentWindow is MainWindow)
            {
                this.MediaplyerView.MaxWidth = size.Width;
                this.MediaplyerView.MaxHeight = size.Height;
            }

            UpdateMediaplayerViewRect();
        }

        /// <summary>
        /// Display frame size of the open item. It is cleared when the data context changes and set
        /// again when the open succeeds.
        /// </summary>
        private Size _ImageSize;
        public System.Windows.Size ImageSize
        {
            get
            {
                return _ImageSize;
            }
            set
            {
                _ImageSize = value;
            }
        }

        /// <summary>
        /// Null when the data context is not an ImageFile.
        /// </summary>
        public LrdImageItem.ImageFile ImageFile
        {
            get
            {
                return this.DataContext as ImageFile;
            }
        }

        /// <summary>
        /// Opens the new item. The old frame size is cleared after the open starts; the new size
        /// arrives later from PlayerNotify's dispatcher callback.
        /// </summary>
        private void ForVideo_DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenPlayer();

            ImageSize = new Size(0, 0);
        }

        /// <summary>
        /// Becoming visible reopens the current item. Becoming hidden force-hides the popup so it
        /// does not stay over other content.
        /// </summary>
        private void ForVideo_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                OpenPlayer();
            }
            else
            {
                HideControl(true);
            }
        }

        /// <summary>
        /// Stop is requested only when the player is not already stopped.
        /// </summary>
        public void StopPlayer()
        {
            if (null != Player)
            {
                if (Player.GetState() != LrdMediaPlayerState.LrdMediaPlayerStateStop)
                    Player.Stop();
            }
        }

        /// <summary>
        /// False from the start of each open until the open succeeds. It gates ShowControl.
        /// </summary>
        private bool bOpenedPlayer = false;

        /// <summary>
        /// Opens the data-context item in the shared player. A metadata plug-in device in the
        /// import tab goes through a queued command; everything else opens directly.
        /// Null-reference, core and any other exceptions end the attempt quietly.
        /// </summary>
        internal void OpenPlayer(bool bForce = false)
        {
            if (null == Player) return;

            ImageFile info = this.DataContext as ImageFile;

            // An item needs a Guid or a non-zero StoryboardID to be opened.
            if (null == info || (info.Guid == null && info.StoryboardID == 0))
                return;

            // Controls are hidden and marked not ready until PlayerNotify reports success for this
            // open.
            bOpenedPlayer = false;

            HideControl();

            // The marker is finished by PlayerNotify, OpendPluginCheck's failure path or Unloaded.
            LoadingMarker.Begin(70);

            LrdMediaPlayerOpenFlag opFlag = LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagNone;

            if (bForce == true)
                opFlag |= LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagForce;

            LrdPlayerControl playerControl = GetPlayerControl();

            try
            {
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if (null == main) return;

                bool bPlugin = false;
                LrdCurrentSideBar SideBarMode = main.CurrentSideBarItem;

                // Only in the import tab is the selected tree node checked for a metadata plug-in
                // device.
                if ((LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode] == LrdViewTabMode.import)
                {
                    var item = main.Sidebinding.treeview.Tree.SelectedItem as Days.JalveRio.FolderTreeViewModel.TreeNode;
                    if (null == item)
                        return;
                    LrdMediaDeviceType devType = item.GetDeviceMediaType();

                    if (devType == LrdMediaDeviceType.LrdMediaDeviceTypeMetadataPlugIn)
                    {
                        // Any pending open in the shared queue is cancelled, so only the latest
                        // selection is opened.
                        var task = GD[LrdGlobalConst.PlayOpenQueue] as LrdOperationTask;

                        if (task.CanCancel())
                            task.Cancel();

                        var command = new LrddDevicePlayerOpenCommand(bForce, item, null);
                        // UIBegin checks for a missing result and UIEnd opens the result, both
                        // through the handlers below. The queue entry is keyed by the asset's URI.
                        command.UIEnd += OpendPlugin;
                        command.UIBegin += OpendPluginCheck;
                        task.addOperation(command, info.GetAsset().GetURI());
                        bPlugin = true;
                    }
                }

                if (bPlugin == false)
                {
                    if (null == _playerControl) return;

                    // Items with a media object, or anything opened from the audio sidebar, hide
                    // the control's extra menu. Other items show it along with the select-audio
                    // button.
                    if (info.media != null || SideBarMode == LrdCurrentSideBar.eAudio)
                    {
                        _playerControl.VisibleUnVisibleMenu(false);

                        // In the audio sidebar the audio panel is closed and the select-audio
                        // button is hidden.
                        if (SideBarMode == LrdCurrentSideBar.eAudio)
                        {
                            MainWindow_VM MWVM = GD[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                            MWVM.AudioPanelOpen.Value = false;
                            _playerControl.selectAudioButtonVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        _playerControl.VisibleUnVisibleMenu(true);
                        _playerControl.selectAudioButtonVisibility = Visibility.Visible;
                    }

                    // Clears the control's previous state before it is rebound to the new item.
                    _playerControl.ResetPlayer();
                    // The control is keyed by the EDIUS clip id, else the asset id, else the
                    // Guid's numeric id as text.
                    var strIdString = info.ediusClipId ?? info.AssetId;
                    _playerControl.DataContext = (null != strIdString) ? strIdString : info.Guid?.id.ToString();
                    // Open source priority: asset id string, then the item's media object, then a
                    // media object created from its asset.
                    if (info.AssetId != null)
                        Player.Open(info.AssetId, (uint)opFlag);
                    else if (null != info.media)
                    {
                        ILrdMediaAsset obj = info.media;
                        if (null == obj)
                            return;
                        Player.Open(obj, (uint)opFlag);
                    }
                    else
                    {
                        var obj = info.GetAsset();
                        if (obj == null) return;
                        // The media built from the asset is disposed once Open returns.
                        using (var media = DaysCore.CreateMedia(obj))
                        {
                            Player.Open(media, (uint)opFlag);
                        }
                    }

                }


            }

            catch (NullReferenceException)
            {
                //Accessing the page out started where the VideoPlayer is closed. So, exception can occurred.
            }

            catch (ILrdCoreException)
            {
                //Accessing the page out started where the VideoPlayer is closed. So, exception can occurred.
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queue completion handler. obj is a tuple of the opened asset and a boxed bool force
        /// flag; the asset is disposed after the open. A null asset means nothing is opened, and
        /// core errors are swallowed.
        /// </summary>
        protected void OpendPlugin( object obj, EventArgs e)
        {
            LrdMediaPlayerOpenFlag opFlag = LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagNone;

            using(ILrdMediaAsset mediaAsset = (obj as Tuple<ILrdMediaAsset, object>).Item1)
            {
                try
                {
                    if (null == mediaAsset)
                        return;

                    // A true second item adds the force flag, matching the bForce given to the
                    // command.
                    if ((bool)(obj as Tuple<ILrdMediaAsset, object>).Item2 == true)
                        opFlag |= LrdMediaPlayerOpenFlag.LrdMediaPlayerOpenFlagForce;

                    Player?.Open(mediaAsset, (uint)opFlag);
                }
                catch (ILrdCoreException)
                {
                }
            }
        }

        /// <summary>
        /// A null object at command start goes to the open-failure path of PlayerNotify with result
        /// −1, which shows the no-image state and stops the marker.
        /// </summary>
        protected void OpendPluginCheck(object obj, EventArgs e)
        {
            if (null == obj)
                PlayerNotify(null, LrdPlayerControlEventListener.LRDPC_OPEN_SUCCEEDED, -1);
        }

        /// <summary>
        /// Handles window messages from the native player view and turns them into the internal
        /// delegates. Cursor positions come from GetCursorPos in screen pixels, not from the
        /// message parameters.
        /// </summary>
        private void Player_Event(object sender, LrdPlayerEventArgs e)
        {

            switch (e.msg)
            {
                // Moves are forwarded only when the cursor actually changed position. The arrow
                // cursor is set for every move message.
                case 0x00000200: // WM_MOUSEMOVE
                    if (null != MouseMoveOnPlayer)
                    {
                        POINT mp;
                        NativeMethods.GetCursorPos(out mp);
                        System.Windows.Point pt = new System.Windows.Point(mp.X, mp.Y);

                        if (_ptPrevMouse != pt)
                        {
                            // TimeSpan.Milliseconds is only the millisecond part of the current
                            // time, so this timestamp is in the range 0–999.
                            UInt32 timestamp = (UInt32)(new TimeSpan(DateTime.Now.Ticks).Milliseconds);
                            MouseMoveOnPlayer(sender, pt, timestamp);
                            _ptPrevMouse = pt;
                        }
                    }
                    // Keeps the arrow cursor over the native view.
                    Mouse.SetCursor(Cursors.Arrow);

                    break;

                case 0x00000201: // WM_LBUTTONDOWN
                case 0x00000204: // WM_RBUTTONDOWN
                    // Left and right buttons share one path. A press that follows a touch message
                    // is swallowed once.
                    if (bTouchEvent)
                    {
                        bTouchEvent = false;
                        break;
                    }

                    if (null != MouseDownPlayer)
                    {
                        POINT mp;
                        NativeMethods.GetCursorPos(out mp);
                        System.Windows.Point pt = new System.Windows.Point(mp.X, mp.Y);

                        UInt32 timestamp = (UInt32)(new TimeSpan(DateTime.Now.Ticks).Milliseconds);
                        MouseDownPlayer(sender, pt, timestamp);
                        _ptPrevMouse = pt;
                    }

                    // Gives keyboard focus to the host window, even when no button handler is
                    // attached.
                    Keyboard.Focus(this.ParentWindow);
                    break;

                case 0x00000202: // WM_LBUTTONUP
                case 0x00000205: // WM_RBUTTONUP
                    if (bTouchEvent)
                    {
                        bTouchEvent = false;
                        break;
                    }

                    if (null != MouseUpPlayer)
                    {
                        POINT mp;
                        NativeMethods.GetCursorPos(out mp);
                        System.Windows.Point pt = new System.Windows.Point(mp.X, mp.Y);

                        UInt32 timestamp = (UInt32)(new TimeSpan(DateTime.Now.Ticks).Milliseconds);
                        MouseUpPlayer(sender, pt, timestamp);
                        // Clearing the last point makes the next move at the release point count
                        // as a change.
                        _ptPrevMouse.X = 0;
                        _ptPrevMouse.Y = 0;
                    }

                    break;

                // Notifies MouseXDownPlayer with an empty point and a zero timestamp.
                case 0x0000020B:
                    if (null != MouseXDownPlayer)
                        MouseXDownPlayer(null, new System.Windows.Point(), 0);
                    break;

                // Double clicks go to the main window's DoubleClickPreview and then to
                // MouseDoubleClickOnPlayer.
                case 0x00000203: // WM_LBUTTONDBLCLK
                    {
                        MainWindow main = this.FindVisualParent<MainWindow>();

                        // The touch-generated double click is swallowed only when the page is not
                        // inside a MainWindow. Inside one it is handled and the flag stays set.
                        if (bTouchEvent == true && null == main)
                        {
                            bTouchEvent = false;
                            break;
                        }

                        if (null != main)
                        {
                            main.DoubleClickPreview(this.DataContext);
                        }

                        if (null != this.MouseDoubleClickOnPlayer)
                        {
                            Tools.POINT mp;

                            NativeMethods.GetCursorPos(out mp);

                            System.Windows.Point pt = new System.Windows.Point(mp.X, mp.Y);

                            MouseDoubleClickOnPlayer(sender, pt);
                        }
                    }
                    break;

                // Touch message. The low 16 bits of wParam give the number of contacts, and lParam
                // is the handle passed to GetTouchInputInfo to fill the input array.
                case 0x00000240:
                    bTouchEvent = true;
                    int iInputCount = (int)(e.wParam & 0xFFFF);

                    LrdNative.TOUCHINPUT[] Inputs = new LrdNative.TOUCHINPUT[iInputCount];
                    int cbStruInfo = Marshal.SizeOf(typeof(LrdNative.TOUCHINPUT));

                    LrdNative.GetTouchInputInfo(new IntPtr((long)e.lParam), iInputCount, Inputs, cbStruInfo);

                    // For a single contact, only the first phase flag found is forwarded, checked
                    // in the order down, move, up.
                    if (iInputCount == 1)
                    {
                        var data = Inputs[0];

                        if ((data.dwFlags & TOUCHEVENTF_DOWN) == TOUCHEVENTF_DOWN)
                        {
                            // Touch coordinates are in hundredths of a pixel, so dividing by 100
                            // gives pixels. For example, x = 152300 becomes 1523.
                            if (null != TouchDown_PreviewForMovie)
                                TouchDown_PreviewForMovie(new System.Windows.Point(data.x / 100, data.y / 100), data.dwID, data.dwTime);
                        }
                        else if ((data.dwFlags & TOUCHEVENTF_MOVE) == TOUCHEVENTF_MOVE)
                        {
                            if (null != TouchMove_PreviewForMovie)
                                TouchMove_PreviewForMovie(new System.Windows.Point(data.x / 100, data.y / 100), data.dwID, data.dwTime);
                        }
                        else if ((data.dwFlags & TOUCHEVENTF_UP) == TOUCHEVENTF_UP)
                        {
                            if (null != TouchUp_PreviewForMovie)
                                TouchUp_PreviewForMovie(new System.Windows.Point(data.x / 100, data.y / 100), data.dwID, data.dwTime);
                        }
                    }
                    else if (iInputCount > 1)
                    {
                        // Collects one point per touch id; a repeated id keeps its first entry.
                        // The flag ORs one phase from each contact, picked in the order down,
                        // move, up, so it can hold more than one phase.
                        Dictionary<uint, System.Windows.Point> dic = new Dictionary<uint, System.Windows.Point>();
                        uint flag = 0;

                        foreach (var data in Inputs)
                        {
                            if (dic.ContainsKey(data.dwID))
                            {
                                continue;
                            }

                            dic.Add(data.dwID, new System.Windows.Point(data.x / 100, data.y / 100));

                            if ((data.dwFlags & TOUCHEVENTF_DOWN) == TOUCHEVENTF_DOWN)
                                flag |= TOUCHEVENTF_DOWN;
                            else if ((data.dwFlags & TOUCHEVENTF_MOVE) == TOUCHEVENTF_MOVE)
                                flag |= TOUCHEVENTF_MOVE;
                            else if ((data.dwFlags & TOUCHEVENTF_UP) == TOUCHEVENTF_UP)
                                flag |= TOUCHEVENTF_UP;
                        }

                        if (null != MultiTouch_Handle)
                        {
                            MultiTouch_Handle(flag, dic);
                        }
                    }

                    break;

                // Repositions the popup when this message arrives from the native view.
                case 0x0000047:
                    {
                        UpdateControlRect();
                    }
                    break;
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the colour change to the player control. It is called from the ColorChangeFlag
        /// subscription.
        /// </summary>
        public void ChangeColor()
        {
            _playerControl.ChangeColor();
        }


        /// <summary>
        /// Same wiring as the slider setup in ForVideo_Loaded: the slider's update callbacks point
        /// at vm's handlers.
        /// </summary>
        private void ConnectSliderCallbacks(LrdMultiRangePreviewSliderVm p)
        {
            p.MarkerUpdate = vm.MarkerUpdate;
            p.InOutUpdate = vm.InOutUpdate;

        }

        /// <summary>
        /// Re-raises the page's key event on the player control, so its keyboard shortcuts work
        /// while the page has focus.
        /// </summary>
        public void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _playerControl?.RaiseEvent(e);
        }
    }
}
