/*
 * Defines the uploader contract and its callback delegates: an implementation raises events for
 * start, progress, finish, parameter updates and item selection, and receives file name,
 * thumbnail, comment and duration through setters. Two derived interfaces add a progress event
 * carrying a description and a finish event with an object context.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Days.LrdPlugIn
{
    public delegate void UpdateParameterHandler(string json);
    public delegate void Upload_StartedHandler(String name);
    /// <summary>
    /// The cancel flag is passed by ref, so a handler can set it and the raising code reads it back
    /// after the call returns.
    /// </summary>
    public delegate void Upload_ProgressChangedHandler(ulong bytesent,
                                                               ulong bytotal, ref bool bCancel);
    public delegate void Upload_ProgressChangedDescHandler(string desc, ulong bytesent,
                                                              ulong bytotal, ref bool bCancel);
    public delegate void Upload_UploadfinishedHandler(string context);
    public delegate void Upload_UploadfinishedHandler2(object context);
    public delegate void Upload_SelectedItemHander(string uri);
    public interface ILrdPlugInUploader
    {
        event UpdateParameterHandler UpdateParameter;
        event Upload_StartedHandler Upload_Started;
        event Upload_ProgressChangedHandler Upload_ProgressChanged;
        event Upload_UploadfinishedHandler Upload_Uploadfinished;
        event Upload_SelectedItemHander Upload_SelectedItem;
        bool Entry(string name, System.Globalization.CultureInfo culture);
        object GetControl(string json);
        Task<object> GetSettingControl(string json);
        string GetServiceName();
        string GetUserID();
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
    /// <summary>
    /// Naming ILrdPlugInUploader beside ILrdPlugInUploader2 adds no members, since
    /// ILrdPlugInUploader2 already inherits it.
    /// </summary>
    public interface ILrdPlugInUploader3 : ILrdPlugInUploader2, ILrdPlugInUploader
    {
        event Upload_UploadfinishedHandler2 Upload_Uploadfinished2;
    }
}
