using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using DaysCoreDotNet;

namespace Days.LrdImageItem
{
    /// <summary>
    /// One media item shown in the client's views. DTime is the shooting date (DateTime.MinValue
    /// when unknown, in which case the file's modified time stands in).
    /// An item stands for an asset of a content database (Guid, read through the database's asset
    /// reader), a clip of a storyboard (ClipID and StoryboardID, with the clip's edit values in
    /// editItem; a clip's volume-setting entry has only those), a file the web page names
    /// (AssetId and FilePath, with the core's media object in media) or nothing (an empty
    /// placeholder, MediaType.Null). checkItem, bCheckItem, HasAlbum, AlreadyImport, Offline,
    /// UpdateUI and the timeline header's counts are state the client sets; an asset's Offline is
    /// first read with the rest (its file is missing).
    /// </summary>
    public class ImageFile : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool? _checkItem;
        private bool _offline;
        private bool _updateUI;
        private Visibility _hasAlbum = Visibility.Collapsed;
        private Visibility _alreadyImport = Visibility.Collapsed;
        private int _childrenCount;
        private uint _childrenMaxCount;
        private int _favorite;
        private bool _hiddenClip;
        private string _duration = string.Empty;
        private string _frameRate = string.Empty;
        private string _userTags;
        private DateTime _removeDate;
        private BitmapSource _bitmapThumbnail;

        /// <summary>
        /// An empty placeholder item.
        /// </summary>
        public ImageFile()
        {
            mediaType = MediaType.Null;
        }

        /// <summary>
        /// An asset of the given content database (the library's or a folder's).
        /// </summary>
        public ImageFile(LrdAssetID id, ILrdContentDB db)
        {
            Guid = new LrdAssetID(id.id);
            DB = db;
            Load();
        }

        /// <summary>
        /// An asset of the given database shown as the given kind of item.
        /// </summary>
        public ImageFile(LrdAssetID id, MediaType type, ILrdContentDB db) : this(id, db)
        {
            mediaType = type;
        }

        public ImageFile(LrdClipID clipID, LrdAssetID assetID, GarsavelStoryboardID storyboardID, ILrdContentDB db)
            : this(clipID.id, assetID.id, storyboardID.id, db)
        {
        }

        /// <summary>
        /// A clip of a storyboard, showing the clip's asset.
        /// </summary>
        public ImageFile(ulong clipID, ulong assetID, ulong storyboardID, ILrdContentDB db)
        {
            Guid = new LrdAssetID(assetID);
            DB = db;
            ClipID = clipID;
            StoryboardID = storyboardID;
            Load();
            editItem = new EditImageFile(clipID, false, mediaType);
        }

        /// <summary>
        /// The volume-setting entry that follows a clip's entry in the storyboard's setting mode.
        /// </summary>
        public ImageFile(LrdClipID clipID, int volume)
        {
            ClipID = clipID.id;
            editItem = new EditImageFile(clipID.id, true, MediaType.UNKNOWN) { ClipVolume = volume };
        }

        /// <summary>
        /// A file the web page names: its path, its Asset Store id, its date as the page sends it
        /// and, when there is one, the core's media object for the file.
        /// </summary>
        public ImageFile(string path, string id, string date = null, ILrdMediaAsset source = null)
        {
            FilePath = path ?? string.Empty;
            AssetId = id;
            media = source;
            FileName = Path.GetFileName(FilePath);
            Ext = Path.GetExtension(FilePath).TrimStart('.');
            DateTime parsed;
            if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                DTime = parsed;
            if (source != null)
            {
                using (ILrdMediaSource src = source.Open())
                {
                    if (src != null)
                    {
                        mediaType = ToMediaType(src.GetAssetType());
                        FileSizeDetail = src.GetDataSize();
                    }
                }
            }
        }

        #region the item's identity

        /// <summary>
        /// The asset of the content database (null for a web page file or a setting entry).
        /// </summary>
        public LrdAssetID Guid { get; }

        /// <summary>
        /// The database the asset belongs to.
        /// </summary>
        public ILrdContentDB DB { get; }

        /// <summary>
        /// The Asset Store id of a file the web page names.
        /// </summary>
        public string AssetId { get; }

        /// <summary>
        /// The EDIUS clip id the player is opened under, when the item has one.
        /// </summary>
        public string ediusClipId { get; set; }

        /// <summary>
        /// The import log entry the item stands for (null for an asset).
        /// </summary>
        public LrdImportLogID ImlogID { get; set; }

        /// <summary>
        /// The core's media object of a file the web page names.
        /// </summary>
        public ILrdMediaAsset media { get; }

        public ulong ClipID { get; }

        public ulong StoryboardID { get; }

        public EditImageFile editItem { get; }

        public MediaType mediaType { get; set; }

        /// <summary>
        /// True when the item's database is not the library's (a folder's or a device's).
        /// </summary>
        public bool bFileSystemDB
        {
            get
            {
                ILrdContentDB library = LrdGlobalData.GetInstance().DB;
                return DB != null && library != null && DB.GetGUID() != library.GetGUID();
            }
        }

        #endregion

        #region values read from the asset

        public DateTime DTime { get; set; }

        public DateTime ModifiedTime { get; set; }

        public string DTimeString
        {
            get { return DTime == default(DateTime) ? string.Empty : DTime.GetDateTimeDaysDefaultString(CultureInfo.CurrentCulture); }
        }

        public string FileName { get; private set; } = string.Empty;

        public string FilePath { get; private set; } = string.Empty;

        public string Ext { get; private set; } = string.Empty;

        public ulong FileSizeDetail { get; private set; }

        public Size sFrameSize { get; private set; }

        /// <summary>
        /// The asset's comment.
        /// </summary>
        public string Comment { get; private set; } = string.Empty;

        /// <summary>
        /// True when the asset has a GPS location.
        /// </summary>
        public bool HaveGpsLocation { get; private set; }

        /// <summary>
        /// The maker, model and creator the media's metadata names.
        /// </summary>
        public string Maker { get; private set; } = string.Empty;

        public string Model { get; private set; } = string.Empty;

        public string Creator { get; private set; } = string.Empty;

        public DateTime RegisteredDate { get; private set; }

        /// <summary>
        /// The frame size as "width x height"; empty without one (audio).
        /// </summary>
        public string FrameSize { get; private set; } = string.Empty;

        public string StartTimecode { get; private set; } = string.Empty;

        /// <summary>
        /// The duplicate group the asset belongs to.
        /// </summary>
        public ulong DupGroupID { get; private set; }

        public DateTime ImportedDate { get; private set; }

        public string ImportedName { get; private set; } = string.Empty;

        public DateTime DeletedDate { get; private set; }

        /// <summary>
        /// The audio sampling rate and channel count as text ("0" when none).
        /// </summary>
        public string Sampling { get; private set; } = string.Empty;

        public string Channel { get; private set; } = string.Empty;

        /// <summary>
        /// The camera's exposure values.
        /// </summary>
        public float Fnumber { get; private set; }

        public float ISOSpped { get; private set; }

        public float ShutterSpeed { get; private set; }

        public LrdWhiteBalanceOption WhiteBalance { get; private set; }

        public float FocalLength { get; private set; }

        public string LensModel { get; private set; } = string.Empty;

        public float ExposureBias { get; private set; }

        /// <summary>
        /// The duration as a time code string, drop frame or not as the view settings say.
        /// </summary>
        public string Duration
        {
            get { return _duration; }
            private set { SetField(ref _duration, value, nameof(Duration)); }
        }

        /// <summary>
        /// Frames per second, e.g. "29.97"; empty for a still.
        /// </summary>
        public string FrameRate
        {
            get { return _frameRate; }
            private set { SetField(ref _frameRate, value, nameof(FrameRate)); }
        }

        /// <summary>
        /// The asset's rating.
        /// </summary>
        public int Favorite
        {
            get { return _favorite; }
            private set { SetField(ref _favorite, value, nameof(Favorite)); }
        }

        /// <summary>
        /// True when the asset is hidden (not displayed).
        /// </summary>
        public bool HiddenClip
        {
            get { return _hiddenClip; }
            private set { SetField(ref _hiddenClip, value, nameof(HiddenClip)); }
        }

        /// <summary>
        /// When the asset was removed (no date while it is not).
        /// </summary>
        public DateTime RemoveDate
        {
            get { return _removeDate; }
            private set { SetField(ref _removeDate, value, nameof(RemoveDate)); }
        }

        /// <summary>
        /// The values of the asset's tags, comma separated; read on first use.
        /// </summary>
        public string UserTags
        {
            get
            {
                if (_userTags == null)
                    _userTags = ReadUserTags();
                return _userTags;
            }
        }

        /// <summary>
        /// The ILrdAsset of the item (a new object on each call; null without a database asset).
        /// </summary>
        public ILrdAsset GetAsset()
        {
            if (DB == null || Guid == null)
                return null;
            return DB.GetAsset(Guid);
        }

        /// <summary>
        /// The storyboard the item belongs to, from the media controller (null when none).
        /// </summary>
        public ILrdStoryboard Storyboard
        {
            get
            {
                var controller = LrdGlobalData.GetInstance()[LrdGlobalConst.MediaController] as IGarsavelMediaController;
                if (controller == null || StoryboardID == 0)
                    return null;
                using (var id = new GarsavelStoryboardID(StoryboardID))
                {
                    return controller.GetStoryboard(id);
                }
            }
        }

        public void UpdateDuration()
        {
            using (ILrdAssetReader reader = OpenReader())
            {
                if (reader != null)
                    ReadDuration(reader);
            }
        }

        public void UpdateFrameRate()
        {
            using (ILrdAssetReader reader = OpenReader())
            {
                if (reader != null)
                    ReadFrameRate(reader);
            }
        }

        public void UpdateFavorite()
        {
            using (ILrdAssetReader reader = OpenReader())
            {
                if (reader != null)
                    Favorite = reader.GetFavorite();
            }
        }

        public void UpdateHiddenClipState()
        {
            using (ILrdAssetReader reader = OpenReader())
            {
                if (reader != null)
                    HiddenClip = reader.GetNonDisplay();
            }
        }

        public void UpdateRemoveDate()
        {
            using (ILrdAssetReader reader = OpenReader())
            {
                if (reader == null)
                    return;
                using (ILrdAssetTime removed = reader.GetRemovedDate())
                {
                    RemoveDate = ToDateTime(removed);
                }
            }
        }

        public void UpdateUserTags()
        {
            _userTags = ReadUserTags();
            OnPropertyChanged(nameof(UserTags));
        }

        #endregion

        #region thumbnail

        /// <summary>
        /// The item's thumbnail, made from the asset's media on first use and kept until
        /// ResetBitmapThumbanil.
        /// </summary>
        public BitmapSource ThumbnailPath
        {
            get
            {
                if (_bitmapThumbnail == null)
                    _bitmapThumbnail = CreateThumbnail();
                return _bitmapThumbnail;
            }
        }

        /// <summary>
        /// The thumbnail made so far (null when none has been made yet).
        /// </summary>
        public BitmapSource GetBitmapThumbnail()
        {
            return _bitmapThumbnail;
        }

        /// <summary>
        /// Drops the thumbnail so that it is made again; bNotify false leaves telling the view to
        /// the caller (ThumbNailpathUpdate).
        /// </summary>
        public void ResetBitmapThumbanil(bool bNotify = true)
        {
            _bitmapThumbnail = null;
            if (bNotify)
                ThumbNailpathUpdate();
        }

        public void ThumbNailpathUpdate()
        {
            OnPropertyChanged(nameof(ThumbnailPath));
        }

        private BitmapSource CreateThumbnail()
        {
            BitmapSource bitmap = null;
            using (ILrdAsset asset = GetAsset())
            {
                if (asset != null)
                {
                    using (ILrdMedia m = DaysCore.CreateMedia(asset))
                    {
                        bitmap = m?.GetThumbnailPix(int.MinValue, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1);
                    }
                }
                else if (media != null)
                {
                    using (ILrdMediaSource src = media.Open())
                    {
                        bitmap = src?.GetPix(int.MinValue, DaysCore.LrdThumbnailSizeS, DaysCore.LrdThumbnailSizeS, 1);
                    }
                }
            }
            // Frozen so that a thumbnail made on a worker thread can be shown on the UI thread.
            bitmap?.Freeze();
            return bitmap;
        }

        #endregion

        #region state the client sets

        public bool? checkItem
        {
            get { return _checkItem; }
            set { SetField(ref _checkItem, value, nameof(checkItem)); }
        }

        /// <summary>
        /// The check state kept while the view is rebuilt (copied back into checkItem).
        /// </summary>
        public bool bCheckItem { get; set; }

        public Visibility HasAlbum
        {
            get { return _hasAlbum; }
            set { SetField(ref _hasAlbum, value, nameof(HasAlbum)); }
        }

        public Visibility AlreadyImport
        {
            get { return _alreadyImport; }
            set { SetField(ref _alreadyImport, value, nameof(AlreadyImport)); }
        }

        public bool Offline
        {
            get { return _offline; }
            set { SetField(ref _offline, value, nameof(Offline)); }
        }

        /// <summary>
        /// Set to true to have the item's view redrawn (e.g. after a rotation).
        /// </summary>
        public bool UpdateUI
        {
            get { return _updateUI; }
            set { SetField(ref _updateUI, value, nameof(UpdateUI)); }
        }

        /// <summary>
        /// A timeline header's count of items in its group.
        /// </summary>
        public int ChildrenCount
        {
            get { return _childrenCount; }
            set { SetField(ref _childrenCount, value, nameof(ChildrenCount)); }
        }

        /// <summary>
        /// A timeline header's largest count of items its group has shown.
        /// </summary>
        public uint ChildrenMaxCount
        {
            get { return _childrenMaxCount; }
            set { SetField(ref _childrenMaxCount, value, nameof(ChildrenMaxCount)); }
        }

        #endregion

        /// <summary>
        /// Whether durations are shown as drop-frame time codes (the view settings; on by default).
        /// </summary>
        internal static bool DropFrame
        {
            get { return (LrdGlobalData.GetInstance()[LrdGlobalConst.ViewPage] as ViewPageDlg)?.bDropFrame ?? true; }
        }

        public void Dispose()
        {
            Guid?.Dispose();
            _bitmapThumbnail = null;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }

        private ILrdAssetReader OpenReader()
        {
            if (DB == null || Guid == null)
                return null;
            return DB.GetAssetReader(Guid);
        }

        private void Load()
        {
            using (ILrdAssetReader reader = OpenReader())
            {
                if (reader == null)
                    return;
                mediaType = ToMediaType(reader.GetAssetType());
                FileName = reader.GetName() ?? string.Empty;
                string uri = reader.GetURI();
                FilePath = string.IsNullOrEmpty(uri) ? string.Empty : DaysCore.ConvertURIToFilePath(uri);
                // Offline as the offline-restore search tells it: a path whose file is not there.
                _offline = !string.IsNullOrEmpty(FilePath) && !File.Exists(FilePath);
                Comment = reader.GetComment() ?? string.Empty;
                HaveGpsLocation = reader.HaveGpsLocation();
                Ext = reader.GetExtension() ?? string.Empty;
                FileSizeDetail = reader.GetDataSize();
                using (ILrdAssetTime shoot = reader.GetShootDate())
                {
                    DTime = ToDateTime(shoot);
                }
                using (ILrdAssetTime write = reader.GetLastWriteDate())
                {
                    ModifiedTime = ToDateTime(write);
                }
                using (ILrdAssetTime removed = reader.GetRemovedDate())
                {
                    _removeDate = ToDateTime(removed);
                }
                using (ILrdAssetTime registered = reader.GetRegisterDate())
                {
                    RegisteredDate = ToDateTime(registered);
                }
                using (ILrdAssetTime imported = reader.GetImportDate())
                {
                    ImportedDate = ToDateTime(imported);
                }
                using (ILrdAssetTime deleted = reader.GetDeletedDate())
                {
                    DeletedDate = ToDateTime(deleted);
                }
                using (SIZE size = reader.GetFrameSize())
                {
                    sFrameSize = size == null ? new Size() : new Size(size.cx, size.cy);
                }
                FrameSize = sFrameSize.Width == 0 ? string.Empty : sFrameSize.Width + " x " + sFrameSize.Height;
                using (CtsFraction rate = reader.GetFrameRate())
                {
                    StartTimecode = DaysCore.ConvertTimeCodeToString(reader.GetRawTimeCode(), rate) ?? string.Empty;
                }
                DupGroupID = reader.GetGroupID();
                ImportedName = reader.GetImportName() ?? string.Empty;
                Sampling = reader.GetSamplingRate().ToString(CultureInfo.CurrentCulture);
                Channel = reader.GetNumberOfAudioChannel().ToString(CultureInfo.CurrentCulture);
                Fnumber = reader.GetFnumber();
                ISOSpped = reader.GetISOSpeed();
                ShutterSpeed = reader.GetShutterSpeed();
                WhiteBalance = reader.GetWhiteBalance();
                FocalLength = reader.GetFocalLength();
                LensModel = reader.GetLensModel() ?? string.Empty;
                ExposureBias = reader.GetExposureBiasValue();
                using (ILrdAsset asset = GetAsset())
                using (ILrdMedia m = DaysCore.CreateMedia(asset))
                {
                    Maker = ReadMetadata(m, CtsMetaDataId.CtsMetaDataId_DeviceMakerName);
                    Model = ReadMetadata(m, CtsMetaDataId.CtsMetaDataId_DeviceModelName);
                    Creator = ReadMetadata(m, CtsMetaDataId.CtsMetaDataId_Creator);
                }
                _checkItem = reader.IsChecked();
                bCheckItem = _checkItem.Value;
                _favorite = reader.GetFavorite();
                _hiddenClip = reader.GetNonDisplay();
                ReadDuration(reader);
                ReadFrameRate(reader);
            }
        }

        private void ReadDuration(ILrdAssetReader reader)
        {
            using (ILrdAssetDuration duration = reader.GetDuration())
            {
                Duration = duration?.GetDurationString(DropFrame) ?? string.Empty;
            }
        }

        private void ReadFrameRate(ILrdAssetReader reader)
        {
            using (CtsFraction rate = reader.GetFrameRate())
            {
                if (rate == null || rate.nNumerator == 0 || rate.nDenominator == 0)
                    FrameRate = string.Empty;
                else
                    FrameRate = ((double)rate.nNumerator / rate.nDenominator).ToString("0.##", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// A text value of the media's metadata (empty when the media has none).
        /// </summary>
        private static string ReadMetadata(ILrdMedia m, CtsMetaDataId id)
        {
            using (CtsMetaData data = m?.GetMetadata(id))
            {
                return data?.GetString() ?? string.Empty;
            }
        }

        private string ReadUserTags()
        {
            if (DB == null || Guid == null)
                return string.Empty;
            using (ILrdAssetCriteriaCreator creator = DB.GetAssetCriteriaCreator())
            using (ILrdAssetCriteria criteria = creator.AssetID(Guid))
            using (ILrdTagIDVector tagIDs = DB.GetAssetTagIDs(criteria))
            {
                return string.Join(", ", tagIDs.Select(tagID =>
                {
                    using (ILrdAssetTag tag = DB.GetTag(tagID))
                    {
                        return tag?.GetValue() ?? string.Empty;
                    }
                }).Where(value => value.Length > 0));
            }
        }

        /// <summary>
        /// A time the core keeps; a missing or impossible one (e.g. month 0) gives no date.
        /// </summary>
        private static DateTime ToDateTime(ILrdAssetTime time)
        {
            if (time == null)
                return default(DateTime);
            try
            {
                return time.DateTime();
            }
            catch (ArgumentOutOfRangeException)
            {
                return default(DateTime);
            }
        }

        private static MediaType ToMediaType(LrdAssetType type)
        {
            switch (type)
            {
                case LrdAssetType.Movie:
                    return MediaType.VIDEO;
                case LrdAssetType.Still:
                    return MediaType.STILL_IMAGE;
                case LrdAssetType.Audio:
                    return MediaType.AUDIO;
                default:
                    return MediaType.UNKNOWN;
            }
        }
    }
}
