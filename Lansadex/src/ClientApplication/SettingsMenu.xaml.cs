/*
 * Runs the settings dialog. Side buttons swap the page shown in pageTransitionControl, and the
 * callbacks of each new page are routed through small forwarder methods to delegate fields that
 * the opener assigns. When the control reports a page height through FiiWindow, the window
 * animates its own height to fit. Dragging is blocked from a page switch until that animation
 * completes. On load the window is positioned over its owner and snapshots the SNS album upload
 * services; on unload, if the feature is enabled, it re-reads them after a delay, removes or
 * registers access keys for services that disappeared or appeared, updates the shared
 * favorite-folder list and refreshes the favorite folders on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.LrdPageTransitions;

namespace Days.ClientApplication
{
    public partial class SettingMenu : System.Windows.Window
    {
        /// <summary>
        /// Callback the opener sets to refresh its view after a general setting changes;
        /// GenericUpdate invokes it with a null criteria argument.
        /// </summary>
        internal delegate void UpdateThumbNailView(global::ILrdAssetCriteria cri);
        internal SettingMenu.UpdateThumbNailView UpdateViewForChangeSetting = null;

        /// <summary>
        /// Receives the flags that GeneralPage raises through UpdateCount, passed on unchanged by
        /// UpdateCountSetting.
        /// </summary>
        internal delegate void UpdateCountHandler(uint flg);
        internal SettingMenu.UpdateCountHandler UpdateCount = null;

        /// <summary>
        /// Callbacks set by the code that opens this window. Where a forwarder below invokes one,
        /// it checks it for null first, so unassigned callbacks are skipped.
        /// </summary>
        internal UpdatePriverHandle UpdatePreviewWindow = null;
        internal SetTheNumberOfPageHandler SetTheNumberOfPagMenu = null;
        internal SetTheNumberOfPageHandler SetHistNumberOfSidebar = null;
        internal SetTheNumberOfPageHandler SetStoryNumberOfSidebar = null;
        internal SetFullScreenPositionHandler SetFullScreenPosition = null;
        internal UpdateTagHandler UpdateTag = null;
        internal UpdateUpload UpdateUpload = null;

        internal UpdateDestinationHandler UpdateDestination = null;
        internal UpdateViewSettingHandler UpdateViewSetting = null;

        internal HideImportSettingsHandler HideImportSettings2 = null;

        /// <summary>
        /// Page type currently shown. UpdatePage compares against it to avoid rebuilding the same
        /// page, and it starts at default(PageType).
        /// </summary>
        private PageType nSelectType = default;
        private MainWindow_VM MWVM = null;
        /// <summary>
        /// One storyboard is reused for every height animation; FitWindowHeight clears its children
        /// before adding the new animation so they don't pile up.
        /// </summary>
        private Storyboard st = new Storyboard();

        /// <summary>
        /// Set from the start of a page switch until the height animation completes; while it is
        /// true, a left-button press does not move the window, so a drag can't run during the
        /// resize.
        /// </summary>
        private bool bStopMove = false;

        /// <summary>
        /// Unchecks every side button before the first UpdatePage checks the one for nType. If
        /// nType equals default(PageType), UpdatePage returns early because nSelectType already
        /// holds that value, and no page is shown.
        /// </summary>
        public SettingMenu(PageType nType, MainWindow_VM vm)
        {
            InitializeComponent();

            this.MouseLeftButtonDown += SettingMenu_MouseLeftButtonDown;

            // Wired before UpdatePage runs, so a height report raised for the first page is
            // already handled.
            this.pageTransitionControl.FiiWindow += FitWindowHeight;
            GeneralButton.IsChecked = "false";
            ImportButton.IsChecked = "false";
            SnsAlbumButton.IsChecked = "false";
            ViewButton.IsChecked = "false";
            PreviewButton.IsChecked = "false";
            PerformanceButton.IsChecked = "false";

            PerformanceButton.DataContext = MainWindow.performance;

            MWVM = vm;
            UpdatePage(nType);
        }

        /// <summary>
        /// Load-time snapshot of (service ID, ID + "_" + folder, folder); SettingWindow_Unloaded
        /// diffs it against a fresh list by the middle item.
        /// </summary>
        List<(string, string, string)> BrowseList = new List<(string, string, string)>();

        private void SettingMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (bStopMove) return;
            // DragMove needs the left button to be down, which holds because this handler is
            // attached to MouseLeftButtonDown.
            this.DragMove();
        }

        #region Button process
        private void Button_Click_Generic(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Generic);
        }

        private void Button_Click_View(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.View);
        }

        private void Button_Click_Preview(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Preview);
        }

        private void Button_Click_Import(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Import);
        }

        private void Button_Click_Tag(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Tag);
        }

        private void Button_Click_SnsAlbum(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.SnsAlbum);
        }

        private void Button_Click_Performance(object sender, RoutedEventArgs e)
        {
            UpdatePage(PageType.Performance);
        }

        /// <summary>
        /// Resizes the window to fit a page of height dbPageH plus the menu row and the top and
        /// bottom border. Example: page 400, menu row 40 and borders of 1 each give a target of
        /// 442, animated from the current ActualHeight over 200 ms.
        /// </summary>
        private void FitWindowHeight(double dbPageH)
        {
            // An ArgumentException while setting up the animation is swallowed, leaving the window
            // at its current height.
            try
            {
                var dbMargin = this.pageTransitionControl.Margin.Top + this.pageTransitionControl.Margin.Bottom;
                double dbDestH = this.pageTransitionControl.Height;

                st.Children.Clear();

                // The page area takes its new height at once; only the window height is animated.
                this.pageTransitionControl.Height = dbPageH;

                DoubleAnimation da = new DoubleAnimation();
                Storyboard.SetTarget(da, this.SettingWindow);
                Storyboard.SetTargetProperty(da, new PropertyPath(HeightProperty));

                var nTitlebarHeight = this.SettingMenuBorder.BorderThickness.Top + this.SettingMenuBorder.BorderThickness.Bottom;
                var anMenuHeight = this.DisplayGrid.RowDefinitions[0].ActualHeight;

                da.To = dbPageH + anMenuHeight + nTitlebarHeight; // To Value
                da.From = this.SettingWindow.ActualHeight; // From Value = Original Height

                // Completion clears bStopMove, which re-enables dragging.
                da.Completed += AminationCompleted;
                da.Duration = TimeSpan.FromMilliseconds(200);
                st.Children.Add(da);
                st.Begin();
            }
            catch (ArgumentException)
            {
            }
        }

        private void AminationCompleted(object sender, EventArgs e)
        {
            bStopMove = false;
        }

        /// <summary>
        /// Builds a fresh page on every switch, wires its callbacks to this window's forwarders,
        /// and checks the matching side button; the Tag case checks none. An unmatched type leaves
        /// UC null and returns without changing nSelectType.
        /// </summary>
        private void UpdatePage(PageType nType)
        {
            if (nSelectType == nType) return;

            UserControl UC = null;
            // Set before the page is built; only AminationCompleted clears it.
            bStopMove = true;
            switch (nType)
            {
                case PageType.Generic:
                    UC = new GeneralPage();
                    GeneralPage genericPage = (GeneralPage)UC;
                    genericPage.UpdateViewForChangeSetting2 += GenericUpdate;
                    genericPage.UpdateCount += UpdateCountSetting;
                    GeneralButton.IsChecked = "true";
                    break;
                case PageType.View:
                    var viewPage = new LrdViewPage();
                    // The view page and the preview page both route preview updates to the same
                    // forwarder.
                    viewPage.vm.UpdatePreview = UpdatePreviewWindow2;
                    viewPage.vm.UpdateTree = UpdateTreeView;
                    viewPage.vm.SetProjectTreeNumber = UpdateTreeViewProject;
                    UC = viewPage;
                    ViewButton.IsChecked = "true";
                    break;
                case PageType.Preview:
                    var previewPage = new PreviewPage();
                    previewPage.UpdatePreviewWindow = UpdatePreviewWindow2;
                    previewPage.SetFullScreenPosition = SetFullScreenPosition_tmp;
                    UC = previewPage;
                    PreviewButton.IsChecked = "true";
                    break;
                case PageType.Import:
                    var importPage = new ImportPage();
                    importPage.MWVM = this.MWVM;
                    importPage.updateDestination = UpdateTranscodeDestination2;
                    UC = importPage;
                    ImportButton.IsChecked = "true";
                    // Wrapped in a lambda so HideImportSettings2 is read when the page calls it,
                    // not when it is wired; if it is still unset, nothing happens.
                    importPage.HideImportSettings = (b) => HideImportSettings2?.Invoke(b);
                    break;
                case PageType.Tag:
                    UC = new TagPage();
                    ((TagPage)UC).UpdateTag = UpdateTag2;
                    break;
                case PageType.SnsAlbum:
                    UC = new SnsAlbumPage();
                    ((SnsAlbumPage)UC).UpdateUpload = UpdateUpload2;
                    SnsAlbumButton.IsChecked = "true";
                    break;
                case PageType.Performance:
                    UC = new PerformancePage();
                    PerformanceButton.IsChecked = "true";
                    break;
            }
            if (UC == null) return;

            // nSelectType changes only once a page has actually been shown.
            pageTransitionControl.ShowPage(UC);
            nSelectType = nType;
        }

        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult closes a window opened with ShowDialog; otherwise WPF
                // throws InvalidOperationException, which is swallowed here.
                this.DialogResult = false;
            }
            catch
            {
            }
        }
        #endregion

        #region send to external
        private void GenericUpdate()
        {
            // Passes null criteria, because a general setting change carries no specific criteria.
            if (UpdateViewForChangeSetting != null) UpdateViewForChangeSetting(null);
        }

        private void UpdateCountSetting(UInt32 flg)
        {
            if (UpdateCount != null) UpdateCount(flg);
        }
        #endregion

        #region Hotkey process
        /// <summary>
        /// Escape or Alt+G closes the dialog with a false result.
        /// </summary>
        private void KeyDown_ForClose(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.DialogResult = false;
            }
            else if (e.SystemKey == System.Windows.Input.Key.G)
            {
                // While Alt is held, WPF reports the key as Key.System with the real key in
                // SystemKey, so G is tested through SystemKey; the modifier check then confirms
                // Alt.
                var modifiers = System.Windows.Input.Keyboard.Modifiers;

                if ((modifiers & System.Windows.Input.ModifierKeys.Alt) == ModifierKeys.Alt)
                {
                    this.DialogResult = false;
                }
            }
        }

        /// <summary>
        /// UpdateTreeView and UpdateTreeViewProject have empty bodies, so the view page's tree
        /// callbacks have no effect here.
        /// </summary>
        private void UpdateTreeView()
        {
        }

        private void UpdateTreeViewProject(int number)
        {
        }

        /// <summary>
        /// Player defaults to null when the page sends none; the null is forwarded as is.
        /// </summary>
        private void UpdatePreviewWindow2(ILrdMediaPlayer player = null)
        {
            if (UpdatePreviewWindow != null) UpdatePreviewWindow(player);
        }

        private void SetStoryNumber2(int i)
        {
            if (SetStoryNumberOfSidebar != null) SetStoryNumberOfSidebar(i);
        }

        private void SetFullScreenPosition_tmp(object pos, bool b)
        {
            if (SetFullScreenPosition != null) SetFullScreenPosition(pos, b);
        }


        private void UpdateTag2(GarsavelTagID tid)
        {
            if (UpdateTag != null) UpdateTag(tid);
        }

        private void UpdateUpload2()
        {
            if (this.UpdateUpload != null) this.UpdateUpload();
        }

        private void UpdateViewSetting2()
        {
            UpdateViewSetting?.Invoke();
        }
        #endregion

        private void SettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Centers horizontally over the owner and scales DIPs to pixels. Example: owner X 100,
            // owner width 800, own width 400, 1.5 pixels per DIP: (100 + 400 − 200) × 1.5 = 450.
            // Top adds the system caption height, the frame border height and 3 to the scaled
            // owner Y.
            var pos = this.Owner.ActualPosition();
            var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this.Owner);

            var nTop = pos.Y * dpi.PixelsPerDip + System.Windows.Forms.SystemInformation.CaptionHeight + System.Windows.Forms.SystemInformation.FrameBorderSize.Height + 3;
            var nCenter = (pos.X + this.Owner.ActualWidth / 2 - this.Width / 2) * dpi.PixelsPerDip;

            this.SetPositionToWindow((int)nCenter, (int)nTop);

            //Show process
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Opacity is raised through a queued dispatcher call, so it runs after this Loaded
                // handler has finished positioning the window.
                this.Opacity = 1;
            }));

            // Snapshot compared on unload to detect services added or removed while the dialog was
            // open.
            this.BrowseList = BrowserRetriveList();
        }

        /// <summary>
        /// Keeps only services whose plug-in is found, carries the SNS album type bit and returns
        /// non-empty service information. Example: ID "a1" with Folder "pics" gives ("a1",
        /// "a1_pics", "pics"); a missing Folder gives ("a1", "a1_", "").
        /// </summary>
        private List<(string, string, string)> BrowserRetriveList()
        {
            List<(string, string, string)> result = new List<(string, string, string)>();
            var pmanager = LrdPlugIn.LrdPlugInManager.GetInstance();
            var glb = LrdGlobalDataName.LrdGlobalData.GetInstance();

            foreach (var dt in (glb[LrdGlobalConst.SnsAlbumPage] as SnsAlbumPageDlg)?.lsSnsAlbum)
            {
                var pi = pmanager.GetPlugIn(dt.Name);
                if (pi == null) continue;
                // Bitwise test, so a plug-in with several type flags passes as long as the SNS
                // album bit is among them.
                if (((LrdPlugInType)pi[LrdPluginEnum.PlugInType] & LrdConstant.LrdPlugInType.PLUGIN_TYPE_SNSALBUM) != LrdConstant.LrdPlugInType.PLUGIN_TYPE_SNSALBUM) continue;

                var client = new UploaderClass();
                var jsonResult = client.GetServiceInformation(dt.ID);
                if (string.IsNullOrEmpty(jsonResult) == true) continue;

                string SecretKeyValue = "";
                string AccessKeyValue = "";
                string folder = "";

                dynamic v = Days.Tools.Json.Parse(jsonResult);
                if (v.IsDefined("SecretKey")) SecretKeyValue = v.SecretKey;
                if (v.IsDefined("AccessKey")) AccessKeyValue = v.AccessKey;
                if (v.IsDefined("Folder")) folder = v.Folder;

                // Because the key includes the folder, a changed folder counts as one removal plus
                // one addition on unload.
                result.Add((dt.ID, dt.ID + "_" + folder, folder));
            }

            return result;
        }

        /// <summary>
        /// Async void event handler; its work runs on a thread-pool task, so closing the window
        /// does not wait for it.
        /// </summary>
        private async void SettingWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!DaysCore.IsEnableS3Feature()) return;

            await Task.Run(async () =>
            {
                await Task.Delay(2000);
                var current = this.BrowserRetriveList();
                // Deferred LINQ queries; they are re-evaluated each time Count() or foreach
                // enumerates them.
                var removedList = this.BrowseList.Select(p => p.Item2).Except(current.Select(p => p.Item2));
                var additionalList = current.Select(p => p.Item2).Except(this.BrowseList.Select(p => p.Item2));

                var glb = LrdGlobalDataName.LrdGlobalData.GetInstance();

                // Returns the first path segment, split on '/' and, if that yields one piece, on
                // '\\'. "bucket/photos" gives "bucket", "E:\\photos" gives "E:", and a string with
                // no separator comes back whole.
                Func<string, string> GetLetter = (folder) =>
                {
                    var card = folder.Split('/');
                    if (card.Count() == 0) return string.Empty;
                    else if (card.Count() <= 1) card = folder.Split('\\');
                    return card[0];
                };

                bool bUpdateLetter = false;
                if (removedList.Count() != 0)
                {
                    foreach (var token in removedList)
                    {
                        // The token came from BrowseList, so this lookup finds its entry there.
                        var browse = this.BrowseList.FirstOrDefault(p => p.Item2 == token);
                        // Keys are removed by service ID (Item1); the folder's first segment is
                        // then dropped from the favorites.
                        DaysCore.RemoveS3AccessKey(browse.Item1);

                        //remove from favorite
                        if ((glb[LrdConstant.LrdGlobalConst.AlwaysFavoriteFolder] != null) &&
                            (glb[LrdConstant.LrdGlobalConst.AlwaysFavoriteFolder] is List<string>))
                        {
                            var lsLetter = glb[LrdConstant.LrdGlobalConst.AlwaysFavoriteFolder] as List<string>;
                            var letter = GetLetter(browse.Item3);
                            if (lsLetter.Contains(letter))
                            {
                                lsLetter.Remove(letter);
                            }
                        }
                    }
                    // Set whenever any removal is processed, even if no favorite letter was
                    // actually removed.
                    bUpdateLetter = true;
                }

                if (additionalList.Count() != 0)
                {
                    var pmanager = LrdPlugIn.LrdPlugInManager.GetInstance();
                    var snsPlugins = new LrdPlugInType[] { LrdPlugInType.PLUGIN_TYPE_SNSALBUM };
                    // The first SNS album plug-in type is instantiated once, before the loop.
                    var snsclassKeyValue = pmanager.GetPlugIns(snsPlugins).First();
                    dynamic snsPluginClass = Activator.CreateInstance(snsclassKeyValue[LrdPluginEnum.Type] as Type);

                    foreach (var token in additionalList)
                    {
                        // Per-service try, so an exception skips only that service and the loop
                        // continues.
                        try
                        {
                            var find = current.FirstOrDefault(p => p.Item2 == token);

                            // Service information is fetched again here to read the key values for
                            // registration.
                            var jsonResult = new UploaderClass().GetServiceInformation(find.Item1);
                            if (string.IsNullOrEmpty(jsonResult) == true) continue;

                            string SecretKeyValue = "";
                            string AccessKeyValue = "";
                            string folderValue = "";

                            dynamic v = Days.Tools.Json.Parse(jsonResult);
                            if (v.IsDefined("SecretKey")) SecretKeyValue = v.SecretKey;
                            if (v.IsDefined("AccessKey")) AccessKeyValue = v.AccessKey;
                            if (v.IsDefined("Folder")) folderValue = v.Folder;

                            var letter = GetLetter(folderValue);
                            // A service without a usable first folder segment is skipped and gets
                            // no key.
                            if (string.IsNullOrEmpty(letter)) continue;

                            // Creates the shared favorite list the first time a letter is added.
                            if (glb[LrdConstant.LrdGlobalConst.AlwaysFavoriteFolder] == null)
                            {
                                glb[LrdConstant.LrdGlobalConst.AlwaysFavoriteFolder] = new List<string>();
                            }

                            if (glb[LrdConstant.LrdGlobalConst.AlwaysFavoriteFolder] is List<string> lsLetter)
                            {
                                // A letter already listed is skipped, so it is neither duplicated
                                // nor its key registered again.
                                if (lsLetter.Contains(letter)) continue;
                                lsLetter.Add(letter);
                                DaysCore.SetS3AccessKey(find.Item1, SecretKeyValue, AccessKeyValue, letter, "");
                                bUpdateLetter = true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                //Refresh the favorite folders
                if (bUpdateLetter)
                {
                    // Waits again before refreshing; the refresh is queued on the UI dispatcher
                    // because it works on UI objects, and awaiting the DispatcherOperation waits
                    // for it to finish.
                    await Task.Delay(2000);
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() => new LrdContextMenu().FolderFavorite_refreshComputerFolder(null, null)));
                }
            });
        }

        /// <summary>
        /// The setting defaults to null and is forwarded unchanged.
        /// </summary>
        private void UpdateTranscodeDestination2(string setting = null)
        {
            if (UpdateDestination != null) UpdateDestination(setting);
        }
    }
}
