/*
 * Copies content from a device node, or from a list of file paths, into the asset store and then
 * reports the outcome. Do runs once on a worker thread. It reads its parameters from the UserInfo
 * dictionary, builds a transfer-and-register command under lockObj, and runs that command outside
 * the lock, so Cancel can stop it from another thread through the same lock. Progress arrives
 * through OnProgressChanged and is passed on to several UI events. When the run ends, results are
 * added back into UserInfo, and Do disposes the whole object itself.
 */
using Days;
using Days.QueuedCommand;
using Days.ClientApplication;
using Days.LrdUtility;
using Days.LrdConstant;
using Properties = Days.Properties;
using Days.JalveRio;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using static Days.QueuedCommand.LrddbRegisterFileCommand;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.QueuedCommand
{
	/// <summary>
	/// Copies content from a device node, or from listed file paths, and registers it in the asset
	/// store. Results are reported through balloons and added to the UserInfo dictionary.
	/// </summary>
	public class LrddbRegisterAndCopyStringUseCommand : ILrdMediaDeviceCommandProgressListener, ILrdOperation, ILrdOperationCopyHandler
	{
		/// <summary>
		/// UIUpdate gets the step label, the current count, the total and the remaining-time text.
		/// UIUpdate2 gets the same counts under the node display name.
		/// </summary>
		public event UIUpdateHandler UIUpdate;
		public event UIBeginHandler UIBegin;
		public event UIEndHander UIEnd;
		public event UIEndHander UIUpdate2;
		public event UIUpdateHandler2 UIUpdateForCheck;

		private LrdGlobalData GD = LrdGlobalData.GetInstance();
		private string stored_path = string.Empty;
		private string opeName = string.Empty;
		/// <summary>
		/// This command is created in Do and cancelled by Cancel. It is released in Dispose, and
		/// all three places take lockObj to reach it.
		/// </summary>
		private IGarsavelMediaDeviceTransferAndRegisterToAssetStoreCommand tcmd = null;
		private object lockObj = new object();
		private object UserInfo = null;
		/// <summary>
		/// Cancel sets this flag. Do checks it before setup, inside the lock, and before Execute,
		/// and uses it to choose the cancel balloon.
		/// </summary>
		private bool bCancel = false;
		private string nodeName = string.Empty;
		private string deviceURI = string.Empty;
		private string sDisplayName = string.Empty;
		private string deviceName = string.Empty;
		private string formatName = string.Empty;
		private TreeNode node = null;
		private ILrdContentDB db = null;
		private object? tag = null;

		internal bool disposed = false;
		/// <summary>
		/// This holds the last non-empty progress message, so that a repeated message can be
		/// recognised.
		/// </summary>
		private string? preMsg = null;

		public LrddbRegisterAndCopyStringUseCommand(string str, object info = null)
		{
			opeName = str;
			UserInfo = info;
			db = GD.DB;
			try
			{
				var dic = UserInfo as Dictionary<LrdCopyParamType, object>;
				if (dic != null)
				{
					if (dic.ContainsKey(LrdCopyParamType.Node))
					{
						// Only the device display name is read here. Any failure, including a
						// DestNode that is not a TreeNode, leaves deviceName empty.
						TreeNode? nn = dic[LrdCopyParamType.Node] as TreeNode;
						var d = nn.device;
						if(d != null)
						{
							using (var node = d.get.GetRootNode())
							{
								deviceName = node.GetDisplayName();
							}
                        }
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the URI of the device node under the Node entry, or null when UserInfo is not a
		/// parameter dictionary or has no Node entry.
		/// </summary>
		public string? GetOperationPath()
		{
			var dic = UserInfo as Dictionary<LrdCopyParamType, object>;
			if (dic != null)
			{
				if (dic.ContainsKey(LrdCopyParamType.Node))
				{
					TreeNode n = dic[LrdCopyParamType.Node] as TreeNode;
					return n.thisNode.GetURI();
				}
			}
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

		/// <summary>
		/// The command object is single-use, because the finally block always calls Dispose.
		/// </summary>
		public void Do(object? arg)
		{ // worker thread から呼ばれる
			node = arg as TreeNode;

			// A TreeNode argument sets node, and a string[] argument sets files.
			var files = arg as string[];
			bool ret = false;
			bool isNth_low = false;
			List<string> tags = new List<string>();
			ILrdMediaAssetVector assetSet = null;
			try
			{
				// When the operation was already cancelled, UIBegin is skipped, but UIEnd is still
				// raised from the outer finally.
				if (UIBegin != null && !bCancel) UIBegin(UserInfo);

				ILrdMediaDeviceNode pNode = null;
				ILrdStringVector copyFilePath = null;
				string comment = string.Empty;
				try
				{
					// These are the defaults when a key is missing: rating 0, no album, the folder
					// source, and an empty comment and bin ID.
					int rating = 0;
					LrdAlbumID albumID = null;
					bool format = false;
					
					string binID = string.Empty;
					var dic = UserInfo as Dictionary<LrdCopyParamType, object>;
					if (dic != null)
					{
						foreach (var pair in dic)
						{
							switch (pair.Key)
							{
								// The presence of Dirs switches to copying the listed paths from
								// the menu. Without it the whole node is copied, and only then
								// does the IsNth_low option apply.
								case LrdCopyParamType.Files:
									copyFilePath = pair.Value as ILrdStringVector;
									format = true;
									break;
								case LrdCopyParamType.Taglist:
									List<Tuple<LrdConstant.LrdImportTag, string>> items = pair.Value as List<Tuple<LrdConstant.LrdImportTag, string>>;
									if (items == null) break;
									foreach (var item in items)
									{
										if (item.Item1 == LrdConstant.LrdImportTag.Tags)
										{
											tags.Add(item.Item2);
										}
										else if (item.Item1 == LrdConstant.LrdImportTag.Favorites)
										{
											int r = 0;
											// When parsing fails, r stays 0, so a text such as
											// "abc" resets the rating to 0.
											int.TryParse(item.Item2, out r);
											rating = r;
										}
										else if (item.Item1 == LrdConstant.LrdImportTag.Comment)
										{
											comment = item.Item2;
										}
									}
									break;
								case LrdCopyParamType.Favorite:
									FavoriteItem favItem = pair.Value as FavoriteItem;
									if (favItem == null) break;
									rating = favItem.count;
									break;
								case LrdCopyParamType.Comment:
									break;
								case LrdCopyParamType.Catalog:
									albumID = pair.Value as LrdAlbumID;
									if (albumID == null) break;
									break;
								case LrdCopyParamType.IsNth_low:
									// This unboxes the value directly.
									isNth_low = (bool)pair.Value;
									break;
								case LrdCopyParamType.Node:
									object obj = null;
									dic.TryGetValue(LrdCopyParamType.Node, out obj);
									if (obj == null)
										break;
									var node = obj as TreeNode;
									if (node == null) break;
									// Besides pNode, this case sets the names used by the balloons
									// and progress events and the URI passed to UIUpdateForCheck.
									nodeName = node.thisNode.GetDisplayName();
									formatName = node.thisNode.GetFormatName();
									deviceURI = node.thisNode.GetURI();
									pNode = node.thisNode;
									sDisplayName = pNode.GetDisplayName();
									break;
								case LrdCopyParamType.TargetBin:
									object romVersionInfo = null;
									dic.TryGetValue(LrdCopyParamType.TargetBin, out romVersionInfo);
									if (romVersionInfo == null)
										break;
									binID = romVersionInfo as string;
									break;
							}
						}
					}
					// With no DestNode there is nothing to copy from, and the run ends without
					// Execute and without a result balloon.
					if (bCancel || pNode == null) return;
					// The command is set up under lockObj, so a concurrent Cancel sees either no
					// tcmd or one whose metadata and target are already set.
					lock (lockObj)
					{
						ILrdMediaDeviceCommand cmd = null;
                        try
						{
							// With a file list, the clip source is used and the target is the
							// asset set built from the paths. Otherwise the folder source is used
							// and the target is the node itself.
							if (format) cmd = pNode.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_TransferAndRegisterToAssetStore, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceClip);
							else cmd = pNode.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_TransferAndRegisterToAssetStore, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceFolder);
							// Returning here still runs both finally blocks, so the end balloon
							// logic, UIEnd and Dispose all happen.
							if (cmd == null) return;
							// tcmd is obtained from cmd, and cmd itself is disposed in the finally
							// block below once it is no longer needed.
							tcmd = DaysCore.QueryTransferAndRegisterToAssetStoreCommandInterface(cmd);
							using (IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter setter = tcmd.GetRegisterInfoSetter())
							{
								using (LrdAssetRegistrarMetadataForAssetStore metadata = new LrdAssetRegistrarMetadataForAssetStore())
								{
									metadata.comment = comment;
									metadata.rating = rating;
									metadata.tags = new ILrdStringVector(tags);
									metadata.binID = binID;
									setter.SetAssetMetadata(metadata);
									// The IsNth_low option is applied only to a whole-node copy.
									if (!format) setter.SetNodeOption(isNth_low);
								}
							}
							if(format)
							{
                                // assetSet stays alive through Execute and is released only at the
                                // very end of Do.
                                assetSet = LrdMediaSourceResolver.CreateSource(copyFilePath);
								tcmd.SetTarget(assetSet);
							}
							else
							{
								using (ILrdMediaDeviceNodeVector cVec = new ILrdMediaDeviceNodeVector())
								{
									cVec.Add(pNode);
									tcmd.SetTarget(cVec);
								}
							}
						}
						catch (System.NullReferenceException) { }
						catch (ILrdCoreException) { }
						finally
						{
							if (cmd != null) cmd.Dispose();
						}
					}
					// A Cancel that ran while the command was being built is caught here, before
					// the start balloon.
					if (bCancel) return;
					ShowBallon.show(LrdConstant.LrdBallonMessage.StartImport, nodeName);
					// Execute runs outside the lock, so Cancel can take lockObj and call
					// tcmd.Cancel while the transfer is running. Progress reaches
					// OnProgressChanged because this object is the listener.
					ret = tcmd.Execute(this);
				}
				finally
				{
					// The path vector is released whether Execute ran, returned early or threw.
					if (copyFilePath != null) copyFilePath.Dispose();
				}
				
			}
			catch (ILrdCoreException)
			{ // E_CANCEL, E_ABORT
			}
			finally
			{
				// When a tag object is set, Tagged is added to UserInfo, even on cancel or
				// failure.
				if (tag != null)
				{
					var d = UserInfo as Dictionary<LrdCopyParamType, object>;
					if (d != null) d.Add(LrdCopyParamType.Tagged, true);
				}
				// This collects the IDs of assets whose status is Update. Those IDs are stored in
				// UserInfo under the Update key.
				List<string> act = new List<string>();

				if (bCancel)
				{
					ShowBallon.show(LrdConstant.LrdBallonMessage.CancelImport, nodeName);
				}
				else
				{
					if (ret)
					{
						ILrdRegisterToAssetStoreResultsMap map = tcmd.GetRegisterResult();
						ulong totalCount = 0;
						// Unlike the file command, the total is the size of the result map.
						if (map != null)
							totalCount = (ulong)map.Count();
						// For example, a map with three entries, two CreateNewAsset and one
						// Update, gives the balloon (nodeName, 2, 3) and an Update list with one
						// ID.
						ulong successCount = 0;
						if (map != null)
						{
							foreach (var item in map)
							{
								ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus status = item.Value.GetResultStatus();
								if (status == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_CreateNewAsset)
									successCount++;
								else if (status == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_Update)
								{
									act.Add(item.Value.GetAssetID());
								}

							}
							// The dictionary is assumed here. If UserInfo is not one while there
							// are updates, this line throws.
							if (act.Count() > 0)
							{
								var d = UserInfo as Dictionary<LrdCopyParamType, object>;
								d.Add(LrdCopyParamType.Update, act);
							}
						}
						var msg = new Tuple<string, ulong, ulong>(nodeName, successCount, totalCount);
						ShowBallon.show(LrdConstant.LrdBallonMessage.FinishImport, msg);
					}

				}

				// UIEnd is raised on every path, after any Tagged and Update entries have been
				// added, so listeners see them.
				if (UIEnd != null) UIEnd(UserInfo);

                lock (lockObj)
                {
					// Releases tcmd under the lock before the source assets are disposed after it.
					Dispose();
                }

				if (assetSet != null)
				{
					// Each asset is disposed before the vector that holds it.
					foreach (var instance in assetSet) instance.Dispose();
					assetSet.Dispose();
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
            // The disposed flag makes a second Dispose call do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    tcmd?.Dispose();
                    tcmd = null;
                    base.Dispose();
                }

                disposed = true;
            }
        }
        /// <summary>
        /// Cancel may be called from another thread. Before tcmd exists, it only sets the flag,
        /// which Do checks at its next step.
        /// </summary>
        public void Cancel()
		{
			lock (lockObj)
			{
				if(tcmd != null) tcmd.Cancel();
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
		/* override */
		public override void OnProgressChanged(LrdMediaDeviceCommandProgressType type, UInt32 current, UInt32 total, UInt32 remainig_time, string msg)
		{
			try
			{
				string strTime = Days.LrdUtility.TimeUtil.GetEstimatedTimeFormat(remainig_time, Properties.Resources.RES_v10_strAbout);
				string tStr = string.Empty;
				// Import-phase progress is labelled with the copy text, and every other phase uses
				// the operation name.
				if (type == LrdMediaDeviceCommandProgressType.LrdMediaDeviceCommandProgressTypeImport) tStr = Properties.Resources.RES_strCopy;
				else tStr = opeName;
				if (UIUpdate != null) UIUpdate(new Tuple<string, UInt32, UInt32, string>(tStr, current, total, strTime));
				if (UIUpdate2 != null) UIUpdate2(new Tuple<string, UInt32, UInt32, string>(sDisplayName, current, total, strTime));
				// When current reaches total, listeners get the device URI and node name, for
				// example to refresh check marks.
				if (current == total)
				{
					// This also fires for a report of 0 out of 0, and the third tuple item is
					// always empty.
					if (UIUpdateForCheck != null && deviceURI != null) UIUpdateForCheck(new Tuple<string, string, string>(deviceURI, nodeName, ""));
				}
                
                // Consecutive duplicate messages are ignored, so each created asset clears its
                // check mark only once.
                if (!string.IsNullOrEmpty(msg) && preMsg != msg)
				{ // Priority で copy された file は、ここで show する。
					preMsg = msg;
                    LrdImportCheck.CreatedAsset_ForFolder_ClearCheckMark(msg);
                }

            }
			catch (System.NullReferenceException) { }


		}

	}
}
