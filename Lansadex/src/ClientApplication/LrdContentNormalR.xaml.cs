/*
 * Code-behind for a context-menu resource dictionary, which fits the folder context menu to the
 * current state each time it opens. The open handler reads a tuple from the menu's Tag, then adds
 * or removes items according to the selected sidebar node's device type and path and a license
 * flag. It fills the open-with submenu on a background task and hands the result back to the UI
 * thread. It then shows or hides the overlay and still-image items according to the menu's
 * placement and the preview's media type. Further handlers read and write the view-page overlay
 * settings in global data and ask the main window to refresh the preview.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    public partial class LrdContentNormalR : ResourceDictionary
    {
        /// <summary>
        /// Set from Item1 of the menu's Tag on every open; it picks the header text of the preview
        /// item.
        /// </summary>
        internal bool FullScreenMode = false;


        internal static RoutedUICommand EditPropetiesCommandif;

        /// <summary>
        /// Receives the dictionary from Item2 of the menu's Tag on every folder-menu open.
        /// </summary>
        public object Tag;


        private LrdGlobalDataName.LrdGlobalData GD = LrdGlobalDataName.LrdGlobalData.GetInstance();
        /// <summary>
        /// Holds the menu most recently opened; each open overwrites it.
        /// </summary>
        private ContextMenu CMenu= null;
        /// <summary>
        /// Returns the media type of the main window's preview image, or UNKNOWN when there is no
        /// MainWindow or no preview image.
        /// </summary>
        private Days.LrdImageItem.MediaType GetPreviewMediaType()
        {
            var mw = GetMainWindow();
            if (mw is not null)
            {
                var img = mw.MWVM.GetPreviewImage();
                if (img is not null) return img.mediaType;
            }
            return LrdImageItem.MediaType.UNKNOWN;
        }

        /// <summary>
        /// A menu counts as a preview menu when it is placed on anything other than a ListBoxItem.
        /// For example, a menu opened on a list entry gives false, and a null menu gives false.
        /// </summary>
        private bool IsPreviewMenu(ContextMenu menu)
        {
            if (menu is null) return false;
            return menu.PlacementTarget is not ListBoxItem;
        }

        /// <summary>
        /// The overlay applies only to a preview menu whose preview is VIDEO or AUDIO; a preview
        /// menu over any other media type, UNKNOWN included, gives false.
        /// </summary>
        private bool IsShowOverlayMenu(ContextMenu menu)
        {
            var b = IsPreviewMenu(menu);
            if (b)
            {
                var media = GetPreviewMediaType();
                switch (media)
                {
                    case Days.LrdImageItem.MediaType.VIDEO:
                    case Days.LrdImageItem.MediaType.AUDIO:
                        break;
                    default:
                        b = false;
                        break;
                }
            }
            return b;
        }

        private void ContextMenu_Opened_Folder(object sender, RoutedEventArgs e)
        {
             
            CMenu = sender as ContextMenu;
            // Tag layout: Item1 is the full-screen flag, Item2 the asset dictionary, and Item3 is
            // not read here.
            var t = CMenu.Tag as Tuple<bool, Dictionary<string, LrdAssetID>, bool>;
            Tag = t.Item2;
            FullScreenMode = t.Item1;

            if (CMenu == null) return;

            // The device and license changes run only when the view-page entry and the main window
            // exist. If the sidebar selection is missing or isn't a TreeNode, the whole handler
            // returns before the open-with and overlay steps.
            if (GD[LrdGlobalConst.Logic_SubFlowType_ViewPage_Normal] != null)
            {
                MainWindow mainWindow = GetMainWindow();
                if (mainWindow != null)
                {
                    var sidebinstance = mainWindow.Sidebinding.treeview.Tree.SelectedItem;
                    if (sidebinstance == null)
                    {
                    
                        return;
                    }
                    var f = sidebinstance as JalveRio.FolderTreeViewModel.TreeNode;
                    if (f == null) return;

                    var m = f.GetDeviceMediaType();
                    // S3 devices lose the register, export, open-with and upload items.
                    if ( m == EvnoTo.LrdMediaDeviceType.LrdMediaDeviceTypeS3)
                    {
                        if (CMenu.Items.Contains(RegisterForFolder))
                            CMenu.Items.Remove(RegisterForFolder);
                        if (CMenu.Items.Contains(Expo))
                            CMenu.Items.Remove(Expo);
                        if (CMenu.Items.Contains(OpenWithButtonForFolder))
                            CMenu.Items.Remove(OpenWithButtonForFolder);
                        if (CMenu.Items.Contains(UploadContext))
                            CMenu.Items.Remove(UploadContext);
                    }
                    else
                    {
                        // Indices refer to the list as it stands at each call, so order matters:
                        // inserting Register at 0 first shifts the other items before Expo goes to
                        // 3 and open-with to 4.
                        if (!CMenu.Items.Contains(RegisterForFolder))
                            CMenu.Items.Insert(0, RegisterForFolder);
                        if (!CMenu.Items.Contains(Expo))
                            CMenu.Items.Insert(3, Expo);
                        if (!CMenu.Items.Contains(OpenWithButtonForFolder))
                            CMenu.Items.Insert(4, OpenWithButtonForFolder);
                        if (!CMenu.Items.Contains(UploadContext))
                             CMenu.Items.Add(UploadContext);
                    }
                    if (string.IsNullOrEmpty(f.Path) || f.Path.StartsWith("s3://"))
                    {
                        if (CMenu.Items.Contains(Expo))
                            CMenu.Items.Remove(Expo);
                        if (CMenu.Items.Contains(OpenWithButtonForFolder))
                            CMenu.Items.Remove(OpenWithButtonForFolder);
                    }

                    // With this license flag set, the import-and-register and register items are
                    // removed, overriding the insert of RegisterForFolder above.
                    if (mainWindow.MWVM.FramelightXLicense.Value)
                    {
                        if (CMenu.Items.Contains(ImportAndRegisterForFolder))
                            CMenu.Items.Remove(ImportAndRegisterForFolder);
                        if (CMenu.Items.Contains(RegisterForFolder))
                            CMenu.Items.Remove(RegisterForFolder);
                    }
                }
            }

            if (CMenu.Items.Contains(OpenWithButtonForFolder))
            {
                // A disabled loading entry stands in until the background lists arrive.
                OpenWithButtonForFolder.Items.Clear();
                var menu = new MenuItem
                {
                    Header = Properties.Resources.RES_vX30_strLoading,
                    IsEnabled = false,
                };
                OpenWithButtonForFolder.Items.Add(menu);
               
                var mw = GetMainWindow();
                var list = mw.GetCurrentSelectionItems();
                // The source file is the first selected ImageFile whose Guid id is nonzero. If
                // there is none, srcFile stays null and that null is passed to the list builders
                // and the choose-program entry.
                var imgItem = list.Cast<LrdImageItem.ImageFile>().FirstOrDefault(p => p.Guid != null && p.Guid.id != 0);
                string? srcFile = null;
                if (imgItem is not null)
                {
                    var asset = imgItem.GetAsset();
                    srcFile = DaysCore.ConvertURIToFilePath(asset.GetURI());
                }
                // The program lists are built off the UI thread. The submenu must be filled on its
                // owning thread, hence the Dispatcher.Invoke.
                Task.Run(() =>
                {
                    LrdOpenWithCommand cmd = new LrdOpenWithCommand();
                    LrdOpenWithCommand.Win32CommandInfo[] win32List = cmd.createWin32OpenWithtList(srcFile);
                    LrdOpenWithCommand.UWPCommandInfo[] uwpList = cmd.createUWPOpenWithtList(srcFile);
                    OpenWithButtonForFolder.Dispatcher.Invoke(() =>
                    {
                        setOpenwithProgram(OpenWithButtonForFolder, win32List, uwpList, srcFile);
                    });
                });
            }

            // Both flags are computed after the item edits above, from the menu's placement
            // target.
            var isPreviewMenu = IsPreviewMenu(CMenu);
            var isShowOverlayMenu = IsShowOverlayMenu(CMenu);
            if (isShowOverlayMenu)
            {
                if (!CMenu.Items.Contains(MenuOverlay4Folder))
                    CMenu.Items.Add(MenuOverlay4Folder);
            }
            else
            {
                if (CMenu.Items.Contains(MenuOverlay4Folder))
                	CMenu.Items.Remove(MenuOverlay4Folder);
            }

            if (FullScreenMode)
                PreviewForFolder.Header = Properties.Resources.RES_strEndPreview;
            else
                PreviewForFolder.Header = Properties.Resources.RES_strdoPreview + "...";

            if (!isPreviewMenu)
            {
                if (CMenu.Items.Contains(SaveStillImage4Folder))
                    CMenu.Items.Remove(SaveStillImage4Folder);
            }
            else
            {
                // The still-image item goes directly after PreviewForFolder; if the preview item
                // isn't in the menu, it is not inserted.
                if (!CMenu.Items.Contains(SaveStillImage4Folder))
                {
                    var idx = CMenu.Items.IndexOf(PreviewForFolder);
                    if (idx != -1)
                        CMenu.Items.Insert(idx + 1, SaveStillImage4Folder);
                }
            }
                
            // The menu is made fully opaque only after every item change is done.
            CMenu.Opacity = 1;

        }

        /// <summary>
        /// Toggles the main window between multi-selection and single selection; nothing happens
        /// when there is no MainWindow.
        /// </summary>
        private void SelectMutlClipClick(object sender, RoutedEventArgs e)
        {
            // 複数選択モードに切り替え
            var mw = GetMainWindow();
            if (mw == null) return;
            if (!mw.IsMultiSelection)
                mw.SetSelectionMode(true);
            else
                mw.SetSelectionMode(false);
        }

        /// <summary>
        /// Rebuilds the submenu in this order: win32 programs, then UWP programs, then the
        /// choose-program entry. Every entry uses the same command, and the first tuple string
        /// ("win32", "uwp", "withDialog") tells the command which kind of payload it has.
        /// </summary>
        private void setOpenwithProgram(
                    MenuItem openItem,
                    LrdOpenWithCommand.Win32CommandInfo[] win32List,
                    LrdOpenWithCommand.UWPCommandInfo[] uwpList,
                    string srcFile)
        {
            try
            {
                openItem.Items.Clear();

                foreach (var info in win32List)
                {
                    var item = new MenuItem
                    {
                        Header = info.DisplayName,
                        Command = Days.ClientApplication.MainWindow.cmdOpenWithApplication,
                        CommandParameter = new Tuple<string, LrdOpenWithCommand.Win32CommandInfo>("win32", info),
                        IsEnabled = true,
                    };
                    openItem.Items.Add(item);
                }

                foreach (var info in uwpList)
                {
                    var item = new MenuItem
                    {
                        Header = info.DisplayName,
                        Command = Days.ClientApplication.MainWindow.cmdOpenWithApplication,
                        CommandParameter = new Tuple<string, LrdOpenWithCommand.UWPCommandInfo>("uwp", info),
                        IsEnabled = true,
                    };
                    openItem.Items.Add(item);
                }

                // Example: with no programs found, no separator is added and the choose-program
                // entry is the only item.
                if(openItem.Items.Count >0)
                {
                    openItem.Items.Add(new Separator());
                }

                {
                    var item = new MenuItem
                    {
                        Header = Properties.Resources.RES_v08_strChooseDefaltProgram,
                        Command = Days.ClientApplication.MainWindow.cmdOpenWithApplication,
                        CommandParameter = new Tuple<string, Tuple<string>>("withDialog", new Tuple<string>(srcFile)),
                        IsEnabled = true,
                    };
                    openItem.Items.Add(item);
                }

                //ポップアップで第二候補（UWP）がはみ出す問題の回避
                openItem.Dispatcher.BeginInvoke(() =>
                {
                    if (openItem.IsSubmenuOpen)
                    {
                        openItem.IsSubmenuOpen = false;
                        openItem.Dispatcher.BeginInvoke(() =>
                        {
                            openItem.IsSubmenuOpen = true;
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }, System.Windows.Threading.DispatcherPriority.Loaded);
            }
            catch { }
            return;
        }
        /// <summary>
        /// Returns the application's main window only when it is this app's MainWindow type, and
        /// null otherwise.
        /// </summary>
        private MainWindow? GetMainWindow()
        {
            if (Application.Current == null) return null;
            if (Application.Current.MainWindow is MainWindow w) return w;
            return null;
        }

        private void ContextNormal_KeyUp(object sender, KeyEventArgs e)
        {
          
        }

        private void ContextMenuNormal_MouseUp(object sender, MouseEventArgs e)
        {
           
        }


        /// <summary>
        /// Brings the overlay submenu's checks in line with the view-page settings as it opens. The
        /// zebra item is visible only when the preview is VIDEO, and the audio-meter item only
        /// takes its check.
        /// </summary>
        private void MenuOverlay_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            MenuItem? mi = sender as MenuItem;
            if (mi == null || mi.Items.IsEmpty) return;

            var VPGD = GD[LrdGlobalConst.ViewPage] as LrdGlobalDataName.ViewPageDlg;
            if (VPGD == null) return;

            foreach (var item in mi.Items)
            {
                var mitem = item as MenuItem;
                if (mitem == null) continue;
                if (mitem.Name == nameof(MenuZebra))
                {
                    mitem.IsChecked = VPGD.bShowZebra;
                    mitem.Visibility = (GetPreviewMediaType() == LrdImageItem.MediaType.VIDEO ? Visibility.Visible : Visibility.Collapsed);
                }
                else if (mitem.Name == nameof(MenuAudioLevelMeter))
                {
                    mitem.IsChecked = VPGD.bDisplayAudioLevelOSD;
                }
            }
        }

        private void OnSubmenuOpenedCC(object sender, RoutedEventArgs e)
        {
            var VPGD = GD[LrdGlobalConst.ViewPage] as LrdGlobalDataName.ViewPageDlg;
            // If the settings are missing, the item shows unchecked.
            CCOnoff.IsChecked = VPGD?.ClosedCaption ?? false;
        }

        /// <summary>
        /// The overlay's zebra and closed-caption items write their check into the view-page
        /// settings, which the preview then takes again.
        /// </summary>
        private void MenuOverlay_Click(object sender, RoutedEventArgs e)
        {
            var VPGD = GD[LrdGlobalConst.ViewPage] as LrdGlobalDataName.ViewPageDlg;
            var mw = GetMainWindow();
            if (VPGD == null || mw == null) return;
            // A sender other than these two changes no setting but still triggers the preview
            // refresh.
            if (sender == MenuZebra) VPGD.bShowZebra = MenuZebra.IsChecked;
            else if (sender == CCOnoff) VPGD.ClosedCaption = CCOnoff.IsChecked;
            mw.UpdatePreviewForOSD();
        }

        private void CCSetting_Click(object sender, RoutedEventArgs e)
        {
            // Forwards to the main window's preview settings; nothing happens when there is no
            // MainWindow.
            GetMainWindow()?.MenuSettingPreview(sender, e);
        }

        private void RegisterForFolder_Click(object sender, RoutedEventArgs e)
        {
            // Registers the current selection through the main window; nothing happens when there
            // is no MainWindow.
            GetMainWindow()?.RegisterSelectedFiles();
        }
    }
}
