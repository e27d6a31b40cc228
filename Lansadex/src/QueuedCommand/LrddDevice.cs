/*
 * Provides four queued operations, each driving one media command: refreshing a device folder,
 * opening a player on a clip, bulk-importing a device folder into the asset store, and verifying
 * an import log. Each Do raises UIBegin, builds its command under lockObj, runs it synchronously
 * with the class itself as the progress listener, and raises UIEnd with the outcome. Progress
 * callbacks are turned into UIUpdate events. Cancel forwards to the command under the same lock
 * and sets bCancel, which Do checks before it executes. Do ends by disposing the command, so
 * Cancel made after that only sets the flag. SetObject and GetObject store an arbitrary tag for
 * the caller.
 */
using Days.ClientApplication;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Properties;
using System;
using System.Windows;
using static GalsaVia.LrdIconResources;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.QueuedCommand
{
    public class LrddDeviceRefreshCommand : ILrdMediaDeviceCommandProgressListener, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate = null;
        public event UIBeginHandler UIBegin = null;
        public event UIEndHander UIEnd = null;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// The folder tree node whose device node is refreshed. It is handed back to listeners
        /// through UIEnd.
        /// </summary>
        private JalveRio.FolderTreeViewModel.TreeNode in_node = null;
        private object lockObj = new object();
        private bool bCancel = false;
        private ILrdMediaDeviceCommand cmd = null;
        private object tag = new object();

        public LrddDeviceRefreshCommand(JalveRio.FolderTreeViewModel.TreeNode node)
        {
            this.in_node = node;
        }

        public string GetOperationPath()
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
        /// A tree node without a device node surfaces as a NullReferenceException and is swallowed
        /// like a core error. UIEnd sits after the try, so it is raised after a success, a skip, a
        /// cancel or either of those caught errors.
        /// </summary>
        public void Do(object arg)
        {
            if (UIBegin != null)
            {
                UIBegin(null, null);
            }

            try
            {
                ILrdMediaDeviceNode node = in_node.thisNode;
                // The command is assigned under the lock so that Cancel sees either no command or
                // the finished one.
                lock (lockObj)
                {
                    cmd = node.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_Refresh, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceFolder);
                }

                // When the command reports it cannot run, or a cancel has already arrived, nothing
                // is executed, but UIEnd is still raised.
                if (cmd.CanExecute())
                {
                    if (!bCancel)
                        cmd.Execute(this);
                }
            }
            catch (NullReferenceException) { }
            catch (ILrdCoreException) { }
            finally
            {
                // Dispose sets cmd to null under the same lock Cancel uses, so Cancel never calls
                // into a disposed command.
                lock (lockObj)
                {
                    Dispose();
                }
            }
            if (UIEnd != null)
            {
                UIEnd(in_node);
            }
        }

        internal bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    if (cmd != null)
                    {
                        cmd.Dispose();
                        cmd = null;
                    }

                    // Dispose managed resources.
                    base.Dispose();
                }
                // Note disposing has been done.
                disposed = true;
            }
        }

        public void Cancel()
        {
            lock (lockObj)
            {
                if (cmd != null)
                {
                    cmd.Cancel();
                }
                bCancel = true;
            }
        }

        /// <summary>
        /// This operation keeps no name, so the setter ignores its argument and GetOperationName
        /// returns null.
        /// </summary>
        public void SetOperaionName(string str)
        {
        }

        public string GetOperationName()
        {
            return null;
        }

        /// <summary>
        /// The progress values are not used; listeners only get a parameterless UIUpdate, and any
        /// exception from them is swallowed.
        /// </summary>
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
        {
            try
            {
                if (UIUpdate != null)
                    UIUpdate();
            }
            catch { }
        }
    }

    public class LrddDevicePlayerOpenCommand : ILrdMediaDeviceCommandProgressListener, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate = null;
        public event UIBeginHandler UIBegin = null;
        public event UIEndHander UIEnd = null;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// When this is set, it takes the place of bForce as the second item of the UIEnd tuple.
        /// </summary>
        private object UIImageObject = null;
        private JalveRio.FolderTreeViewModel.TreeNode in_node = null;
        private bool bForce = false;
        private object lockObj = new object();
        private bool bCancel = false;
        private string OpeUri = string.Empty;
        private ILrdMediaDeviceOpenPlayerCommand cmd = null;

        private object tag = new object();

        public LrddDevicePlayerOpenCommand(bool bF, JalveRio.FolderTreeViewModel.TreeNode node, object im)
        {
            this.in_node = node;
            this.bForce = bF;
            UIImageObject = im;
        }

        public string GetOperationPath()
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
        /// arg is the source string passed to LrdMediaSourceResolver.CreateSource. A cancel is
        /// checked before any work and again under the lock, before the command is created.
        /// </summary>
        public void Do(object arg)
        {
            bool res = false;
            if (bCancel)
                return;
            try
            {
                string strArg = arg as string;

                ILrdMediaDeviceNode node = in_node.thisNode;
                lock (lockObj)
                {
                    if (bCancel)
                        return;
                    // The generic command is disposed once the open-player interface has been
                    // taken from it; only cmd is kept. UIBegin receives cmd even when it is null,
                    // and a null cmd then ends the run.
                    using (ILrdMediaDeviceCommand cc = node.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_OpenPlayer, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceClip))
                    {
                        cmd = DaysCore.QueryOpenPlayerCommandInterface(cc);
                    }

                    if (UIBegin != null)
                        UIBegin(cmd, null);

                    if (cmd == null)
                        return;
                }

                // The source vector and the source asset are disposed as soon as they have been
                // set as the command's target.
                using (ILrdMediaAssetVector vec = new ILrdMediaAssetVector())
                {
                    using (ILrdMediaAsset source = LrdMediaSourceResolver.CreateSource(strArg))
                    {
                        vec.Add(source);
                        OpeUri = strArg;
                        this.cmd.SetTarget(vec);
                    }
                }

                if (this.cmd.CanExecute())
                {
                    if (!bCancel)
                    {
                        res = this.cmd.Execute(this);
                    }
                }
                else
                    return;
            }
            catch (NullReferenceException) { }
            catch (ILrdCoreException) { }
            finally
            {
                // UIEnd is raised only when Execute returned true. It must come before Dispose,
                // because GetMediaSourceUri reads cmd and Dispose clears it.
                if (UIEnd != null)
                {
                    if (res)
                    {
                        if (UIImageObject == null)
                            UIEnd(new Tuple<ILrdMediaAsset, object>(GetMediaSourceUri(), bForce));
                        else
                            UIEnd(new Tuple<ILrdMediaAsset, object>(GetMediaSourceUri(), UIImageObject));
                    }
                }

                lock (lockObj)
                {
                    Dispose();
                }
            }
        }

        internal bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    if (cmd != null)
                    {
                        cmd.Dispose();
                        cmd = null;
                    }

                    // Dispose managed resources.
                    base.Dispose();
                }
                // Note disposing has been done.
                disposed = true;
            }
        }

        public void Cancel()
        {
            lock (lockObj)
            {
                if (cmd != null)
                {
                    cmd.Cancel();
                }
                bCancel = true;
            }
        }

        public ILrdMediaAsset GetMediaSourceUri()
        {
            // Returns the command's result asset, or null once a cancel has been requested. It is
            // only usable before Dispose has cleared cmd.
            if (!bCancel)
            {
                return cmd.GetResult();
            }
            return null;
        }

        public void SetOperaionName(string str)
        {
        }

        public string GetOperationName()
        {
            return null;
        }

        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
        {
            try
            {
                if (UIUpdate != null)
                    UIUpdate();
            }
            catch { }
        }
    }

    public class BulkImporting : ILrdMediaDeviceCommandProgressListener, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;
        public event UIEndHander UIUpdate2;
        public event UIUpdateHandler2 UIUpdateForCheck;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        private string stored_path = string.Empty;
        private string opeName = string.Empty;
        private IGarsavelMediaDeviceBulkImportAndRegisterToAssetStoreCommand tcmd = null;
        private object lockObj = new object();
        private object UserInfo = null;
        private ILrdContentDB db = null;
        private JalveRio.FolderTreeViewModel.TreeNode node = null;
        private bool bCancel = false;
        private string nodeName = string.Empty;
        /// <summary>
        /// Set from the selected device node's GetHashCode. A value of 0 means no node was read,
        /// and UIUpdateForCheck is then not raised.
        /// </summary>
        private int deviceHash = 0;
        private string deviceName = string.Empty;
        private string formatName = string.Empty;
        private string sDisplayName = string.Empty;
        private object tag = null;

        /// <summary>
        /// UserInfo is expected to be a Dictionary keyed by LrdCopyParamType. The device name is
        /// read from the root node of the Node entry's device; any exception is ignored, which
        /// leaves deviceName empty.
        /// </summary>
        public BulkImporting(string str, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;
            this.db = GD.DB;

            //device name
            try
            {
                var infosBulk = UserInfo as System.Collections.Generic.Dictionary<LrdCopyParamType, object>;
                if (infosBulk != null)
                {
                    if (infosBulk.ContainsKey(LrdCopyParamType.Node))
                    {
                        var nodeItem = infosBulk[LrdCopyParamType.Node] as JalveRio.FolderTreeViewModel.TreeNode;
                        var device = nodeItem.device;
                        if (device != null)
                        {
                            using (var nn = device.get.GetRootNode())
                            {
                                deviceName = nn.GetDisplayName();
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public string GetOperationPath() //open path for import result
        {
            // Returns the URI of the Node entry's device node, or null when UserInfo is not that
            // dictionary or has no Node entry.
            var infosBulk = UserInfo as System.Collections.Generic.Dictionary<LrdCopyParamType, object>;
            if (infosBulk != null)
            {
                if (infosBulk.ContainsKey(LrdCopyParamType.Node))
                {
                    var nodeItem = infosBulk[LrdCopyParamType.Node] as JalveRio.FolderTreeViewModel.TreeNode;
                    return nodeItem.thisNode.GetURI();
                }
            }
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

        public void Do(object arg)
        {
            // The node field comes from arg and becomes the import target. The local node declared
            // below comes from the UserInfo dictionary and supplies the names and the command.
            this.node = arg as JalveRio.FolderTreeViewModel.TreeNode;

            string[] vec = arg as string[];

            bool bExecute = false;

            System.Collections.Generic.List<string> tags = new System.Collections.Generic.List<string>();
            try
            {
                // UIBegin is skipped when a cancel has already arrived, but UIEnd in the finally
                // block is still raised.
                if (UIBegin != null && !bCancel)
                    UIBegin(this.UserInfo);

                ILrdMediaDeviceNode node = null;
                string comment = string.Empty;
                try
                {
                    int rating = 0;
                    string binId = string.Empty;
                    var infosBulk = UserInfo as System.Collections.Generic.Dictionary<LrdCopyParamType, object>;
                    if (infosBulk != null)
                    {
                        // Tags entries accumulate. Favorites is parsed as an integer rating, so
                        // "3" gives 3 and a non-numeric value gives 0. A later Favorites or
                        // Comment entry overwrites an earlier one. The Node entry fills in the
                        // names, the hash and the local node, and TargetBin gives the bin ID,
                        // which is null if the value is not a string.
                        foreach (var item in infosBulk)
                        {
                            switch (item.Key)
                            {
                                case LrdCopyParamType.Taglist:
                                    {
                                        var metainfo = item.Value as System.Collections.Generic.List<Tuple<LrdImportTag, string>>;
                                        if (metainfo == null)
                                            break;

                                        foreach (var thisItem in metainfo)
                                        {
                                            if (thisItem.Item1 == LrdImportTag.Tags)
                                            {
                                                tags.Add(thisItem.Item2);
                                            }
                                            else if (thisItem.Item1 == LrdImportTag.Favorites)
                                            {
                                                int.TryParse(thisItem.Item2, out int rv);
                                                rating = rv;
                                            }
                                            else if (thisItem.Item1 == LrdImportTag.Comment)
                                            {
                                                comment = thisItem.Item2;
                                            }
                                        }
                                    }
                                    break;
                                case LrdCopyParamType.Node:
                                    {
                                        object tr = null;
                                        infosBulk.TryGetValue(LrdCopyParamType.Node, out tr);
                                        if (tr == null)
                                            break;
                                        var tv = tr as JalveRio.FolderTreeViewModel.TreeNode;
                                        if (tv == null)
                                            break;
                                        nodeName = tv.thisNode.GetDisplayName();
                                        formatName = tv.thisNode.GetFormatName();
                                        deviceHash = tv.thisNode.GetHashCode();
                                        node = tv.thisNode;
                                        sDisplayName = node.GetDisplayName();
                                        break;
                                    }
                                case LrdCopyParamType.TargetBin:
                                    {
                                        object tr = null;
                                        infosBulk.TryGetValue(LrdCopyParamType.TargetBin, out tr);
                                        if (tr == null)
                                            break;
                                        binId = tr as string;
                                        break;
                                    }
                            }
                        }
                    }

                    // Without a usable Node entry nothing is imported, but the finally block still
                    // raises UIEnd.
                    if (bCancel || node == null)
                        return;

                    // The command is built under the lock so that Cancel sees either no tcmd or a
                    // complete one. The comment, rating, tags and target bin are handed to the
                    // command through its register-info setter.
                    lock (lockObj)
                    {
                        using (ILrdMediaDeviceCommand cms = node.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_BulkImportAndRegisterToAssetStore, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceFolder))
                        {
                            if (cms == null)
                                return;
                            tcmd = DaysCore.QueryBulkImportAndRegisterToAssetStoreCommandInterface(cms);

                            using (var ri = tcmd.GetRegisterInfoSetter())
                            {
                                using (LrdAssetRegistrarMetadataForAssetStore metaInfo = new LrdAssetRegistrarMetadataForAssetStore())
                                {
                                    metaInfo.comment = comment;
                                    metaInfo.rating = rating;
                                    metaInfo.tags = new ILrdStringVector(tags);
                                    metaInfo.binID = binId;
                                    ri.SetAssetMetadata(metaInfo);
                                }
                            }
                        }

                        // The import target is the tree node passed as arg, not the node read from
                        // the dictionary.
                        using (ILrdMediaDeviceNodeVector vv = new ILrdMediaDeviceNodeVector())
                        {
                            vv.Add(this.node.thisNode);
                            this.tcmd.SetTarget(vv);
                        }
                    }

                    if (bCancel)
                        return;

                    ShowBallon.show(LrdBallonMessage.BulkImport, nodeName);
                    // Execute blocks until the import ends. Its result decides whether the finish
                    // balloon is shown.
                    bExecute = tcmd.Execute(this);
                }
                catch (ILrdCoreException ex)
                {
                    // A core error during setup or execution is shown in a message box on the UI
                    // thread, with the node name and the exception message. The outer catch only
                    // sees core errors raised from UIBegin.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { LrdCreateMessagebox.createMessagebox(LrdCreateMessage.ErrorBulkImport, nodeName + "," + ex.Message); }));
                }
            }
            catch (ILrdCoreException) { }
            finally
            {
                // When a tag has been set, Tagged = true is added to the dictionary before
                // listeners receive it through UIEnd.
                if (tag != null)
                {
                    var nDictionary = UserInfo as System.Collections.Generic.Dictionary<LrdCopyParamType, object>;
                    if (nDictionary != null)
                        nDictionary.Add(LrdCopyParamType.Tagged, true);
                }
                if (UIEnd != null)
                    UIEnd(UserInfo);

                if (bCancel)
                    ShowBallon.show(LrdBallonMessage.CancelBulkImport, nodeName);
                else
                {
                    // Only results whose status is CreateNewAsset count as successful, and every
                    // entry counts toward the total; for example, 10 entries with 7 new assets
                    // give (nodeName, 7, 10).
                    if (bExecute)
                    {
                        var ret = tcmd.GetRegisterResult();
                        UInt64 nTotal = (UInt64)ret.Count;
                        UInt64 nSuccessfull = 0;

                        if (ret != null)
                        {
                            foreach (var iter in ret)
                            {
                                var state = iter.Value.GetResultStatus();
                                if (state == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_CreateNewAsset)
                                    ++nSuccessfull;
                            }
                        }

                        var tuple = new Tuple<string, UInt64, UInt64>(nodeName, nSuccessfull, nTotal);
                        ShowBallon.show(LrdBallonMessage.FinishImport, tuple);
                    }
                }

                // Dispose comes last because the results above are read from tcmd.
                lock (lockObj)
                {
                    Dispose();
                }
            }
        }

        internal bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    if (tcmd != null)
                    {
                        tcmd.Dispose();
                        tcmd = null;
                    }
                    // Dispose managed resources.
                    base.Dispose();
                }
                // Note disposing has been done.
                disposed = true;
            }
        }

        public void Cancel()
        {
            lock (lockObj)
            {
                if (tcmd != null)
                {
                    tcmd.Cancel();
                }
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
        /// The label depends on the progress type: import, or verifying for any other type.
        /// UIUpdate receives (label, current, total, remaining time), and UIUpdate2 receives the
        /// same values with the node's display name in place of the label.
        /// </summary>
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current,
            uint total, uint remainig_time, string msg)
        {
            try
            {
                var timeByString = LrdUtility.TimeUtil.GetEstimatedTimeFormat(remainig_time, Days.Properties.Resources.RES_v10_strAbout);
                string bulk_string = string.Empty;
                if (type == LrdMediaDeviceCommandProgressType.LrdMediaDeviceCommandProgressTypeImport)
                    bulk_string = Resources.RES_v03_strBulkImport;
                else
                    bulk_string = Resources.RES_v04_strVerifingData;
                if (UIUpdate != null)
                    UIUpdate(new Tuple<string, uint, uint, string>(bulk_string, current, total, timeByString));
                if (UIUpdate2 != null)
                    UIUpdate2(new Tuple<string, uint, uint, string>(sDisplayName, current, total, timeByString));

                // The check event fires on every callback where current equals total, including 0
                // of 0, and it carries (deviceHash, nodeName, "").
                if (current == total)
                {
                    if (UIUpdateForCheck != null && deviceHash != 0)
                        UIUpdateForCheck(new Tuple<int, string, string>(deviceHash, nodeName, ""));
                }

                // A non-empty message is passed to ClearCheckMark for the created asset's folder.
                if (string.IsNullOrEmpty(msg) == false)
                    LrdImportCheck.CreatedAsset_ForFolder_ClearCheckMark(msg);
            }
            catch (NullReferenceException) { }
        }
    }

    public class BulkImportVerify : ILrdMediaCommandProgressListener, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate = null;
        public event UIBeginHandler UIBegin = null;
        public event UIEndHander UIEnd = null;

        private LrdGlobalData GD = LrdGlobalData.GetInstance();

        private string opeName = string.Empty;

        private ILrdMediaImportLogVerifyCommand vcmd = null;
        private object lockObj = new object();
        private object UserInfo = null;
        private ILrdContentDB db = null;
        private bool bCancel = false;
        /// <summary>
        /// Taken from the ImportLogID entry of UserInfo and disposed by this class in Dispose.
        /// </summary>
        private LrdImportLogID id = null;
        private bool resExe = false;

        private object tag = new object();
        public BulkImportVerify(string str, object info = null)
        {
            this.opeName = str;
            this.UserInfo = info;
            this.db = GD.DB;
        }

        public string GetOperationPath()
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
        /// UIBegin and a parameterless UIUpdate are raised before any work. If the dictionary holds
        /// no ImportLogID entry, id stays null and is passed to the command as null.
        /// </summary>
        public void Do(object arg)
        {
            if (UIBegin != null)
            {
                UIBegin(UserInfo);
            }

            if (UIUpdate != null)
            {
                UIUpdate();
            }

            try
            {
                var infosBulk = UserInfo as System.Collections.Generic.Dictionary<LrdCopyParamType, object>;

                if (infosBulk != null)
                {
                    foreach (var item in infosBulk)
                    {
                        switch (item.Key)
                        {
                            case LrdCopyParamType.ImportLogID:
                                id = item.Value as LrdImportLogID;
                                break;
                            default:
                                break;
                        }
                    }
                }

                if (bCancel)
                    return;

                lock (lockObj)
                {
                    // The generic command is disposed once the verify interface has been taken
                    // from it. The log ID is bound to the global DB.
                    using (ILrdMediaCommand cmd = DaysCore.CreateMediaCommand(LrdMediaCommandID.LrdMediaCommandID_ImportLogVerify))
                    {
                        this.vcmd = DaysCore.QueryImportLogVerifyCommandInterface(cmd);
                        this.vcmd.SetImportLogID(GD.DB, id);
                    }
                }

                if (vcmd.CanExecute())
                {
                    if (!bCancel)
                        resExe = vcmd.Execute(this);
                }

                // This check is reached whether or not CanExecute was true. A cancel at any point
                // up to here means UIEnd is never raised.
                if (bCancel)
                {
                    return;
                }

                // The verify result is disposed as soon as UIEnd returns, so listeners must copy
                // what they need during the call.
                using (ILrdImportLogVerifyResult ret = vcmd.GetVerifyImportLogResult())
                {
                    if (UIEnd != null)
                        UIEnd(ret);
                }
            }
            catch (ILrdCoreException) { }
            finally
            {
                // Disposes both vcmd and the import log ID, on every path out of the try.
                Dispose();
            }
        }

        internal bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    if (vcmd != null)
                    {
                        vcmd.Dispose();
                        vcmd = null;
                    }
                    if (id != null)
                    {
                        id.Dispose();
                        id = null;
                    }
                    // Dispose managed resources.
                    base.Dispose();
                }
                // Note disposing has been done.
                disposed = true;
            }
        }

        public void Cancel()
        {
            lock (lockObj)
            {
                if (vcmd != null)
                {
                    vcmd.Cancel();
                }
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
    }
}
