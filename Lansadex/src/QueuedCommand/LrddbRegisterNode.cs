/*
 * Registers the contents of media-device nodes into the asset store as one queued operation. Do
 * accepts a TreeNode, a single ILrdMediaDeviceNode or a list of them, and reads tags, rating,
 * comment, target bin and recursion from the options dictionary. It configures a register command
 * taken from the first node, with every node as a target. The command reports back through
 * OnProgressChanged, which forwards progress to UIUpdate and hands each reported message to
 * LrdImportCheck. Per-asset results are counted for the balloon and written into the options
 * dictionary, and the object disposes itself at the end of Do.
 */
using System;
using Days.ClientApplication;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Properties;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.QueuedCommand
{
    public class LrddbRegisterNode : ILrdMediaDeviceCommandProgressListener, ILrdOperation
    {
        public event UIUpdateHandler UIUpdate;
        public event UIBeginHandler UIBegin;
        public event UIEndHander UIEnd;

        Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
        string opeName = string.Empty;
        IGarsavelMediaDeviceRegisterToAssetStoreCommand rcmd = null;
        object UserInfo = null;
        object lockObj = new object();
        bool bCancel = false;
        string sDisplayName = string.Empty;
        /// <summary>
        /// Node the command is taken from. It is built from the device node when Do gets no
        /// TreeNode, and released through SubRefNode on dispose.
        /// </summary>
        TreeNode node = null;
        ILrdContentDB db = null;

        /// <summary>
        /// Set only when Do receives a list; every entry then becomes a target and is disposed with
        /// this object.
        /// </summary>
        System.Collections.Generic.List<ILrdMediaDeviceNode> dnode_list = null;
        object tag = new object();


        internal bool disposed = false;

        public LrddbRegisterNode(String str = null, object info = null,ILrdContentDB _db=null)
        {
            opeName = str;
            UserInfo = info;
            db = _db ?? GD.DB;
        }
        /// <summary>
        /// Returns the URI of the node stored under the Node option, or an empty string if that
        /// node has no device node. Returns null when the option is missing or UserInfo is not a
        /// dictionary.
        /// </summary>
        public String GetOperationPath()
        {
            var info = UserInfo as System.Collections.Generic.Dictionary<LrdConstant.LrdCopyParamType, object>;
            if (info != null)
            {
                if (info.ContainsKey(LrdConstant.LrdCopyParamType.Node))
                {
                    var node = info[LrdConstant.LrdCopyParamType.Node] as TreeNode;
                    if (node.thisNode == null)
                        return string.Empty;

                    return node.thisNode.GetURI();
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

            node = arg as TreeNode;

            if (node == null)
            {
                // An argument that is not a TreeNode is wrapped in a new TreeNode, built from the
                // device node or from the first list entry.
                dnode_list = arg as System.Collections.Generic.List<ILrdMediaDeviceNode>;
                node = new TreeNode();

                if (dnode_list == null)
                {
                    node.TreeNodeNewSet(arg as ILrdMediaDeviceNode);
                }
                else {
                    // An empty list returns before UIBegin and the balloon, and the object is left
                    // undisposed.
                    if (dnode_list.Count == 0)
                        return;
                    node.TreeNodeNewSet(dnode_list[0]);
                }


                if (node == null)
                    return;


                var info = UserInfo as System.Collections.Generic.Dictionary<LrdConstant.LrdCopyParamType, object>;
                // Storing the built node lets GetOperationPath report it. This requires UserInfo
                // to be a dictionary with no Node entry yet.
                info.Add(LrdConstant.LrdCopyParamType.Node, node);
            }

            // UIBegin is skipped if Cancel already ran, yet UIEnd in the finally still fires.
            if (UIBegin != null && bCancel == false)
                UIBegin(UserInfo, null);

            ShowBallon.show(LrdConstant.LrdBallonMessage.StartRegister);

            bool bRet = false;
            try
            {
                sDisplayName = node.thisNode.GetDisplayName();

                bool bIsCheckNest = false;
                var info = UserInfo as System.Collections.Generic.Dictionary<LrdConstant.LrdCopyParamType, object>;

                LrdAlbumID albumId = null;
                int rate = 0;
                System.Collections.Generic.List<string> tagAry = new System.Collections.Generic.List<string>();
                string comment = string.Empty;
                string binID = string.Empty;

                if (info != null)
                {
                    foreach (var itm in info)
                    {

                        switch (itm.Key)
                        {
                            case LrdConstant.LrdCopyParamType.Recursive:
                                // Recursive must hold a boxed bool, or the cast throws.
                                bIsCheckNest = (bool)itm.Value;
                                break;

                            // Both this entry and a Favorites tag write rate, so whichever the
                            // dictionary enumerates later wins.
                            case LrdConstant.LrdCopyParamType.Favorite:
                                FavoriteItem fav = itm.Value as FavoriteItem;
                                rate = fav.count;

                                break;

                            case LrdConstant.LrdCopyParamType.Catalog:
                                albumId = itm.Value as LrdAlbumID;
                                break;
                            case LrdConstant.LrdCopyParamType.TargetBin:
                                object outObj = null;
                                info.TryGetValue(LrdConstant.LrdCopyParamType.TargetBin, out outObj);
                                if (outObj == null)
                                {
                                    break;
                                }

                                binID = outObj as string;
                                break;
                            case LrdConstant.LrdCopyParamType.Taglist:
                                var tagarray = itm.Value as System.Collections.Generic.List<Tuple<LrdConstant.LrdImportTag, string>>;
                                if (tagarray == null)
                                    break;

                                foreach (var t in tagarray)
                                {
                                    if (t.Item1 == LrdConstant.LrdImportTag.Tags)
                                    {
                                        tagAry.Add(t.Item2);
                                    }
                                    else if (t.Item1 == LrdConstant.LrdImportTag.Favorites)
                                    {
                                        int r;
                                        // A tag that does not parse gives a rating of 0.
                                        int.TryParse(t.Item2, out r);
                                        rate = r;
                                    }
                                    else if (t.Item1 == LrdConstant.LrdImportTag.Comment)
                                    {
                                        comment = t.Item2;
                                    }
                                }
                                break;
                            case LrdConstant.LrdCopyParamType.Owner:
                                break;
                    }
                }
                }


                using (ILrdMediaDeviceNodeVector dnv = new ILrdMediaDeviceNodeVector ())
                {
                    try
                    {
                        // Without a list the single node is the target. With a list every entry is
                        // a target, while the command still comes from the first entry's node.
                        if (dnode_list == null)
                        {
                            dnv.Add(node.thisNode);
                        }
                        else
                        {
                            dnode_list.ForEach(p => dnv.Add(p));
                        }

                        // Returning here still runs the finally. Since bRet is false, it shows the
                        // cancel balloon, as it also does when no register command is available.
                        if (bCancel || dnv.Count==0)
                            return;

                        // Setup holds lockObj so Cancel cannot act between the bCancel recheck and
                        // rcmd being configured. Execute runs after the lock is released, so
                        // Cancel can take it and call rcmd.Cancel while the command runs.
                        lock (lockObj)
                        {
                            if (bCancel)
                                return;

                            using (var ev = node.thisNode.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_RegisterToAssetStore, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceFolder))
                            {
                                if (ev == null)
                                    return;

                                rcmd = DaysCore.QueryRegisterToAssetStoreCommandInterface(ev);

                                using (var fr = rcmd.GetRegisterInfoSetter())
                                using (LrdAssetRegistrarMetadataForAssetStore hr = new LrdAssetRegistrarMetadataForAssetStore())
                                {
                                    // Metadata handed to the command: rating, comment, tags and
                                    // target bin, plus the recursion flag as node option.
                                    hr.rating = rate;
                                    hr.comment = comment;
                                    hr.tags = new ILrdStringVector(tagAry);
                                    hr.binID = binID;
                                    fr.SetAssetMetadata(hr);
                                    fr.SetNodeOption(bIsCheckNest);
                                }
                                rcmd.SetTarget(dnv);
                            }
                        }

                        // Passing this object as listener is what makes the command call
                        // OnProgressChanged.
                        bRet = rcmd.Execute(this);
                    }
                    catch (NullReferenceException)//nodeがnullの場合とか
                    {

                    }
                    catch (ILrdCoreException)
                    {

                    }
                }

            }
            catch (ILrdCoreException)
            {

            }
            finally
            {

                if (bCancel==true)
                {
                    ShowBallon.show(LrdConstant.LrdBallonMessage.CancelRegister);
                }
                else
                {
                    // Results are read only after a successful Execute. A false return without a
                    // cancel also shows the cancel balloon.
                    if (bRet)
                    {
                        using (var retObj = rcmd.GetRegisterResult())
                        {
                            ulong repeatCnt = 0;
                            ulong fvCnt = 0;
                            if (retObj != null)
                            {
                                var info = UserInfo as System.Collections.Generic.Dictionary<LrdConstant.LrdCopyParamType, object>;
                                var cstmid = new System.Collections.Generic.List<string>();
                                foreach (var itm in retObj)
                                {
                                    try
                                    {
                                        var level = itm.Value.GetResultStatus();
                                        if (level == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_AlreadyExist)
                                            repeatCnt++;
                                        else if (level == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_CreateNewAsset)
                                            fvCnt++;

                                        // Asset IDs are collected from every result that has one,
                                        // whatever its status, and the list goes under
                                        // Success2Assets.
                                        if (itm.Value.GetAssetID() != null)
                                            cstmid.Add(itm.Value.GetAssetID());
                                    }
                                    catch (NullReferenceException)
                                    {
                                    }
                                    catch
                                    {
                                    }
                                }
                                info?.Add(LrdConstant.LrdCopyParamType.Success2Assets, cstmid);
                            }
                            // For example, 3 already existing and 0 new shows
                            // AlreadyExistRegister, and 3 existing with 2 new shows FinishRegister
                            // with 2. Statuses other than these two count toward neither.
                            if(repeatCnt>0 && fvCnt==0)
                                ShowBallon.show(LrdConstant.LrdBallonMessage.AlreadyExistRegister);
                            else
                                ShowBallon.show(LrdConstant.LrdBallonMessage.FinishRegister, fvCnt);
                        }
                    }
                    else
                        ShowBallon.show(LrdConstant.LrdBallonMessage.CancelRegister);
                }


                if (UIEnd != null)
                    UIEnd(UserInfo, null);

                // Disposing under lockObj keeps a concurrent Cancel from calling rcmd.Cancel on a
                // command being disposed.
                lock (lockObj)
                {
                    Dispose();
                }
            }
        }

        #region IDisposable Support

        public void Dispose()
        {

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the command, drops this object's reference on node, and disposes each listed
        /// device node and the base listener. This runs only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    rcmd?.Dispose();
                    rcmd = null;
                    node?.SubRefNode();
                    dnode_list?.ForEach(p => p.Dispose());
                    base.Dispose();
                }

                disposed = true;
            }
        }

        #endregion
        /// <summary>
        /// Sets bCancel and cancels the command if it exists. Do checks the flag before building
        /// the command and again under the lock.
        /// </summary>
        public void Cancel()
        {
            lock (lockObj)
            {
                if (rcmd != null)
                    rcmd.Cancel();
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

        #region ILrdMediaDeviceCommandProgressListener
        /// <summary>
        /// Formats the remaining time with TimeUtil and sends opeName, current and total as a
        /// four-item tuple. This is a different payload from the name-and-executor tuple that
        /// LrddbRegisterFile sends.
        /// </summary>
        public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, uint current, uint total, uint remainig_time, string msg)
        {
            try
            {
                var ret_string = TimeUtil.GetEstimatedTimeFormat(remainig_time, Resources.RES_v10_strAbout);
                if (UIUpdate != null)
                {
                    UIUpdate(new Tuple<string,uint, uint, string>(opeName,current, total, ret_string), null);
                }
                // A non-empty message is passed as the URI of a newly registered asset to
                // LrdImportCheck, whose async void method runs without being awaited.
                if (string.IsNullOrEmpty(msg) == false)
                {
                    LrdImportCheck.CreatedAsset_ForFolder_ClearCheckMark(msg);
                }
            }
            catch (NullReferenceException)
            {
                //op以下が初期化完了していない場合に発生
            }
        }

        #endregion ILrdMediaDeviceCommandProgressListener
    }
}
