/*
 * Queued operation that registers a list of assets as a new sequence. It wraps the argument list
 * in an ILrdAssetIDVector, calls DaysCore.RegisterAsSequence with the shared thumbnail manager,
 * and reports a tuple of result status, new asset id and the input list through UIEnd. UIBegin
 * gets the operation as sender, while UIEnd gets the tuple as its sender argument. Exceptions of
 * the two caught kinds are swallowed, and cancellation is not supported.
 */
using System;
using System.Collections.Generic;

using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.QueuedCommand
{
    public class CreateSequence : ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private string opeName = string.Empty;

        private ILrdContentDB db;

        public CreateSequence(
            string str,
            ILrdContentDB d
            )
        {
            this.opeName = str;
            this.db = d;
        }

        public void Do(object argument)
        {
            ILrdRegisterAsSequenceResult res = null;
            var clips = argument as List<LrdAssetID>;
            try{
                if (UIBegin != null)
                {
                    UIBegin(this, null);
                }

                // This return leaves Do entirely, so for a null or non-list argument UIBegin has
                // been raised but UIEnd is not.
                if (clips == null)
                {
                    return;
                }
                // The vector is disposed as soon as registration returns; only the result object
                // is used afterwards.
                using (var SelectClips = new ILrdAssetIDVector(clips))
                {
                    var thumb_mgr = GD[LrdGlobalConst.ThumbmailManager] as ILrdThumbnailManager;
                    res = DaysCore.RegisterAsSequence(db, SelectClips, thumb_mgr);
                }
            }
            catch (System.ApplicationException)
            {
            }
            catch (System.NullReferenceException)
            {
            }
            // Runs even when registration threw, so UIEnd still fires.
            try{
                if (UIEnd != null)
                {
                    // A missing result, whether from an exception or a null return, is reported
                    // with status Succeeded and id 0.
                    if (res == null)
                    {
                        UIEnd(new Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>(
                            ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus.LrdRegisterResultStatus_Succeeded, 0, clips), null);
                    }
                    else
                    {
                        // Otherwise the tuple carries the returned status and the id of the
                        // registered asset.
                        UIEnd(new Tuple<ILrdRegisterAsSequenceResult.LrdRegisterAsSequenceResultStatus, ulong, List<LrdAssetID>>(
                            res.GetResultStatus(), res.GetAssetID().id, clips), null);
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
        /// No-op; IsCancel always reports false.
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
