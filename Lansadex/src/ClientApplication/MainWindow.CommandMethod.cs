/*
 * Connects the window's routed commands to their handlers and holds the handlers for sorting,
 * closing, offline-asset restore, the settings dialog and the help and web links.
 * InitializeCommandBinding pairs each command with an Executed handler and, for many, a CanExecute
 * gate that WPF queries to enable or disable the matching UI. A sort click turns the command
 * parameter into a column id, lets MWVM update its order, redraws the header sort icon in the
 * thumbnail-detail view and then writes the layout settings through saveXML. Each settings menu
 * entry goes through MenuSetting, which builds a SettingMenu wired with callbacks into this
 * window, and then through ShowSetting. ShowSetting shows the dialog modally, saves the
 * configuration and applies any drop-frame or poster-frame change, with thumbnail refreshes done
 * on background tasks. State is shared through the GD global store and the MWVM view model.
 */
using Days.LrdImageItem;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.SettingWindow;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;
using Days.LrdPlugIn;
using System.Linq;
using Vanara.PInvoke;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdPlugIn;
using Microsoft.Web.WebView2.Wpf;
using Days.SettingWindow;

using System.Threading.Tasks;


using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Days.ClientApplication
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// CommandBindingを行います。
        /// </summary>

        private void InitializeCommandBinding()
        {
            // A binding given no CanExecute handler is treated by WPF as executable whenever it
            // has an Executed handler, so those commands are never disabled by this window.
            CommandBindings.Add(new CommandBinding(cmdRegisterFile, RegisterFiles, CanRegisterFiles));
            CommandBindings.Add(new CommandBinding(cmdRegisterFolder, RegisterFolders, IsNormalScreen));
            CommandBindings.Add(new CommandBinding(CopytoFolderCommandif, CopyFileClick_Command, IsContainOnlineClip));
            CommandBindings.Add(new CommandBinding(OpenCommandif, OpenFolderClick, IsSelectedItems_f2false));
            CommandBindings.Add(new CommandBinding(cmdRestoreOffline, RestoreOfflineAsset));
            CommandBindings.Add(new CommandBinding(CloseCommandif, CloseApplication_Command));
            CommandBindings.Add(new CommandBinding(FullScreenCloseCommandif, FullScreenCloseApplication_Command));
            CommandBindings.Add(new CommandBinding(SortCommanif, SortClick, IsExecuteSortItem));
            CommandBindings.Add(new CommandBinding(cmdGPXReadif, GPX_reader_Command, IsSelectedItems));
            CommandBindings.Add(new CommandBinding(cmdGPXDeleteif, GPX_delete_Command, IsSelectedItems));
            CommandBindings.Add(new CommandBinding(cmdHelp, OpenHelpPage, IsNormalScreen));
            // Both preview-mode commands share one handler and one gate, so any difference between
            // them must be resolved inside ChangePreviewMode.
            CommandBindings.Add(new CommandBinding(cmdChangePreviewMode, ChangePreviewMode, CanChangePreviewMode));
            CommandBindings.Add(new CommandBinding(cmdChangePreviewModeExchange, ChangePreviewMode, CanChangePreviewMode));
            CommandBindings.Add(new CommandBinding(cmdOpenWithApplication, OpenWithApplication, IsSelectedItemAndOffline));
            CommandBindings.Add(new CommandBinding(cmdThumbnailContextMenu, OpenThumbnailContextMenu, IsSelectedItems));
            CommandBindings.Add(new CommandBinding(cmdShowSettingDialog, ShowSettingDialog, IsNormalScreen));
            CommandBindings.Add(new CommandBinding(cmdShowThumbnailView, ShowThumbnailView, CanChangeViewMode));
            CommandBindings.Add(new CommandBinding(cmdShowDetailView, ShowDetailView, CanChangeViewMode));
            CommandBindings.Add(new CommandBinding(cmdZoomUp, ZoomUp));
            CommandBindings.Add(new CommandBinding(cmdZoomDown, ZoomDown));
            CommandBindings.Add(new CommandBinding(cmdPlayPause, PlayPause, CanPlayerControl));
            CommandBindings.Add(new CommandBinding(cmdPlayBefore3sec, PlayBefore3sec_Command));
            CommandBindings.Add(new CommandBinding(cmdLoopPlay, LoopPlay, CanPlayerControl));
            CommandBindings.Add(new CommandBinding(cmdAddMarker, AddMarker_Command, CanPlayerControl));
            CommandBindings.Add(new CommandBinding(cmdChangeSlateClamshell, ChangeSlateClamshell));
            CommandBindings.Add(new CommandBinding(AddFavoriteFolderif, AddfavoriteFolder));
            CommandBindings.Add(new CommandBinding(FolderRegisterif, RegisterFolders2));
            CommandBindings.Add(new CommandBinding(CopyAndRegisterif, CopyToRegisterFoleder));
            CommandBindings.Add(new CommandBinding(CopyAndRegister2if, CopyToRegisterFiles));
            CommandBindings.Add(new CommandBinding(OpenCommand2if, OpenFolderClick2));
            CommandBindings.Add(new CommandBinding(cmdRegisterCancel, RegisterCancel));
            CommandBindings.Add(new CommandBinding(AddFavoriteif, AddfavoriteForNode));
            CommandBindings.Add(new CommandBinding(CopyAndRegisterAndAddFavorteif, CopyToRegisterFolederAndAddfavorte));
            CommandBindings.Add(new CommandBinding(CopyAndRegisterAndCreateCatalogif, CopyAndRegisterAndCreateCatalog));
            CommandBindings.Add(new CommandBinding(Ejectif, EjectMethod));
            CommandBindings.Add(new CommandBinding(cmdOSDDisplay, OsdOnOffUpdate));
            CommandBindings.Add(new CommandBinding(cmdSnapShot, OnSnapShot, CanSnapShot));
            // All nine audio-monitor commands (all channels and channels 1 to 8) share one handler
            // and gate, so the channel has to be told apart inside OnAudioMonitorChannel, from the
            // command or its parameter.
            CommandBindings.Add(new CommandBinding(cmdAudioMonitorAll, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor1ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor2ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor3ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor4ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor5ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor6ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor7ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdAudioMonitor8ch, OnAudioMonitorChannel, CanAudioMonitorChannel));
            CommandBindings.Add(new CommandBinding(cmdFontPlus, FontSize_Up));
            CommandBindings.Add(new CommandBinding(cmdFontMin, FontSize_Down));
            CommandBindings.Add(new CommandBinding(cmdFontChange, FontFamilyChange));
            CommandBindings.Add(new CommandBinding(cmdChangeTheme, ChangeColor_Command));
            CommandBindings.Add(new CommandBinding(cmdColumn, Columnopen));
            CommandBindings.Add(new CommandBinding(cmdShowWebView, showWebViewInThumbanilView_Command));
            // The I, O and V key commands share one handler and are enabled only when the
            // video/audio selection gate allows; the S key command below has no gate.
            CommandBindings.Add(new CommandBinding(cmdKeyDownI, cmdKeyDown_Command, IsSelectedItemVideoAudio));
            CommandBindings.Add(new CommandBinding(cmdKeyDownO, cmdKeyDown_Command, IsSelectedItemVideoAudio));
            CommandBindings.Add(new CommandBinding(cmdKeyDownV,cmdKeyDown_Command, IsSelectedItemVideoAudio));
            CommandBindings.Add(new CommandBinding(cmdKeyDownS, cmdKeyDown_Command));
            CommandBindings.Add(new CommandBinding(cmdMigration, cmdMigration_Command, IsCanOpenMigration));
            // Bound to the empty cmd_dummy, cmdPrint counts as executable but does nothing when
            // run.
            CommandBindings.Add(new CommandBinding(cmdPrint, cmd_dummy));
            CommandBindings.Add(new CommandBinding(cmdEditName, cmdEditName_Command));
            // Sequences of the selected items, and the export of the open storyboard or chosen album
            // (MainWindow.Storyboard.cs).
            CommandBindings.Add(new CommandBinding(cmdSequecne, Sequence_Command, IsSelectedItems));
            CommandBindings.Add(new CommandBinding(exportCommandif, Export_Command, CanExport));
        }

        /// <summary>
        /// Empty Executed handler.
        /// </summary>
        private void cmd_dummy(object sender, ExecutedRoutedEventArgs e) { }
        #region Migration
        private void cmdMigration_Command(object sender, ExecutedRoutedEventArgs e)
        {
            MigrationWindow(false);
        }

        private void IsCanOpenMigration(object sender, CanExecuteRoutedEventArgs e)
        {
            // The migration command is enabled only while the DaysCore license check returns
            // false.
            e.CanExecute = !global::DaysCore.IsFramelightXLicense();
        }
        #endregion Migration

        /// <summary>
        /// カラム追加のためにコールバック関数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Columnopen(object sender, RoutedEventArgs e)
        {
        }

        internal int GetCurrentOrder()
        {
            // MWVM.Order is the order that saveXML stores as Order_number_folder, the one
            // SortClick changes.
            return MWVM.Order;
        }

        #region ThumbnailView ListHeader ソート
        /// <summary>
        /// ソートのためにコールバック関数
        /// </summary>
        private void SortClick(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a string: a non-string value throws InvalidCastException here,
            // while null passes through the cast as null.
            var obj = ((string)(e.Parameter));

            // The initial ThumbNail value is replaced on the next line; only the first item of the
            // tuple from CheckIDFromNumber is used.
            var type = LrdDetailColumnID.ThumbNail;

            (type) = MWVM.CheckIDFromNumber(obj).Item1;
            // The view model works out the new order from the clicked column; ChangeSortButton
            // then reads the result back from MWVM.Order.
            MWVM.CheckOrderParameter(type);
            ChangeSortButton(type);
        }

        internal void ChangeSortButton(LrdDetailColumnID id)
        {
            // Header sort icons exist only in the thumbnail-detail view; in every other view only
            // the layout save below runs.
            if (LrdViewMode.modeThumbnailDetail == (LrdViewMode)GD[LrdConstant.LrdGlobalConst.CurrentView])
            {
                var item = this.pageViewMode.CurrentPage as LrdThumbnailDetailView;
                if (item != null)
                {
                    // All icons are cleared first so that at most one column shows a sort mark.
                    item.DVVM.ColumnSortIconClear();
                    var header = item.DVVM.GetHeaderStrgin(id);
                    // When GetHeaderStrgin finds no header for the id, no icon is added, but the
                    // old ones stay cleared.
                    if (header != null) item.DVVM.ColumSortIconAdd(MWVM.Order, header);
                }
            }

            // isMsg is false, so no "ChangeSortByLansadex" message is sent for a sort change.
            saveXML(false);
        }

        /// <summary>
        /// The sort and zoom values are stored in the layout settings before serializing. The
        /// window's closing waits for the save; the sort change does not.
        /// </summary>
        private async Task saveXML(bool isMsg = false)
        {
            LayoutSetting lay = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;
            // When no LayoutSetting is stored in GD, the values are not copied, but the serialize
            // step below still runs.
            if (lay != null)
            {
                // Column ids are turned back into numbers with GetNumberFromID, the reverse of the
                // CheckIDFromNumber lookup SortClick uses.
                lay.Order_number_folder = MWVM.GetNumberFromID(MWVM.Order);
                lay.Order_number = MWVM.GetNumberFromID(MWVM.Asset_Order);
                lay.ZoomSlider = MWVM.SliderValue;
            }
            LrdSerialize serial = new LrdSerialize();
            await serial.SaveXml(true);

            // The message goes out only after the save has completed, and only when isMsg is true.
            if (isMsg) MWVM.msgService.sendMessageService("ChangeSortByLansadex", "");
        }
        #endregion

        #region Close Application

        private void FullScreenCloseApplication_Command(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing once the window has begun closing.
                if (MWVM.bClosing) return;

                // The full-screen flag is cleared here only when the sender is something other
                // than this window; either way the property view is told to handle Escape.
                if (!(sender is MainWindow))
                    MWVM.IsOpenFullScreen.Value = false;

                // Posts "Escape" to the property view's WebView2 page. Any exception, such as one
                // from a CoreWebView2 that is not yet initialized, is swallowed by the empty
                // catch.
                this.propertyView.CoreWebView2.PostWebMessageAsString("Escape");
            }
            catch
            {
            }
        }

        /// <summary>
        /// アプリケーションを終了するのためにコールバック関数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseApplication_Command(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises the window's closing sequence; any exception it throws is ignored.
                Close();
            }
            catch
            {
            }
        }
        #endregion

        #region Offline_Asset Restoration
        /// <summary>
        /// オフラインアセット復旧コールバック関数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RestoreOfflineAsset(object sender, RoutedEventArgs e)
        {
            // Offline assets are searched only in the asset browser (the Media tab), whose tree
            // gives the selected project or library. In other tab modes the command does nothing.
            LrdViewTabMode viewUseMode = (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode];
            if (viewUseMode == LrdViewTabMode.Media)
            {
                //オフラインアセットの復旧
                offlineRestore.SearchOfflineAssetsAsync(MWVM.selectedNode);
            }
        }
        #endregion
        #region Menu_Setting

        /// <summary>
        /// window is passed by ref so the caller's variable is set to null once the dialog has been
        /// handled.
        /// </summary>
        private void ShowSetting(ref SettingMenu window, bool top = false)
        {
            window.Owner = this;
            window.Opacity = 0;
            window.Topmost = top;

            GenericPageDlg genericDlg = GD[LrdGlobalConst.GenericPage] as GenericPageDlg;
            // When GD holds no GenericPageDlg, a new local instance is used; the poster-frame
            // values read back after the dialog come from this same object.
            if (genericDlg == null) genericDlg = new GenericPageDlg();

            if (this.MediaApplicationSettings != null)
            {
                // ulong.MaxValue marks the poster frame as disabled: for example, a stored 120
                // enables it with nPosterFrame 120, while MaxValue disables it and leaves
                // nPosterFrame untouched.
                var posFrame = MediaApplicationSettings.GetPosterFramePosition();
                bool pos_f_enable = !(posFrame == ulong.MaxValue);
                genericDlg.bEnablePosterFrame = pos_f_enable;
                if (pos_f_enable) genericDlg.nPosterFrame = (int)posFrame;
            }
            try
            {
                // swShowed refers to the dialog only while it is open modally.
                swShowed = window;
                window.ShowDialog();
                swShowed = null;

                // If the application started closing while the dialog was open, the save and every
                // later update are skipped.
                if (MWVM.bClosing) return;
            }
            catch
            { }

            LrdSerialize serialize = new LrdSerialize();
            // The save is started but not awaited; the follow-up steps run while it is still
            // writing.
            Task th = serialize.SaveXml(true);
            window = null;

            try
            {
                // The import destination label is refreshed only when the file-system sidebar is
                // current; errors there are ignored.
                if (LrdCurrentSideBar.FileSystem == (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem])
                {
                    UpdateImportdestinationLabel();
                }
            }
            catch
            {
            }

            bool bNewDropFrame = IsDropFrame();
            // With no GD.PL the method returns here, so a poster-frame change made in the dialog
            // is not applied either.
            if (null == GD.PL) return;
            // SetDropFrame runs only when the drop-frame setting changed, and it receives the
            // currently viewed image files.
            if (bNewDropFrame != GD.PL.GetDropFrame())
                GD.PL.SetDropFrame(bNewDropFrame, this.GetViewdImageFile());

            if (this.MediaApplicationSettings != null)
            {
                // Converts back to the sentinel form: disabled gives ulong.MaxValue, enabled with
                // 30 gives 30. Nothing runs when the value equals the current one.
                ulong NewPos = ulong.MaxValue;
                if (genericDlg.bEnablePosterFrame)
                    NewPos = (ulong)genericDlg.nPosterFrame;
                if (NewPos != this.MediaApplicationSettings.GetPosterFramePosition())
                {
                    // The new position is passed as the task's state argument and applied on a
                    // pool thread; TaskStart receives the current method's name with the task.
                    Task<bool> th3 = GD.TaskStart(Task.Factory.StartNew((arg) =>
                    {
                        ulong NewPos2 = (ulong)arg;
                        MediaApplicationSettings.SetPosterFramePosition(NewPos2);
                    }, NewPos), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    // The continuation is scheduled on the UI synchronization context, since it
                    // touches the viewed items and thumbnail loader. With default options it runs
                    // however the set task ended.
                    th3.ContinueWith((res) =>
                    {
                        // The Where query is deferred, so Count, the foreach and ToList each
                        // enumerate GetViewdImageFile again.
                        var list = GetViewdImageFile().Where(p => p != null && p.mediaType == MediaType.VIDEO);

                        if (list != null && list.Count() > 0)
                        {
                            foreach (var item in list)
                            {
                                // Visible videos get their bitmap reset, their thumbnail path
                                // refreshed and are queued again on thumclass so new poster frames
                                // are generated.
                                item.ResetBitmapThumbanil();
                                item.ThumbNailpathUpdate();
                            }
                            if (thumclass != null)
                                thumclass.AddList(list.ToList(), true);
                        }
                        // The remaining videos in GD.PL, those not in the viewed list, only have
                        // their bitmaps reset, on a background task.
                        GD.TaskStart(Task.Factory.StartNew((arg) =>
                        {
                            var ilist = arg as IEnumerable<ImageFile>;
                            if (null == GD.PL || null == ilist) return;

                            lock (GD.PL.addlock)
                            {
                                // GD.PL is checked again inside the lock in case it became null
                                // after the first check.
                                if (null == GD.PL) return;

                                GD.PL.AsParallel().Where(p => p != null && p.mediaType == MediaType.VIDEO && !ilist.Contains(p)).ForAll((item) =>
                                {
                                    if (item != null)
                                        item.ResetBitmapThumbanil();
                                });
                            }

                        }, list), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        /// <summary>
        /// OSD parameters are updated synchronously; the zebra update is queued on the dispatcher
        /// and runs after the current work.
        /// </summary>
        internal void UpdatePreviewForOSD(global::ILrdMediaPlayer player = null)
        {
            this.MWVM.UpdateOSDParam(player);
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                this.MWVM.UpdateZebra();
            });
        }
        /// <summary>
        /// Empty handler; the SettingMenu UpdateTag callback therefore does nothing.
        /// </summary>
        private void updateTagForDetailView(GarsavelTagID tid_)
        {
        }

        private void MenuSetting(PageType type, bool top = false)
        {
            SettingMenu setting = new SettingMenu(type, this.MWVM);
            // These delegates let the dialog's pages update this window while it is open:
            // thumbnail view, page size, preview, full-screen position, tags, transcode
            // destination and view settings.
            setting.UpdateViewForChangeSetting = new SettingMenu.UpdateThumbNailView(MWVM.up.UpdateThumbnailView);
            setting.SetTheNumberOfPagMenu = SetTheNumberOfPageMain;
            setting.UpdatePreviewWindow = UpdatePreviewForOSD;


            setting.SetFullScreenPosition = SetFullScreenPosition;
            setting.UpdateTag = updateTagForDetailView;
            setting.UpdateDestination = UpdateTranscodeDestination;
            setting.UpdateViewSetting = updateviewSetting;
            // true hides the import bar; false shows it again only when the file-system sidebar is
            // current.
            setting.HideImportSettings2 = (e) =>
            {
                if (e)
                {
                    UnChecked_ImportBar(null, null);
                }
                else
                {
                    if (CurrentSideBarItem == LrdCurrentSideBar.FileSystem) Checked_ImportBar();
                }

            };

            ShowSetting(ref setting, top);
            // Once the dialog closes, the full-screen window is made topmost again if full-screen
            // mode is active.
            if (this.MWVM.IsFullScreenMode())
                this.MWVM.IsTopMostFullScreen = true;
        }

        /// <summary>
        /// 全般オプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        private void MenuSettingGeneric(object sender, RoutedEventArgs e)
        {
            MenuSetting(PageType.Generic);
        }

        /// <summary>
        /// 表示オプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        private void MenuSettingView(object sender, RoutedEventArgs e)
        {
            MenuSetting(PageType.View);
        }

        /// <summary>
        /// プレビューオプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        internal void MenuSettingPreview(object sender, RoutedEventArgs e)
        {
            MenuSetting(PageType.Preview);
        }

        /// <summary>
        /// インポートオプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        private void MenuSettingImport(object sender, RoutedEventArgs e)
        {
            MenuSetting(PageType.Import);
        }

        /// <summary>
        /// タグ登録オプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        private void MenuSettingTag(object sender, RoutedEventArgs e)
        {
            MenuSetting(PageType.Tag);
        }

        /// <summary>
        /// SNSオプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        internal void MenuSettingSNS(object sender, RoutedEventArgs e)
        {
            MenuSetting(PageType.SnsAlbum);
        }

        /// <summary>
        /// ハードウェアオプションダイアログを表示します。
        /// </summary>
        /// <param name="sender">メニュー</param>
        /// <param name="e">イベント引数</param>
        private void MenuSettingHardware(object sender, RoutedEventArgs e)
        {
            // The hardware menu opens the Performance page, and the SNS menu opens the SnsAlbum
            // page.
            MenuSetting(PageType.Performance);
        }

        internal void SetTheNumberOfPageMain(int t)
        {
            // The page size becomes 10000 whatever value t carries.
            MWVM.AssetCountOf1Page =
10000;
        }
        internal async void UpdateTranscodeDestination(string dest)
        {
            // Writes dest under "destinationFolderPath" in the "render" config document. Because
            // the method is async void, callers cannot await it or catch its exceptions.
            var doc = await serial.GetConfigStore().GetConfigDocument("render");
            await serial.GetConfigStore().SetConfigDocuments(dest, "destinationFolderPath", "render");
        }
        /// <summary>
        /// "Myncについて"を選択した場合に対し処理を行います。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void MenuAbout(object sender, RoutedEventArgs e)
        {
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.Owner = this;
            aboutDialog.ShowDialog();
        }
        private void MenuPatent(object sender, RoutedEventArgs e)
        {
            LrdCreateMessagebox.createMessagebox(LrdCreateMessage.PatentDisplay, null);
        }

        private void updateviewSetting()
        {
            // A missing or wrongly typed ViewPage entry turns the timecode display off.
            MWVM.ShowTimeCodeThumbnail.Value = (GD[LrdGlobalConst.ViewPage] as ViewPageDlg)?.bShowTimecode ?? false;
        }

        /// <summary>
        /// "Myncワールドを開く"を選択した場合に対し処理を行います。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void OpenLansadexWorld(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = Properties.Resources.RES_strUriLansadexWorld;
                // The URL comes from a resource string and is handed to explorer; any failure is
                // ignored.
                System.Diagnostics.Process.Start("explorer", url);
            }
            catch
            {
            }
        }

        /// <summary>
        /// "初めてご利用になるお客様へ"を選択した場合に対し処理を行います。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void OpenLansadexWorldFAQ(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = Properties.Resources.RES_strFAQURL;
                // The FAQ URL is opened the same way, and failures are ignored as well.
                System.Diagnostics.Process.Start("explorer", url);
            }
            catch
            {
            }
        }
        /// <summary>
        /// "Days製品情報"を選択した場合に対し処理を行います。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void OpenDaysInformation(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// EdiusIDポータルを表示します。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void OpenEdiusIdPortal(object sender, RoutedEventArgs e)
        {
            string url = global::DaysCore.LrdGetEdiusIDMyPageURL();
            // Unlike the other link handlers, this one has no try block, so a failure in
            // Process.Start propagates to the caller.
            var ret = System.Diagnostics.Process.Start("explorer", url);
        }

        /// <summary>
        /// EdiusID登録ダイアログを表示します。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void OpenEdiusIdRegistration(object sender, RoutedEventArgs e)
        {
            global::DaysCore.LrdShowEdiusIDDialog();
        }

        /// <summary>
        /// シリアル番号登録ダイアログを表示します。
        /// </summary>
        /// <param name="sender">コマンド発行者</param>
        /// <param name="e">引数</param>
        private void OpenSerialNumberRegistration(object sender, RoutedEventArgs e)
        {
            global::DaysCore.LrdShowActivationDialog();
        }

        /// <summary>
        /// ヘルプを開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenHelpPage(object sender, RoutedEventArgs e)
        {
            try
            {

                LrdSerialize.DaysHelpXMLReader xmlReader = new LrdSerialize.DaysHelpXMLReader();
                // The help URL is looked up from the resource path using the "Standard" key; an
                // empty or null result opens nothing.
                string url = xmlReader.GetHelpURL(Properties.Resources.RES_strHttpHelp, "Standard");
                if (!string.IsNullOrEmpty(url)) System.Diagnostics.Process.Start("explorer", url);
            }
            catch
            {
            }
        }
        #endregion
    }
}
