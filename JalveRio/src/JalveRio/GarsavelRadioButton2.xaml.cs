/*
 * A WPF user control that works as a menu-style radio item. Dependency properties hold its icon
 * images, text, group and size settings for the markup, and the private CheckedEvent,
 * UncheckedEvent and ClickEent handlers set Inverse and pass check changes on to subscribers.
 * Setting IsCollapse through its CLR setter runs a 500 ms width animation on the shared storyboard
 * field, either expanding from 0 to 24 pixels or collapsing from the current rendered width to 0.
 * The completion handlers then fix the final Width and clear that field. MenuIconStyle and the
 * TextVisible setter resize the rows of ContentGrid, so they need InitializeComponent to have run
 * first.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;


namespace Days.JalveRio
{
    /// <summary>
    /// GarsavelRadioButton2.xaml 的交互逻辑
    /// </summary>
    public partial class GarsavelRadioButton2 : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Because this is 0, text-row heights and the MinWidth sum below add nothing for text; for
        /// example, MinWidth becomes 24 + 0 = 24.
        /// </summary>
        private const double normalTextSize = 0;
        /// <summary>
        /// Both image sizes are 24, so the expand animation ends at 24 pixels whichever value
        /// TextVisible has.
        /// </summary>
        private const double normalImgSize = 24;
        private const double smallImgSize = 24;

        /// <summary>
        /// Shared by both animation directions: it is created lazily, its children are cleared
        /// before reuse, and each completion handler sets it to null so the next change builds a
        /// fresh one.
        /// </summary>
        Storyboard storyboard;


        /// <summary>
        /// Raised from CheckedEvent after Inverse is set to true, with the original sender and args
        /// passed through unchanged.
        /// </summary>
        public event CheckedHandler Checked;

        public event UnCheckedHandler Unchecked;

        public delegate void CheckedHandler(object sender, RoutedEventArgs e);

        public delegate void UnCheckedHandler(object sender, RoutedEventArgs e);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the DefImg setter calls this; the other properties are dependency properties, which
        /// WPF bindings observe without this event.
        /// </summary>
        private void NotifyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }



        public static readonly DependencyProperty DataImgProperty =
            DependencyProperty.Register(nameof(DataImg), typeof(DrawingImage), typeof(GarsavelRadioButton2));

        public DrawingImage DataImg
        {
            get
            {
                return (DrawingImage)GetValue(DataImgProperty);
            }
            set => SetValue(DataImgProperty, value);
        }

        public static readonly DependencyProperty CheckedImgProperty =
            DependencyProperty.Register(nameof(CheckedImg), typeof(DrawingImage), typeof(GarsavelRadioButton2));
        public DrawingImage CheckedImg
        {
            get
            {
                return (DrawingImage)GetValue(CheckedImgProperty);
            }
            set => SetValue(CheckedImgProperty, value);

        }

        public static readonly DependencyProperty TexProperty =
            DependencyProperty.Register(nameof(Tex), typeof(string), typeof(GarsavelRadioButton2));
        public string Tex
        {
            get
            {
                return (string)GetValue(TexProperty);
            }
            set => SetValue(TexProperty, value);

        }


        /// <summary>
        /// Typed as string rather than bool, so it holds whatever text is assigned; no method in
        /// this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(string), typeof(GarsavelRadioButton2));
        public string IsChecked
        {
            get
            {
                return (string)GetValue(IsCheckedProperty);
            }
            set => SetValue(IsCheckedProperty, value);

        }

        public static readonly DependencyProperty GroupProperty =
            DependencyProperty.Register(nameof(Group), typeof(string), typeof(GarsavelRadioButton2));
        public string Group
        {
            get
            {
                return (string)GetValue(GroupProperty);
            }
            set => SetValue(GroupProperty, value);

        }

        /// <summary>
        /// ImgWidth and ImgHeight are plain strings kept for the markup; the code here sizes rows
        /// with the constants instead.
        /// </summary>
        public static readonly DependencyProperty ImgWidthProperty =
            DependencyProperty.Register(nameof(ImgWidth), typeof(string), typeof(GarsavelRadioButton2));
        public string ImgWidth
        {
            get
            {
                return (string)GetValue(ImgWidthProperty);
            }
            set => SetValue(ImgWidthProperty, value);

        }


        public static readonly DependencyProperty ImgHeightProperty =
            DependencyProperty.Register(nameof(ImgHeight), typeof(string), typeof(GarsavelRadioButton2));
        public string ImgHeight
        {
            get
            {
                return (string)GetValue(ImgHeightProperty);
            }
            set => SetValue(ImgHeightProperty, value);

        }


        public static readonly DependencyProperty TextVisibleProperty =
            DependencyProperty.Register(nameof(TextVisible), typeof(Visibility), typeof(GarsavelRadioButton2));
        public System.Windows.Visibility TextVisible
        {
            get
            {
                return (System.Windows.Visibility)GetValue(TextVisibleProperty);
            }
            set
            {
                // Both branches give the text row (row 1) a height of 0 pixels before the value is
                // stored, so ContentGrid must already exist when this setter runs.
                if (value == System.Windows.Visibility.Hidden)
                {

                    ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                }
                SetValue(TextVisibleProperty, value);
            }

        }


        /// <summary>
        /// Registered without metadata or a change callback, so the animation only starts when the
        /// CLR setter is called; a binding, style or SetValue call changes the value without
        /// animating.
        /// </summary>
        public static readonly DependencyProperty IsCollapseProperty =
            DependencyProperty.Register(nameof(IsCollapse), typeof(bool), typeof(GarsavelRadioButton2));
        public bool IsCollapse
        {
            get
            {
                return (bool)GetValue(IsCollapseProperty);
            }
            set
            {
                SetValue(IsCollapseProperty, value);
                this.OnIsColaspeChange(this, value);

            }

        }

        public static readonly DependencyProperty DefImgProperty =
            DependencyProperty.Register(nameof(DefImg), typeof(System.Windows.Media.Imaging.BitmapFrame), typeof(GarsavelRadioButton2));

        /// <summary>
        /// The setter also raises PropertyChanged, so bindings that go through
        /// INotifyPropertyChanged see new frames too.
        /// </summary>
        public BitmapFrame DefImg
        {
            get
            {
                return (BitmapFrame)GetValue(DefImgProperty);
            }
            set
            {
                SetValue(DefImgProperty, value);
                NotifyChanged("DefImg");
            }
        }


        public static readonly DependencyProperty InverseProperty =
            DependencyProperty.Register(nameof(Inverse), typeof(bool), typeof(GarsavelRadioButton2));
        /// <summary>
        /// Set to true by CheckedEvent and ClickEent and to false by UncheckedEvent; nothing in
        /// this class reads it back.
        /// </summary>
        public bool Inverse
        {
            get
            {
                return (bool)GetValue(InverseProperty);
            }
            set
            {
                SetValue(InverseProperty, value);
            }
        }


        /// <summary>
        /// A false value expands the control's Width from 0 to 24, and a true value collapses it
        /// from its current width to 0, each over 500 ms.
        /// </summary>
        private void OnIsColaspeChange(DependencyObject d, bool value)
        {
            GarsavelRadioButton2 _tmpMenuItem = d as GarsavelRadioButton2;



            if (!value)
            {
                // Expanding proceeds only when ActualWidth is 0, meaning the control is collapsed
                // or not yet laid out; a control that already has width returns unchanged.
                if (ActualWidth > 0)
                {
                    return;
                }
                if (this.storyboard != null)
                {
                    this.storyboard.Children.Clear();
                }
                else
                {
                    this.storyboard = new Storyboard();
                }

                // There are two key frames: 0 at time 0, then 24 at 500 ms, so a collapsed control
                // grows from 0 to 24 pixels wide.
                DoubleAnimationUsingKeyFrames _da = new DoubleAnimationUsingKeyFrames();
                _da.BeginTime = TimeSpan.FromTicks(0);
                DoubleKeyFrameCollection _dk = new DoubleKeyFrameCollection();

                SplineDoubleKeyFrame _sdk = new SplineDoubleKeyFrame();
                _sdk.KeyTime = TimeSpan.FromSeconds(0);
                _sdk.Value = 0;
                _dk.Add(_sdk);

                SplineDoubleKeyFrame _sdk1 = new SplineDoubleKeyFrame();
                _sdk1.KeyTime = TimeSpan.FromMilliseconds(500);

                if (this.TextVisible == Visibility.Visible)
                {
                    _sdk1.Value = normalImgSize;
                }
                else
                {
                    _sdk1.Value = smallImgSize;
                }
                // The control points (0.2, 1) and (1, 1) make the value rise quickly at first and
                // then level off toward the target.
                _sdk1.KeySpline = new KeySpline(0.2, 1, 1.000, 1.000);
                _dk.Add(_sdk1);

                _da.KeyFrames = _dk;
                // The animation targets this control's own Width, not an inner element.
                Storyboard.SetTarget(_da, this);
                Storyboard.SetTargetProperty(_da, new PropertyPath(FrameworkElement.WidthProperty));

                this.storyboard.Children.Add(_da);

                // With FillBehavior.Stop the animated Width is dropped when the storyboard ends,
                // so AnimiationCompleted1 has to set the lasting layout values itself.
                this.storyboard.FillBehavior = FillBehavior.Stop;
                this.storyboard.Completed += AnimiationCompleted1;
                this.storyboard.Begin();
            }

            else
            {
                // Collapsing is skipped when ActualWidth is already 0.
                if (ActualWidth == 0)
                {
                    return;
                }
                if (this.storyboard != null)
                {
                    // Detaching the expand handler first keeps a reused storyboard from resetting
                    // Width to auto when the collapse finishes.
                    this.storyboard.Completed -= AnimiationCompleted1;
                    this.storyboard.Children.Clear();
                }
                else
                {
                    this.storyboard = new Storyboard();
                }

                DoubleAnimationUsingKeyFrames _da = new DoubleAnimationUsingKeyFrames();
                _da.BeginTime = TimeSpan.FromTicks(0);
                DoubleKeyFrameCollection _dk = new DoubleKeyFrameCollection();


                SplineDoubleKeyFrame _sdk = new SplineDoubleKeyFrame();
                _sdk.KeyTime = TimeSpan.FromSeconds(0);
                // The collapse starts from the rendered width, e.g. 120, and moves to 0 over 500
                // ms on the same ease curve.
                _sdk.Value = this.ActualWidth;
                _dk.Add(_sdk);

                SplineDoubleKeyFrame _sdk1 = new SplineDoubleKeyFrame();
                _sdk1.KeyTime = TimeSpan.FromMilliseconds(500);
                _sdk1.Value = 0;
                _sdk1.KeySpline = new KeySpline(0.2, 1, 1.000, 1.000);
                _dk.Add(_sdk1);

                _da.KeyFrames = _dk;
                Storyboard.SetTarget(_da, this);
                Storyboard.SetTargetProperty(_da, new PropertyPath(FrameworkElement.WidthProperty));

                this.storyboard.Children.Add(_da);

                this.storyboard.FillBehavior = FillBehavior.Stop;
                this.storyboard.Completed += AnimiationCompleted2;
                // MinWidth overrides Width in WPF layout, so a MinWidth of 24 left by an expand
                // would keep the animated Width from reaching 0.
                this.MinWidth = 0;
                this.storyboard.Begin();
            }
        }

        /// <summary>
        /// Sets MinWidth to 24 + 0 in either branch, then sets Width to NaN so layout sizes the
        /// control to its content again, and drops the storyboard.
        /// </summary>
        private void AnimiationCompleted1(object sender, EventArgs e)
        {
            if (this.TextVisible == Visibility.Visible)
            {
                MinWidth = smallImgSize + normalTextSize;
            }
            else
            {
                MinWidth = smallImgSize + normalTextSize;
            }
            Width = double.NaN;
            storyboard = null;
        }
        /// <summary>
        /// Fixes Width at 0 as a local value, because FillBehavior.Stop would otherwise return it
        /// to its pre-animation width; ActualWidth then reads 0, so a later expand passes its
        /// check.
        /// </summary>
        private void AnimiationCompleted2(object sender, EventArgs e)
        {
            Width = 0;
            storyboard = null;
        }

        public GarsavelRadioButton2()
        {
            this.InitializeComponent();
        }



        /// <summary>
        /// Marks the item as inverted before subscribers run, so their handlers already see Inverse
        /// set to true.
        /// </summary>
        private void CheckedEvent(object sender, RoutedEventArgs e)
        {
            this.Inverse = true;
            if (Checked != null)
            {
                Checked(sender, e);
            }
        }

        /// <summary>
        /// Clears Inverse, then forwards the same sender and args to Unchecked subscribers if there
        /// are any.
        /// </summary>
        private void UncheckedEvent(object sender, RoutedEventArgs e)
        {
            this.Inverse = false;
            if (Unchecked != null)
            {
                Unchecked(sender, e);
            }
        }

       


        /// <summary>
        /// Goes through the CLR setters, which is the same as assigning DataImg and Tex directly.
        /// </summary>
        public void SetContent(DrawingImage path, string text)
        {
            this.DataImg = path;
            this.Tex = text;
        }
        public void SetImage(DrawingImage path)
        {
            this.DataImg = path;
        }

        public void SetText(string text)
        {
            this.Tex = text;
        }

        /// <summary>
        /// IconAndText and IconOnly both give the icon row 24 pixels, and the text row ends up 0 in
        /// both because normalTextSize is 0; any other value gives both rows a height of 0.
        /// </summary>
        public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
        {
            if (sty == MenuIconTextSelect.IconAndText)
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(smallImgSize, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
            }
            else if (sty == MenuIconTextSelect.IconOnly)
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(smallImgSize, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                ContentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// A click sets Inverse to true without raising Checked; only CheckedEvent notifies
        /// subscribers.
        /// </summary>
        private void ClickEent(object sender, MouseButtonEventArgs e)
        {
            this.Inverse = true;
        }
    }
}
