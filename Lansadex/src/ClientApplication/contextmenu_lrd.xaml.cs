/*
 * Code-behind for a shared resource dictionary of context menus, with every handler reaching the
 * app through the current MainWindow and the LrdGlobalData singleton. Text box menus get Cut, Copy
 * and Paste that follow the current selection and clipboard. The folder tree menu rearranges its
 * own items each time it opens, based on the selected TreeNode's device type, whether its eject
 * command can run, and its favorite state. The remaining handlers queue a device refresh, add a
 * favorite folder chosen in a folder picker, and rescan the devices under the computer node.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;       //DispatchTimer
using System.Windows.Interop;		// WindowInteropHelper

using System.Windows.Media.Animation;

using Days.QueuedCommand;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.ClientApplication
{
    public partial class LrdContextMenu : System.Windows.ResourceDictionary
    {
        /// <summary>
        /// Singleton shared by all handlers here, used both as a keyed store (device manager,
        /// refresh queue) and for its pending list PL.
        /// </summary>
        LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Set while a computer refresh is awaiting, so a second click during the await returns at
        /// once; cleared in finally.
        /// </summary>
        private bool refreshComputer = false;

        /// <summary>
        /// Cut and Copy need a non-empty selection in the target text box; Paste needs text on the
        /// clipboard. Any other sender or placement target leaves the items as they were.
        /// </summary>
        private void TextBoxContextMenuOpened(object sender, RoutedEventArgs e)
        {
            var cm = sender as ContextMenu;
            if (cm == null)
                return;

            var tb = cm.PlacementTarget as TextBox;
            if (tb == null)
                return;

            var hasSelection = tb.SelectedText != string.Empty;
            menuItemCut.IsEnabled = hasSelection;
            menuItemCopy.IsEnabled = hasSelection;
            menuItemPaste.IsEnabled = System.Windows.Clipboard.ContainsText();
        }

        /// <summary>
        /// The MenuItem, its parent ContextMenu and then the PlacementTarget lead to the text box;
        /// if any cast fails, nothing happens. Copy and Paste below follow the same path.
        /// </summary>
        private void ContextMenuCut(object sender, System.Windows.RoutedEventArgs args)
        {
            var mi = sender as MenuItem;
            if (mi != null)
            {
                var cm = mi.Parent as ContextMenu;
                if (cm != null)
                {
                    var tb = cm.PlacementTarget as TextBox;
                    if (tb != null)
                        tb.Cut();
                }
            }
        }

        private void ContextMenuCopy(object sender, System.Windows.RoutedEventArgs args)
        {
            var mi = sender as MenuItem;
            if (mi != null)
            {
                var cm = mi.Parent as ContextMenu;
                if (cm != null)
                {
                    var tb = cm.PlacementTarget as TextBox;
                    if (tb != null)
                        tb.Copy();
                }
            }
        }

        private void ContextMenuPaste(object sender, System.Windows.RoutedEventArgs args)
        {
            var mi = sender as MenuItem;
            if (mi != null)
            {
                var cm = mi.Parent as ContextMenu;
                if (cm != null)
                {
                    var tb = cm.PlacementTarget as TextBox;
                    if (tb != null)
                        tb.Paste();
                }
            }
        }

        /// <summary>
        /// Runs each time the folder menu opens and edits the shared menu items in place, so every
        /// flag set here carries over to the next opening unless it is set again.
        /// </summary>
        protected void ContextMenu_Opened_FolderPath(object sender, RoutedEventArgs e)
		{
			try
			{
                if(System.Windows.Application.Current == null)
                    return;
                
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if(main == null)
                    return;

                ContextMenu cm = sender as ContextMenu;
                if(cm == null)
                    return;
                // Kept invisible while items are added or removed, and shown again only after
                // every adjustment has run.
                cm.Opacity = 0;

                if(main.Sidebinding.treeview == null)
                {
                    cm.IsOpen = false;
                    return;
                }

                Object so = main.Sidebinding.treeview.Tree.SelectedItem;
                if (so == null)
				{	// nothing selected ... prevent menu from opening
					cm.IsOpen = false;
					return;
				}

				TreeNode node = so as TreeNode;
				// The menu closes for anything that is not a TreeNode, a node with no thisNode, or
				// a node whose nodeRefCount is zero.
				if (!(node != null && node.thisNode != null) || node.nodeRefCount == 0)
				{
					cm.IsOpen = false;
					return;
				}

                // Reset on every opening because the previous opening may have left them disabled.
                DeviceRefresh2.IsEnabled = true;                
                EjectButton.IsEnabled = true;
                Addtofavorite.IsEnabled = true;
                string uri = node.thisNode.GetURI();

                if(main.bAddRemovingFavorite == true)
                {
                    Addtofavorite.IsEnabled = false;
                }

                // Refresh and eject stay disabled while the tree is refreshing or any loading
                // marker is showing.
                if (main.TreeItemRefreshing || main.LoadingMarker.IsShowed || main.SizeLoadingMarker.IsShowed || main.SizeLoadingMarker2.IsShowed)
                {
                    DeviceRefresh2.IsEnabled = false;                    
                    EjectButton.IsEnabled = false;
                }
                
                LrdMediaDeviceType t = node.GetDeviceMediaType();                
				// Removable and removable HDD nodes go to the else branch. Every other type shows
				// eject only when the device reports that its eject command can run.
				if ((t != LrdMediaDeviceType.LrdMediaDeviceTypeRemovableHDD) &&
					(t != LrdMediaDeviceType.LrdMediaDeviceTypeRemovable))
				{
                    bool canExecute = false;                    
                    var nodeForEject = node.thisNode;
                    if(nodeForEject != null)
                    {
                        // The command is aimed at a one-element vector holding just this node;
                        // both the command and the vector are disposed by the using blocks.
                        using ( var cmd = nodeForEject.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_Eject,
                            LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceUnknown))
                        {
                            using ( var ss = new ILrdMediaDeviceNodeVector())
                            {
                                ss.Add( nodeForEject );
                                cmd.SetTarget(ss);
                                canExecute = cmd.CanExecute();
                            }
                        }
                    }
                    else
                        canExecute = false;
                    
                    // EjectButton is added at the end of the menu, or removed, so that it matches
                    // canExecute.
                    if (cm.Items.Contains(EjectButton) == false && canExecute == true)
					    cm.Items.Insert(cm.Items.Count, EjectButton);
                    else if (canExecute == false && cm.Items.Contains(EjectButton))
                        cm.Items.Remove(EjectButton);
				
					// Fixed HDDs never show the open-in-Explorer item; other non-removable types
					// get it back as the fourth entry.
					if (t == LrdMediaDeviceType.LrdMediaDeviceTypeFixedHDD)
					{
						if (cm.Items.Contains(FolderOpenExplorer))
                            cm.Items.Remove(FolderOpenExplorer);
					}
					else
					{
					    if (cm.Items.Contains(FolderOpenExplorer) == false)
							cm.Items.Insert(3, FolderOpenExplorer);
					}					
				}
				else
				{
					// Removable media always get the Explorer item, and eject is always taken off.
					if (cm.Items.Contains(FolderOpenExplorer) == false)
						cm.Items.Insert(3, FolderOpenExplorer);
					if (cm.Items.Contains(EjectButton))
						cm.Items.Remove(EjectButton);
				}

				// One menu item serves for both adding and removing a favorite, and its header
				// tells which action applies.
				if (node.IsFavorite == true)
					Addtofavorite.Header = Days.Properties.Resources.RES_v03_strRemoveFavoriteFolder;
				else
					Addtofavorite.Header = Days.Properties.Resources.RES_v03_strAddFavoriteFolder;

                if (node.ParentTree != null && node.IsFavorite == true)
                    Addtofavorite.IsEnabled = false;
                else
                    Addtofavorite.IsEnabled = true;
                cm.Opacity = 1;
			}			
			catch (NullReferenceException) { }
			catch (ILrdCoreException) { }			
		}

		/// <summary>
		/// Only acts when a tree item is selected and no loading marker is showing. It first
		/// cancels and waits for the system task, then cancels view updates and waits for the
		/// pending work in GD.PL before queueing a refresh command on the refresh queue.
		/// </summary>
		protected void AlbumRight_DeviceRefresh2(object sender, RoutedEventArgs e)
		{
			try
			{
				MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                
				if(main.LoadingMarker.IsShowed || main.SizeLoadingMarker.IsShowed || main.SizeLoadingMarker2.IsShowed)
					return;
				
				Object so = main.Sidebinding.treeview.Tree.SelectedItem;
               
				if (so != null)
				{
                    if (main.tMange.SystemOT.CanCancel())
					{
						try
						{
                            // Cancelled tasks surface as AggregateException here, so that
                            // exception is dropped on purpose.
                            main.tMange.SystemOT.CancelWaitAll();
						}
						catch (AggregateException) { }
					}

                    main.MWVM.up.UpdateViewCancelSync();
					main.WaitTask(GD.PL.getArray(), CurrentDataBase.GetCurrentDB());
                    GD.PL.Clear();

                    TreeNode node = so as TreeNode;				    
					LrddDeviceRefreshCommand refreshCommand = new LrddDeviceRefreshCommand(node);
					LrdOperationTask  operation = GD[LrdGlobalConst.RefreshQueue] as LrdOperationTask;
                    refreshCommand.UIEnd += (object iss, EventArgs ee) => {
                        // The sender of UIEnd is passed as the argument and cast back to a
                        // TreeNode on the UI dispatcher. If that cast fails, the tree is not
                        // rebuilt.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<Object>((ii) => {
                            TreeNode node2 = ii as TreeNode;
                            if (node2 != null)
                            {
                                // Old child items are disposed and rebuilt, the database and
                                // pending list are cleared, and then the selection logic runs
                                // again for the refreshed node.
                                main.Sidebinding.treeview.ClearDispose(node2);
                                node2.UpdateChild();
                                main.clearDb();
                                GD.PL.Clear();
                                main.TreeView_SelectedChanged_sub(node2);
                            }
                        }), iss);
                    };
                    // UIBegin only starts the spinner; all tree rebuilding waits for UIEnd.
                    refreshCommand.UIBegin += (object iss, EventArgs ee) => main.StartCircleAsync();
                    operation.addOperation(refreshCommand);
				}				
			}
			catch (NullReferenceException) { /* Do Nothing */ }
		}

		/// <summary>
		/// Opens a single-folder picker that accepts file system items only; the dialog is disposed
		/// by using. Nothing changes unless the dialog returns Ok and the favorite root node and
		/// device manager are both found.
		/// </summary>
		protected void FolderFavorite_addFavoriteFolder(object sender, RoutedEventArgs e)
		{
			using (var dlg = new CommonOpenFileDialog())
			{
				try
				{
					dlg.EnsureReadOnly = false;
					dlg.IsFolderPicker = true;
					dlg.AllowNonFileSystemItems = false;
					dlg.Multiselect=false;
					dlg.Title = Resources.RES_v03_strAddFavoriteFolderFromPicker;

					if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
					{
						IEnumerable <string> filenames = dlg.FileNames;
						String[] array = filenames.ToArray<string>();
						if (System.Windows.Application.Current == null)
							return;
						MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;

                        System.Windows.Controls.TreeViewItem tvi = main.Sidebinding.treeview.GetDeviceNode(LrdTreeNode.favorite);

                        if (tvi == null)
							return;
						TreeNode favorite = tvi.DataContext as TreeNode;
						if (favorite == null)
							return;

                        if(GD[LrdGlobalConst.DeviceManager] == null)
                            return;
                        ILrdMediaDeviceManager deviceManager = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                        if(deviceManager == null)
                            return;

                        // Only the first chosen path is used, and Multiselect is off. The path is
                        // turned into a URI before it is registered.
                        string uri = DaysCore.ConvertFilePathToURI(array[0]);
                        if(main.AddNewFavoriteFolder(deviceManager, uri))
						{
							TreeNode newFavorite = favorite.CreateNewFavoriteNode(uri);
							if (newFavorite != null)
							{
								IEnumerable<TreeNode> chlidren = newFavorite.TreeNodeForUI(new List<TreeNode>() { newFavorite });
								// The new favorite goes in at index 0, so it is listed first under
								// the favorite root.
								favorite.Children.Insert(0, chlidren.ElementAt(0));
							}
						}						
					}
				}
				catch (ILrdCoreException) { }
				catch (NullReferenceException) { }
			}
		}
        
        /// <summary>
        /// An async void event handler: exceptions of the listed types are swallowed here, and any
        /// other exception would escape to the dispatcher.
        /// </summary>
        public async void FolderFavorite_refreshComputerFolder(object sender, RoutedEventArgs e)
        {
            if(refreshComputer == true)
                return;
            try
            {
                // This check and set run on the UI thread before the first await, so two clicks
                // cannot both get past the guard.
                refreshComputer = true;
                
                MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
                if(main == null || main.Sidebinding.treeview == null)
                    return;

                System.Windows.Controls.TreeViewItem tvi = main.Sidebinding.treeview.GetDeviceNode(LrdTreeNode.computer);
                if (tvi == null)
					return;
				TreeNode node = tvi.DataContext as TreeNode;
				if (node == null)
					return;

                if(GD[LrdGlobalConst.DeviceManager] == null)
                    return;
                ILrdMediaDeviceManager mm = GD[LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
                if(mm == null)
                    return;

                // RefreshDevices runs on the thread pool through GD.TaskStart. A true result
                // returns early and leaves the computer node untouched.
                bool result = await GD.TaskStart(Task.Run(() => mm.RefreshDevices()));
                if (result)
                    return;

                // On a false result, the computer node's old items are disposed and its children
                // rebuilt from the refreshed device list.
                main.Sidebinding.treeview.ComputerNodeClearDispose();
                node.UpdateChild();
            }
            catch (ILrdCoreException) { }
            catch (NullReferenceException) { }
            finally
            {
                refreshComputer = false;
            }
        }
    }
}
