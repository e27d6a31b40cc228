/*
 * Keeps the assets restored to the offline library in a lock-guarded dictionary keyed by assetId,
 * together with a RestoreOfflineAssets status object holding the target name and a searching flag.
 * Every change is followed by a "NotifyRestoreOfflineAssets" message whose body is that status
 * serialized to JSON: Clear sends type "New", and all other changes go through Update_notify with
 * type "Update". Locks cover only reads and writes of the state, and each message is sent after
 * its lock is released.
 */
using Days.ClientApplication;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;

#nullable enable

namespace Days.ClientApplication
{
    /// <summary>
    /// オフラインライブラリへリストアされたアセットの情報
    /// </summary>
    struct RestoreAssetsInfo
    {
        private readonly LrdMessgeService msgService;

        private RestoreOfflineAssets restoreOfflineAssets;
        private readonly Dictionary<string, RestoreAsset> dicRestoreAssets;

        private readonly object lockObject;

        /// <summary>
        /// The lock object and dictionary are created here and never replaced, so every member
        /// locks on the same instance.
        /// </summary>
        public RestoreAssetsInfo()
        {
            this.msgService = new LrdMessgeService(false);
            this.restoreOfflineAssets = new RestoreOfflineAssets();
            this.dicRestoreAssets = new Dictionary<string, RestoreAsset>();
            this.lockObject = new object();
        }

        /// <summary>
        /// アセット情報をクリアする。
        /// </summary>
        public void Clear()
        {
            lock (lockObject)
            {
                this.dicRestoreAssets.Clear();
                // After a reset the status has type "New", searching false and no target name, and
                // this is the only message that is not of type "Update".
                this.restoreOfflineAssets = new RestoreOfflineAssets(){type = "New", searching = false};
            }

            this.msgService.sendMessageService("NotifyRestoreOfflineAssets", JsonConvert.SerializeObject(this.restoreOfflineAssets));
        }

        /// <summary>
        /// ターゲットノード名
        /// </summary>
        public string TargetNodeName
        {
            get
            {
                lock(lockObject) {
                    return restoreOfflineAssets.targetName;
                }
            }
            set {
                lock(lockObject) {
                    // Setting the same name again returns without sending a message.
                    if( restoreOfflineAssets.targetName == value )
                        return;

                    restoreOfflineAssets.targetName = value;
                }

                Update_notify();
            }
        }

        /// <summary>
        /// アセット情報を更新する。
        /// </summary>
        /// <param name="asset"></param>
        public void Update(RestoreAsset asset)
        {
            Update(new RestoreAsset[]{asset});
        }

        /// <summary>
        /// アセット情情報を更新する。
        /// </summary>
        /// <param name="assets"></param>
        public void Update(RestoreAsset[] assets)
        {
            // An empty array returns without a message, and a null array throws on Length.
            if( assets.Length == 0 )
                return;

            lock (lockObject)
            {
                foreach (var asset in assets)
                {
                    // The indexer overwrites existing entries, so when two assets share an assetId
                    // the later one in the array wins.
                    this.dicRestoreAssets[asset.assetId] = asset;
                }
            }

            // The message carries only the assets passed to this call, not the whole dictionary.
            Update_notify(assets);
        }

        /// <summary>
        /// アセット情報を取得する。
        /// </summary>
        public RestoreAsset[] GetAssets()
        {
            lock (lockObject)
            {
                // ToArray copies the values inside the lock, so callers can iterate the result
                // without holding it.
                return dicRestoreAssets.Values.ToArray();
            }
        }

        /// <summary>
        /// アセット情報を取得する。
        /// </summary>
        public RestoreAsset? GetAsset(string assetId)
        {
            lock (lockObject)
            {
                if (this.dicRestoreAssets.ContainsKey(assetId))
                    return this.dicRestoreAssets[assetId];

                return null;
            }
        }

        /// <summary>
        /// 処理開始状態にする。
        /// </summary>
        public void StartProcess(bool notify=true)
        {
            lock (lockObject)
            {
                // With notify false the flag changes silently, for example so that a following
                // Update reports searching true in its own message.
                this.restoreOfflineAssets.searching = true;
            }

            if( notify )
                Update_notify();
        }


        /// <summary>
        /// 処理開始終了にする。
        /// </summary>
        public void EndProcess()
        {
            lock (lockObject)
            {
                this.restoreOfflineAssets.searching = false;
            }

            Update_notify();
        }

        /// <summary>
        /// 処理中かチェックする。
        /// </summary>
        public bool InProcess
        {
            get
            {
                lock (lockObject)
                {
                    return this.restoreOfflineAssets.searching;

                }
            }
        }

        private void Update_notify(RestoreAsset[]? assets = null) {
            // The searching flag is read through InProcess, which takes the lock again, and assets
            // is null for the calls from TargetNodeName, StartProcess and EndProcess.
            var obj = new RestoreOfflineAssets(){type="Update", searching= this.InProcess, targetName = this.restoreOfflineAssets.targetName, assets = assets};
            this.msgService.sendMessageService("NotifyRestoreOfflineAssets", JsonConvert.SerializeObject(obj));
        }

    }

}
