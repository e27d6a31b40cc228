/*
 * Relays callbacks from a duplicate-search executor to the main window. Update queues a
 * UI-dispatcher action that reads the executor's progress and pushes it to the sidebar's duplicate
 * item. DuplicateNotifier stores the reported asset IDs. When the duplicate sidebar item is
 * current, it also starts a thumbnail-insert task that ends by calling ImportClick on the UI
 * thread. A lock on obj guards the executor and window references that resetExe clears. A separate
 * lock on list guards the stored IDs that DuplicateList copies and lDispose disposes.
 */
using Days.ClientApplication;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Days.ClientApplication
{
    public class Dupsearch_Notify : ILrdDuplicateSearchNotifier
    {
        /// <summary>
        /// Executor queried for progress; once resetExe nulls it, queued Update work returns
        /// without touching the UI.
        /// </summary>
        private ILrdDuplicateSearchExecutor Exe;
        private MainWindow main;
        /// <summary>
        /// Lock shared by resetExe and the dispatched Update body, so the executor and window
        /// cannot be cleared halfway through an update.
        /// </summary>
        private object obj = new object();
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// New LrdAssetID objects for every ID reported through DuplicateNotifier; all access locks
        /// the list itself.
        /// </summary>
        private List<LrdAssetID> list = new List<LrdAssetID>();
        public Dupsearch_Notify(ILrdDuplicateSearchExecutor exe, MainWindow win)
        {
            Exe = exe;
            main = win;
        }

        /// <summary>
        /// Detaches from executor and window under the same lock Update uses, so any Update
        /// callback still queued on the dispatcher returns early.
        /// </summary>
        public void resetExe()
        {
            lock (obj)
            {
                Exe = null;
                main = null;
            }
        }

        public override void Update()
        {
            // The work is queued asynchronously on the UI dispatcher because it touches view-model
            // objects; the caller does not wait for it.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
            {
                try
                {
                    lock (obj)
                    {
                        if (Exe == null)
                        {
                            return;
                        }
                        ILrdDuplicateSearchProgress p = Exe.GetProgress();
                        if (main == null)
                        {
                            return;
                        }
                        LrdAlbumTextBlock duplicate = main.Sidebinding.duplicate;
                        if (duplicate != null)
                        {
                            duplicate.vm.SetProgressBarValue(p.GetCurrent());
                            // Only Preparation and Confirmation change the text; for any other
                            // progress type the bar value still updates and the previous text
                            // stays.
                            if (p.GetProgressType() == ILrdDuplicateSearchProgress.DuplicateSearchProgressType.Preparation)
                            {
                                duplicate.vm.SetProgressText(Properties.Resources.RES_v07_strFindSameFile);
                            }
                            else if (p.GetProgressType() == ILrdDuplicateSearchProgress.DuplicateSearchProgressType.Confirmation)
                            {
                                duplicate.vm.SetProgressText(Properties.Resources.RES_v07_strComparingFiles);
                            }
                        }
                    }
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (System.NullReferenceException)
                {
                }
            }), null);
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while DuplicateNotifier
        /// keeps adding.
        /// </summary>
        public List<LrdAssetID> DuplicateList
        {
            get
            {
                lock (list)
                {
                    return list.ToList();
                }
            }
        }

        /// <summary>
        /// Each batch is stored as new LrdAssetID objects built from the id values, and the raw
        /// ulong values are gathered for the thumbnail task.
        /// </summary>
        public override void DuplicateNotifier(ILrdAssetIDVector ids)
        {
            try
            { 
                List<ulong> ulslist = new List<ulong>();

                foreach (LrdAssetID id in ids)
                {
                    lock (list)
                    {
                        // A new object is built from id.id rather than keeping the vector's
                        // element, and it is these objects that lDispose later disposes.
                        list.Add(new LrdAssetID(id.id));
                    }
                    ulslist.Add(id.id);
                }
                // The null check must come first: unboxing a null object to the enum would throw.
                if (GD[LrdGlobalConst.CurrentSideBarItem] != null && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] == LrdCurrentSideBar.Duplicate)
                {
                    UpdateThumbnail.bUpdateEnd = false;
                    // The ID list is passed as the task state; after InsertItems finishes,
                    // ImportClick is queued on the UI thread with null sender and event args.
                    var t = UpdateThumbnail.updateThumbTF.StartNew(delegate(object arg)
                    {
                        UpdateThumbnail.InsertItems(arg as List<ulong>, false);

                        Application.Current.Dispatcher.BeginInvoke(new Action<object, RoutedEventArgs>(delegate(object o, RoutedEventArgs ee)
                        {
                            try
                            {
                                // Skips the import once resetExe has cleared the window.
                                if (main != null)
                                {
                                    main.ImportClick(o, ee);
                                }
                            }
                            catch
                            {
                            }
                        }), null, null);
                    }, ulslist);
                    // The started task is handed to the global data with an empty name.
                    GD.TaskStart(t, "");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes every stored ID while holding the list lock; a failure on one ID is swallowed
        /// so the rest are still disposed.
        /// </summary>
        public void lDispose()
        {
            lock (list)
            {
                foreach (LrdAssetID id in list)
                {
                    try
                    {
                        id.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
