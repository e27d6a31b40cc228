/*
 * Supplies shared WPF resources and two binding helpers: a static holder of templates,
 * favorite-star drawings, preview URIs and default thumbnails, a template selector for a mark
 * flag, and a multi-value converter that maps a media type name to a preview XAML URI. Both
 * helpers read their templates and URIs from the static holder, so its first use triggers all of
 * its lookups at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using GalsaVia;

namespace Days.Converter
{
    /// <summary>
    /// 공통 Resource 모음
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// These initializers run when Resources is first touched, so
        /// Application.Current.MainWindow must already exist and expose every key; FindResource
        /// throws for a missing key, which fails the whole type's initialization.
        /// </summary>
        public static Object favor = Application.Current.MainWindow.FindResource("MyFavorite");
        public static Object favordef = Application.Current.MainWindow.FindResource("MyFavoriteDefault");
        public static Object favor2 = Application.Current.MainWindow.FindResource("FavoriteStarYellow");
        public static Object favordef2 = Application.Current.MainWindow.FindResource("NonFavoriteStar");
        /// <summary>
        /// The as cast yields null instead of throwing when the key exists but holds something
        /// other than a DataTemplate.
        /// </summary>
        public static DataTemplate FromMedia = Application.Current.MainWindow.FindResource("MediaThumbanil") as DataTemplate;
        public static DataTemplate iMarkNormal = Application.Current.MainWindow.FindResource("iMarkDataTemplate") as DataTemplate;
        public static DataTemplate iMarkFull = Application.Current.MainWindow.FindResource("iMarkDataTemplateFul") as DataTemplate;
        /// <summary>
        /// Fallback preview, returned for a null or empty type name, an unrecognized type, or a
        /// swallowed core exception in the video/audio probe.
        /// </summary>
        public static Uri defUri = new Uri("pack://application:,,,/Preview/LrdPreviewForNull.xaml");
        public static Uri stillUri = new Uri("pack://application:,,,/Lansadex;component/Preview/LrdPreviewForStill.xaml");
        public static Uri moviewUri = new Uri("pack://application:,,,/Lansadex;component/Preview/LrdPreviewForVideo.xaml");
        public static System.Windows.Media.GeometryDrawing offfavorite = Application.Current.MainWindow.FindResource("NonFavoriteStar") as System.Windows.Media.GeometryDrawing;
        public static System.Windows.Media.GeometryDrawing onfavorite = Application.Current.MainWindow.FindResource("FavoriteStar") as System.Windows.Media.GeometryDrawing;
        public static System.Windows.Media.GeometryDrawing invfavorite = Application.Current.MainWindow.FindResource("InverseFavoriteStar") as System.Windows.Media.GeometryDrawing;
        public static System.Windows.Media.GeometryDrawing onfavoriteYellow = Application.Current.MainWindow.FindResource("FavoriteStarYellow") as System.Windows.Media.GeometryDrawing;


        /// <summary>
        /// The Uri constructor runs during type initialization, so a malformed path string here
        /// also breaks every other member of Resources.
        /// </summary>
        public static BitmapFrame defnull = BitmapFrame.Create(new Uri(LrdIconResources.LrdEmptyImagePath));
        public static BitmapFrame defstill = BitmapFrame.Create(new Uri(LrdIconResources.LrdPhotoImageURI));
        public static BitmapFrame defmovie = BitmapFrame.Create(new Uri(LrdIconResources.LrdVideoImageURI));
        public static BitmapFrame defaudio = BitmapFrame.Create(new Uri(LrdIconResources.LrdAudioThumbPath));

        /// <summary>
        /// Captured once at initialization from GetInstance and shared by all users of Resources.
        /// </summary>
        public static Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();
    }

    /// <summary>
    /// Mark 일 경우에만 Mark Template으로 입히기 위함
    /// </summary>
    public class iMarkTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        /// <summary>
        /// Only a boxed true selects the full template; false, null or any non-bool item gets the
        /// normal one, e.g. item "true" as a string yields iMarkNormal.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            bool bcheck;
            if (item is bool)
            {
                bcheck = (bool)item;

                if (bcheck == false)
                {
                    return Resources.iMarkNormal;
                }
                else
                {
                    return Resources.iMarkFull;
                }
            }
            return Resources.iMarkNormal;
        }
    }

    /// <summary>
    /// 현재 타입을 리턴 받아서 그 타입에 따라 Preview 가 변경되도록 해주는 컨버터
    /// asset으로부터 open 한 후의 typename은 "MediaVideo", "MediaAudio", "MediaStill", "MediaStoryboard"
    /// 오디오가 들어온 경우도 Video로 간주
    /// </summary>
    public class ConvertPreview : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// values[0] carries the type name and values[1] the media asset; the asset is read only
        /// for "MediaVideo" and "MediaAudio".
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values[0] == null)
                return Resources.defUri;

            string? sType = values[0].ToString();

            if (string.IsNullOrEmpty(sType))
                return Resources.defUri;
            if (sType == "MediaVideo" || sType == "MediaAudio")
            {
                // Without a usable asset the converter assumes a moving preview rather than
                // probing the media.
                ILrdMediaAsset? mediaasset = values[1] as ILrdMediaAsset;
                if (mediaasset == null) return Resources.moviewUri;
                try
                {
                    // The source and both info objects sit in using blocks, so they are disposed
                    // before the URI is returned; if neither video nor audio info exists the media
                    // is shown as a still, otherwise, e.g. audio info only, as a video.
                    using (ILrdMediaSource? source = mediaasset.Open())
                    {
                        if (source == null) return Resources.moviewUri;
                        using (ICtsVideoInfo? VideoInfo = source.GetVideoInfo())
                        {
                            using (ICtsAudioInfo? Audioinfo = source.GetAudioInfo())
                            {
                                if (VideoInfo == null && Audioinfo == null) return Resources.stillUri;
                            }
                        }
                        return Resources.moviewUri;
                    }
                }
                catch (ILrdCoreException) { }
                return Resources.defUri;
            }
            else if (sType == "MediaStoryboard")
                return Resources.moviewUri;
            else if (sType == "MediaStill")
                return Resources.stillUri;
            else
                return Resources.defUri;
        }

        /// <summary>
        /// The converter is one-way; two-way bindings through it throw here.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
