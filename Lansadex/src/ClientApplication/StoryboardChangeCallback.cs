/*
 * Keeps the WPF client's views in step with storyboard edits reported through the
 * ILrdStoryboardCallbacks overrides OnExecuteCommand, OnChangeAsset and OnSave. OnExecuteCommand
 * reads the command type and routes it to private helpers. These helpers rebuild clip entries
 * through GD.PL, refresh trim sliders and duration texts in the thumbnail detail view, maintain
 * pmain's BGM list, or pass volume and fade values to pmain. Almost all UI work is marshalled
 * through Application.Current.Dispatcher, and storyboard and clip handles fetched from the media
 * controller are disposed by using blocks or finally clauses. The main window is held only weakly,
 * so handlers check that it still exists before touching it.
 */
using System.Collections.Generic;
using System.Linq;
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Tools;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Days.ClientApplication
{
    /// <summary>
    /// The class holds no storyboard data of its own. Its fields are the weak window reference, the
    /// global-data instance and a scheduler captured at construction. All list and view state it
    /// edits belongs to the window or to objects reached through GD, so a helper always re-reads
    /// that state rather than caching it between callbacks.
    /// </summary>
    public class StoryboardChangeCallback : ILrdStoryboardCallbacks
    {
        /// <summary>
        /// The reference is weak so that holding this callback does not by itself keep the main
        /// window alive. Handlers call TryGetTarget and return without doing anything once the
        /// window has been collected.
        /// </summary>
        private WeakReference<MainWindow> main;
        /// <summary>
        /// The global-data instance is read once when the object is created. The media controller,
        /// current side bar item, storyboard setting and main view model are looked up through its
        /// indexer, and GD.DB and GD.PL are used directly by the list-building helpers.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        /// <summary>
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when
        /// the constructing thread has no synchronization context, so this object must be created
        /// on the WPF UI thread. InsertTask later runs its inserts on that captured context.
        /// </summary>
        private TaskScheduler UIts = TaskScheduler.FromCurrentSynchronizationContext();

        /// <summary>
        /// The constructor only records the weak reference; the window is not touched until a
        /// callback arrives.
        /// </summary>
        public StoryboardChangeCallback(MainWindow m)
        {
            main = new WeakReference<MainWindow>(m);
        }

        // ここはスレッドが走る。
        private async void UpdateStoryboardInfo(System.UInt64 id)
        {
            // The whole refresh runs as one dispatcher operation because it writes to window view
            // models. The awaited DispatcherOperation completes once the delegate has run, but
            // this method is async void and cannot be awaited. Callers such as AddTask, DeleteClip
            // and the BGM helpers therefore only queue the refresh behind whatever they dispatched
            // earlier, and it runs after those operations at the same priority.
            await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64>(arg =>
            {
                MainWindow window = null;

                if (!main.TryGetTarget(out window))
                {
                    return;
                }

                // When no media controller is registered in global data, the refresh ends
                // silently, before the clip count or the duration is touched.
                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                if (mc == null) return;

                // 変更されたストーリーのクリップ数を再計算させてUIを更新
                window.MWVM.up.SetNubmerOfClipsFromStoryboardID(arg);

                // ここから、もう一度、たぶんストーリーの情報を取りに行って、UIを埋めるイベントを発生させる(これ、再取得処理を発生させているので、うぜえ)
                using (var id_ex = new GarsavelStoryboardID(arg))
                {
                    // The storyboard handle and its ID wrapper are disposed as their using blocks
                    // close, after the duration string has been read. Nothing from the storyboard
                    // outlives this delegate.
                    using (var story = mc.GetStoryboard(id_ex))
                    {
                        var duration = story.GetDurationString();
                        // The same duration string and storyboard ID go to the storyboard search
                        // view model and to pmain, so both displays show one value.
                        window.MWVM.stroyboardsearch.UpdateStoryboarDuration(duration, arg);
                        window.pmain.UpdateStoryboarDuration(duration, arg);
                    }
                }
            }), id);
        }

        /// <summary>
        /// Builds list entries for newly created clips on the calling thread, then inserts them
        /// through GD.PL on the UI thread and refreshes the storyboard's count and duration.
        /// insertId is handed unchanged to every InsertClip call. Callers pass 0 for plain adds,
        /// the source clip for duplicates, and FindNextClip's result for splits. Any exception
        /// before dispatch is swallowed, and in that case nothing is inserted.
        /// </summary>
        private async void AddTask(List<System.UInt64> clipId, System.UInt64 storyid, System.UInt64 insertId = 0)
        {
            bool isIns = false;
            MainWindow window = null;
            try
            {
                if (!main.TryGetTarget(out window))
                {
                    return;
                }
                // Settings mode is read once, before any entry is built. This keeps the list
                // layout and the stride used later in agreement even if the mode changes while the
                // work is queued.
                isIns = window.GetStoryboardSettingMode();
                // A storyboard ID of 0 ends the call after the mode is read but before the media
                // controller is looked up.
                if (storyid == 0)
                    return;

                var imgs = new List<ImageFile>();

                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                if (mc == null) return;

                using (var id_ex = new GarsavelStoryboardID(storyid))
                {
                    using (var story = mc.GetStoryboard(id_ex))
                    {
                        foreach (var id in clipId)
                        {

                            // The clip ID, clip and asset ID handles are each disposed per loop
                            // pass. The entries built from them are created while all three are
                            // still open.
                            using (var clip_id = new LrdClipID(id))
                            {
                                using (var clip = story.GetClip(clip_id))
                                {
                                    using (var aid = clip.GetAssetID())
                                    {
                                        // Each clip gets one entry built from its clip ID, asset
                                        // ID, storyboard ID and GD.DB. In settings mode, a second
                                        // entry built from the clip ID and its volume follows
                                        // directly after it. Example: clips A and B in settings
                                        // mode give [A, A-volume, B, B-volume]; otherwise they
                                        // give [A, B].
                                        imgs.Add(new ImageFile(
                                            clip_id,
                                            aid,
                                            id_ex,
                                            GD.DB
                                            ));
                                        if (isIns)
                                        {
                                            imgs.Add(new ImageFile(
                                                clip_id,
                                                clip.GetClipVolume()
                                                ));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The built list, storyboard ID, insert position and mode are passed as dispatcher
                // arguments rather than captured. The delegate therefore sees exactly the values
                // gathered on the calling thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action<List<ImageFile>, System.UInt64, System.UInt64, bool>(
                   (arg2, arg3, arg4, arg_mode) =>
                   {
                       // The stride matches the layout built above. With a stride of 2, only even
                       // indices are visited and the pair at i and i+1 is inserted together.
                       // Traced on [A, Av, B, Bv]: i=0 inserts A then Av, i=2 inserts B then Bv,
                       // and i=4 ends the loop.
                       int update_seed = 1;
                       if (arg_mode)
                           update_seed = 2;

                       for (int i = 0; i < arg2.Count(); i += update_seed)
                       {
                           GD.PL.InsertClip(
                               arg2[i],
                               arg4
                               );
                           // The bound check on i+1 keeps an odd-length list from being read past
                           // its end. The last single entry is still inserted by the call above.
                           if ((arg_mode) && arg2.Count() > (i + 1))
                           {
                               GD.PL.InsertClip(
                                  arg2[i + 1],
                                  arg4
                                  );
                           }
                       }

                       // The refresh is called after every entry is inserted, so the recalculated
                       // clip count includes them. It queues its own dispatcher operation rather
                       // than running inline.
                       UpdateStoryboardInfo(arg3);
                   }
                   ), imgs, storyid, insertId, isIns);
            }
            catch
            {

            }
        }

        /// <summary>
        /// This is the only helper here that returns a Task, so OnExecuteCommand can await it. The
        /// Task finishes once the dispatched removal has run, which JoinClip relies on before it
        /// adjusts the remaining clip's out point.
        /// </summary>
        private async System.Threading.Tasks.Task DeleteClip(List<System.UInt64> clipId, System.UInt64 storyid)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action<List<System.UInt64>>
                (arg =>
                {
                    MainWindow window = null;

                    if (!main.TryGetTarget(out window))
                    {
                        return;
                    }

                    IEnumerable<LrdClipID> Ids = arg.Select(p => new LrdClipID(p));
                    try
                    {
                        // Entries are first looked up by clip. More than 50 hits sets the flag
                        // passed to both RemoveRange calls: 51 matched entries pass true, and 50
                        // pass false.
                        var lstImg = GD.PL.FindClip(Ids);
                        bool IsMulti = false;

                        if (lstImg.Count() > 50)
                        {
                            IsMulti = true;
                        }
                        GD.PL.RemoveRange(lstImg.ToList(), IsMulti);

                        // Removed entries are disposed after RemoveRange has taken them out of the
                        // list.
                        foreach (var img in lstImg)
                        {
                            img.Dispose();
                        }

                        // When no clip entry matched, the method returns before looking for
                        // settings entries and before refreshing the storyboard info. The finally
                        // block still runs.
                        if (lstImg.Count() == 0)
                            return;

                        // A second lookup through FindClipSetting collects the other entries for
                        // the same IDs and removes them with the same flag. Finding none is not an
                        // error, and the refresh below still runs.
                        lstImg = GD.PL.FindClipSetting(Ids);

                        if (lstImg.Count() > 0)
                        {
                            GD.PL.RemoveRange(lstImg.ToList(), IsMulti);

                            foreach (var img in lstImg)
                            {
                                img.Dispose();
                            }
                        }
                        // The refresh is queued from inside this dispatcher operation, so it runs
                        // after both removals have finished.
                        UpdateStoryboardInfo(storyid);
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        // This runs on every exit from the try, including the early return when
                        // nothing matched and the swallowed exception.
                        if (Ids != null)
                        {
                            Ids.ForEach(p =>
                            {
                                p.Dispose();
                            });
                        }
                    }
                })
                , clipId);
        }
        /// <summary>
        /// Responds to a rolling trim by refreshing both the in point and the out point of one clip
        /// through SetInOutPoint. _bCall is false for network callbacks, and in that case the
        /// slider values are left alone while durations are still refreshed.
        /// </summary>
        private async void RollingPoint(System.UInt64 _cid, bool _bCall)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64, bool>((cid, bCall) =>
            {
                MainWindow window = null;

                if (!main.TryGetTarget(out window))
                {
                    return;
                }

                // uPage is cast with as, so detail is null when a different page is shown.
                LrdThumbnailDetailView detail = (window.uPage as LrdThumbnailDetailView);
                ImageFile _if = window.MWVM.GetPreviewImage();
                if (_if == null)
                    return;

                using (var id = new LrdClipID(cid))
                {
                    using (var clip = _if.Storyboard.GetClip(id))
                    {
                        // The clip's list entry is looked up to reach its generated ListViewItem
                        // and the trim slider inside it. The slider's current low value is then
                        // compared with the clip's new in point.
                        var lstImg = GD.PL.FindClip(
                            new List<LrdClipID>()
                        { id });
                        ListViewItem list_item = detail.DetailView.ItemContainerGenerator.ContainerFromItem(lstImg.FirstObject()) as ListViewItem;
                        ThumbnailTrimSlider slider =
                            VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(list_item);
                        // The order of the two updates follows this comparison. If the slider's
                        // low value is below the clip's actual in point, the out point is set
                        // first; otherwise the in point is set first. Example: a slider at 100
                        // with the clip's in at 120 queues out then in, while a slider at 130
                        // queues in then out. Both calls queue at the same priority and run in
                        // that order after this delegate returns.
                        if (slider.LowValue < clip.GetClipActualIn())
                        {
                            SetInOutPoint(cid, false, bCall);
                            SetInOutPoint(cid, true, bCall);
                        }
                        else
                        {
                            SetInOutPoint(cid, true, bCall);
                            SetInOutPoint(cid, false, bCall);
                        }
                    }
                }
            }), _cid, _bCall);
        }

        /// <summary>
        /// Copies one trim point of a clip from the storyboard into its slider: the in point when
        /// _InOut is true, the out point when false. It then refreshes the clip's and the
        /// storyboard's duration text. _bCall false skips the slider write but still refreshes
        /// durations. _IsMovePlayer false holds the slider's IsPlaying flag during the write;
        /// SplitClip uses this.
        /// </summary>
        private async void SetInOutPoint(System.UInt64 _cid, bool _InOut, bool _bCall, bool _IsMovePlayer = true)
        {

            await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64, bool, bool, bool>((cid, InOut, bCall, IsMovePlayer) =>
            {
                // slider is declared outside the try so the finally block can reset its flag after
                // any exit.
                ThumbnailTrimSlider slider = null;
                try
                {
                    MainWindow window = null;

                    if (!main.TryGetTarget(out window))
                    {
                        return;
                    }

                    LrdThumbnailDetailView detail = (window.uPage as LrdThumbnailDetailView);
                    ImageFile _if = window.MWVM.GetPreviewImage();
                    if (_if == null)
                        return;

                    using (var id = new LrdClipID(cid))
                    {
                        using (var clip = _if.Storyboard.GetClip(id))
                        {
                            var lstImg = GD.PL.FindClip(
                                    new List<LrdClipID>()
                                    { id });

                            // ContainerFromItem returns null for an entry with no generated
                            // container, for example one scrolled out of a virtualized list. When
                            // no slider is found, the method returns before any duration text is
                            // refreshed.
                            ListViewItem list_item = detail.DetailView.ItemContainerGenerator.ContainerFromItem(lstImg.FirstObject()) as ListViewItem;

                            slider =
                                VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(list_item);

                            if (slider == null)
                                return;

                            // bCallback is raised before the slider values are written and cleared
                            // in finally. It stays set only while this delegate changes the
                            // slider, even when an exception interrupts it.
                            slider.bCallback = true;

                            if (bCall)
                            {
                                // With IsMovePlayer false, IsPlaying is true across the write and
                                // reset afterwards. With IsMovePlayer true, IsPlaying is still
                                // forced to false after the write.
                                if (!IsMovePlayer)
                                    slider.IsPlaying = true;

                                if (InOut)
                                {
                                    // Values are assigned only when they differ, so an unchanged
                                    // point causes no property change on the slider.
                                    if (slider.LowValue != clip.GetClipActualIn())
                                    {
                                        slider.LowValue = clip.GetClipActualIn();
                                    }
                                }
                                else
                                {
                                    if (slider.HiValue != clip.GetClipActualOut())
                                        slider.HiValue = clip.GetClipActualOut();
                                }

                                slider.IsPlaying = false;
                            }

                            // The clip's duration text is refreshed on its first matching list
                            // entry, whether or not the slider was written.
                            lstImg.FirstObject().editItem.ClipDuration = clip.GetDurationString();
                        }
                    }

                    // The storyboard duration is read after the clip handle is disposed. The
                    // storyboard itself comes from the preview entry and is not disposed here.
                    var duration = _if.Storyboard.GetDurationString();
                    window.MWVM.stroyboardsearch.UpdateStoryboarDuration(duration, _if.StoryboardID);
                    window.pmain.UpdateStoryboarDuration(duration, _if.StoryboardID);
                }
                catch (NullReferenceException)
                {
                }
                catch (ILrdCoreException)
                {
                }
                catch
                {
                }
                finally
                {
                    if (slider != null)
                        slider.bCallback = false;
                }
            }), _cid, _InOut, _bCall, _IsMovePlayer);
        }

        /// <summary>
        /// This is the batch form of SetInOutPoint, used for SetClipsIn and SetClipsOut. The IDs
        /// are resolved to list entries on the calling thread before dispatch, and the ID wrappers
        /// are disposed in finally. A failed lookup leaves lstImgs empty, so the UI step then
        /// changes nothing except the storyboard duration.
        /// </summary>
        private async void SetInOutPoints(System.UInt64[] _cid, bool _InOut, bool _bCall)
        {
            var ids = new List<LrdClipID>();
            var lstImgs = new List<ImageFile>();
            try
            {
                foreach (var id in _cid)
                {
                    ids.Add(new LrdClipID(id));
                }
                lstImgs = GD.PL.FindClip(ids);
            }
            catch { }
            finally
            {
                foreach (var id in ids)
                {
                    id.Dispose();
                }
            }

            // Only the flags and the resolved entries cross to the UI thread. The raw IDs and
            // their wrappers are no longer needed there.
            await Application.Current.Dispatcher.BeginInvoke(new Action<bool, bool, List<ImageFile>>((InOut, bCall, ifiles) =>
            {
                ThumbnailTrimSlider slider = null;

                try
                {
                    MainWindow window = null;

                    if (!main.TryGetTarget(out window))
                    {
                        return;
                    }

                    LrdThumbnailDetailView detail = (window.uPage as LrdThumbnailDetailView);
                    ImageFile _if = window.MWVM.GetPreviewImage();
                    if (_if == null)
                        return;

                    // Only entries in the detail view's viewed list are visited, each matched to a
                    // resolved entry by ClipID. Requested clips outside that list get neither a
                    // slider update nor new duration text. Example: with clips 5 and 9 requested
                    // and only 5 viewed, only 5 is updated.
                    foreach (var ifile_tmp in detail.GetViewedList())
                    {
                        var ifile = ifiles.FirstOrDefault(vi => { return (ifile_tmp.Content as ImageFile).ClipID == vi.ClipID; });
                        if (ifile == null)
                            continue;

                        using (var id = new LrdClipID(ifile.ClipID))
                        {
                            using (var clip = _if.Storyboard.GetClip(id))
                            {
                                // A missing container or slider skips just that clip and moves on.
                                // SetInOutPoint, by contrast, returns.
                                DependencyObject list_item = detail.DetailView.ItemContainerGenerator.ContainerFromItem(ifile);
                                if (list_item == null)
                                    continue;
                                slider =
                                    VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(list_item);
                                if (slider == null)
                                    continue;

                                slider.bCallback = true;

                                // The inner try confines a failure in one slider's write to that
                                // clip. Its finally resets bCallback before the next clip's slider
                                // is fetched.
                                try
                                {
                                    if (bCall)
                                    {

                                        if (InOut)
                                        {
                                            if (slider.LowValue != clip.GetClipActualIn())
                                            {
                                                slider.LowValue = clip.GetClipActualIn();
                                            }
                                        }
                                        else
                                        {
                                            if (slider.HiValue != clip.GetClipActualOut())
                                                slider.HiValue = clip.GetClipActualOut();
                                        }
                                    }
                                }
                                catch { }
                                finally
                                {
                                    if (slider != null)
                                        slider.bCallback = false;
                                }

                                // The duration text is updated even when bCall is false or the
                                // slider write failed.
                                ifile.editItem.ClipDuration = clip.GetDurationString();
                            }
                        }
                    }

                    // The storyboard duration is pushed once after all clips, not once per clip.
                    var duration = _if.Storyboard.GetDurationString();
                    window.MWVM.stroyboardsearch.UpdateStoryboarDuration(duration, _if.StoryboardID);
                    window.pmain.UpdateStoryboarDuration(duration, _if.StoryboardID);
                }
                catch (NullReferenceException)
                {
                }
                catch (ILrdCoreException)
                {
                }
                catch
                {
                }
            }), _InOut, _bCall, lstImgs);
        }

        /// <summary>
        /// Replays clip moves in the list through LrdMenuCommand.moveItemInList. Each tuple is
        /// (moved clip, destination clip). Lookups run on the calling thread and every move is
        /// awaited, so moves apply in tuple order and each sees the list left by the previous one.
        /// </summary>
        private async void MoveClip(List<Tuple<System.UInt64, System.UInt64>> ids)
        {
            // One command object is reused for every move and is also passed to moveItemInList as
            // its own command argument.
            var cmd = new LrdMenuCommand();
            MainWindow mainWindow = null;

            if (!main.TryGetTarget(out mainWindow))
            {
                return;
            }
            // Before any move, the detail view's bMoveItem is set and the current list box
            // selection is cleared on the UI thread.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var det = mainWindow.uPage as LrdThumbnailDetailView;
                if (det != null)
                    det.bMoveItem = true;
                mainWindow.GetCurrentListBox().SelectedItem = null;
            }));
            foreach (var id in ids)
            {
                // FindClipSet yields a pair of entries for the moved clip. Both are moved together
                // relative to the single destination entry.
                var to_img = GD.PL.FindClip(id.Item2);
                var move_img = GD.PL.FindClipSet(id.Item1);
                await Application.Current.Dispatcher.BeginInvoke(new Action<Tuple<ImageFile, ImageFile>, ImageFile>((_target, _to) =>
                {
                    cmd.moveItemInList(new List<ImageFile>() { _target.Item1, _target.Item2, }, _to, cmd, mainWindow);
                }), move_img, to_img);
            }
        }

        /// <summary>
        /// Rebuilds list entries for restored clips. Each tuple is (clip ID, position ID), and the
        /// position ID goes to both InsertClip calls for that clip. The method itself is
        /// synchronous. Every clip's insert is queued on the dispatcher from within the ForEach,
        /// and the storyboard refresh is queued after all of them.
        /// </summary>
        private void AddClipTask(List<Tuple<System.UInt64, System.UInt64>> ids, System.UInt64 storyid)
        {
            MainWindow window = null;

            if (!main.TryGetTarget(out window))
            {
                return;
            }
            try
            {
                // The tuple only repackages the two arguments; sid and clips are the same values
                // that were passed in.
                var tu = new Tuple<List<Tuple<System.UInt64, System.UInt64>>, System.UInt64>(ids, storyid);

                var sid = tu.Item2;
                var clips = tu.Item1;

                // A storyboard ID of 0 returns before the media controller is read.
                if (sid == 0)
                    return;

                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                if (mc == null) return;

                using (var id_ex = new GarsavelStoryboardID(sid))
                {
                    // The storyboard handle is not in a using block. The finally below disposes it
                    // once ForEach has returned.
                    var story = mc.GetStoryboard(id_ex);
                    try
                    {
                        // Each async lambda runs synchronously up to its first await, and the
                        // BeginInvoke arguments are evaluated before that point. Both entries and
                        // the clip's volume are therefore read while the clip, asset ID and
                        // storyboard handles are still open.
                        clips.ForEach(async p =>
                        {
                            using (var cid = new LrdClipID(p.Item1))
                            {
                                using (var clip = story.GetClip(cid))
                                {
                                    using (var aid = clip.GetAssetID())
                                    {
                                        await Application.Current.Dispatcher.BeginInvoke(new Action<Tuple<ImageFile, ImageFile, System.UInt64>>(arg2 =>
                                        {
                                            // The main entry is inserted before the window is
                                            // checked, so it is added even after the window has
                                            // gone. Only the second entry depends on the window.
                                            GD.PL.InsertClip(arg2.Item1, arg2.Item3);
                                            MainWindow currentWindow = null;

                                            if (!main.TryGetTarget(out currentWindow))
                                            {
                                                return;
                                            }

                                            // Settings mode is read when each queued insert runs,
                                            // not when the command arrived. The second entry
                                            // therefore follows the mode at that moment.
                                            if (currentWindow.GetStoryboardSettingMode())
                                            {
                                                GD.PL.InsertClip(arg2.Item2, arg2.Item3);
                                            }
                                        }),
                                        new Tuple<ImageFile, ImageFile, System.UInt64>(
                                            new ImageFile(
                                                p.Item1,
                                                aid.id,
                                                sid,
                                                GD.DB
                                                ),
                                                new ImageFile(
                                                cid,
                                                clip.GetClipVolume()
                                                ),
                                                p.Item2
                                                )
                                        );
                                    }
                                }
                            }
                        });
                    }
                    finally
                    {
                        if (story != null)
                        {
                            story.Dispose();
                        }
                    }
                }

                // The refresh is queued after every clip insert has been queued, so at equal
                // priority it runs after them.
                UpdateStoryboardInfo(storyid);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds list entries for inserted assets or clips and chains their positions. The IDs are
        /// walked in reverse, and each clip is inserted relative to the one processed just before
        /// it. For IDs [a, b, c] and position X, c goes in at X, b at c, and a at b. The inserts
        /// run as tasks on the scheduler captured at construction.
        /// </summary>
        private void InsertTask(System.UInt64[] ids, System.UInt64 insertpos, System.UInt64 storyid)
        {
            MainWindow window = null;

            if (!main.TryGetTarget(out window))
            {
                return;
            }

            try
            {
                if (storyid == 0)
                    return;

                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                // A missing media controller or an empty ID array ends the call without a
                // storyboard refresh.
                if (mc == null || ids.Count() == 0) return;

                var posID = insertpos;

                using (var id_ex = new GarsavelStoryboardID(storyid))
                {
                    var story = mc.GetStoryboard(id_ex);
                    try
                    {
                        ids.Reverse().ForEach(async p =>
                        {
                            using (var cid = new LrdClipID(p))
                            {
                                using (var clip = story.GetClip(cid))
                                {
                                    using (var aid = clip.GetAssetID())
                                    {
                                        var tu = new Tuple<ImageFile, ImageFile, System.UInt64>
                                            (new ImageFile(
                                                p,
                                                aid.id,
                                                storyid,
                                                GD.DB
                                            ),
                                                new ImageFile(
                                                cid,
                                                clip.GetClipVolume()
                                                ),
                                            posID
                                            );
                                        // posID advances only after the tuple has captured the
                                        // previous value. This is what produces the chain of
                                        // positions described above.
                                        posID = p;
                                        // StartNew with UIts runs the insert on the constructing
                                        // thread's synchronization context. The tuple travels as
                                        // the state object, so the task does not read the changing
                                        // posID.
                                        await Task.Factory.StartNew((arg) =>
                                        {
                                            var _tu = arg as Tuple<ImageFile, ImageFile, System.UInt64>;
                                            // The main entry is inserted even if the window has
                                            // gone; the window check below gates only the
                                            // settings-mode entry.
                                            GD.PL.InsertClip(_tu.Item1, _tu.Item3);
                                            MainWindow currentWindow = null;

                                            if (!main.TryGetTarget(out currentWindow))
                                            {
                                                return;
                                            }

                                            if (currentWindow.GetStoryboardSettingMode())
                                            {
                                                GD.PL.InsertClip(_tu.Item2, _tu.Item3);
                                            }
                                        }, tu, System.Threading.CancellationToken.None, TaskCreationOptions.None, UIts);
                                    }
                                }
                            }
                        });
                    }
                    finally
                    {
                        if (story != null)
                        {
                            story.Dispose();
                        }
                    }
                }
                // Count and duration are refreshed once for the whole insert, not once per clip.
                UpdateStoryboardInfo(storyid);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Handles sequence-settings and timecode-mode changes. It re-evaluates each generated
        /// slider, then re-reads the storyboard's preset name, drop-frame flag and duration.
        /// Finally it rewrites the duration texts of each list entry whose mediaType is not VIDEO.
        /// All failures are swallowed by the outer and inner catches.
        /// </summary>
        private async void ChangeSettings(System.UInt64 storyid)
        {
            try
            {
                MainWindow window = null;

                if (!main.TryGetTarget(out window))
                {
                    return;
                }
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        LrdThumbnailDetailView detail = (window.uPage as LrdThumbnailDetailView);
                        // The loop returns at the first item with no container or slider, so items
                        // after it keep their current slider values.
                        foreach (object obj in detail.DetailView.Items)
                        {
                            ListViewItem list_item = detail.DetailView.ItemContainerGenerator.ContainerFromItem(obj) as ListViewItem;
                            if (list_item == null)
                                return;
                            ThumbnailTrimSlider slider = VirtualTreeTools.FindVisualChild<ThumbnailTrimSlider>(list_item);
                            if (slider == null)
                                return;
                            slider.UpdateClipSliderValue(false);
                        }
                    }
                    catch { }
                }));
                // mc is not null-checked here. A missing controller raises in GetStoryboard, and
                // the outer catch ends the method after the slider pass.
                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                using (var preManger = DaysCore.CreatePresetManager())
                {
                    using (var sid = new GarsavelStoryboardID(storyid))
                    {
                        using (var st = mc.GetStoryboard(sid))
                        {
                            using (var Presets = preManger.GetPresets(st))
                            {
                                // The current storyboard index selects the preset by position and
                                // is cast to int for ElementAt. ElementAt throws when the index is
                                // past the last preset, which ends the method through the outer
                                // catch before any view is updated.
                                var index = preManger.GetCurrentStoryboardIndex();
                                string pre_set_name = Presets.ElementAt((int)index).GetItemName();
                                window.MWVM.stroyboardsearch.UpdateStoryboarPreset(pre_set_name, storyid);
                                window.pmain.UpdateStoryboardSettings(pre_set_name);
                                window.pmain.InitExportCodec();
                                    // The shared storyboard setting object, when present, receives
                                    // the preset name and the storyboard's drop-frame flag.
                                    var ss = GD[LrdGlobalConst.StoryboardSetting] as StoryboardSetting;
                                    if (ss != null)
                                    {
                                        ss.PresetName = pre_set_name;
                                        ss.lastDropFrame = st.GetIsDropFrame();
                                    }

                                var duration = st.GetDurationString();
                                // The ID comes from the fetched storyboard, not from the argument,
                                // though both refer to the same storyboard.
                                window.MWVM.stroyboardsearch.UpdateStoryboarDuration(duration, st.GetID().id);
                                window.pmain.UpdateStoryboarDuration(duration, st.GetID().id);


                                // ToArray takes a snapshot, so the loop is unaffected by list
                                // changes made during the awaited dispatcher calls. Entries whose
                                // mediaType is VIDEO are skipped.
                                foreach (var p in GD.PL.ToArray())
                                {
                                    if (p.mediaType == MediaType.VIDEO)
                                        continue;

                                    using (var cid = new LrdClipID(p.editItem.IntID_anythread))
                                    {
                                        // The clip handle is handed to the dispatched delegate
                                        // rather than disposed in this scope. Awaiting each
                                        // dispatch means at most one such handle is waiting at a
                                        // time.
                                        ILrdClip clip = st.GetClip(cid);
                                        // 終わったら破棄も忘れずに
                                        await Application.Current.Dispatcher.BeginInvoke(new Action<ILrdClip, ImageFile>((_clip, _ifile) =>
                                        {
                                            try
                                            {
                                                // Three texts are written per entry: clip duration,
                                                // total asset duration and subclip duration. A
                                                // failure on one text leaves the rest unset for that
                                                // entry.
                                                _ifile.editItem.ClipDuration = _clip.GetDurationString();
                                                _ifile.editItem.ClipTotalDuration = _clip.GetAssetDurationString();
                                                _ifile.editItem.SubclipDuration = _clip.GetSubClipDurationString();
                                            }
                                            catch { }
                                            finally
                                            {
                                                if (_clip != null)
                                                    _clip.Dispose();
                                            }
                                        }), clip, p);
                                    }
                                }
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
        /// Entry point for storyboard commands. callbackType decides how much UI follows a change.
        /// For CallbackType.Network, slider writes, moves, clip volume and most master, track and
        /// BGM parameters are skipped. Adds, deletes, inserts, restores, splits, joins and BGM
        /// deletes or inserts still run. Cases that return early also skip the undo and redo
        /// refresh at the end.
        /// </summary>
        public override async void OnExecuteCommand(GarsavelStoryboardID sid, ILrdStoryboardCommand pCommand, CallbackType callbackType)
        {
            try
            {
                // Commands are handled only while the storyboard's clips are shown (the video edit
                // side bar, whose list AddTask inserts into). A missing value makes the cast throw,
                // and the outer catch swallows it.
                if ((LrdCurrentSideBar)LrdGlobalData.GetInstance()[LrdGlobalConst.CurrentSideBarItem] != LrdCurrentSideBar.VideoEdit)
                {
                    return;
                }

                var cmdType = pCommand.GetCommandType();
                switch (cmdType)
                {
                    // Delete
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_DeleteClip:
                        // An empty or missing delete list returns before DeleteClip and before the
                        // undo and redo refresh.
                        var deletes = pCommand.DeleteClip().GetDeleteClips();
                        if (deletes == null || deletes.Count() == 0)
                            return;

                        // The call is awaited, so the undo and redo refresh below runs after the
                        // removal has finished.
                        await DeleteClip(deletes.Select(p => { return p.id; }).ToList(), sid.id);
                        break;
                    // Duplicate
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_DuplicateClip:
                        var duplicate = pCommand.DuplicateClip();
                        var ids = duplicate.GetNewClipIDs();
                        if (ids == null || ids.Count() == 0)
                            return;

                        // cid.id is copied as a plain number into AddTask. Disposing cid right
                        // after the call does not affect the queued insert.
                        using (var cid = duplicate.GetClipID())
                        {
                            AddTask(
                                ids.Select(p => { return p.id; }).ToList(), 
                                sid.id, 
                                cid.id
                                );
                        }
                        break;
                    // Add
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_AddClip:
                        var cmd_add = pCommand.AddClip();
                        var ids_add = cmd_add.GetNewClipIDs();
                        // Video clips and BGM clips from one add command are handled separately.
                        // Video clips go through AddTask with position 0. BGM clips go into the
                        // BGM list with a zero BGM clip ID as the anchor.
                        var ids_bgm_add = cmd_add.GetNewBGMClipIDs();

                        if (ids_add != null && ids_add.Count() > 0)
                        {
                            AddTask(
                                ids_add.Select(p => { return p.id; }).ToList(),
                                sid.id,
                                0
                                );
                        }
                        if (ids_bgm_add != null && ids_bgm_add.Count() > 0)
                        {
                            // InsertBGMClips runs on the UI thread because it edits
                            // pmain.BGMListData directly.
                            await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64, ILrdBGMClipIDVector>((storyid, clips) =>
                            {
                                InsertBGMClips(storyid, clips, new LrdBGMClipID(0));
                            }), sid.id, ids_bgm_add);
                        }
                        break;
                    // Insert
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_InsertAssets:
                        // InsertAssets and InsertClips follow the same path into InsertTask; only
                        // the command accessor differs.
                        var cmd_asset_insert = pCommand.InsertAssets();
                        var insert_ids = cmd_asset_insert.GetNewClipIDs().Select(p => { return p.id; }).ToArray();
                        var insert_id = cmd_asset_insert.GetInsertClipID().id;
                        if (insert_ids == null || insert_ids.Count() == 0)
                            return;

                        InsertTask(insert_ids, insert_id, sid.id);
                        break;
                    // Insert
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_InsertClips:
                        var cmd_insert = pCommand.InsertClips();
                        var insert_ids_1 = cmd_insert.GetNewClipIDs().Select(p => { return p.id; }).ToArray();
                        var insert_id_1 = cmd_insert.GetInsertClipID().id;
                        if (insert_ids_1 == null || insert_ids_1.Count() == 0)
                            return;

                        InsertTask(insert_ids_1, insert_id_1, sid.id);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_RestoreClip:
                        // Each restore position becomes a (target, to) tuple of raw IDs for
                        // AddClipTask. Restores are applied for network callbacks too.
                        var restore = pCommand.RestoreClip().GetPosition();                       
                        AddClipTask(
                            restore.Select(p => { return new Tuple<System.UInt64, System.UInt64>(p.target.id, p.to.id); }).ToList(),
                            sid.id
                            );
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_MoveClip:
                        // Local moves are replayed in the list. Moves arriving with
                        // CallbackType.Network leave the list as it is.
                        if (callbackType != CallbackType.Network)
                        {
                            var MoveId = pCommand.MoveClip().GetMove().Select(p => { return new Tuple<System.UInt64, System.UInt64>(p.target.id, p.to.id); }).ToList();
                            MoveClip(MoveId);
                        }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetClipVolume:
                        if (callbackType != CallbackType.Network)
                        {
                            var setv = pCommand.SetClipVolume();
                            var cid = setv.GetClipID();
                            var volume = setv.GetVolume();

                            // The new volume is written to the last entry FindClipSetting returns
                            // for the clip. A missing entry or any other failure is ignored.
                            await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64, int>((arg, vol) =>
                            {
                                try
                                {
                                    using (var id = new LrdClipID(arg))
                                    {
                                        var vset = GD.PL.FindClipSetting(new List<LrdClipID>() { id });
                                        var ifile = vset.LastObject();
                                        ifile.editItem.ClipVolume = vol;
                                    }
                                }
                                catch { }
                            }), cid.id, volume);

                        }
                        break;
                    // InOut 設定系統
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetIn:
                        // A clip ID of 0 is ignored. The third argument turns off the slider write
                        // for network callbacks, while durations are refreshed in both cases.
                        var cid_SetIn = pCommand.SetIn().GetClipID().id;
                        if (cid_SetIn != 0)
                            SetInOutPoint(cid_SetIn, true, callbackType != CallbackType.Network);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetClipsIn:
                        // An empty ID array skips the batch update. Otherwise one dispatcher
                        // operation handles all the clips.
                        var cid_SetClipsIn = pCommand.SetClipsIn().GetClipIDs().Select(p => { return p.id; }).ToArray();
                        if (cid_SetClipsIn.Count() != 0)
                            SetInOutPoints(cid_SetClipsIn, true, callbackType != CallbackType.Network);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetClipsOut:
                        var cid_SetClipsOut = pCommand.SetClipsOut().GetClipIDs().Select(p => { return p.id; }).ToArray();
                        if (cid_SetClipsOut.Count() != 0)
                            SetInOutPoints(cid_SetClipsOut, false, callbackType != CallbackType.Network);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetOut:
                        var cid_SetOut = pCommand.SetOut().GetClipID().id;
                        if (cid_SetOut != 0)
                            SetInOutPoint(cid_SetOut, false, callbackType != CallbackType.Network);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_RollingTrim:
                        var cid_RollingTrim = pCommand.RollingTrim().GetClipID().id;
                        // RollingPoint queues both trim points for the clip and picks their order
                        // on the UI thread.
                        if (cid_RollingTrim != 0)
                            RollingPoint(cid_RollingTrim, callbackType != CallbackType.Network);
                        break;
                    // ここから音回り
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetMasterVolume:
                        // The break inside this try leaves the switch. Network callbacks therefore
                        // skip the volume update but still reach the undo and redo refresh.
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var mv = pCommand.SetMasterVolume().GetVolume();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<int>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetMasterVolume(vol);
                            }), mv);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetSequenceSettings:
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetTCMode:
                        // Sequence settings and timecode mode share one full refresh.
                        // ChangeSettings is not awaited, so the undo and redo refresh may be
                        // queued before it completes.
                        ChangeSettings(sid.id);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetMasterVolumeMute:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var isMute = pCommand.SetMasterVolumeMute().GetVolumeMute();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<bool>(mute =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetMasterVolumeMute(mute);
                            }), isMute);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetVideoTrackVolume:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var mv = pCommand.SetVideoTrackVolume().GetVolume();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<float>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetVideoTrackVolume(vol);
                            }), mv);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetVideoTrackVolumeMute:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var isMute = pCommand.SetVideoTrackVolumeMute().GetVolumeMute();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<bool>(mute =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetVideoTrackVolumeMute(mute);
                            }), isMute);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMVolumeMute:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var isMute = pCommand.SetBGMVolumeMute().GetBGMVolumeMute();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<bool>(mute =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetBGMVolumeMute(mute);
                            }), isMute);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMVolume:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var v = pCommand.SetBGMVolume().GetBGMVolume();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<float>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetBGMVolume(vol);
                            }), v);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetFadeInSec:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var v = pCommand.SetFadeInSec().GetFadeInSec();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<float>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                // Fade in, fade out, interval, repeat and offset all go through
                                // SetBGMTimeParameterChanged, keyed by the command type. Repeat
                                // passes a bool; the others pass a float.
                                window.pmain.SetBGMTimeParameterChanged(LrdStoryboardCommandType.LrdStoryboardCommandType_SetFadeInSec, vol);
                            }), v);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetFadeOutSec:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var v = pCommand.SetFadeOutSec().GetFadeOutSec();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<float>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetBGMTimeParameterChanged(LrdStoryboardCommandType.LrdStoryboardCommandType_SetFadeOutSec, vol);
                            }), v);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMIntervalSec:
                        try
                        {                 
                            // The storyboard info is refreshed before the network check, so
                            // duration and clip count update for network callbacks too. Only the
                            // pmain parameter change is local.
                            UpdateStoryboardInfo(sid.id);
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var v = pCommand.SetBGMIntervalSec().GetBGMIntervalSec();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<float>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetBGMTimeParameterChanged(LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMIntervalSec, vol);
                            }), v);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMRepeat:
                        try
                        {                    
                            // As with the interval, the count and duration refresh is queued
                            // before the network check.
                            UpdateStoryboardInfo(sid.id);
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var v = pCommand.SetBGMRepeat().GetBGMRepeat();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<bool>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetBGMTimeParameterChanged(LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMRepeat, vol);
                            }), v);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMOffsetSec:
                        try
                        {
                            
                            // The offset case follows the same order: the storyboard refresh
                            // first, then the local-only parameter update.
                            UpdateStoryboardInfo(sid.id);
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var v = pCommand.SetBGMOffsetSec().GetBGMOffsetSec();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<float>(vol =>
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                window.pmain.SetBGMTimeParameterChanged(LrdStoryboardCommandType.LrdStoryboardCommandType_SetBGMOffsetSec, vol);
                            }), v);
                        }
                        catch { }
                        break;
                    // BGMのUIを更新するために、１つ１つUIに通達してもらう
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_RestoreBGMClip:
                        try
                        {
                            // The position vector is passed to the UI thread and is disposed
                            // inside restoreBGMUI once it has been read.
                            var vec = pCommand.RestoreBGMClip().GetBGMPosition();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<LrdBGMClipMovePositionVector, System.UInt64>((vol, StoryId) =>
                            {
                                restoreBGMUI(vol, StoryId);
                            }), vec, sid.id);                            
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_MoveBGMClip:
                        try
                        {
                            if (callbackType == CallbackType.Network)
                            {
                                break;
                            }
                            var vec = pCommand.MoveBGMClip().GetBGMMove();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<LrdBGMClipMovePositionVector, System.UInt64>((vol, StoryId) =>
                            {
                                MoveBGMClip(vol, StoryId);
                            }), vec, sid.id);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_DeleteBGMClip:
                        try
                        {
                            // The IDs are copied to a plain list of numbers before dispatch, so no
                            // ID object crosses threads.
                            var vec = pCommand.DeleteBGMClip().GetDeleteBGMClips().Select(p => { return p.id; }).ToList();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<List<System.UInt64>, System.UInt64>((vol, storyid) =>
                            {
                                DeleteBGMClip(vol, storyid);
                            }), vec, sid.id);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_InsertBGMClips:
                        try
                        {
                            var cmd = pCommand.InsertBGMClips();
                            var Ids = cmd.GetNewClipIDs();
                            // The insert anchor is passed through unchanged. InsertBGMClips
                            // appends when no list entry carries that ID.
                            var InsertId = cmd.GetInsertClipID();
                            await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64, ILrdBGMClipIDVector, LrdBGMClipID>((storyid, clips, insert_id) =>
                            {
                                InsertBGMClips(storyid, clips, insert_id);
                            }), sid.id, Ids, InsertId);
                        }
                        catch { }
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SplitClip:
                        // For a split, the left clip's out point is refreshed, and the new right
                        // clip is added through AddTask with the ID FindNextClip returns for the
                        // left clip as its position. The player is then seeked to the right clip's
                        // start on the timeline.
                        var cmd_split = pCommand.SplitClip();
                        var cid_left = cmd_split.GetClipID();
                        var cid_right = cmd_split.GetNewClipID();
                        var ids_right = new List<System.UInt64>();
                        var sid_right = sid.id;
                        var id_right = cid_right.id;
                        // bCall is true here regardless of callbackType, and IsMovePlayer is
                        // false, so the slider's IsPlaying is held during the write.
                        SetInOutPoint(cid_left.id, false, true, false);

                        ids_right.Add(cid_right.id);

                        var cid_move = GD.PL.FindNextClip(cid_left.id);

                        AddTask(ids_right, sid.id, cid_move);

                        await Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64, System.UInt64>((storyID, clipID) =>
                        {
                            try
                            {
                                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                                if (mc == null) return;

                                using (var sb = new GarsavelStoryboardID(storyID))
                                {
                                    using (var sc = mc.GetStoryboard(sb))
                                    {
                                        using (var cl = new LrdClipID(clipID))
                                        {
                                            using (var clip = sc.GetClip(cl))
                                            {
                                                // Clip position 0 is converted to a timeline
                                                // position, and the player reached through the main
                                                // view model is seeked there. The null-conditional
                                                // calls skip the seek when no view model or player
                                                // exists.
                                                var CurrentPos = clip.GetTimelinePosFromClipPos(0);
                                                (LrdGlobalData.GetInstance()[LrdGlobalConst.MainViewMode] as MainWindow_VM)?.GetPlayerInstance()?.Seek(CurrentPos, 2);
                                            }
                                        }                                           
                                    }
                                }
                            }
                            catch (ILrdCoreException)
                            {

                            }
                            catch
                            {
                            }
                        }), sid_right, id_right);
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_JoinClip:
                        
                        var cmd_join = pCommand.JoinClip();
                        var cid_prev = cmd_join.GetClipID();
                        var cid_next = cmd_join.GetDeleteClipID();
                        // 次のクリップを回収して消しておわかれ

                        var ids_del = new List<System.UInt64>();
                        ids_del.Add(cid_next.id);

                        // The call is awaited so the absorbed clip's entries are gone before the
                        // previous clip's out point is re-read and its slider updated.
                        await DeleteClip(ids_del, sid.id);

                        // Out点を指定して。
                        SetInOutPoint(cid_prev.id, false, true);
                        // ジョイン処理

                        await Application.Current.Dispatcher.BeginInvoke(new Action(SeekToCurrentFrame));
                        break;
                    case LrdStoryboardCommandType.LrdStoryboardCommandType_SetSubClipInOut:
                        var cmd_sub_in_out = pCommand.SetSubClipInOut();
                        var cid_sub_in_out = cmd_sub_in_out.GetClipID();
                        // The async lambda runs as a plain Action, so the dispatcher operation
                        // completes at its first await. This case therefore does not wait for the
                        // slider content to be rebuilt.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            try
                            {
                                MainWindow window = null;

                                if (!main.TryGetTarget(out window))
                                {
                                    return;
                                }

                                LrdThumbnailDetailView detail = (window.uPage as LrdThumbnailDetailView);
                                if (detail == null)
                                    return;
                                // The edited clip's entry is looked up, and the slider built for
                                // it has its content reconstructed.
                                var ifile_img = GD.PL.FindClip(cid_sub_in_out.id);

                                await detail.GetEditThumbanilSlider(ifile_img).ConstuructSliderContent();
                            }
                            catch (ILrdCoreException)
                            {

                            }
                            catch
                            {
                            }
                        }));
                        break;
                }

                // Undo Redoをとるために、とるために。
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // These are static commands on MainWindow, so this runs even when the window
                    // instance has been collected.
                    MainWindow.cmdEditUndoCommand.RaiseCanExecuteChanged();
                    MainWindow.cmdEditRedoCommand.RaiseCanExecuteChanged();
                }));
            }
            catch (ILrdCoreException)
            {
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reinserts restored BGM clips into pmain.BGMListData, but only when the preview entry is
        /// a BGM item of the given storyboard. Each restored clip goes before the entry whose
        /// ClipId equals its 'to' ID, or is appended when none matches. Example: [A, B] with X
        /// restored to B becomes [A, X, B]; with an unknown 'to' it becomes [A, B, X].
        /// </summary>
        private void restoreBGMUI(LrdBGMClipMovePositionVector vec, System.UInt64 sid)
        {
            MainWindow window = null;

            if (!main.TryGetTarget(out window))
            {
                return;
            }

            var list = window.pmain.BGMListData;
            if (list == null) return;

            var pImage = window.MWVM.GetPreviewImage();
            if (pImage.mediaType != MediaType.BGM || pImage.StoryboardID != sid) return;

            var _s = pImage.Storyboard;
            if (_s == null) return;

            var bgm = _s.GetBGM();
            // The position vector is disposed when the loop ends, so it must not be used after
            // this call.
            using (vec)
            {
                foreach (var item in vec)
                {
                    using (var clip = bgm.GetClip(item.target))
                    {
                        // pmain builds the list item from the open clip handle before the handle
                        // is disposed at the end of the pass.
                        var data = window.pmain.createBGMClip(clip, sid);
                        var order_target = list.FirstOrDefault((p) => { return p.ClipId == item.to.id; });
                        var insert_pos = list.IndexOf(order_target);
                        if (insert_pos != -1)
                        {
                            list.Insert(insert_pos, data);
                        }
                        else
                        {
                            list.Add(data);
                        }
                    }
                }
            }

            // ストーリーの情報を再取得、UIに埋めてもらう。
            UpdateStoryboardInfo(sid);
        }

        /// <summary>
        /// Removes the entries whose ClipId matches each deleted ID from the BGM list, then
        /// refreshes the storyboard info. The removal applies only when the preview entry is a BGM
        /// item of the same storyboard.
        /// </summary>
        private void DeleteBGMClip(List<System.UInt64> list, System.UInt64 sid)
        {
            MainWindow window = null;

            if (!main.TryGetTarget(out window))
            {
                return;
            }


            var UIlist = window.pmain.BGMListData;
            if (UIlist == null) return;

            var pImage = window.MWVM.GetPreviewImage();
            // For a non-BGM preview or another storyboard, the method returns before removing
            // anything and before the storyboard refresh.
            if (pImage.mediaType != MediaType.BGM || pImage.StoryboardID != sid) return;


            foreach (var item in list)
            {
                var PLItem = UIlist.FirstOrDefault((p) => { return p.ClipId == item; });
                UIlist.Remove(PLItem);
            }

            UpdateStoryboardInfo(sid);
        }

        /// <summary>
        /// Reorders existing BGM list entries. Each move removes the target entry and reinserts it
        /// before the destination entry. Unlike the other BGM helpers, it does not queue a
        /// storyboard refresh.
        /// </summary>
        private void MoveBGMClip(LrdBGMClipMovePositionVector list, System.UInt64 sid)
        {
            MainWindow window = null;

            if (!main.TryGetTarget(out window))
            {
                return;
            }

            var UIlist = window.pmain.BGMListData;
            if (UIlist == null) return;

            var pImage = window.MWVM.GetPreviewImage();
            if (pImage.mediaType != MediaType.BGM || pImage.StoryboardID != sid) return;

            foreach (var item in list)
            {
                var target = item.target;
                var to = item.to;

                var ChangedItem = UIlist.FirstOrDefault((p) => { return p.ClipId == target.id; });
                var TargetItem = UIlist.FirstOrDefault((p) => { return p.ClipId == to.id; });

                if (ChangedItem != null)
                {
                    UIlist.Remove(ChangedItem);

                    if (TargetItem == null)
                    {
                        // A destination ID of 0 with no matching entry appends the item. For
                        // example, [A, B, C] moving A to 0 gives [B, C, A].
                        if (to.id == 0)
                        {
                            UIlist.Add(ChangedItem);
                        }
                    }
                    else
                    {          
                        // IndexOf is taken after the moved item was removed, so the item lands
                        // directly before the target in the shortened list. Example: [A, B, C]
                        // moving C to A removes C, finds A at 0, and gives [C, A, B].
                        var pos = UIlist.IndexOf(TargetItem);
                        UIlist.Insert(pos, ChangedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Creates BGM list items for new BGM clips and places them at an anchor entry or at the
        /// end of pmain.BGMListData. The placement applies only when the preview is a BGM item of
        /// the same storyboard. The storyboard refresh is then queued.
        /// </summary>
        private void InsertBGMClips(System.UInt64 storyboard_id, ILrdBGMClipIDVector bgmIds, LrdBGMClipID insert_pos)
        {
            MainWindow window = null;

            if (!main.TryGetTarget(out window))
            {
                return;
            }
            var list = window.pmain.BGMListData;
            if (list == null) return;

            var pImage = window.MWVM.GetPreviewImage();
            if (pImage.mediaType != MediaType.BGM || pImage.StoryboardID != storyboard_id) return;


            var _s = pImage.Storyboard;
            if (_s == null) return;

            var bgm = _s.GetBGM();
            if (bgm == null) return;

            var target = list.FirstOrDefault((p) => { return p.ClipId == insert_pos.id; });
            // With no matching anchor, IndexOf returns -1 and each clip is appended in the order
            // bgmIds yields them.
            var index = list.IndexOf(target);

            if (index >= 0)
                bgmIds.Reverse();

            foreach (var item in bgmIds)
            {
                using (var clip = bgm.GetClip(item))
                {
                    var ifile = window.pmain.createBGMClip(clip, storyboard_id);
                    if (index < 0)
                    {
                        list.Add(ifile);
                    }
                    else
                    {
                        // All clips go to the same index, so each lands in front of the one
                        // inserted just before it. For example, ids iterated as [x, y] at index 1
                        // of [A, B] give [A, y, x, B].
                        list.Insert(index, ifile);
                    }

                }
            }

            // ストーリーの情報を再取得、UIに埋めてもらう。
            UpdateStoryboardInfo(storyboard_id);
        }

        /// <summary>
        /// Passes a save notification to the window so its storyboard modified date is refreshed.
        /// Failures are ignored.
        /// </summary>
        public override void OnSave()
        {
            try
            {
                MainWindow window = null;

                if (!main.TryGetTarget(out window))
                {
                    return;
                }

                window.UpdateStoryboardModifiedDate();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Refreshes thumbnails, trim sliders and durations after a clip's asset changes, using
        /// only the first clip ID. Unlike OnExecuteCommand, a missing side bar value lets
        /// processing continue; any side bar other than VideoEdit ends it.
        /// </summary>
        public override void OnChangeAsset(GarsavelStoryboardID sid, ILrdClipIDVector clipIDs)
        {
            // An empty vector returns before any global data is read.
            if (clipIDs.Count == 0) return;
            try
            {
                if ((GD[LrdGlobalConst.CurrentSideBarItem] != null) && (LrdCurrentSideBar)GD[LrdGlobalConst.CurrentSideBarItem] != LrdCurrentSideBar.VideoEdit)
                {
                    return;
                }

                MainWindow window = null;

                if (!main.TryGetTarget(out window))
                {
                    return;
                }

                var clip_id = clipIDs[0].id;

                // A first clip ID of 0 stops the refresh, even if later IDs in the vector are
                // non-zero.
                if (clip_id == 0)
                    return;

                var previewImage = window.MWVM.GetPreviewImage();
                // Updates are made only when the preview is a clip of the changed storyboard.
                if (previewImage.StoryboardID != sid.id) return;

                var det = window.uPage as LrdThumbnailDetailView;
                if (det == null)
                    return;

                // With no list entry for the clip there is nothing to refresh, so the storyboard
                // durations below are skipped as well.
                var _if = GD.PL.FindClip(clip_id);
                if (_if == null)
                    return;

                // This call is not awaited. The slider refresh and the later duration update are
                // queued in that order and run in that order on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action<System.UInt64>(_id_ =>
                {
                    var evImage = GD.PL.FindClip(_id_);

                    if (evImage != null)
                    {
                        // Every list entry that shares the Guid of the changed clip's entry gets a
                        // new thumbnail and recalculated slider values. The loop returns at the
                        // first entry without a slider.
                        var imgs = GD.PL.FindItems(evImage.Guid);

                        foreach (var image in imgs)
                        {
                            ThumbnailTrimSlider slider = det.GetEditThumbanilSlider(image);
                            if (slider == null)
                                return;
                            slider.SetThumbnail();
                            slider.UpdateClipSliderValue(false);
                        }
                    }
                }), clip_id);


                // mc is not null-checked here. A missing media controller raises in GetStoryboard
                // and ends in the outer catch, after the slider refresh was queued.
                var mc = GD[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                using (var id_ex = new GarsavelStoryboardID(sid.id))
                {
                    using (var story = mc.GetStoryboard(id_ex))
                    {
                        var duration = story.GetDurationString();
                        window.MWVM.stroyboardsearch.UpdateStoryboarDuration(duration, sid.id);
                        window.pmain.UpdateStoryboarDuration(duration, sid.id);
                        using (LrdClipID cid = new LrdClipID(clip_id))
                        {
                            // The clip handle is passed to the queued delegate, which disposes it
                            // in its finally after updating every entry with the same Guid.
                            ILrdClip clip = story.GetClip(cid);
                            // 終わったら破棄も忘れずに
                            Application.Current.Dispatcher.BeginInvoke(new Action<ILrdClip, ImageFile>((_clip, _ifile) =>
                            {
                                try
                                {
                                    foreach (var _im in GD.PL.FindItems(_ifile.Guid))
                                    {
                                        _im.editItem.ClipDuration = _clip.GetDurationString();
                                        _im.editItem.ClipTotalDuration = _clip.GetAssetDurationString();
                                        _im.editItem.SubclipDuration = _clip.GetSubClipDurationString();
                                    }
                                }
                                catch { }
                                finally
                                {
                                    if (_clip != null)
                                        _clip.Dispose();
                                }
                            }), clip, _if);
                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Re-seeks the player to the frame it is already on; JoinClip queues this after the join.
        /// When the view model or player is missing, nothing is seeked, and any failure is ignored.
        /// </summary>
        private void SeekToCurrentFrame()
        {
            try
            {
                MainWindow_VM vm = LrdGlobalData.GetInstance()[LrdGlobalConst.MainViewMode] as MainWindow_VM;
                if (vm == null) return;
                var pos = vm.GetPlayerInstance()?.GetCurrentFrame();
                // pos is null only when no player was returned. In that case the null-conditional
                // Seek is normally skipped too, so the fallback of 0 is used only if a player
                // appears between the two calls.
                vm.GetPlayerInstance()?.Seek(pos ?? default(int), 0);
            }
            catch (ILrdCoreException)
            {

            }
            catch
            {               
            }
        }
    }
}
