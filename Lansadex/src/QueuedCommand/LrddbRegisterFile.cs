/*
 * Registers files and folders into the asset store as one queued operation and reports progress
 * and outcome. Do collects media sources from the string array it is passed, or otherwise from the
 * Files entry of the options dictionary. It then builds a register executor with this object as
 * progress updater and runs it. Results are written back into the same options dictionary and
 * summed up in a balloon message, and the object then disposes itself, so each instance serves a
 * single Do call. Cancel, Update and executor creation share lockObj.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Days.ClientApplication;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;

namespace Days.QueuedCommand
{
    public class LrddbRegisterFile : ILrdRegisterNotifier, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;

        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        string opeName = string.Empty;
        object lockObj = new object();
        ILrdRegisterToAssetStoreExecutor exe = null;
        object UserInfo = null;
        ILrdContentDB db = null;
        /// <summary>
        /// Set by Cancel. Do checks it after each source and again before Execute, and the finally
        /// uses it to choose the cancel message.
        /// </summary>
        bool bCancel = false;


        private object tag = new object();
        internal bool disposed = false;

        public LrddbRegisterFile(String str, object info = null, ILrdContentDB indb = null)
        {
            opeName = str;
            UserInfo = info;
            db = indb ?? GD.DB;
        }
        public String GetOperationPath()
        {
            return null;
        }
        public bool IsCancel()
        {
            return bCancel;
        }
        public void SetObject(object obj)
        {
            tag = obj;
        }
        public object GetObject()
        {
            return tag;
        }
        /// <summary>
        /// UIBegin fires with the options before any work and UIEnd fires in the finally. So each
        /// UIBegin is matched by one UIEnd, even on an early return or an exception thrown inside
        /// the try.
        /// </summary>
        public void Do(Object arg)
        {
            var path = arg as string[];

            string[] dirs = null;

            if (UIBegin != null)
                UIBegin(UserInfo, null);

            ShowBallon.show(LrdConstant.LrdBallonMessage.StartRegister);
            ILrdRegisterToAssetStoreExecuteResult ret = null;
            ILrdMediaAssetVector vec_sources = new ILrdMediaAssetVector();


            bool bIsCheckNest = true;

            try
            {

                int rate = 0;

                LrdAlbumID albumId = null;
                // Options are read only when UserInfo is a Dictionary keyed by LrdCopyParamType.
                // Any other value leaves the defaults: no directories, nesting check on.
                var info = UserInfo as System.Collections.Generic.Dictionary<LrdConstant.LrdCopyParamType, object>;
                if (info != null)
                {
                    foreach (var itm in info)
                    {


                        switch (itm.Key)
                        {
                            case LrdConstant.LrdCopyParamType.Favorite:
                                FavoriteItem fav = itm.Value as FavoriteItem;
                                if (fav == null)
                                    break;
                                rate = fav.count;
                                break;

                            case LrdConstant.LrdCopyParamType.Owner:
                                break;

                            case LrdConstant.LrdCopyParamType.Catalog:
                                albumId = itm.Value as LrdAlbumID;
                                if (albumId == null)
                                    break;

                                break;
                            case LrdConstant.LrdCopyParamType.Files:
                                dirs = itm.Value as string[];
                                break;
                            // The mere presence of this key, whatever its value, turns the nesting
                            // check off for single files.
                            case LrdConstant.LrdCopyParamType.CheckNestOnlyFirstItem:
                                bIsCheckNest = false;
                                break;
                        }

                        
                    }
                }


                // A string[] argument takes precedence; the Files option is read only when Do
                // receives no array.
                if (path == null)//dirs
                {
                    if (dirs != null)
                    {
                        foreach (var itm in dirs)
                        {
                            try
                            {
                                var sourcename = DaysCore.ConvertFilePathToURI(itm);

                                // Attributes default to Normal when the lookup fails, so a missing
                                // or unreadable path is tried as a single file rather than a
                                // folder.
                                FileAttributes attr = FileAttributes.Normal;

                                try
                                {
                                    attr = File.GetAttributes(itm);
                                }
                                catch
                                {
                                }

                                // A folder expands into all the sources CreateSources finds for
                                // it; a folder yielding none is skipped.
                                if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                                {
                                    using (var vec_s = LrdMediaSourceResolver.CreateSources(sourcename))
                                    {
                                        if (vec_s.Count == 0)
                                        {
                                            continue;
                                        }
                                        foreach (var sitm in vec_s)
                                            vec_sources.Add(sitm);
                                    }
                                }
                                else
                                {
                                    using (var ms = LrdMediaSourceResolver.CreateSource((sourcename), bIsCheckNest))
                                    {
                                        if (ms == null)
                                        {
                                            continue;
                                        }
                                        vec_sources.Add(ms);
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Returning here still runs the finally, which disposes the sources
                            // gathered so far and shows the cancel balloon.
                            if (bCancel)
                                return;
                        }
                    }

                }
                else
                {
                    foreach (var itm in path)
                    {
                        try
                        {
                            // Array entries go to CreateSource as given, without the URI
                            // conversion and nesting flag used for the Files option.
                            using (var si = LrdMediaSourceResolver.CreateSource(itm))
                            {
                                if (si == null)
                                {
                                    continue;
                                }

                                vec_sources.Add(si);
                            }

                        }
                        catch
                        {
                        }
                        if (bCancel)
                            return;
                    }
                }


                // The executor is created and its progress updater attached under lockObj. A
                // concurrent Cancel therefore either finds no executor and only sets bCancel,
                // which the next check catches, or finds one fully set up to cancel.
                lock (lockObj)
                {
                    exe = DaysCore.GetRegisterToAssetStoreExecutor(vec_sources, false);

                    exe.SetProgressUpdater(this);
                }

                if (bCancel)
                    return;

                // Progress arrives through Update while this call runs.
                ret = exe.Execute();

                using (var sv = ret.GetAssetIDs(ILrdRegisterToAssetStoreExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_All))
                {
                }

            }
            catch (ILrdCoreException)
            {
            }
            finally
            {
                foreach (var itm in vec_sources)
                    itm.Dispose();
                vec_sources?.Dispose();
                vec_sources = null;

                if (bCancel == true)
                {
                    ShowBallon.show(LrdConstant.LrdBallonMessage.CancelRegister);
                }
                else
                {
                    if (ret != null)
                    {
                        var info = UserInfo as System.Collections.Generic.Dictionary<LrdConstant.LrdCopyParamType, object>;

                        // Dictionary.Add throws when the key already exists, so the same options
                        // dictionary must not pass through Do twice.
                        info?.Add(LrdConstant.LrdCopyParamType.OperationName, opeName);

                        var cnt = ret.GetNumberOfRegisteredFiles();
                        var ids = ret.GetAssetIDs(ILrdRegisterToAssetStoreExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_NewAsset);

                        // AssetID receives the first new asset ID and NewAssetID the whole vector.
                        if (ids.Count > 0)
                        {
                            if (info != null)
                            {
                                info.Add(LrdConstant.LrdCopyParamType.AssetID, ids[0]);
                                info.Add(LrdConstant.LrdCopyParamType.NewAssetID, ids);
                            }
                        }


            if (info != null)
            {
                var idsskip = ret.GetAssetIDs(ILrdRegisterToAssetStoreExecuteResult.LrdRegisterExecuteResultInfo.LrdRegisterExecuteResultInfo_AlreadyExist);
                if (idsskip != null && idsskip.Count > 0)
                    info.Add(LrdConstant.LrdCopyParamType.alreadyImportIDs, idsskip);
            }


                        // Worked cases: 0 registered with 3 new IDs shows AlreadyExistRegister; 0
                        // registered with 0 IDs shows Notexist; 5 registered shows FinishRegister
                        // with 5.
                        if (cnt == 0 && ids.Count > 0)
                            ShowBallon.show(LrdConstant.LrdBallonMessage.AlreadyExistRegister);
                        else if (cnt == 0 && ids.Count == 0)
                            ShowBallon.show(LrdConstant.LrdBallonMessage.Notexist);
                        else
                            ShowBallon.show(LrdConstant.LrdBallonMessage.FinishRegister, ret.GetNumberOfRegisteredFiles());
                    }
                }

                if (ret == null)
                {
                }
                else
                    ret?.Dispose();

                if (UIEnd != null)
                    UIEnd(UserInfo, null);
                // The object disposes itself, including the executor, at the end of every Do, so
                // an instance cannot be run again.
                Dispose();
            }
        }

        #region IDisposable Support

        public void Dispose()
        {

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the executor and the base notifier once; the disposed flag makes later calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    exe?.Dispose();
                    exe = null;
                    base.Dispose();
                }

                disposed = true;
            }
        }


        #endregion
        /// <summary>
        /// Holds lockObj so it cannot interleave with executor creation in Do or with Update.
        /// </summary>
        public void Cancel()
        {
            lock (lockObj)
            {
                if (exe != null)
                    exe.Cancel();
                bCancel = true;
            }
        }


        public void SetOperaionName(string str)
        {
            opeName = str;
        }
        public string GetOperationName()
        {
            return opeName;
        }
        /// <summary>
        /// Progress callback for the executor registered through SetProgressUpdater. It raises
        /// UIUpdate with the operation name and the executor, so handlers can read progress from
        /// the executor.
        /// </summary>
        public override void Update()
        {
            lock (lockObj)
            {
                if (UIUpdate != null)
                {
                    UIUpdate(new Tuple<string, ILrdRegisterToAssetStoreExecutor>(opeName, exe),null);
                }
            }
        }
    }
}
