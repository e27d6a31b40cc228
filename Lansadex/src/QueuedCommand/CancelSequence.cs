/*
 * Queued operation that undoes a sequence: it passes the first asset of its argument list,
 * together with the shared thumbnail manager, to DaysCore.CancelSequence and reports the outcome
 * through UIEnd. UIBegin is raised with the operation itself as sender, while UIEnd receives a
 * tuple of an id and an asset list as its sender argument. Cancellation is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.QueuedCommand
{
    public class CancelSequence : ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private string opeName = string.Empty;

        private ILrdContentDB db;

        public CancelSequence(
            string str,
            ILrdContentDB d
            )
        {
            this.opeName = str;
            this.db = d;
        }

        public void Do(object argument)
        {
            ILrdAssetIDVector fromClips = null;
            // The argument is expected to be a List<LrdAssetID> with at least one element; only
            // the first is used.
            var toClips = argument as List<LrdAssetID>;
            try
            {
                if (UIBegin != null)
                {
                    UIBegin(this, null);
                }

                // The thumbnail manager is looked up in the shared global data at run time rather
                // than held by the operation.
                var thumb_mgr = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
                fromClips = DaysCore.CancelSequence(db, toClips.ElementAt(0), thumb_mgr);
            }
            catch (System.ApplicationException)
            {
            }
            catch (System.NullReferenceException)
            {
            }
            // Runs even when the call above threw, so UIEnd listeners are notified either way.
            try{
                if (UIEnd != null)
                {
                    if (fromClips == null)
                    {
                        // Without a result, the id is 0 and the list is the unchanged input list.
                        UIEnd(new Tuple<ulong, List<LrdAssetID>>(0, toClips), null);
                    }
                    else
                    {
                        // On success the tuple carries the id of the first input asset and the
                        // assets returned by the call.
                        UIEnd(new Tuple<ulong, List<LrdAssetID>>(toClips.ElementAt(0).id, fromClips.ToList()), null);
                    }
                }
            }
            catch (System.ApplicationException)
            {
            }
            catch (System.NullReferenceException)
            {
            }
        }

        /// <summary>
        /// No-op, and IsCancel always reports false.
        /// </summary>
        public void Cancel()
        {

        }

        public void SetOperaionName(string str)
        {
            opeName = str;
        }

        public string GetOperationName()
        {
            return opeName;
        }

        public string GetOperationPath()
        {
            return "";
        }

        public bool IsCancel()
        {
            return false;
        }

        public void SetObject(object obj)
        {

        }

        public object GetObject()
        {
            return null;
        }
    }
}
