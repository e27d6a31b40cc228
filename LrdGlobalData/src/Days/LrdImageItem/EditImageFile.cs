using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Days.LrdImageItem
{
    /// <summary>
    /// The edit values of one storyboard list entry (ImageFile.editItem), the data context of the
    /// entry's trim slider: the clip id (IntID, the same value as IntID_anythread, which callers
    /// read off the UI thread), whether the entry is the clip's volume-setting entry, the
    /// durations and volume the storyboard callbacks write, and the clip's media type.
    /// </summary>
    public class EditImageFile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly ulong intID;
        private bool isSubClip;
        private string clipDuration = string.Empty;
        private string clipTotalDuration = string.Empty;
        private string subclipDuration = string.Empty;
        private int clipVolume;

        public EditImageFile(ulong clipID, bool isSettingItem, MediaType clipMediaType)
        {
            intID = clipID;
            IsSettingItem = isSettingItem;
            this.clipMediaType = clipMediaType;
        }

        public ulong IntID => intID;

        public ulong IntID_anythread => intID;

        public bool IsSettingItem { get; }

        public MediaType clipMediaType { get; }

        public bool IsSubClip
        {
            get => isSubClip;
            set => SetField(ref isSubClip, value);
        }

        public string ClipDuration
        {
            get => clipDuration;
            set => SetField(ref clipDuration, value);
        }

        public string ClipTotalDuration
        {
            get => clipTotalDuration;
            set => SetField(ref clipTotalDuration, value);
        }

        public string SubclipDuration
        {
            get => subclipDuration;
            set => SetField(ref subclipDuration, value);
        }

        public int ClipVolume
        {
            get => clipVolume;
            set => SetField(ref clipVolume, value);
        }

        private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
