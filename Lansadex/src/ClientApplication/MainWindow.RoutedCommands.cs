/*
 * Defines the routed commands of the main window, the keyboard tables that map those commands to
 * keys, and static schedulers and state shared by every MainWindow instance. The key tables only
 * pair a command with a key and modifiers; the handlers that run a command are found by WPF
 * command routing, not here. Two commands are LrdCommnadAsync objects whose delegates call static
 * upload and rotation helpers. A tab-selection handler feeds the chosen tab name and the checked
 * items' ids to other window methods, and a small helper forwards a synthesized V key press to the
 * video preview's player control.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using JalveRio;
using Days;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using GalsaVia;
using Days.Tools;
using Days.ICommandAsync;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Security.Principal;
using System.ServiceModel;
using Microsoft.Win32;
using ClientTimer = System.Windows.Threading.DispatcherTimer;
using SystemTimer = System.Timers.Timer;
using SystemHandledEventArgs = System.Timers.ElapsedEventArgs;
using ControlsTabItem = System.Windows.Controls.TabItem;
using ControlsTabControl = System.Windows.Controls.TabControl;
using ControlsTextBox = System.Windows.Controls.TextBox;
using ControlsPanel = System.Windows.Controls.Panel;
using WpfSystemParameters = System.Windows.SystemParameters;
using NamespaceConstant = Days.LrdConstant;
using NamespaceTools = Days.Tools;

namespace Days.ClientApplication
{
    /// <summary>
    /// MainWindow.xaml への相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        #region コマンド関係
        /// <summary>
        /// Each RoutedCommand is a bare identity object with no logic of its own; when it is
        /// invoked, WPF routes it up the element tree to whichever CommandBinding handles it, so
        /// these fields only need to stay unique and unchanged.
        /// </summary>
        public static readonly RoutedCommand cmdRegisterFile = new();
        public static readonly RoutedCommand cmdRegisterFolder = new();
        public static readonly RoutedCommand CopytoFolderCommandif = new();
        public static readonly RoutedCommand OpenCommandif = new();
        public static readonly RoutedCommand TrashCleanif = new();
        public static readonly RoutedCommand exportCommandif = new();
        public static readonly RoutedCommand SortCommanif = new();
        public static readonly RoutedCommand SortTrashCommandif = new();
        public static readonly RoutedCommand SortDeletedDateif = new();
        public static readonly RoutedCommand RemovefileFromalbumCommandif = new();
        public static readonly RoutedCommand cmdGPXReadif = new();
        public static readonly RoutedCommand cmdGPXDeleteif = new();
        public static readonly RoutedCommand cmdHelp = new();
        public static readonly RoutedCommand cmdChangePreviewMode = new();
        public static readonly RoutedCommand cmdChangePreviewModeExchange = new();
        public static readonly RoutedCommand cmdOpenWithApplication = new();
        public static readonly RoutedCommand cmdThumbnailContextMenu = new();
        public static readonly RoutedCommand cmdShowSettingDialog = new();
        public static readonly RoutedCommand cmdShowThumbnailView = new();
        public static readonly RoutedCommand cmdShowDetailView = new();
        public static readonly RoutedCommand cmdZoomUp = new();
        public static readonly RoutedCommand cmdZoomDown = new();
        public static readonly RoutedCommand cmdPlayPause = new();
        public static readonly RoutedCommand cmdPlayBefore3sec = new();
        public static readonly RoutedCommand cmdLoopPlay = new();
        public static readonly RoutedCommand cmdAddMarker = new();
        public static readonly RoutedCommand cmdChangeSlateClamshell = new();
        public static readonly RoutedCommand AddFavoriteFolderif = new();
        public static readonly RoutedCommand FolderRegisterif = new();
        public static readonly RoutedCommand CopyAndRegisterif = new();
        public static readonly RoutedCommand CopyAndRegister2if = new();
        public static readonly RoutedCommand CreateCatalogif = new();
        public static readonly RoutedCommand OpenCommand2if = new();
        public static readonly RoutedCommand AddFavoriteif = new();
        public static readonly RoutedCommand CopyAndRegisterAndAddFavorteif = new();
        public static readonly RoutedCommand CopyAndRegisterAndCreateCatalogif = new();
        public static readonly RoutedCommand cmdRegisterCancel = new();
        public static readonly RoutedCommand Ejectif = new();

        /// <summary>
        /// Audio monitor commands below are bound in KeyBindingTable with Ctrl+Shift plus a digit:
        /// D1 to D8 go to the 1ch to 8ch commands in order, and D9 goes to cmdAudioMonitorAll.
        /// </summary>
        public static readonly RoutedCommand cmdOSDDisplay = new();
        public static readonly RoutedCommand cmdSnapShot = new();
        public static readonly RoutedCommand cmdAudioMonitorAll = new();
        public static readonly RoutedCommand cmdAudioMonitor1ch = new();
        public static readonly RoutedCommand cmdAudioMonitor2ch = new();
        public static readonly RoutedCommand cmdAudioMonitor3ch = new();
        public static readonly RoutedCommand cmdAudioMonitor4ch = new();
        public static readonly RoutedCommand cmdAudioMonitor5ch = new();
        public static readonly RoutedCommand cmdAudioMonitor6ch = new();
        public static readonly RoutedCommand cmdAudioMonitor7ch = new();
        public static readonly RoutedCommand cmdAudioMonitor8ch = new();
        public static readonly RoutedCommand cmdSequecne = new();
        public static readonly RoutedCommand EditPropetiesCommandif = new();
        public static readonly RoutedCommand cmdDuplicateClip = new();
        public static readonly RoutedCommand cmdSliptClip = new();
        public static readonly RoutedCommand cmdFontPlus = new();
        public static readonly RoutedCommand cmdFontMin = new();
        public static readonly RoutedCommand cmdFontChange = new();

        /// <summary>
        /// These edit commands appear in KeyBindingTable2, where they use plain arrow and letter
        /// keys with no modifier.
        /// </summary>
        public static readonly RoutedCommand cmdEditNextFrame = new();
        public static readonly RoutedCommand cmdEditPrevFrame = new();
        public static readonly RoutedCommand cmdEditSetInPoint = new();
        public static readonly RoutedCommand cmdEditSetOutPoint = new();
        public static readonly RoutedCommand cmdEditRollingTrimLeft = new();
        public static readonly RoutedCommand cmdEditRollingTrimRight = new();
        public static readonly RoutedCommand cmdEditRollingTrimLeft10 = new();
        public static readonly RoutedCommand cmdEditRollingTrimRight10 = new();
        public static readonly RoutedCommand cmdEditSetSubclip = new();

        public static readonly RoutedCommand cmdChangeTheme = new();
        public static readonly RoutedCommand cmdColumn = new();
        public static readonly RoutedCommand cmdShowWebView = new();

        /// <summary>
        /// These commands are bound in PreviewBindingTable with unmodified letter keys; cmdKeyDownS
        /// receives both S and A.
        /// </summary>
        public static readonly RoutedCommand cmdKeyDownI = new();
        public static readonly RoutedCommand cmdKeyDownO = new();
        public static readonly RoutedCommand cmdKeyDownV = new();
        public static readonly RoutedCommand cmdKeyDownS = new();
        public static readonly RoutedCommand FullScreenCloseCommandif = new();
        public static readonly RoutedCommand CloseCommandif = new();

        public static readonly RoutedCommand cmdMigration = new();
        public static readonly RoutedCommand cmdRestoreOffline = new();
        public static readonly RoutedCommand cmdPrint = new();
        public static readonly RoutedCommand cmdEditName = new();

        /// <summary>
        /// The first two lambdas wait on their tasks through .Result, so each returns a plain value
        /// to LrdCommnadAsync only after NeedUpdateUpload or CanUploadVideo2 has finished on the
        /// calling thread; the third passes its argument straight to UploadFileClick_Command2.
        /// </summary>
        public static readonly LrdCommnadAsync UpLoadCommandif = new(
            arg0 => NeedUpdateUpload(arg0).Result,
            (arg01, arg02) => CanUploadVideo2(arg01, arg02).Result,
            arg1 => UploadFileClick_Command2(arg1));

        /// <summary>
        /// Shares the same NeedUpdateUpload delegate as UpLoadCommandif but uses CanRotation for
        /// its second check and RotationClick_Command for the action.
        /// </summary>
        public static readonly LrdCommnadAsync RoatateCommandif = new(
            arg0 => NeedUpdateUpload(arg0).Result,
            (arg01, arg02) => CanRotation(arg01, arg02).Result,
            arg1 => RotationClick_Command(arg1));
        #endregion

        #region input binding

        /// <summary>
        /// Entries with Key.None carry no shortcut and only list the command. One command may have
        /// several entries, as cmdPlayPause has for Space and MediaPlayPause. The same key can
        /// drive different commands when the modifiers differ: Return opens cmdChangePreviewMode
        /// while Shift+Return opens the exchange variant, Alt+G and Ctrl+G go to the settings
        /// dialog and OSD commands, Ctrl+T and Ctrl+Shift+T go to snapshot and theme, and Alt+D3/D4
        /// switch views while Ctrl+Shift+D3/D4 pick audio channels.
        /// </summary>
        public static KeyBindingInfo[] KeyBindingTable = new KeyBindingInfo[]
        {
            new KeyBindingInfo(MainWindow.cmdRegisterFile, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdRegisterFolder, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.UpLoadCommandif,  Key.U, ModifierKeys.Control),

            new KeyBindingInfo(MainWindow.CopytoFolderCommandif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.OpenCommandif, Key.E, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.exportCommandif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdRestoreOffline,Key.None,ModifierKeys.None),
            new KeyBindingInfo(MainWindow.CloseCommandif, Key.F4, ModifierKeys.Alt),
            new KeyBindingInfo(MainWindow.FullScreenCloseCommandif, Key.Escape, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.SortCommanif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.SortTrashCommandif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.SortDeletedDateif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.RoatateCommandif,Key.R, ModifierKeys.Control ),
            new KeyBindingInfo(MainWindow.cmdGPXReadif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdGPXDeleteif, Key.None, ModifierKeys.None),

            new KeyBindingInfo(MainWindow.cmdPrint, Key.P, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdHelp, Key.F1, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdChangePreviewMode, Key.Return, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdChangePreviewModeExchange, Key.Return, ModifierKeys.Shift),
            new KeyBindingInfo(MainWindow.cmdThumbnailContextMenu, Key.I,ModifierKeys.Alt),
            new KeyBindingInfo(MainWindow.cmdShowSettingDialog,Key.G,ModifierKeys.Alt),
            new KeyBindingInfo(MainWindow.cmdShowThumbnailView,Key.D3,ModifierKeys.Alt),
            new KeyBindingInfo(MainWindow.cmdShowDetailView,Key.D4,ModifierKeys.Alt),

            new KeyBindingInfo(MainWindow.cmdZoomUp, Key.Add, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdZoomDown, Key.Subtract, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdPlayPause, Key.Space, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdPlayPause, Key.MediaPlayPause, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdPlayBefore3sec, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdLoopPlay, Key.Space, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAddMarker, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdChangeSlateClamshell, Key.None, ModifierKeys.None),

            new KeyBindingInfo(MainWindow.AddFavoriteFolderif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.FolderRegisterif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.CopyAndRegisterif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.CopyAndRegister2if, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.CreateCatalogif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.OpenCommand2if, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdRegisterCancel, Key.None, ModifierKeys.None),

            new KeyBindingInfo(MainWindow.AddFavoriteif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.CopyAndRegisterAndAddFavorteif, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.CopyAndRegisterAndCreateCatalogif, Key.None, ModifierKeys.None),

            new KeyBindingInfo(MainWindow.cmdOSDDisplay,Key.G,ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdSnapShot,Key.T, ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitorAll, Key.D9, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor1ch, Key.D1, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor2ch, Key.D2, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor3ch, Key.D3, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor4ch, Key.D4, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor5ch, Key.D5, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor6ch, Key.D6, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor7ch, Key.D7, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdAudioMonitor8ch, Key.D8, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdSequecne, Key.None, ModifierKeys.None),


            new KeyBindingInfo(MainWindow.cmdFontPlus, Key.Up, ModifierKeys.Alt | ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdFontMin, Key.Down, ModifierKeys.Alt | ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdFontChange, Key.F, ModifierKeys.Alt | ModifierKeys.Shift | ModifierKeys.Control)
,
            new KeyBindingInfo(MainWindow.cmdChangeTheme, Key.T, ModifierKeys.Shift | ModifierKeys.Control),
            new KeyBindingInfo(MainWindow.cmdColumn, Key.Q, ModifierKeys.Shift | ModifierKeys.Control),

            new KeyBindingInfo(MainWindow.cmdShowWebView, Key.None, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdEditName,Key.F2,ModifierKeys.None)
        };

        public static KeyBindingInfo[] PreviewBindingTable = new KeyBindingInfo[]
        {
             new KeyBindingInfo(MainWindow.cmdKeyDownI, Key.I, ModifierKeys.None),
             new KeyBindingInfo(MainWindow.cmdKeyDownO, Key.O, ModifierKeys.None),
             new KeyBindingInfo(MainWindow.cmdKeyDownV, Key.V, ModifierKeys.None),
             new KeyBindingInfo(MainWindow.cmdKeyDownS, Key.S, ModifierKeys.None),
             new KeyBindingInfo(MainWindow.cmdKeyDownS, Key.A, ModifierKeys.None)
        };

        public static KeyBindingInfo[] KeyBindingTable2 = new KeyBindingInfo[]
        {
            new KeyBindingInfo(MainWindow.cmdEditNextFrame, Key.Right, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdEditPrevFrame, Key.Left, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdEditSetInPoint, Key.I, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdEditSetOutPoint, Key.O, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdSliptClip, Key.C, ModifierKeys.None),
            new KeyBindingInfo(MainWindow.cmdEditSetSubclip, Key.B, ModifierKeys.None)
        };

        #endregion input binding

        /// <summary>
        /// The scheduler is created with a limit of 1, so tasks started through this one static
        /// factory are serialized rather than run side by side, across every window instance.
        /// </summary>
        internal static TaskFactory storyboardTaskFactory =
        new TaskFactory(new NamespaceTools.LimitedConcurrencyLevelTaskScheduler(1));
        /// <summary>
        /// A separate static scheduler with its own limit of 1, so its queue is independent of the
        /// storyboard factory's queue.
        /// </summary>
        private static Tools.LimitedConcurrencyLevelTaskScheduler importCheck = new Tools.LimitedConcurrencyLevelTaskScheduler(1);

        /// <summary>
        /// Static, so one flag is shared by every MainWindow instance and starts false for each
        /// process.
        /// </summary>
        private static bool IsRotating = false;
        /// <summary>
        /// Static list shared by every MainWindow instance; it starts empty.
        /// </summary>
        private static List<ulong> UploadList = new List<ulong>();

        /// <summary>
        /// A single static instance, so every caller that schedules through it shares the same
        /// scheduler.
        /// </summary>
        private static Tools.RemoveReentryTaskScheduler switchItemVisibleScheduler =
               new Tools.RemoveReentryTaskScheduler();

        /// <summary>
        /// Pairs a grid column with a double value; as a struct it is copied on assignment, so
        /// changing a copy's fields leaves the original unchanged.
        /// </summary>
        internal struct GridAnimationData
        {
            public ColumnDefinition column;
            public double value;
            public GridAnimationData(ColumnDefinition col, double val)
            {
                this.column = col;
                this.value = val;
            }
        }

        /// <summary>
        /// Groups two album text blocks and a tree view control; the constructor leaves all three
        /// null, so code reading them has to allow for null until they are assigned.
        /// </summary>
        internal class SideBind
        {
            internal LrdAlbumTextBlock offline;
            internal LrdAlbumTextBlock duplicate;
            internal LrdTreeViewCtrl treeview;
            internal SideBind()
            {
                this.offline = null;
                this.duplicate = null;
                this.treeview = null;
            }
        }

        /// <summary>
        /// Both counters are static, so every MainWindow instance shares them and they start at 0
        /// for each process.
        /// </summary>
        private static int _SnapShotCount = 0;
        private static int _RegisterEndProcCount = 0;
        // SnapShotした数をカウントしておく

        private static Tools.LimitedConcurrencyLevelTaskScheduler lctimp = new(1);

        /// <summary>
        /// saveFactory is built on this one limit-1 scheduler, so tasks started through saveFactory
        /// run one after another in the order they are queued.
        /// </summary>
        private static Tools.LimitedConcurrencyLevelTaskScheduler saveTaskSchedule = new Tools.LimitedConcurrencyLevelTaskScheduler(1);
        private static TaskFactory saveFactory = new TaskFactory(saveTaskSchedule);
        /// <summary>
        /// One LrdSerialize object shared by all callers through this static field.
        /// </summary>
        private static LrdSerialize serial = new LrdSerialize();

        /// <summary>
        /// Public and static, so other code reaches the same PerformancePageState without a window
        /// reference.
        /// </summary>
        public static PerformancePageState performance = new PerformancePageState();

        /// <summary>
        /// forDisposeTs and SystemTs2 each get their own limit-1 scheduler, keeping their queues
        /// apart from the other schedulers in this class.
        /// </summary>
        static Tools.LimitedConcurrencyLevelTaskScheduler forDisposeTs = new Tools.LimitedConcurrencyLevelTaskScheduler(1);

        static Tools.LimitedConcurrencyLevelTaskScheduler SystemTs2 = new Tools.LimitedConcurrencyLevelTaskScheduler(1);


        #region タブが変更された時の処理
        /// <summary>
        /// Handles a tab selection change using only the first newly selected item; the import bar
        /// height check runs whether or not a tab was added.
        /// </summary>
        void wi(SelectionChangedEventArgs p)
        {
            // AddedItems is empty when the change only removed a selection, in which case the tab
            // mode and button state are left untouched.
            if (p.AddedItems.Count > 0)
            {
                // If the added item is not a TabItem, the as cast yields null, and that null name
                // is passed on to currentImportTabMode and TabChange.
                string tabName = (p.AddedItems[0] as TabItem)?.Name;

                // The mode value is updated before TabChange runs, so anything TabChange reads
                // from currentImportTabMode already sees the new tab.
                MWVM.currentImportTabMode.Value = tabName;
                TabChange(tabName);
                // Collects ids of checked items whose Guid is set and not 0; for items with Guid 5
                // checked, Guid 0 checked and Guid 7 unchecked the array is {5}. If GD.PL is null,
                // buttonEnabledChange receives null instead of an empty array.
                buttonEnabledChange(GD.PL?.getArray().Where(r => r.Guid != null && r.Guid != 0 && r.checkItem == true).Select(r => r.Guid).ToArray());
            }
            // Placed outside the if so the bar height is rechecked on every selection change,
            // including ones with no added item.
            Checked_ImportBarHeight();
        }
        #endregion

        #region プレビューへのキー送信

        /// <summary>
        /// Sends a synthesized key press to the video preview's player control; only "v" is
        /// handled, and any failure ends silently.
        /// </summary>
        void yb(string arg)
        {
            try
            {
                LrdPreviewForVideo controll;
                KeyEventArgs arg2;
                // ToLower makes the match case-insensitive, so "V" and "v" both reach the same
                // case; a null arg throws here and is swallowed by the catch.
                switch (arg.ToLower())
                {
                    case "v":
                        {
                            // The pane content is read before the null check because the as cast
                            // returns null when the preview is not a LrdPreviewForVideo.
                            controll = this.PreviewPane.Content as LrdPreviewForVideo;
                            // KeyEventArgs needs a PresentationSource, so a new HwndSource is
                            // built for it; RoutedEvent is set to KeyDownEvent so the player sees
                            // an ordinary key-down for V.
                            arg2 =
                                 new KeyEventArgs(Keyboard.PrimaryDevice, new HwndSource(0, 0, 0, 0, 0, string.Empty, IntPtr.Zero), 0, Key.V)
                                 {
                                     RoutedEvent = Keyboard.KeyDownEvent,
                                 };
                            // The return inside try exits without sending anything when no video
                            // preview is shown.
                            if (controll is null)
                                return;
                        }
                        break;
                    default:
                        // Any other key string throws, and the catch below turns that into a
                        // silent return.
                        throw new Exception();
                }
                // The sender is passed as null, so PControl_PreviewKeyDown must not depend on it;
                // the null-conditional call skips sending when GetPlayerControl returns null.
                controll.GetPlayerControl()?.PControl_PreviewKeyDown(null, arg2);
            }
            catch
            {
                // Every exception, whether from the lookup, the event construction or the player,
                // ends here, so callers never learn whether the key was delivered.
                return;
            }
        }
        #endregion
    }
}
