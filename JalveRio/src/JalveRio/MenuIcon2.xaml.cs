/*
 * A WPF user control whose image is a DataTemplate instead of a file path. It exposes Command,
 * CommandTarget, ForFullscreen and PlayState as dependency properties for XAML to bind, and it
 * does not implement INotifyPropertyChanged. Clicks go through ClickEvent to the Clicked event.
 * Every Loaded event queues a ChangeColor call, which sets Img to null and back so its template is
 * applied again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    /// <summary>
    /// MenuIcon2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MenuIcon2 : UserControl
    {
        /// <summary>
        /// Uses the RoutedEventHandler parameter shape, so ClickEvent can forward its arguments as
        /// they are.
        /// </summary>
        public delegate void ClickHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// A public static field that is not readonly, so any code can reassign it. Its value
        /// matches its own name.
        /// </summary>
        public static string LrdMediaPlayerStateLoop = "LrdMediaPlayerStateLoop";
        /// <summary>
        /// Img holds a DataTemplate. Its setter only calls SetValue, so bindings are notified
        /// through the dependency-property system alone.
        /// </summary>
        public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(DataTemplate), typeof(MenuIcon2));
        public DataTemplate Img
        {
            get { return (DataTemplate)GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }

        /// <summary>
        /// ImgWidth and ImgHeight are stored as strings.
        /// </summary>
        public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(string), typeof(MenuIcon2));
        public String ImgWidth
        {
            get { return (string)GetValue(ImgWidthProperty); }
            set
            {
                SetValue(ImgWidthProperty, value);
            }
        }

        public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(string), typeof(MenuIcon2));
        public String ImgHeight
        {
            get { return (string)GetValue(ImgHeightProperty); }
            set
            {
                SetValue(ImgHeightProperty, value);
            }
        }

        public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(MenuIcon2));
        public String Tex
        {
            get { return (String)GetValue(TexProperty); }
            set
            {
                SetValue(TexProperty, value);
            }
        }

        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(Boolean), typeof(MenuIcon2));
        public Boolean IsEnable
        {
            get { return (Boolean)GetValue(IsEnableProperty); }
            set
            {
                SetValue(IsEnableProperty, value);
            }
        }

        /// <summary>
        /// Command is only stored here. This class never executes it or checks whether it can run.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(MenuIcon2));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Defaults to null, just like CommandProperty.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
                                            DependencyProperty.Register("CommandTarget",
                                            typeof(IInputElement), typeof(MenuIcon2), new PropertyMetadata(null));
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
       
        /// <summary>
        /// Defaults to false. This class only stores the value.
        /// </summary>
        public static readonly DependencyProperty ForFullscreenProperty = DependencyProperty.Register("ForFullscreen", typeof(Boolean), typeof(MenuIcon2), new PropertyMetadata(false));
        public Boolean ForFullscreen
        {
            get { return (Boolean)GetValue(ForFullscreenProperty); }
            set
            {
                SetValue(ForFullscreenProperty, value);
            }
        }

        /// <summary>
        /// Defaults to an empty string, and this class never reads it.
        /// </summary>
        public static readonly DependencyProperty PlayStateProperty = DependencyProperty.Register("PlayState", typeof(string), typeof(MenuIcon2), new FrameworkPropertyMetadata(""));
        public string PlayState
        {
            get { return (string)GetValue(PlayStateProperty); }
            set { SetValue(PlayStateProperty, value); }
        }

        /// <summary>
        /// Runs InitializeComponent before setting IsEnable to true.
        /// </summary>
        public MenuIcon2()
        {
            InitializeComponent();
            this.IsEnable = true;
            
        }

        #region Event
        /// <summary>
        /// Raised by ClickEvent with the original sender and args. If nothing subscribed, the click
        /// is ignored.
        /// </summary>
        public event ClickHandler? Clicked;
        private void ClickEvent(object sender, RoutedEventArgs e)
        {
            if (Clicked != null)
                this.Clicked(sender, e);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Sets Img and then Tex.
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
        /// Reassigning the same template would not count as a change, so the temporary null forces
        /// bindings and templates that depend on Img to update. The sender is ignored. The Loaded
        /// handler calls this method through the dispatcher.
        /// </summary>
        public void ChangeColor(object sender)
        {
            DataTemplate temp = Img;
            Img = null;
            Img = temp;
        }


        #endregion

     

        /// <summary>
        /// Queues the colour refresh (ChangeColor) on the application dispatcher so it runs after the current load pass. Loaded
        /// can fire each time the control re-enters the visual tree, queuing it again. Requires
        /// Application.Current.
        /// </summary>
        private void MenuItem2_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ChangeColor(this)));
        }
    }
}
