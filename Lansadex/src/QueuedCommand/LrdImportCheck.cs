/*
 * After an asset has been registered, clears its check mark in the item list shown for the
 * selected file-system folder. The URI is looked up in a shared copy of the current content
 * database to get asset IDs. The matching list items are then updated on the WPF dispatcher, which
 * also recomputes the main window's enabled buttons.
 */
using System;
using Days.ClientApplication;
using Days.LrdUtility;
using System.Linq;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using System.Windows;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.QueuedCommand
{
    public class LrdImportCheck
    {
        static MainWindow main;
        public static void SetMainWindow(MainWindow _main)
        {
            main = _main;
        }

        /// <summary>
        /// This is async void, so callers cannot await it or observe failures, and every exception
        /// is swallowed here. It acts only once SetMainWindow has run and the folder side bar shows
        /// a folder node.
        /// </summary>
        public static async void CreatedAsset_ForFolder_ClearCheckMark(string uri)
        {
            shared_ref<ILrdContentDB> db_tmp = null;
            try
            {
                Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
                if (main != null
                    && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.FileSystem
                    && GD[LrdGlobalConst.SelectedNode] is JalveRio.FolderTreeViewModel.TreeNode node)
                {
                    string currentNode = node.thisNode.GetURI();

                    shared_ref<ILrdContentDB> db = CurrentDataBase.GetCurrentDB();
                    if (db == null)
                        return;
                    // The method works on its own shared copy of the database reference. It is
                    // disposed in the outer finally, after the awaited UI work has finished.
                    db_tmp = db.shared_copy();
                    if (db_tmp == null)
                        return;

                    using (var cric = db_tmp.get.GetAssetCriteriaCreator())
                    {
                        ILrdAssetCriteria cri = null;
                        ILrdAssetIDVector ids = null;
                        try
                        {
                            using (var addcri = cric.URI(uri))
                            {
                                cri = cric.Or(addcri, cri);
                            }
                            ids = db_tmp.get.GetAssetIDs(cri);

                            // Awaiting the dispatcher operation holds the method here until the UI
                            // callback has run. So cri and ids are disposed in the finally only
                            // after the callback has used ids.
                            await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdAssetIDVector>((_ids) =>
                            {
                                var finditem = GD.PL.FindItem(_ids);

                                foreach (var itm in finditem)
                                {
                                    if (itm.checkItem == true)
                                    {
                                        // Removes the item's size from the running total of
                                        // selected bytes; an item of 2048 bytes passes -2048. Only
                                        // items still checked are adjusted, so a URI reported
                                        // twice does not subtract twice.
                                        main.importInfoParam.CalcSelectedItemAdd(-(long)itm.FileSizeDetail);
                                        itm.checkItem = false;
                                        itm.AlreadyImport = System.Windows.Visibility.Visible;
                                        itm.bCheckItem = false;
                                    }
                                }


                                // Collects the Guids of items still checked, skipping null and
                                // zero, so the buttons follow the selection after the uncheck.
                                var selList = GD.PL.getArray().
                                Where(r => r.Guid != null && r.Guid != 0 && r.checkItem == true).
                                Select(r => r.Guid).ToArray();
                                main.buttonEnabledChange(selList);
                            }), ids);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            cri?.Dispose();
                            ids?.Dispose();
                        }
                    }
                }

            }
            catch {
            }
            finally
            {
                db_tmp?.Dispose();
            }
        }
    };
}
