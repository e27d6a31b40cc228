using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using Days.LrdGlobalDataName;

namespace Days.LrdImageItem
{
    /// <summary>
    /// The items of one content database, as listed in the views. Changes and walks from other
    /// threads take addlock, the lock the views hand to
    /// BindingOperations.EnableCollectionSynchronization. A storyboard's list holds each clip's
    /// entry followed, in setting mode, by its volume-setting entry.
    /// </summary>
    public class PhotoList : ObservableCollection<ImageFile>
    {
        public readonly object addlock = new object();

        private bool dropFrame;

        /// <summary>
        /// A list over the library's database (the calendar creates its list this way in XAML).
        /// </summary>
        public PhotoList() : this(LrdGlobalData.GetInstance().DB)
        {
        }

        public PhotoList(ILrdContentDB db)
        {
            DB = db;
            dropFrame = ImageFile.DropFrame;
        }

        public ILrdContentDB DB { get; }

        /// <summary>
        /// A copy of the items, taken under addlock.
        /// </summary>
        public ImageFile[] getArray()
        {
            lock (addlock)
            {
                return this.ToArray();
            }
        }

        #region finding items

        public ImageFile FindItem(LrdAssetID id)
        {
            lock (addlock)
            {
                return this.FirstOrDefault(p => p?.Guid != null && p.Guid == id);
            }
        }

        public ImageFile FindItem(ulong id)
        {
            lock (addlock)
            {
                return this.FirstOrDefault(p => p?.Guid != null && p.Guid.id == id);
            }
        }

        /// <summary>
        /// The items of the given assets, in list order.
        /// </summary>
        public List<ImageFile> FindItem(IEnumerable<LrdAssetID> ids)
        {
            var wanted = new HashSet<ulong>(ids.Select(id => id.id));
            lock (addlock)
            {
                return this.Where(p => p?.Guid != null && wanted.Contains(p.Guid.id)).ToList();
            }
        }

        /// <summary>
        /// Every item of the asset (a storyboard can hold an asset more than once).
        /// </summary>
        public List<ImageFile> FindItems(LrdAssetID id)
        {
            lock (addlock)
            {
                return this.Where(p => p?.Guid != null && p.Guid == id).ToList();
            }
        }

        /// <summary>
        /// The clip entries (not the volume-setting entries) of the given clips.
        /// </summary>
        public List<ImageFile> FindClip(IEnumerable<LrdClipID> ids)
        {
            var wanted = new HashSet<ulong>(ids.Select(id => id.id));
            lock (addlock)
            {
                return this.Where(p => IsClipEntry(p) && wanted.Contains(p.ClipID)).ToList();
            }
        }

        public ImageFile FindClip(ulong clipID)
        {
            lock (addlock)
            {
                return this.FirstOrDefault(p => IsClipEntry(p) && p.ClipID == clipID);
            }
        }

        /// <summary>
        /// The volume-setting entries of the given clips.
        /// </summary>
        public List<ImageFile> FindClipSetting(IEnumerable<LrdClipID> ids)
        {
            var wanted = new HashSet<ulong>(ids.Select(id => id.id));
            lock (addlock)
            {
                return this.Where(p => IsSettingEntry(p) && wanted.Contains(p.ClipID)).ToList();
            }
        }

        /// <summary>
        /// A clip's entry and its volume-setting entry (Item2 null when the list holds none).
        /// </summary>
        public Tuple<ImageFile, ImageFile> FindClipSet(ulong clipID)
        {
            lock (addlock)
            {
                return Tuple.Create(
                    this.FirstOrDefault(p => IsClipEntry(p) && p.ClipID == clipID),
                    this.FirstOrDefault(p => IsSettingEntry(p) && p.ClipID == clipID));
            }
        }

        /// <summary>
        /// The id of the clip whose entry follows the given clip's; 0 when it is the last.
        /// </summary>
        public ulong FindNextClip(ulong clipID)
        {
            lock (addlock)
            {
                return this.SkipWhile(p => !(IsClipEntry(p) && p.ClipID == clipID))
                           .Skip(1)
                           .FirstOrDefault(IsClipEntry)?.ClipID ?? 0;
            }
        }

        private static bool IsClipEntry(ImageFile item)
        {
            return item != null && item.ClipID != 0 && !(item.editItem?.IsSettingItem ?? false);
        }

        private static bool IsSettingEntry(ImageFile item)
        {
            return item != null && (item.editItem?.IsSettingItem ?? false);
        }

        #endregion

        #region changing the list

        /// <summary>
        /// Inserts the entry before the entry of clip insertID; at the end when insertID is 0 or
        /// not listed.
        /// </summary>
        public void InsertClip(ImageFile item, ulong insertID)
        {
            lock (addlock)
            {
                int index = insertID == 0 ? -1 : IndexOf(this.FirstOrDefault(p => IsClipEntry(p) && p.ClipID == insertID));
                if (index < 0)
                    Add(item);
                else
                    Insert(index, item);
            }
        }

        /// <summary>
        /// Appends the items; bMulti (many items) tells the views once, as a reset, instead of
        /// once per item.
        /// </summary>
        public void AddRange(IEnumerable<ImageFile> items, bool bMulti = false)
        {
            var list = items.ToList();
            lock (addlock)
            {
                if (bMulti)
                {
                    CheckReentrancy();
                    foreach (var item in list)
                        Items.Add(item);
                    ListUpdate();
                }
                else
                {
                    foreach (var item in list)
                        Add(item);
                }
            }
        }

        /// <summary>
        /// Removes the items; bMulti (many items) tells the views once, as a reset, instead of
        /// once per item.
        /// </summary>
        public void RemoveRange(IEnumerable<ImageFile> items, bool bMulti = false)
        {
            var list = items.ToList();
            lock (addlock)
            {
                if (bMulti)
                {
                    CheckReentrancy();
                    foreach (var item in list)
                        Items.Remove(item);
                    ListUpdate();
                }
                else
                {
                    foreach (var item in list)
                        Remove(item);
                }
            }
        }

        /// <summary>
        /// Removes the items of the given assets.
        /// </summary>
        public void RemoveRange(IEnumerable<LrdAssetID> ids)
        {
            RemoveRange(FindItem(ids));
        }

        /// <summary>
        /// Puts the item at index, telling the views.
        /// </summary>
        public void AddIndex(ImageFile item, int index)
        {
            lock (addlock)
            {
                this[index] = item;
            }
        }

        /// <summary>
        /// Puts the item at index without telling the views (from a worker thread); ListUpdate
        /// tells them afterwards.
        /// </summary>
        public void AddSIndex(ImageFile item, int index)
        {
            lock (addlock)
            {
                Items[index] = item;
            }
        }

        /// <summary>
        /// Tells the views that the whole list changed.
        /// </summary>
        public void ListUpdate()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Appends the items on the UI thread, telling the views once.
        /// </summary>
        public async Task AddRangeAsync(IEnumerable<ImageFile> items)
        {
            var list = items.ToList();
            await Run(Application.Current?.Dispatcher, () => AddRange(list, true));
        }

        /// <summary>
        /// Fills the list with the assets of the vector, read from db: the items are made on the
        /// calling thread (the vector is read before this returns), then they replace the list's
        /// items on the dispatcher's thread, unless ct is cancelled first.
        /// bClearNotify, bSystem and bFromImportDevice are the caller's view state; the list is
        /// filled the same way for each.
        /// </summary>
        public Task RefreshAsync(ILrdAssetIDTimeVector assetIDs, CancellationToken ct, ILrdContentDB db, Dispatcher dispatcher, bool bClearNotify, bool bSystem, bool bFromImportDevice)
        {
            var list = new List<ImageFile>();
            int count = assetIDs.Count;
            for (int i = 0; i < count; i++)
            {
                if (ct.IsCancellationRequested)
                    return Task.CompletedTask;
                using (LrdAssetID id = assetIDs[i].GetID())
                {
                    list.Add(new ImageFile(id, db));
                }
            }

            return Run(dispatcher, () =>
            {
                if (ct.IsCancellationRequested)
                    return;
                lock (addlock)
                {
                    CheckReentrancy();
                    Items.Clear();
                    foreach (var item in list)
                        Items.Add(item);
                    ListUpdate();
                }
            });
        }

        private static Task Run(Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.InvokeAsync(action).Task;
        }

        #endregion

        #region drop frame

        /// <summary>
        /// Whether the items' durations were made as drop-frame time codes.
        /// </summary>
        public bool GetDropFrame()
        {
            return dropFrame;
        }

        /// <summary>
        /// Records the new drop-frame setting and makes the given items' durations again.
        /// </summary>
        public void SetDropFrame(bool bDropFrame, IEnumerable<ImageFile> items)
        {
            dropFrame = bDropFrame;
            foreach (var item in items)
                item?.UpdateDuration();
        }

        #endregion
    }
}
