/*
 * Applies restore callbacks to the LrdOfflineClass rows of the LrdOfflineRestore given to
 * SetOfflineClass. Calls made before that, or for IDs not in the list, are ignored.
 * SetRestoreNotifier reads one asset's restore info and builds the destination text and
 * consistency flag. On the UI thread it fills the row and decrements ListCount, and when the count
 * reaches zero with any row holding a NewPath, it calls SetOKButtonEnable. ExecuteNotifier marks a
 * row restored, reports progress counts, and clears the matching image file's Offline flag while
 * the offline sidebar is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.ClientApplication;
using Days.JalveRio;
using Days.LrdConstant;
using Days.Properties;

namespace Days.ClientApplication
{
    public class RestoreOfflineNotify : ILrdRestoreOfflineNotifier
    {
        public delegate void SetOKButtonEnableHandler();
        /// <summary>
        /// Called without a null check once ListCount reaches zero, so it must be assigned before
        /// the last restore info arrives.
        /// </summary>
        public SetOKButtonEnableHandler SetOKButtonEnable;
        private LrdOfflineRestore OfflineClass;
        public SetProgressBarValue SetProgress;
        LrdGlobalData GD = LrdGlobalData.GetInstance();

        internal void SetOfflineClass(LrdOfflineRestore cls)
        {
            OfflineClass = cls;
        }
        public override void SetRestoreNotifier(LrdAssetID id)
        {
            if (OfflineClass == null)
            {
                return;
            }
            LrdOfflineClass eitem = OfflineClass.List.FirstOrDefault(p => p.AssetID == id);
            if (eitem == null)
            {
                return;
            }
             ILrdRestoreOfflineInfo info = OfflineClass.Executor.GetRestoreOfflineInfo(id);
            if (info == null)
             {
                return;
            }
             string tt = string.Empty;

             eitem.bExist = info.IsAlreadyExist();
             if (eitem.bExist)
             {
                 // An existing destination gets the resource message prefixed to the path, and
                 // that full text is later shown without shortening.
                 tt = Resources.RES_v03_strEndRegisterExist + "( " + info.GetRestoreToFilePath() + " )";
             }
             else
             {
                 tt = info.GetRestoreToFilePath();
             }
             // Negated, so OfflineConsistency true means IsNotCompleteryEqual returned false.
             bool isNotCompleteryEqual = !info.IsNotCompleteryEqual();

             // The values computed here are passed as arguments, so the queued delegate uses them
             // rather than state that may change before it runs.
             Application.Current.Dispatcher.BeginInvoke(new Action<bool, string, bool, LrdOfflineClass>(
                 delegate(bool arg, string arg2, bool exist, LrdOfflineClass _item)
                 {
                     _item.newpath = arg2;
                    // The column width is read inside the dispatched delegate, on the UI thread.
                    double nWidth = OfflineClass.NPathCol.ActualWidth;
                    _item.LoadingConsistency = false;
                     _item.LoadingPath = false;
                     if (!exist)
                     {
                         _item.NewPath = MakeShortPath.PathForShort(arg2, nWidth);
                     }
                     else
                     {
                         _item.NewPath = arg2;
                    }
                     _item.OfflineConsistency = arg;

                     // ListCount counts rows still waiting for their info; each callback lowers it
                     // once, so it must start at the number of rows that will be reported.
                     OfflineClass.ListCount--;
                     if (OfflineClass.ListCount == 0)
                     {
                         if (OfflineClass.List.FirstOrDefault(p => p.NewPath != null && p.NewPath.Length > 0) != null)
                         {
                             SetOKButtonEnable();
                         }
                    }
                 }
             ), isNotCompleteryEqual, tt, eitem.bExist, eitem);
        }

        public override void ExecuteNotifier(LrdAssetID id, uint countOfExecutedItems, uint countOfTotalItems)
        {
            if (OfflineClass == null)
            {
                return;
            }
            LrdOfflineClass eitem = OfflineClass.List.FirstOrDefault(p => p.AssetID == id);
            if (eitem == null)
            {
                return;
            }

            // The image file is looked up before dispatching; its Offline flag is changed later on
            // the UI thread.
            ImageFile ifile = GD.PL.FindItem(id);
            Application.Current.Dispatcher.BeginInvoke(new Action<LrdOfflineClass, uint, uint, ImageFile>(
                delegate(LrdOfflineClass arg, uint cnt1, uint cnt2, ImageFile file)
                {
                    eitem.LoadingRestore = false;
                    eitem.Restore = true;
                    if (arg != null)
                    {
						if (SetProgress != null)
						{
							// Reports cnt1 executed items out of cnt2 total.
							SetProgress(cnt1, cnt2);
						}
				    }

                    // オフラインを解除
                    if (((LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem]) == LrdCurrentSideBar.Offline)
                    {
                        if (file != null)
                        {
                           file.Offline = false;
                        }
                    }
                }
            ), eitem, countOfExecutedItems, countOfTotalItems, ifile);
        }
    }
}
