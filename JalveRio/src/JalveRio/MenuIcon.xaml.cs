/*
 * A WPF user control that shows an image above a text label, using a string image path. Img, Tex
 * and IsEnable are dependency properties whose CLR setters also raise PropertyChanged; sets made
 * through bindings or SetValue skip those setters and raise nothing. TextVisible and MenuIconStyle
 * resize the two rows of ContentGrid. ImgDirect and TextDirect write straight into the named
 * elements and leave the dependency properties alone. Clicks reach subscribers through ClickEvent
 * and the Clicked event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Days.JalveRio
{

    public partial class MenuIcon : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Has the same parameters as RoutedEventHandler, so ClickEvent can pass its arguments
        /// through unchanged.
        /// </summary>
        public delegate void ClickHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// Pixel heights that MenuIconStyle uses: 24 for the image row and 15 for the text row.
        /// </summary>
        private const Double normalTextSize = 15;
        private const Double normalImgSize = 24;
        private const Double smallImgSize = 24;
        public event ClickHandler? Clicked;
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when something has subscribed. Only the Img, Tex and
        /// IsEnable CLR setters call it.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (null != PropertyChanged)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #region Property

        /// <summary>
        /// Holds the image as a path string. ChangeColor depends on each assignment through this
        /// setter raising PropertyChanged("Img").
        /// </summary>
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(String), typeof(MenuIcon));
        public String Img
        {
            get { return (String)GetValue(ImgProperty); }
            set
            {
                SetValue(ImgProperty, value);
                NotifyChanged("Img");
            }
        }

        /// <summary>
        /// ImgWidth and ImgHeight are stored as strings, and their setters raise no
        /// PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(String), typeof(MenuIcon));
        public String ImgWidth
        {
            get { return (string)GetValue(ImgWidthProperty); }
            set
            {
                SetValue(ImgWidthProperty, value);
            }
        }

        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(String), typeof(MenuIcon));
        public String ImgHeight
        {
            get { return (string)GetValue(ImgHeightProperty); }
            set
            {
                SetValue(ImgHeightProperty, value);
            }
        }

        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(String), typeof(MenuIcon));
        public String Tex
        {
            get { return (String)GetValue(TexProperty); }
            set
            {
                SetValue(TexProperty, value);
                NotifyChanged("Tex");
            }
        }

        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(Boolean), typeof(MenuIcon));
        public Boolean IsEnable
        {
            get { return (Boolean)GetValue(IsEnableProperty); }
            set
            {
                SetValue(IsEnableProperty, value);
                NotifyChanged("IsEnable");
            }
        }

        /// <summary>
        /// The layout change happens only in the CLR setter. A binding that sets TextVisible stores
        /// the value but leaves the row height and MinWidth as they were.
        /// </summary>
        public static readonly DependencyProperty TextVisibleProperty = DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(MenuIcon));
        public Visibility TextVisible
        {
            get { return (Visibility)GetValue(TextVisibleProperty); }
            set
            {
                // Collapsed gives a 0 px text row and MinWidth 24. Visible and Hidden both give a
                // 17 px row and MinWidth 39. That 17 px differs from the 15 px MenuIconStyle uses.
                if (Visibility.Collapsed == value)
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                    this.MinWidth = 24;
                }
                else
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(17, GridUnitType.Pixel);
                    this.MinWidth = 39;
                }
                SetValue(TextVisibleProperty, value);
            }
        }

        /// <summary>
        /// Write-only. It loads the image directly into ImgBlock and does not change Img, so
        /// PropertyChanged is not raised and bindings on Img are not updated.
        /// </summary>
        public String ImgDirect
        {
            set
            {
                // image file path setting
                BitmapImage bi3 = new BitmapImage();
                // BitmapImage only takes UriSource between BeginInit and EndInit. A null path
                // makes the Uri constructor throw before the image is touched.
                bi3.BeginInit();
                bi3.UriSource = new System.Uri(value, UriKind.RelativeOrAbsolute);
                bi3.EndInit();
                ImgBlock.Source = bi3;
            }
        }
        /// <summary>
        /// Write-only. It sets TBlock's text and brush directly and does not change Tex.
        /// </summary>
        public String TextDirect
        {
            set
            {
                TBlock.Text = value;

                // When there is no Application, the foreground keeps its current brush. If the
                // resource is missing or is not a SolidColorBrush, the foreground is set to null.
                if (Application.Current != null)
                {
                    TBlock.Foreground = Application.Current.TryFindResource("Brush-Foreground-Inverse") as SolidColorBrush;
                }
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first so that ContentGrid, ImgBlock and TBlock exist. After
        /// that, IsEnable starts as true.
        /// </summary>
        public MenuIcon()
        {
            this.InitializeComponent();
            this.IsEnable = true;
        }

        #region Event
        /// <summary>
        /// Passes the original sender and event args to Clicked subscribers. If there are none, the
        /// click is dropped.
        /// </summary>
        private void ClickEvent(object sender, RoutedEventArgs e)
        {
            if (null != Clicked)
                this.Clicked(sender, e);
        }
        #endregion

        #region Functions

        /// <summary>
        /// Sets Img first and Tex second, so two PropertyChanged notifications are raised in that
        /// order.
        /// </summary>
        public void SetContent(string path, string text)
        {
            this.Img = path;
            this.Tex = text;
        }
        public void SetImage(string path)
        {
            this.Img = path;
        }
        public void SetText(string text)
        {
            this.Tex = text;
        }

        /// <summary>
        /// IconAndText sets the rows to 24/15 and IconOnly to 24/0. Every other value, including
        /// TextOnly and out-of-range casts, sets them to 0/15.
        /// </summary>
        public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
        {
            if (sty == MenuIconTextSelect.IconAndText)
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(normalImgSize, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
            }
            else if (sty == MenuIconTextSelect.IconOnly)
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(normalImgSize, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
            }
        }
        /// <summary>
        /// Briefly sets Img to null and then back to its old value. Reassigning the same value
        /// would not count as a dependency-property change, so the null step is what makes bindings
        /// re-read the image. PropertyChanged("Img") is raised twice. The sender is ignored.
        /// </summary>
        public void ChangeColor(object sender)
        {
            string temp = Img;
            Img = null;
            Img = temp;
        }
        #endregion
    }
}
