/*
 * Registers media files or folders into an asset store as a queued operation, using the register
 * command of a target device node, with Do running the work on a worker thread. Do reads rating,
 * tags, comment, bin and target node from the UserInfo dictionary and resolves the given paths
 * into one asset vector. It then sets up and executes the command with itself as progress
 * listener, and turns the per-asset results into balloon messages and dictionary entries. Cancel
 * can arrive from another thread, and it shares lockObj with the command setup and disposal. Do
 * ends by raising UIEnd and disposing the instance, so each instance serves a single run.
 */
using System.IO;
using Days;
using Days.ClientApplication;
using Days.QueuedCommand;
using Days.LrdUtility;
using Days.LrdConstant;
using Properties = Days.Properties;
using Days.JalveRio;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using static Days.JalveRio.FolderTreeViewModel;

namespace Days.QueuedCommand
{
	public class LrddbRegisterFileCommand : ILrdMediaDeviceCommandProgressListener, ILrdOperation
	{
		public event UIUpdateHandler UIUpdate;
		public event UIBeginHandler UIBegin;
		public event UIEndHander UIEnd;

		private LrdGlobalData GD = LrdGlobalData.GetInstance();
		private string opeName = string.Empty;
		private object lockObj = new object();
		/// <summary>
		/// Register command built in Do under lockObj, so Cancel can forward to it once it exists;
		/// released in Dispose.
		/// </summary>
		private IGarsavelMediaDeviceRegisterToAssetStoreCommand? rcmd = null;
		private object? UserInfo = null;
		private ILrdContentDB? db = null;
		private TreeNode? node = null;
		private bool bCancel = false;
		/// <summary>
		/// Hash code of the target TreeNode, captured when the Node option is read.
		/// </summary>
		private int deviceHash = 0;
		/// <summary>
		/// Opaque caller value exchanged through SetObject/GetObject; starts as a fresh object
		/// rather than null.
		/// </summary>
		private object? tag = new object();

		internal bool disposed = false;

		public LrddbRegisterFileCommand(string str, object? info = null, ILrdContentDB? indb = null)
		{
			opeName = str;
			UserInfo = info;
			// Falls back to the global database when no database is passed.
			db = indb ?? GD.DB;
		}
		/// <summary>
		/// Yields the target node's URI only when UserInfo is a dictionary holding a TreeNode under
		/// Node; any other shape gives null.
		/// </summary>
		public string? GetOperationPath()
		{
			if (UserInfo is Dictionary<LrdCopyParamType, object> dic)
			{
				if (dic.ContainsKey(LrdCopyParamType.Node))
				{
					var n = dic[LrdCopyParamType.Node] as TreeNode;
					if (n == null) return null;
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

		public void Do(object? arg)
		{ // worker thread から呼ばれる
			// When arg is not a string array, files is null and the path list from the Files
			// option is used instead.
			var files = arg as string[];
			string[]? dirs = null;
			if(UIBegin != null) UIBegin(UserInfo);
			ShowBallon.show(LrdConstant.LrdBallonMessage.StartRegister);

			bool ret = false;
			ILrdMediaAssetVector vec = new ILrdMediaAssetVector();
			List<string> tags = new List<string>();
			try
			{
				int rating = 0;
				string comment = string.Empty;
				LrdAlbumID albumID = null;
				string binID = string.Empty;

				// Favorite and a Taglist Favorites entry both write rating, so whichever the
				// enumeration reaches last wins.
				var dic = UserInfo as Dictionary<LrdCopyParamType, object>;
				if (dic != null)
				{
					foreach (var pair in dic)
					{
						switch (pair.Key)
						{
							case LrdCopyParamType.Favorite:
								FavoriteItem favItem = pair.Value as FavoriteItem;
								if (favItem == null) break;
								rating = favItem.count;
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
										// Text that does not parse leaves r at 0, so the rating
										// becomes 0.
										int.TryParse(item.Item2, out r);
										rating = r;
									}
									else if (item.Item1 == LrdConstant.LrdImportTag.Comment)
									{
										comment = item.Item2;
									}
								}
								break;
							case LrdCopyParamType.Catalog:
								albumID = pair.Value as LrdAlbumID;
								if (albumID == null) break;
								break;
							case LrdCopyParamType.Files:
								dirs = pair.Value as string[];
								break;
							case LrdCopyParamType.Node:
								object obj = null;
								dic.TryGetValue(LrdCopyParamType.Node, out obj);
								if (obj == null)
									break;
								node = obj as TreeNode;
								if (node == null) break;
								deviceHash = node.GetHashCode();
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
				if (files != null)
				{
					foreach (string path in files)
					{
						try
						{
							// Failures on one path are swallowed so the remaining paths are still
							// tried, and a null source is skipped.
							using (ILrdMediaAsset asset = LrdMediaSourceResolver.CreateSource(path))
							{
								if(asset == null)
								{
									continue;
								}
								vec.Add(asset);
							}
						}
						catch
						{
						}

						// Returning here still runs the finally block, so UIEnd and disposal still
						// happen.
						if (bCancel) return ;
					}
				}
				else
				{ // folder
					if (dirs != null)
					{
						foreach (string str in dirs)
						{
							try
							{
								string uri = DaysCore.ConvertFilePathToURI(str);
								// Attributes are read from the plain path while resolution uses
								// the URI form; a directory expands into every source found under
								// it, and anything else resolves to one asset.
								FileAttributes attr = File.GetAttributes(str);
								if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
								{
									using (ILrdMediaAssetVector assetSet = LrdMediaSourceResolver.CreateSources(uri))
									{
										if (assetSet.Count == 0)
										{
											continue;
										}
										foreach (var item in assetSet)
											vec.Add(item);
									}
								}
								else
								{
									using (ILrdMediaAsset asset = LrdMediaSourceResolver.CreateSource(uri))
									{
										if (asset == null)
										{
											continue;
										}
										vec.Add(asset);
									}
								}
							}
							catch
							{
							}

							if (bCancel) return;
						}
					}
				}

				if (vec.Count > 0)
				{
					// Holding the lock means a Cancel either lands before this block and is caught
					// by the check, or waits until rcmd is set and then reaches the command.
					lock (lockObj)
					{
						if (bCancel) return;
						// The command comes from the node captured through the Node option.
						using (ILrdMediaDeviceCommand cmd = node.thisNode.GetCommand(LrdMediaDeviceCommandID.LrdMediaDeviceCommandID_RegisterToAssetStore, LrdMediaDeviceCommandSource.LrdMediaDeviceCommandSourceClip))
						{
							if (cmd == null) return;
							rcmd = DaysCore.QueryRegisterToAssetStoreCommandInterface(cmd);
							using (IGarsavelMediaDeviceCommandRegisterToAssetStoreInfoSetter setter = rcmd.GetRegisterInfoSetter())
							{
								using (LrdAssetRegistrarMetadataForAssetStore metadata = new LrdAssetRegistrarMetadataForAssetStore())
								{
									metadata.rating = rating;
									metadata.comment = comment;
									metadata.tags = new ILrdStringVector(tags);
									metadata.binID = binID;
									setter.SetAssetMetadata(metadata);
									setter.SetNodeOption(false);
								}
							}
							rcmd.SetTarget(vec);
						}
					}
					if (bCancel) return;
					// Execute runs outside the lock so Cancel can take lockObj and call
					// rcmd.Cancel during the run; progress comes back through OnProgressChanged.
					ret = rcmd.Execute(this);
				}

				if (bCancel) ShowBallon.show(LrdConstant.LrdBallonMessage.CancelRegister);
				else
				{
					if (ret)
					{
						ILrdRegisterToAssetStoreResultsMap map = rcmd.GetRegisterResult();
						ulong totalCount = 0;
						if (vec.Count > 0) totalCount = (ulong)vec.Count;
						ulong successCount = 0;
						ulong existCount = 0;
						ulong updateCount = 0;
						string first_ex_Msg = null;
						List<string> uMessages = new List<string>();
						List<string> eMessage = new List<string>();
						if (map != null)
						{
							// New assets only count as successes; for existing assets the IDs go
							// to eMessage and the first one is recorded under Exist; for updated
							// assets the IDs go to uMessages.
							foreach (var item in map)
							{
								ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus status = item.Value.GetResultStatus();
								if (status == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_CreateNewAsset)
									successCount++;
								else if (status == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_AlreadyExist) {
									existCount++;
                                    if (first_ex_Msg == null)
                                    {
                                        first_ex_Msg = item.Value.GetAssetID();
										var strDic = UserInfo as Dictionary<LrdCopyParamType, string>;
										if (strDic != null) strDic.Add(LrdCopyParamType.Exist, first_ex_Msg);
                                    }

									string tempstr = item.Value.GetAssetID();
                                    eMessage.Add(tempstr);
								}
								else if (status == ILrdRegisterToAssetStoreResult.LrdRegisterResultStatus.LrdRegisterResultStatus_Update)
								{
									uMessages.Add(item.Value.GetAssetID());
									updateCount++;
								}
							}
						}
						// Example: results of 2 existing and 1 new give updateCount 0 and
						// existCount 2, so the AlreadyExist balloon is shown even though one asset
						// was new; any update switches to the Finish balloon carrying updateCount.
						if (updateCount == 0 && existCount != 0)
                        {
                            dic.Add(LrdCopyParamType.BinErrorMessage, eMessage);
                            ShowBallon.show(LrdConstant.LrdBallonMessage.AlreadyExistRegister, null);
						}
						else
						{
							if (updateCount != 0)
								dic.Add(LrdCopyParamType.Update, uMessages);
							if (existCount != 0)
								dic.Add(LrdCopyParamType.BinErrorMessage, eMessage);

							ShowBallon.show(LrdConstant.LrdBallonMessage.FinishRegister, updateCount);
						}
					}
				}
			}
			catch (ILrdCoreException)
			{ // E_CANCEL, E_ABORT
			}
			finally
			{
				if(vec != null)
				{
					// Every collected asset is disposed before the vector that holds them.
					foreach (var v in vec) v.Dispose();
					vec.Dispose();
						vec = null;
				}

				if(UIEnd != null) UIEnd(UserInfo);
                // Disposing under the lock keeps a concurrent Cancel from using rcmd while it is
                // being released.
                lock (lockObj)
                {
					Dispose();
                }
               
            }
		}

		public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposed flag makes repeated calls no-ops, and rcmd is cleared so Cancel skips it
        /// afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    rcmd?.Dispose();
                    rcmd = null;
                    base.Dispose();
                }

                disposed = true;
            }
        }
        /// <summary>
        /// Sets the flag that Do checks between steps and stops the command if it has already been
        /// built.
        /// </summary>
        public void Cancel()
		{
			lock (lockObj){
				if(rcmd != null) rcmd.Cancel();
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

				if (UIUpdate != null) UIUpdate(new Tuple<string, UInt32, UInt32, string?>(opeName, current, total, strTime));
                if (!string.IsNullOrEmpty(msg))
					LrdImportCheck.CreatedAsset_ForFolder_ClearCheckMark(msg);
            }
			catch (System.NullReferenceException) { }
		}


	}
}
