/*
 * Wraps a picture-and-text radio choice in a user control whose settings are dependency
 * properties, mostly typed as strings. Handlers for check, uncheck and mouse clicks set Inverse,
 * and the check handlers pass the change on through the control's own Checked and Unchecked
 * events. Assigning IsCollapse in code runs a half-second width animation that either grows the
 * control from 0 to 24 pixels or shrinks it from its current width to 0. The one storyboard field
 * is reused or rebuilt for each run and cleared when the run completes. MenuIconStyle and the
 * TextVisible setter resize rows of ContentGrid, so they need InitializeComponent to have run
 * first.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Days.JalveRio
{
    /// <summary>
    /// Interaction logic for LrdRadioButton.xaml
    /// </summary>
    public partial class LrdRadioButton : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Signature matches RoutedEventHandler, so CheckedEvent can forward the sender and
        /// arguments it receives unchanged.
        /// </summary>
        public delegate void CheckedHandler(object sender, RoutedEventArgs e);

        public event CheckedHandler Checked;

        public delegate void UnCheckedHandler(object sender, RoutedEventArgs e);

        public event UnCheckedHandler Unchecked;

        /// <summary>
        /// Raised only for DefImg, through NotifyChanged; the other properties report changes
        /// through the dependency property system alone.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Pixel height given to row 1 of ContentGrid; at 0 that row takes no space.
        /// </summary>
        const double normalTextSize = 0.0;
        /// <summary>
        /// Height of row 0 of ContentGrid, and also the width that expanding animates to and the
        /// MinWidth set when it finishes.
        /// </summary>
        const double normalImgSize = 24.0;
        const double smallImgSize = 24.0;

        /// <summary>
        /// Shared by both animation directions; it is null between runs because each completion
        /// handler clears it, so the next change builds a fresh one.
        /// </summary>
        private Storyboard storyboard;


        public static readonly DependencyProperty ImgProperty =
            DependencyProperty.Register("Img", typeof(string), typeof(LrdRadioButton));

        public static readonly DependencyProperty CheckedImgProperty =
            DependencyProperty.Register("CheckedImg", typeof(string), typeof(LrdRadioButton));

        public static readonly DependencyProperty TexProperty =
            DependencyProperty.Register("Tex", typeof(string), typeof(LrdRadioButton));

        /// <summary>
        /// Typed as string rather than bool, so XAML and bindings hand this control text, not a
        /// checked flag.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(string), typeof(LrdRadioButton));

        public static readonly DependencyProperty GroupProperty =
            DependencyProperty.Register("Group", typeof(string), typeof(LrdRadioButton));

        public static readonly DependencyProperty ImgWidthProperty =
            DependencyProperty.Register("ImgWidth", typeof(string), typeof(LrdRadioButton));

        public static readonly DependencyProperty ImgHeightProperty =
            DependencyProperty.Register("ImgHeight", typeof(string), typeof(LrdRadioButton));

        public static readonly DependencyProperty TextVisibleProperty =
            DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(LrdRadioButton));

        /// <summary>
        /// Registered with no change callback: the animation starts only when the CLR setter
        /// IsCollapse is used, not when XAML, a style or a binding sets the value.
        /// </summary>
        public static readonly DependencyProperty IsCollapseProperty =
            DependencyProperty.Register("IsCollapse", typeof(bool), typeof(LrdRadioButton));

        public static readonly DependencyProperty DefImgProperty =
            DependencyProperty.Register("DefImg", typeof(BitmapFrame), typeof(LrdRadioButton));

        public static readonly DependencyProperty InverseProperty =
            DependencyProperty.Register("Inverse", typeof(bool), typeof(LrdRadioButton));

        private void NotifyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public string Img
        {
            get { return (string)GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }

        public string CheckedImg
        {
            get { return (string)GetValue(CheckedImgProperty); }
            set { SetValue(CheckedImgProperty, value); }
        }

        public string Tex
        {
            get { return (string)GetValue(TexProperty); }
            set { SetValue(TexProperty, value); }
        }

        public string IsChecked
        {
            get { return (string)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Group
        {
            get { return (string)GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }
        //菜单大小
        public string ImgWidth
        {
            get { return (string)GetValue(ImgWidthProperty); }
            set { SetValue(ImgWidthProperty, value); }
        }

        public string ImgHeight
        {
            get { return (string)GetValue(ImgHeightProperty); }
            set { SetValue(ImgHeightProperty, value); }
        }

        public Visibility TextVisible
        {
            get
            {
                return (Visibility)GetValue(TextVisibleProperty);
            }
            // Runs only on assignment through this CLR property; XAML attributes and bindings call
            // SetValue directly and leave the rows alone. Either value sets row 1 to
            // normalTextSize, 0 pixels.
            set
            {
                if (value == Visibility.Collapsed)
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                }
                else
                {
                    ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);

                }
                SetValue(TextVisibleProperty, value);

            }
        }

        public bool IsCollapse
        {
            get
            {
                return (bool)GetValue(IsCollapseProperty);
            }
            set
            {
                SetValue(IsCollapseProperty, value);
                // The stored value changes before the animation starts, so IsCollapse already
                // reads the target state while the width is still moving.
                OnIsColaspeChange(this, value);

            }
        }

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
        /// False expands and true collapses. Each branch first checks ActualWidth to skip a no-op:
        /// expanding stops if the control already has width, collapsing stops if it has none. Width
        /// is driven by two spline key frames 500 ms apart with KeySpline (0.2, 1, 1, 1), which
        /// puts most of the change early and then slows toward the end.
        /// </summary>
        private void OnIsColaspeChange(DependencyObject d, bool value)
        {

            LrdRadioButton obj = d as LrdRadioButton;
            if (!value)
            {
                if (ActualWidth > 0)
                {
                    return;
                }
                // Empties and reuses a leftover storyboard, or makes a new one when the last run
                // has completed and cleared the field.
                if (storyboard != null)
                {
                    storyboard.Children.Clear();
                }
                else
                {
                    storyboard = new Storyboard();
                }

                DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
                animation.BeginTime = TimeSpan.FromSeconds(0);
                DoubleKeyFrameCollection dkc = new DoubleKeyFrameCollection();
                SplineDoubleKeyFrame fromKeyFrame = new SplineDoubleKeyFrame();
                fromKeyFrame.KeyTime = TimeSpan.FromSeconds(0);
                fromKeyFrame.Value = 0;
                dkc.Add(fromKeyFrame);
                SplineDoubleKeyFrame toKeyFrame = new SplineDoubleKeyFrame();
                toKeyFrame.KeyTime = TimeSpan.FromMilliseconds(500);
                // Both branches pick normalImgSize, so expanding ends at 24 pixels whatever
                // TextVisible is.
                if (TextVisible == Visibility.Visible)
                {
                    toKeyFrame.Value = normalImgSize;
                }
                else
                {
                    toKeyFrame.Value = normalImgSize;
                }
                toKeyFrame.KeySpline = new KeySpline(0.200, 1, 1, 1);
                dkc.Add(toKeyFrame);
                animation.KeyFrames = dkc;
                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, new PropertyPath(WidthProperty));
                this.storyboard.Children.Add(animation);
                // HoldEnd keeps the last key-frame value on Width once the 500 ms have passed
                // instead of falling back to the local value.
                storyboard.FillBehavior = FillBehavior.HoldEnd;
                //动画完成事件
                this.storyboard.Completed += this.AnimiationCompleted1; ;
                storyboard.Begin();
            }
            else
            {
                // Collapsing starts from the rendered width: at ActualWidth 80, Width runs from 80
                // to 0 over 500 ms.
                if (ActualWidth == 0)
                {
                    return;
                }
                if (storyboard != null)
                {
                    storyboard.Children.Clear();
                    // Detaching both completion handlers from a reused storyboard keeps an earlier
                    // expand handler from firing when this collapse completes and restoring
                    // MinWidth.
                    this.storyboard.Completed -= this.AnimiationCompleted1;
                    this.storyboard.Completed -= this.AnimiationCompleted2;
                }
                else
                {
                    storyboard = new Storyboard();
                }

                DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
                animation.BeginTime = TimeSpan.FromSeconds(0);
                DoubleKeyFrameCollection dkc = new DoubleKeyFrameCollection();
                SplineDoubleKeyFrame fromKeyFrame = new SplineDoubleKeyFrame();
                fromKeyFrame.KeyTime = TimeSpan.FromSeconds(0);
                fromKeyFrame.Value = ActualWidth;
                dkc.Add(fromKeyFrame);
                SplineDoubleKeyFrame toKeyFrame = new SplineDoubleKeyFrame();
                toKeyFrame.KeyTime = TimeSpan.FromMilliseconds(500);
                toKeyFrame.Value = 0;
                toKeyFrame.KeySpline = new KeySpline(0.200, 1, 1, 1);
                dkc.Add(toKeyFrame);
                animation.KeyFrames = dkc;
                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, new PropertyPath(WidthProperty));
                this.storyboard.Children.Add(animation);
                storyboard.FillBehavior = FillBehavior.HoldEnd;
                //动画完成事件
                this.storyboard.Completed += this.AnimiationCompleted2; ;
                // MinWidth wins over Width in layout, so it is cleared before the animation starts
                // or the width could not drop below the old minimum.
                this.MinWidth = 0;
                storyboard.Begin();
            }
        }

        /// <summary>
        /// Runs when expanding finishes: sets MinWidth to 24 in either branch, hands Width back to
        /// automatic sizing with NaN, and drops the storyboard so the next change builds a new one.
        /// </summary>
        private void AnimiationCompleted1(object sender, EventArgs e)
        {
            if (TextVisible == Visibility.Visible)
            {
                this.MinWidth = normalImgSize;
            }
            else
            {
                this.MinWidth = normalImgSize;

            }
            this.Width = double.NaN;
            storyboard = null;
        }
        /// <summary>
        /// Runs when collapsing finishes: pins Width at 0 as a local value so the control stays
        /// hidden, then drops the storyboard.
        /// </summary>
        private void AnimiationCompleted2(object sender, EventArgs e)
        {

            this.Width = 0;
            storyboard = null;
        }

        public LrdRadioButton()
        {
            // Builds ContentGrid and the other named elements from the XAML; the TextVisible
            // setter and MenuIconStyle index its rows and need this to have run.
            InitializeComponent();
        }

        /// <summary>
        /// Sets Inverse before re-raising, so Checked subscribers already see it true; the received
        /// sender is passed on as it is, not replaced by this control.
        /// </summary>
        private void CheckedEvent(object sender, RoutedEventArgs e)
        {
            Inverse = true;
            if (Checked != null)
            {
                Checked(sender, e);
            }
        }

        /// <summary>
        /// Mirror of CheckedEvent: Inverse turns false before Unchecked subscribers run, and this
        /// is the only place in the class that sets it to false.
        /// </summary>
        private void UncheckedEvent(object sender, RoutedEventArgs e)
        {
            Inverse = false;
            if (Unchecked != null)
            {
                Unchecked(sender, e);
            }
        }

        /// <summary>
        /// Sets Img and Tex in one call; both setters store through SetValue, so anything bound to
        /// these properties updates.
        /// </summary>
        public void SetContent(string path, string text)
        {
            Img = path;
            Tex = text;
        }

        public void SetImage(string path)
        {
            Img = path;
        }

        public void SetText(string text)
        {
            Tex = text;
        }

        /// <summary>
        /// Defaults to IconAndText. IconAndText and IconOnly both give row 0 24 pixels and row 1 0
        /// pixels; any other value sets both rows to 0, leaving neither row any height.
        /// </summary>
        public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
        {
            switch (sty)
            {
                case MenuIconTextSelect.IconAndText:
                    {
                        ContentGrid.RowDefinitions[0].Height = new GridLength(normalImgSize, GridUnitType.Pixel);
                        ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                        break;
                    }
                case MenuIconTextSelect.IconOnly:
                    {
                        ContentGrid.RowDefinitions[0].Height = new GridLength(normalImgSize, GridUnitType.Pixel);
                        ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                        break;
                    }
                default:
                    ContentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Pixel);
                    ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Pixel);
                    break;
            }

        }

        /// <summary>
        /// Mouse handler that sets Inverse to true without changing IsChecked or raising Checked;
        /// only UncheckedEvent sets it back to false.
        /// </summary>
        private void ClickEent(object sender, MouseButtonEventArgs e)
        {
            Inverse = true;
        }
    }
}
