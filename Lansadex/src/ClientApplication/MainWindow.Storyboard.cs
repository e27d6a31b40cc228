using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.QueuedCommand;

namespace Days.ClientApplication
{
    /// <summary>
    /// The storyboard open for editing (the video edit side bar in the editor tab), the sequence
    /// command and the export command.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ストーリーボード編集
        /// <summary>The storyboard open for editing (null: none) and the callback following its changes.</summary>
        private ILrdStoryboard editStoryboard = null;
        private StoryboardChangeCallback storyboardCallback = null;

        /// <summary>
        /// Opens the storyboard for editing (its side-bar entry chosen): its changes reach the list
        /// through StoryboardChangeCallback, the detail view of the editor tab lists its clips on
        /// the video edit side bar, and its id is the one the export and the transcoder read.
        /// </summary>
        internal void OpenStoryboard(GarsavelStoryboardID id)
        {
            var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
            if (mc == null || id == null || id.id == 0) return;
            CloseStoryboard();
            editStoryboard = mc.GetStoryboard(id);
            if (editStoryboard == null) return;
            // Made on the UI thread, whose scheduler the callback captures.
            storyboardCallback ??= new StoryboardChangeCallback(this);
            editStoryboard.RegisterCallback(storyboardCallback);
            GD[LrdGlobalConst.GD_LRD_STORYBOARD_ID] = new GarsavelStoryboardID(id.id);
            GD[LrdGlobalConst.CurrentSideBarItem] = LrdCurrentSideBar.VideoEdit;
            Checked_ImportBarHeight();
            // The editor's detail page already shown stays (UpdateViewMode keeps it): only its
            // list is filled again; a new page fills it when loaded (ViewLoaded_QueryData).
            bool samePage = uPage is LrdThumbnailDetailView && MWVM.ViewTabMode == LrdViewTabMode.Editor;
            UpdateViewMode(LrdViewMode.modeThumbnailDetail, LrdViewTabMode.Editor, true);
            if (samePage) ShowStoryboardClips();
        }

        /// <summary>
        /// Ends the editing (the editor tab left): the callback is unregistered, and the side bar,
        /// when still the video edit one, is all items again.
        /// </summary>
        internal void CloseStoryboard()
        {
            if (editStoryboard != null)
            {
                editStoryboard.UnregisterCallback(storyboardCallback);
                editStoryboard.Dispose();
                editStoryboard = null;
            }
            GD[LrdGlobalConst.GD_LRD_STORYBOARD_ID] = null;
            if (CurrentSideBarItem == LrdCurrentSideBar.VideoEdit) GD[LrdGlobalConst.CurrentSideBarItem] = LrdCurrentSideBar.All;
        }

        /// <summary>
        /// Lists the open storyboard's clips, each followed by its volume entry in the setting
        /// mode, as the callback's AddTask inserts them.
        /// </summary>
        private void ShowStoryboardClips()
        {
            if (GD.PL == null) return;
            GD.PL.Clear();
            if (editStoryboard == null) return;
            bool isIns = GetStoryboardSettingMode();
            using (var sid = editStoryboard.GetID())
            using (var clipIDs = editStoryboard.GetClipIDs())
            {
                foreach (var cid in clipIDs)
                {
                    using (var clip = editStoryboard.GetClip(cid))
                    using (var aid = clip.GetAssetID())
                    {
                        GD.PL.Add(new ImageFile(cid, aid, sid, GD.DB));
                        if (isIns) GD.PL.Add(new ImageFile(cid, clip.GetClipVolume()));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a storyboard (NMSG_DeleteStoryboardFromID: the transcoder's job for it finished
        /// and its window asked so); the one open for editing is closed first.
        /// </summary>
        private void DeleteStoryboardFromID(GarsavelStoryboardID id)
        {
            var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
            if (mc == null || id == null || id.id == 0) return;
            using (var open = editStoryboard?.GetID())
            {
                if (open?.id == id.id) UpdateViewMode((LrdViewMode)GD[LrdGlobalConst.CurrentView], LrdViewTabMode.asset, true);
            }
            mc.DeleteStoryboard(id);
            StoryboardItems.vm.DeleteItem(id.id);
        }
        #endregion

        #region シーケンス、エクスポート
        /// <summary>
        /// Registers the selected stills as one sequence, or (parameter "Cancel") splits the
        /// selected sequence back into its stills, on the register queue; the list is then shown
        /// again.
        /// </summary>
        private void Sequence_Command(object sender, ExecutedRoutedEventArgs e)
        {
            var ids = GetCurrentSelectedAssetIDs()?.Select(id => new LrdAssetID(id)).ToList();
            if (ids == null || ids.Count == 0 || !CurrentDataBase.IsValidDB) return;
            var db = CurrentDataBase.GetCurrentDB().get;
            UIEndHander end = (o, a) => { ProgressbarEnd(o, a); UpdateThumbnail.Update(); };
            if (e.Parameter as string == "Cancel")
            {
                var cancel = new CancelSequence(Properties.Resources.RES_v07_strCancelSequence, db);
                cancel.UIBegin += ProgressbarStart;
                cancel.UIEnd += end;
                tMange[LrdGlobalConst.RegisterQueue]?.addOperation(cancel, ids);
            }
            else
            {
                var create = new CreateSequence(Properties.Resources.RES_v07_strSetSequence, db);
                create.UIBegin += ProgressbarStart;
                create.UIEnd += end;
                tMange[LrdGlobalConst.RegisterQueue]?.addOperation(create, ids);
            }
        }

        /// <summary>
        /// The open storyboard exports (to a file, or with "Transcode" to the transcoder); else the
        /// album chosen in the side bar exports to a file.
        /// </summary>
        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = editStoryboard != null
                || (e.Parameter == null && GD[LrdGlobalConst.NowSelectedItemAlbumPane] is LrdAlbumID);
        }

        /// <summary>
        /// Exports the open storyboard: with "Transcode" through the send-to-transcoder window,
        /// else after the export pre-check to the XML file the save dialog names, on the register
        /// queue. Without one, the album chosen in the side bar goes to a Final Cut Pro 7 file.
        /// </summary>
        private void Export_Command(object sender, ExecutedRoutedEventArgs e)
        {
            if (editStoryboard == null)
            {
                if (GD[LrdGlobalConst.NowSelectedItemAlbumPane] is LrdAlbumID album)
                    new LrdFcpXmlExport(album, false).DoExport();
                return;
            }
            using (var sid = editStoryboard.GetID())
            {
                if (e.Parameter as string == "Transcode")
                {
                    var window = new SendToTranscoder() { Owner = this };
                    window.vm.storyboardID = new GarsavelStoryboardID(sid.id);
                    window.ShowDialog();
                    return;
                }
                if (!new LrdPreCheckExport().PreCheckExport(editStoryboard)) return;
                using (var dlg = new CommonSaveFileDialog())
                {
                    var chkAllCopy = new CommonFileDialogCheckBox(Properties.Resources.RES_v03_strCopyAllclip);
                    dlg.Controls.Add(chkAllCopy);
                    dlg.DefaultFileName = LrdGUIHelper.RemoveInvalidFileNameChars(editStoryboard.GetName());
                    dlg.DefaultExtension = "xml";
                    dlg.Filters.Add(new CommonFileDialogFilter("XML", "*.xml"));
                    if (dlg.ShowDialog(this) != CommonFileDialogResult.Ok) return;
                    var command = new ExportFCPXMLForStoryboard(Properties.Resources.RES_v112_strExportStoryboard,
                        new GarsavelStoryboardID(sid.id), chkAllCopy.IsChecked, dlg.FileName, GD.DB);
                    tMange[LrdGlobalConst.RegisterQueue]?.addOperation(command, new Dictionary<LrdCopyParamType, object>());
                }
            }
        }
        #endregion
    }
}
