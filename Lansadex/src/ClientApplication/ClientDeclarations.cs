using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace Days.ClientApplication
{
    // Delegates that the client's files name and nothing declared: written from their callers.
    // The queued operations raise their UI events with (sender, args), (sender) or no argument.
    public delegate void UIBeginHandler(object sender = null, EventArgs e = null);
    public delegate void UIUpdateHandler(object sender = null, EventArgs e = null);
    public delegate void UIEndHander(object sender = null, EventArgs e = null);
    public delegate void UIUpdateHandler2(object sender);

    public delegate void ValueChnagedHandler(object sender, RoutedPropertyChangedEventArgs<double> e);
    public delegate void SetTheNumberOfPageHandler(int number);
    public delegate void UpdatePriverHandle(global::ILrdMediaPlayer player = null);
    public delegate bool ProcessingKeyEventWithExternal(object sender, KeyEventArgs e);
    public delegate void UpdateUpload();
    public delegate void UpdateTagHandler(GarsavelTagID tid);
    public delegate void UpdateAssetTagHandler(LrdAssetID aid);
    public delegate void SetFullScreenPositionHandler(object pos, bool b);
    public delegate void SelectionScreenHandler(string? sel);
    public delegate void GPXAddMapToPropertyHandler(List<GpxLinkResult> saveList);
    public delegate void DropItemHandler(object sender, DragEventArgs e);
    public delegate void UpdateViewSettingHandler();
    public delegate void UpdatePreviewHandler();
    public delegate void SetPositionUpdateFlagHander(bool b);
    public delegate void RemoveImageFileHandler(List<LrdImageItem.ImageFile> files);
    public delegate void LoadedThumbNailWindowHnadler();
    public delegate void KeyDownThumnailHandler(LrdImageItem.ImageFile item);
    public delegate void DoubleClickHandler(object sender, MouseButtonEventArgs e);
    public delegate void ClipCurrentPosChangeForSliderChange(ulong index, ulong pos);
    public delegate void ClickedThumbnail(object sender, System.Windows.Controls.SelectionChangedEventArgs e);

    /// <summary>
    /// What changed on a marker or an in/out point of the preview slider.
    /// </summary>
    public enum ChangeType
    {
        New,
        Update,
        Delete,
        FocusUpdate,
        InPoint,
        OutPoint,
    }

    /// <summary>
    /// A view that lists assets (thumbnail, detail and timeline views): its list control, its item
    /// containers in view, its photo list and the ids of its selected assets; it scrolls to (and
    /// selects) an asset by id (0: the top) and switches between multiple and extended selection.
    /// </summary>
    public interface ISelectedAssetList<TItem, TList>
        where TItem : System.Windows.Controls.ListBoxItem
        where TList : System.Windows.Controls.ListBox
    {
        TList GetListControl();
        List<TItem> GetViewedList();
        LrdImageItem.PhotoList GetPhotoList();
        IEnumerable<ulong> GetSelectedList();
        void SwitchSelectionChangedHandler(bool bOnOff);
        bool ScrollIntoView(ulong assetID, bool bSelect);
        void SetSelectionMode(bool mode);
        bool IsMultiSelectionMode();
    }

    /// <summary>
    /// A job run on the operation queue (LrdOperationTask): Do runs it with its argument, Cancel
    /// stops it; the name and path identify it in the job list.
    /// </summary>
    public interface ILrdOperation
    {
        void Do(object argument);
        void Cancel();
        void SetOperaionName(string str);
        string GetOperationName();
        string GetOperationPath();
        bool IsCancel();
        void SetObject(object obj);
        object GetObject();
    }

    // Interfaces that the client's classes declare and that no caller uses as a type: named here,
    // with no members, since nothing calls through them.
    public interface IThumbnailView { }
    public interface IPreviewForXXX { }
    public interface ILrdPreviewForVideoVm { }
    public interface ILrdMessgeService { }
    public interface ILrdOperationCopyHandler { }

    /// <summary>
    /// Sort orders beyond the core's LrdAssetOrderSetting; nothing names a member of it.
    /// </summary>
    public enum LrdAssetOrderSettingAdditionalEnum { }

    /// <summary>
    /// The days of the month shown by the search calendar.
    /// </summary>
    public class DateList : ObservableCollection<DateTime> { }

    /// <summary>
    /// The devices whose import is running; the main window takes a device off when its import
    /// ends or is cancelled (null takes all off).
    /// </summary>
    public class ImportingOperation
    {
        private readonly List<ILrdMediaDeviceNode> importing = new List<ILrdMediaDeviceNode>();

        public void UnregisterImporting(ILrdMediaDeviceNode dev)
        {
            lock (importing)
            {
                if (dev == null) importing.Clear();
                else importing.Remove(dev);
            }
        }
    }
}
