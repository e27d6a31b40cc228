/*
 * Adds a tree node's folder contents to a shared in-memory content database, as a queued operation
 * using the node's AddToMemoryDB command. Do builds the command under lockObj, points it at db and
 * the single node, executes it with itself as progress listener, and in finally raises UIEnd with
 * a (not cancelled, db) tuple and disposes. Disposal also releases one reference on the node
 * through SubRefNode.
 */
using Days;
using Days.ClientApplication;
using Days.LrdUtility;
using Days.JalveRio;
using Days.LrdGlobalDataName;
using Days.LrdConstant;
using Properties = Days.Properties;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.QueuedCommand
{
	public class LrddbRegisterToMemoryDB : ILrdMediaDeviceCommandProgressListener, ILrdOperation
	{
		public event UIUpdateHandler UIUpdate;
		public event UIBeginHandler UIBegin;
		public event UIEndHander UIEnd;
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private string opeName = string.Empty;
		private ILrdMediaDeviceRegisterCommand rcmd = null;
		private object lockObj = new object();
		private object? UserInfo = null;
		/// <summary>
		/// Handed back through UIEnd so the receiver gets the same database reference.
		/// </summary>
		private shared_ref<ILrdContentDB>? db = null;
		private TreeNode? node = null;
		private bool bCancel = false;
		private object? tag = new object();

		internal bool disposed = false;

		public LrddbRegisterToMemoryDB(shared_ref<ILrdContentDB> _db, TreeNode n, object? info = null)
		{
			UserInfo = info;
			db = _db;
			node = n;
		}
		public string? GetOperationPath()
		{
			return null;
		}
		public bool IsCancel()
		{
			return bCancel;
		}
		public void SetObject(object? obj)
		{
			tag = obj;
		}
		public object? GetObject()
		{
			return tag;
		}
		public void Do(object? arg)
		{ // worker thread から呼ばれる
			bool ret = true;
			try
			{
				if (bCancel) return;
				if(UIBegin != null) UIBegin(UserInfo);
				lock (lockObj)
				{
					// A node whose reference count is 0 is dropped, so Do returns without a
					// command and Dispose skips SubRefNode.
					if (node != null && node.nodeRefCount == 0) node = null;
					if (bCancel || node == null || node.thisNode == null) return;
					using (ILrdMediaDeviceCommand cmd = node.thisNode.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_AddToMemoryDB, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceFolder))
					{
						if (cmd == null) return;
						rcmd = DaysCore.QueryRegisterCommandInterface(cmd);
						using (ILrdMediaDeviceCommandRegisterInfoSetter setter = rcmd.GetRegisterInfoSetter())
						{
							setter.SetContentDB(db.get);
							setter.SetNodeOption(false);
						}
						using (ILrdMediaDeviceNodeVector cVec = new ILrdMediaDeviceNodeVector())
						{
							cVec.Add(node.thisNode);
							rcmd.SetTarget(cVec);
						}
					}
				}
				// Runs outside the lock so Cancel can reach the command while it executes.
				ret = rcmd.Execute(this);
			}
			catch (ILrdCoreException) { } // E_CANCEL, E_ABORT
			catch (System.NullReferenceException) { }
			finally
			{ // memory db 更新終了
				lock (lockObj)
				{
					// The first item is true whenever Cancel was not called, even if Execute
					// returned false or threw.
					if (UIEnd != null) UIEnd(new Tuple<bool?, shared_ref<ILrdContentDB>>(!bCancel, db));
                    Dispose();
                }
			}
		}

		public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
					rcmd?.Dispose();
					rcmd = null;
					// Releases the node reference this operation holds.
					node?.SubRefNode();
					base.Dispose();
                }

                disposed = true;
            }
        }
        /// <summary>
        /// An ILrdCoreException from stopping the command is swallowed here.
        /// </summary>
        public void Cancel()
		{
			try
			{
				lock (lockObj)
				{
					if(rcmd != null) rcmd.Cancel();
					bCancel = true;
				}
			}
			catch (ILrdCoreException) { } // E_ABORT
		}
		public void SetOperaionName(string str)
        {
			opeName = str;
        }
        public string GetOperationName()
        {
			return opeName;
		}
		/* override */
		public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, UInt32 current, UInt32 total, UInt32 remainig_time, string msg)
		{ // 1 軒 progress がある度に call される
			try
			{
				// Listeners receive only a null tick, with no counts.
				if (UIUpdate != null) UIUpdate(null);
            }
			catch (System.NullReferenceException) { }
		}
	}
}
