/*
 * A WPF user control with a DataTemplate image and a text row. It combines the change
 * notifications and row layout of the path-based icon with Command, CommandTarget, ForFullscreen
 * and ButtonHeight properties. Img, Tex and IsEnable raise PropertyChanged, but only when set
 * through their CLR setters. TextVisible and MenuIconStyle both write the heights of ContentGrid's
 * rows directly, so whichever one is called last decides the layout. TextDirect skips Tex and
 * writes straight into TBlock.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Days.JalveRio
{
    /// <summary>
    /// MenuIcon3.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuIcon3 : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Uses the same parameters as RoutedEventHandler, so ClickEvent forwards its arguments
        /// without changing them.
        /// </summary>
        public delegate void ClickHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// MenuIconStyle uses these pixel heights: 24 for the image row and 15 for the text row.
        /// </summary>
        private const Double normalTextSize = 15;
        private const Double normalImgSize = 24;
        private const Double smallImgSize = 24;
        public event ClickHandler? Clicked;
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Does nothing when no one has subscribed. Only the Img, Tex and IsEnable setters call it.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (null != PropertyChanged)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #region Property

        /// <summary>
        /// Holds a DataTemplate. The setter raises PropertyChanged("Img") after storing the value.
        /// </summary>
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(DataTemplate), typeof(MenuIcon3));
        public DataTemplate Img
        {
            get { return (DataTemplate)GetValue(ImgProperty); }
            set
            {
                SetValue(ImgProperty, value);
                NotifyChanged("Img");
            }
        }

        /// <summary>
        /// ImgWidth, ImgHeight and ButtonHeight are stored as strings and raise no PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(string), typeof(MenuIcon3));
        public String ImgWidth
        {
            get { return (string)GetValue(ImgWidthProperty); }
            set
            {
                SetValue(ImgWidthProperty, value);
            }
        }

        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(string), typeof(MenuIcon3));
        public String ImgHeight
        {
            get { return (string)GetValue(ImgHeightProperty); }
            set
            {
                SetValue(ImgHeightProperty, value);
            }
        }

        public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.Register("ButtonHeight", typeof(string), typeof(MenuIcon3));
        public String ButtonHeight
        {
            get { return (string)GetValue(ButtonHeightProperty); }
            set
            {
                SetValue(ButtonHeightProperty, value);
            }
        }

        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(MenuIcon3));
        public String Tex
        {
            get { return (String)GetValue(TexProperty); }
            set
            {
                SetValue(TexProperty, value);
                NotifyChanged("Tex");
            }
        }

        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(Boolean), typeof(MenuIcon3));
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
        /// Defaults to false. This class only stores the value.
        /// </summary>
        public static readonly DependencyProperty ForFullscreenProperty = DependencyProperty.Register("ForFullscreen", typeof(Boolean), typeof(MenuIcon3), new PropertyMetadata(false));
        public Boolean ForFullscreen
        {
            get { return (Boolean)GetValue(ForFullscreenProperty); }
            set
            {
                SetValue(ForFullscreenProperty, value);
            }
        }

        /// <summary>
        /// The row and MinWidth changes run only in the CLR setter. Setting TextVisible through a
        /// binding changes the value but not the layout.
        /// </summary>
        public static readonly DependencyProperty TextVisibleProperty = DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(MenuIcon3));
        public Visibility TextVisible
        {
            get { return (Visibility)GetValue(TextVisibleProperty); }
            set
            {
                // Collapsed gives a 0 px text row and MinWidth 24. Visible and Hidden both give 17
                // px and MinWidth 39.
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
        /// Command and CommandTarget default to null. This class only stores them and never invokes
        /// them.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(MenuIcon3), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandTargetProperty = 
                                                    DependencyProperty.Register("CommandTarget", 
                                                    typeof(IInputElement), typeof(MenuIcon3), new PropertyMetadata(null));
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
        /// <summary>
        /// Write-only. It sets TBlock.Text directly, so Tex and PropertyChanged are not updated.
        /// </summary>
        public String TextDirect
        {
            set
            {
                TBlock.Text = value;

                // With no Application, the brush is left alone. If the resource is missing or has
                // another type, the foreground becomes null.
                if (Application.Current != null)
                {
                    TBlock.Foreground = Application.Current.TryFindResource("Brush-Foreground-Inverse") as SolidColorBrush;
                }
            }
        }
        #endregion

        /// <summary>
        /// The named elements exist only after InitializeComponent. IsEnable then starts as true
        /// and raises PropertyChanged.
        /// </summary>
        public MenuIcon3()
        {
            this.InitializeComponent();
            this.IsEnable = true;
        }

        #region Event
        /// <summary>
        /// Forwards the sender and args to Clicked subscribers. If none are attached, nothing
        /// happens.
        /// </summary>
        private void ClickEvent(object sender, RoutedEventArgs e)
        {
            if (null != Clicked)
                this.Clicked(sender, e);
        }
        #endregion

        #region Functions

        /// <summary>
        /// Sets Img and then Tex, which raises two PropertyChanged notifications.
        /// </summary>
        public void SetContent(DataTemplate path, string text)
        {
            this.Img = path;
            this.Tex = text;
        }
        public void SetImage(DataTemplate path)
        {
            this.Img = path;
        }
        public void SetText(string text)
        {
            this.Tex = text;
        }

        /// <summary>
        /// IconAndText sets the rows to 24/15 and IconOnly to 24/0. Any other value, including
        /// TextOnly, sets them to 0/15. This overrides whatever row height TextVisible set earlier.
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
        #endregion
    }
}
