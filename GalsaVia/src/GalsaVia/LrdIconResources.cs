/*
 * Supplies image locations as pack URIs, some as strings and some as Uri objects. Each is built by
 * joining a base address with a file path inside a resource assembly. DaysBaseURI points into the
 * Lansadex assembly and BaseURI into LrdGlobalData. Every derived field is computed once, when the
 * type initializes, in declaration order, so each base must appear above the fields that use it.
 * ChangeIconSet and the PropertyChanged event belong to instances, while all the image fields are
 * static.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace GalsaVia
{
    /// <summary>
    /// Change notification works per instance, though every image field is static. Handlers attach
    /// to one object's PropertyChanged.
    /// </summary>
    public class LrdIconResources : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name only when a handler is attached.
        /// With no handlers the event is null and nothing is raised.
        /// </summary>
        void Notify(string prop)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Only index 1 does anything: it sets BaseURI to the same text it starts with. Index 0 and
        /// any other value leave everything unchanged. The derived fields were built from BaseURI
        /// during type initialization, so this assignment does not rebuild them; only later reads
        /// of BaseURI see it. No notification is raised.
        /// </summary>
        public void ChangeIconSet(int index)
        {
            switch (index)
            {
                case 0:
                    break;
                case 1:
                    BaseURI = "pack://application:,,,/LrdGlobalData;component/";
                    break;
            }
        }

        /// <summary>
        /// Must stay above the fields that read it, because static initializers run top to bottom.
        /// Read too early it is null, and concatenation would treat null as empty.
        /// </summary>
        public static string DaysBaseURI= "pack://application:,,,/Lansadex;component/";
        /// <summary>
        /// With UriKind.Absolute, construction throws UriFormatException unless the joined text is
        /// absolute. Any exception in these initializers shows up as TypeInitializationException on
        /// first use of the class.
        /// </summary>
        public static Uri LrdArrowBlackURI = new Uri(DaysBaseURI + "bmp/arrow.png", UriKind.Absolute);
        public static string LrdEmptyImagePath = DaysBaseURI + "bmp/DefaultFile2.png";

        /// <summary>
        /// RelativeOrAbsolute still yields an absolute Uri, because the joined text starts with the
        /// pack scheme.
        /// </summary>
        public static Uri LrdEmptyImageURI = new Uri(DaysBaseURI + "bmp/DefaultFile2.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdAboutLogoPath = new Uri(DaysBaseURI + "bmp/LansadexX_Small.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdSettingArrowURI = new Uri(DaysBaseURI + "bmp/arrow_setting.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdSettingArrowHoverURI = new Uri(DaysBaseURI + "bmp/arrow_setting_hover.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdSettingArrowSelectURI = new Uri(DaysBaseURI + "bmp/arrow_select.png", UriKind.RelativeOrAbsolute);


        /// <summary>
        /// Declared before every field that joins it. Moving it lower would leave those fields
        /// built from a null base, which gives relative paths such as "img/4.png".
        /// </summary>
        public static string BaseURI = "pack://application:,,,/LrdGlobalData;component/";

        public static string LrdSidebarOpenURI = BaseURI + "img/4.png";
        public static string LrdPreviewOpenURI = BaseURI + "img/5.png";
        public static string LrdPropertiesOpenURI = BaseURI + "img/6.png";
        public static Uri LrdSettingsOpenURI = new Uri(BaseURI + "img/7.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdSearchminiURI = new Uri(BaseURI + "img/9.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdCloseImagePath = new Uri(BaseURI + "img/10.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        /// Each Path and URI pair like this one repeats the same text, so renaming a file means
        /// editing both lines.
        /// </summary>
        public static string LrdSearchClosePath = BaseURI + "img/10-2.png";
        public static Uri LrdSearchCloseURI = new Uri(BaseURI + "img/10-2.png", UriKind.RelativeOrAbsolute);
        public static string LrdAllItemPath = BaseURI + "img/11.png";
        public static Uri LrdAllItemURI = new Uri(BaseURI + "img/11.png", UriKind.RelativeOrAbsolute);
        
        public static string LrdFavoritePath = BaseURI + "img/12.png";
        public static string LrdTrashPath = BaseURI + "img/13.png";
        public static string LrdSmartAlbumPath = BaseURI + "img/14.png";
        public static string LrdAlbumPath = BaseURI + "img/15.png";

        public static string LrdCameraIconPath = BaseURI + "img/16.png";
        public static string LrdMediaIconPath = BaseURI + "img/17.png";
        public static string LrdOpticalIconPath = BaseURI + "img/17_optical.png";

        public static string LrdStorybaordPath = BaseURI + "img/18.png";
        public static Uri LrdStorybaordURI = new Uri(BaseURI + "img/18.png", UriKind.RelativeOrAbsolute);
        public static string LrdStorybaordAddPath = BaseURI + "img/19.png";
        public static Uri LrdExportURI = new Uri(BaseURI + "img/20.png", UriKind.RelativeOrAbsolute);

        public static string LrdCalendarPath = BaseURI + "img/22-1.png";

        public static Uri LrdTimelineURI = new Uri(BaseURI + "img/21.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdCalendarURI = new Uri(BaseURI + "img/22-1.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdThumbnailURI = new Uri(BaseURI + "img/23.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdimageMaxURI = new Uri(BaseURI + "img/24.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdimageMinURI = new Uri(BaseURI + "img/25.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        /// The declared type decides the form, not the name: this URI-named field is a plain
        /// string, while others with the same ending are Uri objects.
        /// </summary>
        public static string LrdImportStartURI = BaseURI + "img/26.png";
        public static string LrdBulkImportStartURI = BaseURI + "img/27.png";
        public static string LrdRegisterStartURI = BaseURI + "img/28.png";

        public static Uri LrdLinkFolderURI = new Uri(BaseURI + "img/33_16.png", UriKind.RelativeOrAbsolute);


        public static string LrdNoFavoriteStarImage = BaseURI + "img/36-1.png";
        public static string LrdFavoriteStarImage = BaseURI + "img/36-2.png";

        /// <summary>
        /// These point at the same files as the two star string fields above, but as Uri objects.
        /// </summary>
        public static Uri LrdNoFavoriteStarURI = new Uri(BaseURI + "img/36-1.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdFavoriteStarURI = new Uri(BaseURI + "img/36-2.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdNoFavoriteStarYellowURI = new Uri(BaseURI + "img/36-3.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdFavoriteStarYellowURI = new Uri(BaseURI + "img/36-4.png", UriKind.RelativeOrAbsolute);

        public static string LrdHidden = BaseURI + "img/38.png";
        
        public static Uri LrdMenuImageUri = new Uri(BaseURI + "img/37.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdRestoreUri = new Uri(BaseURI + "img/39.png", UriKind.RelativeOrAbsolute);
        
        public static string LrdPropVideoPath = BaseURI + "img/40.png";
        public static Uri LrdPropVideoURI = new Uri(BaseURI + "img/40.png", UriKind.RelativeOrAbsolute);
        public static string LrdPropPhotoPath = BaseURI + "img/41.png";

        public static Uri LrdAlreadeyDownURI = new Uri(BaseURI + "img/42.png", UriKind.RelativeOrAbsolute);

        public static string LrdPropGPSPath = BaseURI + "img/43.png";
        public static string LrdDupliate = BaseURI + "img/44.png";

        public static Uri LrdCalendarPrevURI = new Uri(BaseURI + "img/46.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdCalendarNextURI = new Uri(BaseURI + "img/47.png", UriKind.RelativeOrAbsolute);
        
        public static string LrdUploadImagePath = BaseURI + "img/48.png";
        
        /// <summary>
        /// This field differs from LrdUndoUri further down only in letter case. C# treats the two
        /// as separate fields, and they point at different files, 50.png and 219.png.
        /// </summary>
        public static Uri LrdUndoURI = new Uri(BaseURI + "img/50.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdRedoURI = new Uri(BaseURI + "img/51.png", UriKind.RelativeOrAbsolute);
        
        public static Uri LrdVolumeImageURI = new Uri(BaseURI + "img/53-1.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdVolumeMuteImageURI = new Uri(BaseURI + "img/53-2.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdPinImageURI = new Uri(BaseURI + "img/pin.png", UriKind.RelativeOrAbsolute);
        
        public static string LrdReturnPath = BaseURI + "img/58.png";

        /// <summary>
        /// Shares img/7.png with LrdSettingsOpenURI, so both names resolve to the same image.
        /// </summary>
        public static string LrdGeneralSettingPath = BaseURI + "img/7.png";
        public static string LrdImportSettingPath = BaseURI + "img/63.png";
        public static string LrdTagSettingPath = BaseURI + "img/65.png";
        public static string LrdSharedSettingPath = BaseURI + "img/66.png";
        public static Uri LrdSharedSettingURI = new Uri(BaseURI + "img/66.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdAddImageURI = new Uri(BaseURI + "img/67.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdSubImageURI = new Uri(BaseURI + "img/68.png", UriKind.RelativeOrAbsolute);
        public static string LrdPhotoImageURI = BaseURI + "img/69.png";
        public static string LrdVideoImageURI = BaseURI + "img/71.png";

        public static string LrdCancelImageURI = BaseURI + "img/76.png";
        public static string LrdCancelImageBigURI = BaseURI + "img/76_24.png";
        public static string LrdStackIcon = BaseURI + "img/77.png";
        public static string LrdPerformanceSettingIconPath = BaseURI + "img/78.png";

        public static string LrdOfflinePath = BaseURI + "img/201.png";
        public static string LrdSmartAlbumIconPath = BaseURI + "img/202.png";
        public static Uri LrdDetailViewURI = new Uri(BaseURI + "img/203.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdDetailWarningURI = new Uri(BaseURI + "img/204.png", UriKind.RelativeOrAbsolute);

        public static string LrdAudioThumbPath = BaseURI + "img/205.png";
        
        /// <summary>
        /// Built from the same base as the rest; its file name, img/53.png, has no suffix, unlike
        /// the volume images.
        /// </summary>
        public static string LrdAudioAssetPath = BaseURI + "img/53.png";        

        public static string LrdViewSettingPath = BaseURI + "img/207.png";

        public static string LrdPreviewSettingPath = BaseURI + "img/preview.png";
        public static string LrdFolderImagePath = BaseURI + "img/208.png";
        public static string LrdFolderOpenImagePath = BaseURI + "img/208_on.png";
        public static Uri LrdFolderImageURI = new Uri(BaseURI + "img/208.png", UriKind.RelativeOrAbsolute);
        
        public static string LrdFavFolderImagePath = BaseURI + "img/209.png";
        public static string LrdHDDImagePath = BaseURI + "img/210.png";
        public static string LrdFullScreenSmallPath = BaseURI + "img/213.png";
        public static string LrdFullScreenSmallOnPath = BaseURI + "img/213_on.png";
        public static string LrdFullScreenSmallBPath = BaseURI + "img/213_big.png";

        public static string LrdRemovableImagePath = BaseURI + "img/217.png";
        public static string LrdPCImagePath = BaseURI + "img/216.png";
        public static string LrdHDD2ImagePath = BaseURI + "img/218.png";

        public static string LrdOfflineImagePath = BaseURI + "img/1000.png";
        public static Uri LrdTranURI = new Uri(BaseURI + "img/2000.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdUndoUri = new Uri(BaseURI + "img/219.png", UriKind.RelativeOrAbsolute);

        public static string LrdOfflineShraPath = BaseURI + "img/offline.png";
        public static Uri LrdOfflineMarkURI = new Uri(BaseURI + "img/offline-lrg.png", UriKind.RelativeOrAbsolute);

        public static Uri LrdLoadingURI = new Uri(BaseURI + "img/loader.png", UriKind.RelativeOrAbsolute);

        public static string LrdNullAssetPath = BaseURI + "img/null.png";

        /// <summary>
        /// The four ForDial fields are Uri objects built the same way, one per file from img/80.png
        /// through img/83.png.
        /// </summary>
        public static Uri LrdSelectCheckURIForDial = new Uri(BaseURI + "img/80.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdMoveClipURIForDial = new Uri(BaseURI + "img/81.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdTrimInURIForDial = new Uri(BaseURI + "img/82.png", UriKind.RelativeOrAbsolute);
        public static Uri LrdTrimOutURIForDial = new Uri(BaseURI + "img/83.png", UriKind.RelativeOrAbsolute);
    }
}
