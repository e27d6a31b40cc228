/*
 * Declares the upload callback delegates and an uploader contract extended in two steps:
 * ILrdPlugInUploader2 adds a progress event that carries a description, and ILrdPlugInUploader3
 * adds a finish event whose context is an object rather than a string.
 */
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Globalization;

namespace Days.LrdPlugIn
{
    public delegate void Upload_StartedHandler(string name);
    /// <summary>
    /// Handlers receive bCancel by reference, so a subscriber that sets it changes the caller's
    /// variable after the call returns.
    /// </summary>
    public delegate void Upload_ProgressChangedHandler(ulong bytesent, ulong bytotal, ref bool bCancel);
    public delegate void Upload_ProgressChangedDescHandler(string desc, ulong bytesent, ulong bytotal, ref bool bCancel);
    public delegate void Upload_UploadfinishedHandler(string context);
    public delegate void Upload_UploadfinishedHandler2(object context);
    public delegate void Upload_SelectedItemHander(string uri);
    public delegate void UpdateParameterHandler(string json);

    public interface ILrdPlugInUploader
    {
        event UpdateParameterHandler UpdateParameter; // JSON文字列を EDIUS に通知
        event Upload_StartedHandler Upload_Started;
        event Upload_ProgressChangedHandler Upload_ProgressChanged;
        event Upload_UploadfinishedHandler Upload_Uploadfinished;
        event Upload_SelectedItemHander Upload_SelectedItem;

        bool Entry(string name, CultureInfo culture);

        /// <summary>
        /// Both take a JSON string and return an untyped object; the settings variant is awaited.
        /// </summary>
        object GetControl(string json);
        Task<object> GetSettingControl(string json);

        string GetServiceName();
        string GetUserID();

        /// <summary>
        /// Unlike the other setters, the file name is passed as object.
        /// </summary>
        bool SetUploadFileName(object videoName);
        bool SetThumbnail(BitmapSource Bitmap);
        bool SetComment(string com);
        bool SetDuration(string duration);

        void Execute();
    }
    public interface ILrdPlugInUploader2 : ILrdPlugInUploader
    {
        event Upload_ProgressChangedDescHandler Upload_DescriptionChange;
    }
    public interface ILrdPlugInUploader3 : ILrdPlugInUploader2
    {
        event Upload_UploadfinishedHandler2 Upload_Uploadfinished2;
    }
}
