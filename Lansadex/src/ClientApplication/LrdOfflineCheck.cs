/*
 * Checks before export whether any asset used by a storyboard's clips is offline, and shows a
 * modal window while the check runs. CheckOfflineExport runs the search on a background task and
 * passes this object as the search's progress updater. The search then reports each offline asset
 * through OfflineNotifier, which adds its id to a shared list. The task then reads that list and,
 * through the dispatcher, either closes the window or puts an error text in it.
 */
using Days.LrdGlobalDataName;
using Days.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Days.ClientApplication
{
    public class LrdOfflineCheck : ILrdOfflineSearchNotifier
    {
        /// <summary>
        /// Filled on the search's thread while the UI thread waits in ShowDialog.
        /// </summary>
        private List<ulong> OfflineAssetID = new List<ulong>();

        /// <summary>The ids of the offline assets the search has reported.</summary>
        internal IReadOnlyList<ulong> OfflineAssets => OfflineAssetID;

        /// <summary>
        /// Records the id whatever criteriaMatch is.
        /// </summary>
        public override void OfflineNotifier(LrdAssetID id, bool criteriaMatch)
        {
            OfflineAssetID.Add(id.id);
        }

        public override void Update()
        {
        }

        public bool CheckOfflineExport(ILrdStoryboard story)
        {
            if (story == null) return false;
            bool res = true;
            LrdOfflineCheckForExport window = new LrdOfflineCheckForExport();
            Task.Run(() =>
            {
                try
                {
                    // Several clips can share one asset, so ids are de-duplicated before the
                    // search: clips using assets A, A and B give a vector of two.
                    using (var pidIdVector = story.GetClipIDs())
                    using (var assetIdVector = new ILrdAssetIDVector(pidIdVector.Select(p => story.GetClip(p).GetAssetID()).Distinct().ToArray()))
                    {
                        var search = DaysCore.GetOfflineSearchExecuter(LrdGlobalData.GetInstance().DB, assetIdVector);
                        // Makes the search call back into OfflineNotifier for each offline asset.
                        search.SetProgressUpdater(this);
                        search.Execute();
                    }
                    var w = window;
                    if (w != null)
                    {
                        if (OfflineAssetID.Count() == 0)
                        {
                            //ファイルサーチがすぐに終わった場合の見た目
                            System.Threading.Thread.Sleep(500);
                        }
                        else
                        {
                            res = false;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                w.ResultString = Resources.RES_v09_strCheckOfflineForExportError;
                            }));
                        }
                    }
                    // Only an empty offline list closes the dialog; otherwise the window stays
                    // open showing the error text until the user closes it.
                    if (OfflineAssetID.Count() == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            window.Close();
                        }));
                    }
                }
                catch
                {
                    res = false;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        window.ResultString = Resources.RES_v09_strCheckOfflineForExportError;
                    }));
                }
            });
            window.Owner = Application.Current.MainWindow;
            // Blocks until the window is closed, and res is then returned.
            window.ShowDialog();
            return res;
        }
    }
}
