/*
 * Exports one album's clips to a Final Cut Pro 7 XML file (an xmeml document, version 5). DoExport
 * shows a save dialog with a copy-all checkbox and a frame-rate combo, then stores the chosen path
 * and rate in fields. If there is nothing to copy it writes the XML at once; otherwise it queues a
 * copy command whose completion handler, CopyEndForXml, maps each original file to its copy and
 * then writes the XML. OutPutXMLFile queries the album's assets and builds a project, a bin and
 * clip elements through small Set* helpers, and only then saves the file. The path helpers turn
 * mapped network drive paths into UNC form through WMI, so the paths written into the XML name the
 * share.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Net;
using System.Xml;
using Days.QueuedCommand;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;
using System.Linq;

namespace Days.ClientApplication {
    /// <summary>Final CutProへのエクスポート</summary>
    class LrdFcpXmlExport {
        /// <summary>
        /// Copy-all flag. The constructor seeds it, it sets the checkbox's initial state, and the
        /// checkbox state replaces it once the dialog closes with OK. createCopyAssetList and
        /// OutPutXMLFile both read it.
        /// </summary>
        private bool bAllCopy;
        /// <summary>
        /// Album being exported. The constructor builds it as a new object from the caller's id
        /// value, so the Dispose in OutPutXMLFile acts on this object and not on the caller's.
        /// </summary>
        private LrdAlbumID ExportedCatalgId = null;
        /// <summary>
        /// Shared global data; it supplies the content database and, through its indexer, the copy
        /// queue.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// Display text of the chosen frame-rate item, set in DoExport and matched against resource
        /// strings in GetTypeTimebase.
        /// </summary>
        private string comboSelection = string.Empty;
        /// <summary>
        /// Output XML path as returned by GetNetworkPath, so a file saved on a mapped drive is
        /// stored in UNC form.
        /// </summary>
        private string stored_path = string.Empty;

        //-------------------------------------------------------------------------
        /// <summary>コンストラクタ</summary>
        //-------------------------------------------------------------------------
        internal LrdFcpXmlExport(LrdAlbumID id, bool bCopy) {
            this.bAllCopy = bCopy;
            // The id is rebuilt from its numeric value rather than kept by reference.
            this.ExportedCatalgId = new LrdAlbumID(id.id);
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// UNCパスか？
        /// </summary>
        //-------------------------------------------------------------------------
        private bool IsUnc(string path) {
            // The Uri constructor throws on null or on text it cannot parse as an absolute URI;
            // both cases count as not UNC.
            try {
                return (new Uri(path)).IsUnc;
            } catch (ArgumentNullException) {
            } catch (UriFormatException) {
            }
            return false;
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Driveの種類を返す
        /// </summary>
        //------------------------------------------------------------------------
        private DriveType GetDriveType(string path) {
            // A null path is answered here, before IsUnc or DriveInfo sees it.
            if (path == null) {
                return DriveType.Unknown;
            }
            // UNC paths are checked before DriveInfo, because DriveInfo works from drive roots and
            // does not describe a UNC share.
            if (this.IsUnc(path)) {
                return DriveType.Network;
            }
            try {
                // DriveInfo takes the drive from the path, so "Z:\clips\a.mov" reports the type of
                // drive Z; a mapped share reports Network. Paths it rejects fall through to
                // Unknown.
                return (new DriveInfo(path).DriveType);
            } catch (ArgumentNullException) {
            } catch (ArgumentException) {
            }
            return DriveType.Unknown;
        }

        //-------------------------------------------------------------------------
        private string GetDirectory(string path) {
            // Returns the containing folder, e.g. "D:\out\a.xml" gives "D:\out". When FileInfo has
            // no parent directory (a root path), the full name itself is returned.
            FileInfo info = new FileInfo(path);
            if (info.Directory == null) {
                return info.FullName;
            }
            return info.Directory.FullName;
        }

        //-------------------------------------------------------------------------
        private string GetRootPath(string path) {
            // Gives the volume root: "D:\" for a local file, or the share root for a UNC path. A
            // mapped network drive letter is replaced by the share name below.
            string rootpath = string.Empty;
            FileInfo info = new FileInfo(path);
            if (info.Directory == null) {
                rootpath = info.FullName;
            } else {
                rootpath = info.Directory.Root.FullName;
            }
            if (this.GetDriveType(path) == DriveType.Network && !this.IsUnc(path)) {
                // For a mapped network drive letter, the share root is taken from WMI instead of
                // the drive letter. path.Substring(0, 2) assumes the path starts with a letter and
                // a colon, e.g. "Z:".
                ManagementObject disk = new ManagementObject() { Path = new ManagementPath(string.Format("Win32_LogicalDisk='{0}'", path.Substring(0, 2))) };
                // Convert.ToString turns a missing ProviderName into an empty string rather than
                // null.
                rootpath = Convert.ToString(disk["ProviderName"]);
                // Releases the WMI object as soon as the share name has been read.
                disk.Dispose();
            }
            return rootpath;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// 指定したパスがあるマシンのホスト名（DNS名）を返す
        /// </summary>
        //-------------------------------------------------------------------------
        private string GetMachineName(string path) {
            // A mapped drive path is first rewritten to UNC so that the host can be read from it.
            string netPath = this.GetNetworkPath(path);
            if (this.IsUnc(netPath)) {
                // The search starts at index 2, past the leading "\\", so the host is the text up
                // to the next separator. For example, "\\host\media\a" gives "host".
                int index = netPath.IndexOf("\\", 2);
                if (index != -1) {
                    netPath = netPath.Substring(0, index);
                }
                // If no separator follows the host, as in "\\host", the whole text after "\\" is
                // returned.
                return netPath.Substring(2);
            }
            // Local and unresolved paths report this machine's own host name.
            return Dns.GetHostName(); //ローカルマシンのホスト名
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// ローカルパスなのか共有パスなのか識別してネットワークパスを返す
        /// </summary>
        //-------------------------------------------------------------------------
        private string GetNetworkPath(string path) {
            // Only mapped drive letters are rewritten; the check must exclude UNC paths, which
            // GetDriveType also reports as Network.
            if (this.GetDriveType(path) == DriveType.Network && !this.IsUnc(path)) { //ネットワークドライブなら、UNCパスに変更
                // For a mapped drive this is the WMI share name, e.g. "\\host\media".
                string drvpath = this.GetRootPath(path); //共有フォルダパス
                char dir = Path.DirectorySeparatorChar;
                // Substring(3) drops the "X:\" prefix and keeps the rest. For example,
                // "Z:\clips\a.mov" on share "\\host\media" becomes "\\host\media\clips\a.mov".
                return drvpath + dir + path.Substring(3);
            }
            // Local paths, paths that are already UNC and paths of unknown type are returned
            // unchanged.
            return path;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Export Command
        /// </summary>
        //-------------------------------------------------------------------------
        internal bool DoExport() {
            // Stays false when the dialog is cancelled and also when a copy is queued, because in
            // that case the XML is written later by CopyEndForXml and its outcome is not reported
            // here.
            bool result = false;

            // The id is disposed at the end of each output run, so this guard only covers a null
            // id.
            if (this.ExportedCatalgId == null) {
                // Without an album there is nothing to name the file after or to query, so no
                // dialog is shown.
                return false;
            }

            using (CommonSaveFileDialog dlg = new CommonSaveFileDialog()) { //保存ダイアログ
                // The album is opened here only to read its name for the default file name; it is
                // disposed when the dialog block ends.
                using (ILrdAssetAlbum album = this.GD.DB.GetAlbum(this.ExportedCatalgId) ) {
                    string name = album.GetName();
                    name = LrdGUIHelper.RemoveInvalidFileNameChars(name); // cannot use on Windows: \ / : * ? " < > |
                    // The checkbox starts in the state passed to the constructor; its value is
                    // read back after the dialog closes.
                    CommonFileDialogCheckBox chkAllCopy = new CommonFileDialogCheckBox(Resources.RES_v03_strCopyAllclip);
                    if (this.bAllCopy) {
                        chkAllCopy.IsChecked = true;
                    }

                    CommonFileDialogLabel lblFrameRate = new CommonFileDialogLabel();
                    lblFrameRate.Text = Resources.RES_v03_strOutputFramerate;

                    CommonFileDialogComboBox comboFrameRate = new CommonFileDialogComboBox();
                    // The order of this array is the order of the combo items, so the selected
                    // index later picks the matching string out of this same array.
                    string[] rates = {Resources.RES_v03_FrameRate_2398p,
                            Resources.RES_v03_FrameRate_24p,
                            Resources.RES_v03_FrameRate_25p,
                            Resources.RES_v03_FrameRate_2997p,
                            Resources.RES_v03_FrameRate_30p,
                            Resources.RES_v03_FrameRate_50i,
                            Resources.RES_v03_FrameRate_50p,
                            Resources.RES_v03_FrameRate_5994i,
                            Resources.RES_v03_FrameRate_5994p,
                            Resources.RES_v03_FrameRate_60p };
                    foreach (var r in rates) {
                        comboFrameRate.Items.Add(new CommonFileDialogComboBoxItem(r));
                    }
                    // Defaults to the first entry, which GetTypeTimebase maps to timebase 24 at
                    // 23.976 fps.
                    comboFrameRate.SelectedIndex = 0;

                    dlg.Controls.Add(chkAllCopy);
                    dlg.Controls.Add(lblFrameRate);
                    dlg.Controls.Add(comboFrameRate);
                    // The checkbox and combo are read after the dialog closes. The frame rate
                    // string is stored because OutPutXMLFile may run later from the copy-completed
                    // handler.
                    dlg.EnsureReadOnly = false;
                    dlg.RestoreDirectory = true;
                    // The album name, with characters that are invalid in file names removed, is
                    // the suggested file name.
                    dlg.DefaultFileName = name;
                    // The extension is added when the user types a name without one.
                    dlg.DefaultExtension = "xml";
                    dlg.Filters.Add(new CommonFileDialogFilter("Final Cut Pro 7 File", "*.xml"));
                    // On cancel nothing is copied or written, and the method returns false.
                    if (dlg.ShowDialog() == CommonFileDialogResult.Ok) {
                        //選択されたファイルを取得する
                        string fname = this.GetNetworkPath(dlg.FileName);
                        // This must be read before createCopyAssetList, which adds assets only
                        // when the flag is set.
                        this.bAllCopy = chkAllCopy.IsChecked;

                        //■Copyリストを取得する
                        var list = this.createCopyAssetList();

                        //■Copyキューに入れ込む
                        if (list.Count > 0) {
                            // Copies go into the folder that holds the XML file, which lets
                            // OutPutXMLFile write paths relative to that folder.
                            string outdir = this.GetDirectory(fname);
                            // The copy runs through the shared operation queue; its UIEnd event
                            // calls CopyEndForXml, which writes the XML once the copy ends.
                            var command = new LrdFileCopyClass(Resources.RES_strCopy, this.GD.DB, null);
                            command.SetStoreFolder(outdir);
                            command.UIEnd += new UIEndHander(this.CopyEndForXml);

                            (this.GD[LrdGlobalConst.CopyQueue] as LrdOperationTask).addOperation(command, list.ToArray()); //Operationに入れる
                        }

                        // The index is valid for rates because the combo was filled from that
                        // array in the same order.
                        this.comboSelection = rates[comboFrameRate.SelectedIndex];
                        // These fields must be set before the copy can finish, because
                        // CopyEndForXml reads them through OutPutXMLFile.
                        this.stored_path = fname;

                        // コピー事業がなければ、直接出力
                        if (list.Count == 0)  {
                            // No copy is pending, so the XML is written now with no copy map and
                            // points at the original media paths.
                            result = this.OutPutXMLFile(null); //XMLファイルを出力する
                        }
                    }
                }
            }
            // Returns the outcome of a direct write only.
            return result;
        }

        //---------------------------------------------------------------------
        /// <remarks>
        /// コピーが終了したらXMLファイルを作る
        /// </remarks>
        //---------------------------------------------------------------------
        private void CopyEndForXml(object sender, EventArgs e) {
            // Without a sender there is no copy result to read, and no XML is written.
            if (sender == null) {
                return;
            }

            // If the sender does not implement ILrdCopyExecuteResult, result is null and the next
            // line throws.
            ILrdCopyExecuteResult result = sender as ILrdCopyExecuteResult;
            // Count of copied entries; each index has a source URI and a destination URI.
            ulong numberOfFile = result.GetNumberOfFile();
            // Maps each original file path to its copied path. OutPutXMLFile looks up every clip
            // file by its original path in this map.
            Dictionary<string, string> outList = new Dictionary<string, string>();
            // Source and destination files are paired by position. This assumes each copied asset
            // lists its files in the same order on both sides. A duplicate source path would throw
            // on Add.
            for (uint i = 0; i < numberOfFile; i++) {
                // The destination is opened first; an entry whose destination cannot be resolved
                // is skipped, so its files are missing from the map.
                using (ILrdMediaAsset outSource = LrdMediaSourceResolver.CreateSource(result.GetToURI(i))) {
                    if (outSource == null) {
                        continue;
                    }
                    using (ILrdMediaSource src = outSource.Open()) {
                        using (ILrdAssetFileInfoVector outInfoList = src.GetAssetFileInfo()) {
                            // The source of the same index supplies the keys, i.e. the original
                            // paths as the database records them.
                            using (ILrdMediaAsset inSource = LrdMediaSourceResolver.CreateSource(result.GetFromURI(i))) {
                                using (ILrdMediaSource insrc = inSource.Open()) {
                                    using (ILrdAssetFileInfoVector inList = insrc.GetAssetFileInfo()) {
                                        int index = 0;
                                        foreach (var item in outInfoList) {
                                            // コピーされた件はこちら
                                            ILrdAssetFileInfo inFileInfo = inList[index];
                                            outList.Add(inFileInfo.GetPath(), item.GetPath());
                                            index ++;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // The return value is not used here; a failure is already reported by the message box
            // inside OutPutXMLFile.
            this.OutPutXMLFile(outList); //XMLファイルを出力する
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Copyリストを作る
        /// </summary>
        //-------------------------------------------------------------------------
        public List<LrdAssetID> createCopyAssetList() {
            // With copying on, this holds one id per asset that OutPutXMLFile will later export;
            // with copying off it stays empty.
            List<LrdAssetID> lstAssets = new List<LrdAssetID>();
            using (ILrdAssetAlbum album = this.GD.DB.GetAlbum(this.ExportedCatalgId)) {
                // Combined criteria: the album id AND ChangeNonDispCriteria(false). The two parts
                // are disposed as soon as the And result exists.
                ILrdAssetCriteria albumCri = null;

                try {
                    using (ILrdAssetCriteriaCreator cricrt = this.GD.DB.GetAssetCriteriaCreator()) {
                        using (ILrdAssetCriteria a = cricrt.AlbumID(this.ExportedCatalgId)) {
                            using (ILrdAssetCriteria d = LrdCreateCriteriaClass.ChangeNonDispCriteria(false)) {
                                albumCri = cricrt.And(a, d);
                            }
                        }
                    }
                    // Only assets in the Normal state are listed; OutPutXMLFile uses the same
                    // criteria and filter, so the copied set and the exported set agree.
                    using (ILrdAssetIDVector ids = this.GD.DB.GetAssetIDs(albumCri, ILrdContentDB.AssetStateFilter.Normal)) {
                        foreach (var id in ids) {
                            // With copying off, the list stays empty, which tells DoExport to
                            // write the XML immediately.
                            if (this.bAllCopy) {  //全クリップコピー
                                // A new id is built from each value, so the list does not hold the
                                // vector's own elements after the vector is disposed.
                                lstAssets.Add(new LrdAssetID(id.id));
                            }
                        }
                    }
                }
                finally {
                    // The combined criteria is created outside a using block, so it is disposed
                    // here even if the query throws.
                    if (albumCri != null)
                        albumCri.Dispose();
                }
            }

            // An empty list means either copying is off or the album has no matching assets; in
            // both cases DoExport writes the XML directly.
            return lstAssets;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// XMLファイルを作る
        /// </summary>
        //-------------------------------------------------------------------------
        private bool OutPutXMLFile(Dictionary<string, string> outList) {
            // Reads the state left by DoExport, which is set before any queued copy can end.
            string fname = this.stored_path;
            DriveType type = this.GetDriveType(fname); //ドライブの種類
            string root = this.GetRootPath(fname);
            // Folder of the XML file; copied paths under it are written as relative paths.
            string dname = this.GetDirectory(fname);
            string machine = this.GetMachineName(fname);

            // Local copies of the flag and the frame-rate text are used for the rest of the run.
            bool bCopyAll = this.bAllCopy;
            string selectedTimebase = this.comboSelection;

            bool bRet = false;
            string catName = string.Empty;

            // Only the exception types listed below are caught; any other propagates to the caller
            // after the finally block has run.
            try {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(dec);

                // With null public, system and internal subsets this writes a bare "<!DOCTYPE
                // xmeml>".
                XmlDocumentType root_dtd = doc.CreateDocumentType("xmeml", null, null, null);
                doc.AppendChild(root_dtd);

                XmlElement root_element = doc.CreateElement("xmeml");
                root_element.SetAttribute("version", "5");
                // The resulting tree is xmeml, then project, then children, then one bin named
                // after the album, then children, then one clip per asset file.
                XmlNode xmeml = doc.AppendChild(root_element);

                XmlElement project_element = doc.CreateElement("project");
                XmlNode project = xmeml.AppendChild(project_element);
                // The project gets a fixed name; the album name goes on the bin below.
                this.SetName(project, "Lansadex Catalog", doc);

                XmlNode children_01 = this.SetChildrenTag(project, doc);
                XmlElement bin_element = doc.CreateElement("bin");

                int projectCounter = 1;

                using (ILrdAssetAlbum album = this.GD.DB.GetAlbum(this.ExportedCatalgId)) {
                    string catalogName = album.GetName();
                    // The bin is appended inside the album block because its name comes from the
                    // album.
                    XmlNode binNode = children_01.AppendChild(bin_element);
                    this.SetName(binNode, catalogName, doc);
                    XmlNode bin = this.SetChildrenTag(binNode, doc);

                    // Same criteria and state filter as createCopyAssetList, so the copy map keys
                    // line up with the files listed here.
                    ILrdAssetCriteria albumCri = null;

                    using (ILrdAssetCriteriaCreator cricrt = this.GD.DB.GetAssetCriteriaCreator()) {
                        using (ILrdAssetCriteria a = cricrt.AlbumID(this.ExportedCatalgId)) {
                            using (ILrdAssetCriteria b = LrdCreateCriteriaClass.ChangeNonDispCriteria(false)) {
                                albumCri = cricrt.And(a, b);
                            }
                        }
                    }

                    // Only the keys matter; the value "0" is a placeholder.
                    Dictionary<string, string> dictAssetName = new Dictionary<string, string>(); //クリップ名の重複チェック

                    using (ILrdAssetIDVector ids = this.GD.DB.GetAssetIDs(albumCri, ILrdContentDB.AssetStateFilter.Normal)) {
                        // For each asset, the reader supplies name, frame rate, type, field order
                        // and clip type, and the asset supplies its file list.
                        foreach (LrdAssetID id in ids) {
                            using (ILrdAssetReader reader = this.GD.DB.GetAssetReader(id)) {
                                using (ILrdAsset asset = this.GD.DB.GetAsset(id)) {
                                    // The asset's own frame rate is only used by GetTypeTimebase
                                    // for its NTSC default; the selected rate decides the
                                    // timebase.
                                    using (CtsFraction fra = reader.GetFrameRate()) {
                                        LrdAssetType type1 = reader.GetAssetType();
                                        //パスをファイル名情報に変換する
                                        foreach (ILrdAssetFileInfo fInfo in asset.GetAssetFileInfo()) {
                                            string originalpath = fInfo.GetPath();

                                            // The bare file name after the last slash or backslash
                                            // becomes the id of the file element, e.g.
                                            // "D:\media\a.mov" gives "a.mov".
                                            string filename = originalpath.Split(new[] { '/', '\\' }).Last();
                                            // The asset name is used as the clip id, the clip and
                                            // clipitem name, and the master clip id.
                                            string fileName = reader.GetName();
                                            var field = reader.GetFieldOrder();
                                            // The tuple holds the NTSC flag, the integer timebase
                                            // and the exact frames per second.
                                            var timebase = this.GetTypeTimebase(fra, selectedTimebase, field, type1);
                                            double frameRate = timebase.Item3;
                                            // This is the fallback out point when the media cannot
                                            // be probed, or the clip is audio or not a Normal
                                            // clip: one past the timebase, so roughly one second
                                            // plus a frame.
                                            int outpoint = timebase.Item2 + 1;

                                            // 音声クリップの長さを決定する
                                            if (type1 != LrdAssetType.Audio) { // 音声以外
                                                // Only normal clips are probed for their length;
                                                // other clip types keep the fallback out point.
                                                if (reader.GetClipType() == LrdClipType.NormalClip) {
                                                    // The path is turned into a URI for the resolver; if
                                                    // no source is created, the null-conditional Open
                                                    // yields null and the fallback stays.
                                                    using (ILrdMediaAsset src = LrdMediaSourceResolver.CreateSource(DaysCore.ConvertFilePathToURI(originalpath))) {
                                                        // If the media cannot be opened, the clip is still
                                                        // written, with the fallback duration.
                                                        using (ILrdMediaSource inSrc = src?.Open()) {
                                                            switch (type1) {
                                                            case LrdAssetType.Movie:
                                                                using (ICtsVideoInfo vinfo = inSrc?.GetVideoInfo()) {
                                                                    if (vinfo != null) {
                                                                        // The frame count comes from the media itself and is
                                                                        // written as is, e.g. a 300-frame file gets duration
                                                                        // and out point 300 whatever rate was selected.
                                                                        outpoint = vinfo.GetTotalFrames();
                                                                    }
                                                                }
                                                                break;
                                                            case LrdAssetType.Audio:
                                                                using (ICtsAudioInfo aInfo = inSrc?.GetAudioInfo()) {
                                                                    if (aInfo != null) {
                                                                        // The duration in frames is samples ÷ rate × fps,
                                                                        // rounded up so the last partial frame is kept. For
                                                                        // example, 48,100 samples at 48,000 Hz and 25 fps
                                                                        // gives 25.05, which becomes 26.
                                                                        double size = (double)aInfo.GetTotalSamples() / ((double)aInfo.GetSamplesPerSec()) * frameRate;
                                                                        int intsize = (int)size;
                                                                        if (size == intsize) {
                                                                            outpoint = intsize;
                                                                        } else {
                                                                            outpoint = intsize + 1;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // The clip's duration is the out point worked out
                                            // above.
                                            XmlNode clip = this.SetClipInfo(bin, fileName, fileName, timebase.Item1, timebase.Item2, outpoint, doc);

                                            // A clip nests media, then audio or video by asset
                                            // type, then track, then one clipitem.
                                            XmlElement media_element = doc.CreateElement("media");
                                            XmlNode media = clip.AppendChild(media_element);
                                            XmlNode trackKind = null;
                                            if (type1 == LrdAssetType.Audio) {
                                                XmlElement t = doc.CreateElement("audio");
                                                trackKind = media.AppendChild(t);
                                            } else {
                                                XmlElement t = doc.CreateElement("video");
                                                trackKind = media.AppendChild(t);
                                            }

                                            XmlElement track_element = doc.CreateElement("track");
                                            XmlNode track = trackKind.AppendChild(track_element);

                                            // The clipitem receives, in order, name, in, out,
                                            // masterclipid, file and sourcetrack.
                                            XmlElement k = doc.CreateElement("clipitem");
                                            XmlNode clipitem = track.AppendChild(k);
                                            //継続キー
                                            string tempkey = reader.GetName();
                                            // If the asset name has already been used, the key
                                            // falls back to fileName. Both values come from
                                            // reader.GetName(), so a repeated name still comes out
                                            // unchanged.
                                            if (dictAssetName.ContainsKey(tempkey)) {
                                                tempkey = fileName;
                                            }
                                            // In point 0 and out point equal to the duration, so
                                            // each clip item spans the whole clip; its
                                            // masterclipid matches the clip's.
                                            this.SetClipItemInfo(clipitem, fileName, tempkey, 0, outpoint, doc);
                                            // Records the key so that a later clip with the same
                                            // name takes the fallback branch above.
                                            dictAssetName[tempkey] = "0";

                                            // An empty path yields an empty pathurl, and an empty
                                            // relative path means no relative attribute is
                                            // written.
                                            string path = string.Empty;
                                            string relative = string.Empty;
                                            // Relative paths are written only when the copy ran.
                                            // The absolute path then points at the copy, and the
                                            // relative one is computed against the XML file's
                                            // folder.
                                            if (bCopyAll && outList != null) {
                                                // A file missing from the copy map keeps an empty
                                                // path.
                                                if (outList.ContainsKey(originalpath)) {
                                                    path = outList[originalpath];
                                                    // This is a case-insensitive prefix test. The
                                                    // leftover separators are trimmed so that "./" joins
                                                    // cleanly. For example, "D:\out\x\a.mov" under
                                                    // "D:\out" becomes "./x/a.mov".
                                                    if (path.StartsWith(dname, true, null)) {
                                                        char[] ch = { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar };
                                                        relative = path.Remove(0, dname.Length);
                                                        relative = relative.TrimStart(ch);
                                                        relative = relative.Insert(0, "./");
                                                    }
                                                }
                                            } else {
                                                // Without a copy map the original file is
                                                // referenced; a mapped drive path becomes UNC so
                                                // that other machines can resolve it.
                                                path = this.GetNetworkPath(originalpath);
                                            }
                                            // The file element's id is the on-disk file name,
                                            // while its name is the asset name.
                                            this.SetFileInfo(clipitem, filename, fileName, path, timebase.Item1, timebase.Item2, outpoint, doc, relative);
                                            XmlElement sourcetrack = doc.CreateElement("sourcetrack");
                                            XmlNode sourcetrack01 = clipitem.AppendChild(sourcetrack);

                                            // The sourcetrack media type matches the track kind
                                            // chosen above.
                                            XmlNode mediatype = doc.CreateNode(XmlNodeType.Element, "mediatype", "");
                                            if (type1 == LrdAssetType.Audio) {
                                                mediatype.InnerText = "audio";
                                            } else {
                                                mediatype.InnerText = "video";
                                            }
                                            sourcetrack01.AppendChild(mediatype);
                                        }
                                        projectCounter++;
                                    }
                                }
                            }
                        }
                    }
                }
                // The file is written only after every clip has been added. Any caught exception
                // leaves no file and returns false.
                doc.Save(fname);
                // Set only after Save returns, so any exception leaves the result false.
                bRet = true;
            } catch (ILrdCoreException) {
                // Every caught type shows the same save error message.
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.FcpxmlSaveError, null, null);
            } catch (UnauthorizedAccessException) {
                // the user running the app doesn't have write access to the location
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.FcpxmlSaveError, null, null);
            } catch (NullReferenceException) {
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.FcpxmlSaveError, null, null);
            } catch (ApplicationException) {
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.FcpxmlSaveError, null, null);
            } catch (IOException) {
                //ディスク容量がない
                LrdCreateMessagebox.createMessagebox(LrdCreateMessage.FcpxmlSaveError, null, null);
            }
            finally {
                // The catalogue id is disposed after a single export, so this object cannot export
                // twice.
                if (this.ExportedCatalgId != null) {
                    // Runs on success and on failure alike, after the XML has been written or the
                    // error has been shown.
                    this.ExportedCatalgId.Dispose();
                }
            }
            // True only when the document was saved.
            return bRet;
        }

        /// <summary>
        /// Maps the combo text to the xmeml rate: the NTSC flag, the integer timebase written to
        /// the XML, and the exact fps used for frame counts.
        /// </summary>
        private Tuple<bool, int,  double> GetTypeTimebase(CtsFraction rate, string fr, CtsField field, LrdAssetType type) {
            bool ntsc = false;
            // A denominator that is not a multiple of 1000 marks the source as NTSC. For example,
            // 30000/1001 leaves 1. Every recognised selection below overrides this flag, so it
            // only survives when the combo text matches none of them.
            if (rate.nDenominator % 1000 > 0) {
                ntsc = true;
            }

            // These defaults of 30 timebase and 30.0 fps apply only if the selected text matches
            // no resource string.
            double frameRate = 30.0;
            int timebase = 30;

            // Plain string equality, so the combo items and these comparisons must use the same
            // resource strings.
            if (fr == Resources.RES_v03_FrameRate_2398p) {
                timebase = 24;
                frameRate = 23.976;
                ntsc = true;
            } else if (fr == Resources.RES_v03_FrameRate_24p) {
                timebase = 24;
                frameRate = 24.0;
                ntsc = false;
            } else if (fr == Resources.RES_v03_FrameRate_25p) {
                timebase = 25;
                frameRate = 25.0;
                ntsc = false;
            } else if (fr == Resources.RES_v03_FrameRate_2997p) {
                // xmeml pairs a rounded timebase with the NTSC flag, so 29.97 fps is written as
                // timebase 30 with ntsc set.
                timebase = 30;
                // 30000/1001 is written out in full, so frame counts computed from audio length
                // use the exact NTSC rate.
                frameRate = 29.97002997002997;
                ntsc = true;
            } else if (fr == Resources.RES_v03_FrameRate_30p) {
                timebase = 30;
                frameRate = 30.0;
                ntsc = false;
            } else if (fr == Resources.RES_v03_FrameRate_50i) {
                // The interlaced choices use their frame rate: 50i is 25 frames per second, and
                // 59.94i below is timebase 30 with ntsc set.
                timebase = 25;
                frameRate = 25.0;
                ntsc = false;
            } else if (fr == Resources.RES_v03_FrameRate_50p) {
                timebase = 50;
                frameRate = 50.0;
                ntsc = false;
            } else if (fr == Resources.RES_v03_FrameRate_5994i) {
                timebase = 30;
                frameRate = 29.97002997002997;
                ntsc = true;
            } else if (fr == Resources.RES_v03_FrameRate_5994p) {
                // 59.94p is timebase 60 with ntsc set; the exact value 60000/1001 is kept for
                // frame counts.
                timebase = 60;
                frameRate = 59.94005994005994;
                ntsc = true;
            } else if (fr == Resources.RES_v03_FrameRate_60p) {
                timebase = 60;
                frameRate = 60.0;
                ntsc = false;
            }

            // The field order passed in does not change the result; only the selected text and, by
            // default, the denominator do.
            return new Tuple<bool, int , double>(ntsc, timebase ,frameRate);
        }

        /// <summary>
        /// Turns a file path into the pathurl form used by the XML; an empty path stays empty.
        /// </summary>
        private string MakePathurl(string path) {
            if (string.IsNullOrEmpty(path)) {
                return string.Empty;
            }

            // Backslashes become forward slashes, e.g. "D:\out\a.mov" becomes "D:/out/a.mov".
            string url = path.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            DriveType type = this.GetDriveType(path);
            // A path whose drive type is Unknown gets no scheme prefix and only has its slashes
            // changed.
            if (type != DriveType.Unknown) {
                if (type == DriveType.Network) {
                    url = url.Insert(0, "file:");
                } else {
                    url = url.Insert(0, "file://localhost/");
                }
            }
            // The whole URL is escaped after the prefix is added, so spaces become %20 but the
            // slashes are kept.
            url = Uri.EscapeUriString(url);
            // Returns the escaped URL.
            return url;
        }

        /// <summary>
        /// Appends a file element holding a name, a pathurl with an optional relative attribute, a
        /// rate of ntsc and timebase, and a duration; returns the file element.
        /// </summary>
        private XmlNode SetFileInfo(XmlNode parent, string id, string fname, string uri, bool ntsc, int timebase, int duration, XmlDocument doc, string relative_path) {
            XmlElement file = doc.CreateElement("file");
            file.SetAttribute("id", id);
            XmlNode fileofxml = parent.AppendChild(file);
            this.SetName(fileofxml, fname, doc);

            XmlElement pathurl = doc.CreateElement("pathurl");
            // The absolute path, whether original, UNC or copied, becomes the element text.
            pathurl.InnerText = this.MakePathurl(uri);
            if (!string.IsNullOrEmpty(relative_path)) {
                // The relative path goes through the same conversion, so its separators become
                // forward slashes.
                relative_path = this.MakePathurl(relative_path);
                pathurl.SetAttribute("relative", relative_path);
            }

            fileofxml.AppendChild(pathurl);

            XmlElement rate = doc.CreateElement("rate");
            var rateforxml = fileofxml.AppendChild(rate);
            XmlNode ntscxml = doc.CreateNode(XmlNodeType.Element, "ntsc", "");
            // bool.ToString gives "True" or "False".
            ntscxml.InnerText = ntsc.ToString();
            rateforxml.AppendChild(ntscxml);

            XmlNode timebasexml = doc.CreateNode(XmlNodeType.Element, "timebase", "");
            // Timebase and duration are written as plain decimal integers.
            timebasexml.InnerText = timebase.ToString();
            rateforxml.AppendChild(timebasexml);

            XmlNode durationxml = doc.CreateNode(XmlNodeType.Element, "duration", "");
            durationxml.InnerText = duration.ToString();
            fileofxml.AppendChild(durationxml);

            return fileofxml;
        }

        /// <summary>
        /// Fills an existing clipitem instead of creating one: name, in, out, then masterclipid set
        /// from the id parameter.
        /// </summary>
        private XmlNode SetClipItemInfo(XmlNode parent, string id, string name, int iinpos, int outpos, XmlDocument doc) {
            this.SetName(parent, name, doc);

            XmlNode inpoint = doc.CreateNode(XmlNodeType.Element, "in", "");
            inpoint.InnerText = iinpos.ToString();
            parent.AppendChild(inpoint);

            XmlNode outpoint = doc.CreateNode(XmlNodeType.Element, "out", "");
            outpoint.InnerText = outpos.ToString();
            parent.AppendChild(outpoint);

            XmlNode mastercliouip = doc.CreateNode(XmlNodeType.Element, "masterclipid", "");
            mastercliouip.InnerText = id;

            // The masterclipid element is the last child, so its node is what gets returned, not
            // the parent.
            return parent.AppendChild(mastercliouip);
        }

        /// <summary>
        /// Returns the new children element so the caller can nest further elements under it.
        /// </summary>
        private XmlNode SetChildrenTag(XmlNode parent, XmlDocument doc) {
            XmlElement children = doc.CreateElement("children");
            return parent.AppendChild(children);
        }

        /// <summary>
        /// Setting InnerText stores the name as text, so characters such as "&amp;" or "&lt;" are
        /// escaped when the document is saved.
        /// </summary>
        private XmlNode SetName(XmlNode parent, string name, XmlDocument doc) {
            XmlNode nameForXML =  doc.CreateNode(XmlNodeType.Element, "name", "");
            nameForXML.InnerText = name;
            return parent.AppendChild(nameForXML);
        }

        /// <summary>
        /// Appends a clip with an id attribute, name, rate (ntsc and timebase), ismasterclip,
        /// masterclipid and duration, and returns the clip so that media can be added under it.
        /// </summary>
        private XmlNode SetClipInfo(XmlNode parent, string id, string name, bool ntsc, int timebase, int duration, XmlDocument doc) {
            XmlElement clip = doc.CreateElement("clip");
            clip.SetAttribute("id", id);
            XmlNode clipforxml = parent.AppendChild(clip);
            this.SetName(clipforxml, name, doc);

            XmlElement rate = doc.CreateElement("rate");
            var rateforxml =  clipforxml.AppendChild(rate);

            XmlNode ntscxml = doc.CreateNode(XmlNodeType.Element, "ntsc", "");
            // The NTSC flag comes out as "True" or "False", while ismasterclip below is the
            // literal "TRUE".
            ntscxml.InnerText = ntsc.ToString();
            rateforxml.AppendChild(ntscxml);

            XmlNode timebasexml = doc.CreateNode(XmlNodeType.Element, "timebase", "");
            timebasexml.InnerText = timebase.ToString();
            rateforxml.AppendChild(timebasexml);

            XmlNode ismasterclip = doc.CreateNode(XmlNodeType.Element, "ismasterclip", "");
            ismasterclip.InnerText = "TRUE";
            clipforxml.AppendChild(ismasterclip);

            XmlNode masterclipid = doc.CreateNode(XmlNodeType.Element, "masterclipid", "");
            // The master clip id is the clip name, which is the same value each clipitem writes as
            // its masterclipid.
            masterclipid.InnerText = name;
            clipforxml.AppendChild(masterclipid);

            XmlNode durationxml = doc.CreateNode(XmlNodeType.Element, "duration", "");
            durationxml.InnerText = duration.ToString();
            clipforxml.AppendChild(durationxml);

            return clipforxml;
        }
    }
}
