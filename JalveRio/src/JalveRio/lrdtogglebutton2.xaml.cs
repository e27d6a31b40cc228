/*
 * Wraps an inner MenuButton in a user control and exposes its image template, text, check state
 * and command as dependency properties for XAML binding. Check-state changes from the inner button
 * reach outside subscribers through the Checked and Unchecked events, unless the UnEvnet flag
 * swallows one of them. Callers change the shown state with SetDisplayedChecked, swap content
 * through the Set methods, and can make the image template re-render with ChangeColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdToggleButton2.xaml 的交互逻辑
    /// </summary>
    public partial class LrdToggleButton2 : UserControl
    {
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(DataTemplate), typeof(LrdToggleButton2));
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(string), typeof(LrdToggleButton2));
        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(string), typeof(LrdToggleButton2));
        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(LrdToggleButton2));
        /// <summary>
        /// Check state is held as text and starts as "false"; SetDisplayedChecked writes only
        /// "true" or "false".
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(string), typeof(LrdToggleButton2), new PropertyMetadata("false"));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(LrdToggleButton2),null);
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(LrdToggleButton2));
        public static readonly DependencyProperty ForFullscreenProperty = DependencyProperty.Register("ForFullscreen", typeof(bool), typeof(LrdToggleButton2), new PropertyMetadata(false));

        public DataTemplate Img
        {
            get
            {
                return (DataTemplate)GetValue(ImgProperty);
            }
            set
            {
                SetValue(ImgProperty, value);
            }
        }
        public string ImgWidth
        {
            get
            {
                return (string)GetValue(ImgWidthProperty);
            }
            set
            {
                SetValue(ImgWidthProperty, value);
            }
        }
        public string ImgHeight
        {
            get
            {
                return (string)GetValue(ImgHeightProperty);
            }
            set
            {
                SetValue(ImgHeightProperty, value);
            }
        }
        public string Tex
        {
            get
            {
                return (string)GetValue(TexProperty);
            }
            set
            {
                SetValue(TexProperty, value);
            }
        }
        public string IsChecked
        {
            get
            {
                return (string)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        public System.Windows.Input.ICommand Command
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public IInputElement CommandTarget
        {
            get
            {
                return (IInputElement)GetValue(CommandTargetProperty);
            }
            set
            {
                SetValue(CommandTargetProperty, value);
            }
        }

        public bool ForFullscreen
        {
            get
            {
                return (bool)GetValue(ForFullscreenProperty);
            }
            // The style swap runs only when this CLR setter is called. XAML attributes and
            // bindings call SetValue directly and skip it, and setting false keeps the current
            // style.
            set
            {
                SetValue(ForFullscreenProperty, value);
                if (value)
                {
                    // If the resource is not found, the cast yields null and the button falls back
                    // to its default style.
                    Style style = TryFindResource("Days_Button_forFullscreen") as Style;
                    MenuButton.Style = style;
                }
            }
        }


        /// <summary>
        /// SetCurrentValue changes the value while keeping any binding on this control's IsChecked.
        /// The refresh then makes the inner button re-read it. If the inner button's IsChecked has
        /// no binding, the refresh is skipped.
        /// </summary>
        public void SetDisplayedChecked(bool isChecked)
        {
            SetCurrentValue(IsCheckedProperty, isChecked ? "true" : "false");
            MenuButton.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)?.UpdateTarget();
        }

        /// <summary>
        /// When true, the next Checked or Unchecked notification is not forwarded and the flag is
        /// cleared. For example, set it and toggle once: nothing reaches subscribers. The toggle
        /// after that is forwarded again.
        /// </summary>
        public bool UnEvnet;

        public LrdToggleButton2()
        {
            InitializeComponent();
        }

        public LrdToggleButton2(BitmapFrame bs, System.Windows.DataTemplate img,string img_on)
        {
            InitializeComponent();
            this.Img = img;
        }
        public delegate void CheckedHandler(object sender, RoutedEventArgs e);
        public event CheckedHandler? Checked;
        public delegate void UnCheckedHandler(object sender, RoutedEventArgs e);
        public event UnCheckedHandler? Unchecked;
        /// <summary>
        /// Passes the inner sender and args on unchanged, so subscribers see the inner button as
        /// sender.
        /// </summary>
        private void CheckedEvent(object sender, RoutedEventArgs e)
        {
            if (Checked != null && !UnEvnet)
            {
                Checked(sender, e);
            }
            if (UnEvnet)
            {
                UnEvnet = false;
            }
        }
        private void UncheckedEvent(object sender, RoutedEventArgs e)
        {
            if (Unchecked != null && !UnEvnet)
            {
                Unchecked(sender, e);
            }
            if (UnEvnet)
            {
                UnEvnet = false;
            }
        }

        public void SetContent(DataTemplate path,string text)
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
        public void ChangeColor(object sender)
        {
            // Assigning the same template again would not count as a change. Clearing it first
            // gives anything bound to Img two changes, so it rebuilds the image. The sender
            // argument is not used.
            DataTemplate? temp = this.Img;
            this.Img = null;
            this.Img=temp;
        }
    }
}
