/*
 * A button with a text label that exposes its label, padding, command, alignment, cancel flag,
 * focusability, minimum width, border and a Tags string as dependency properties, so that XAML can
 * set or bind them. Clicks are relayed to a plain Click event through ClickEvent. Each CLR
 * property only wraps GetValue and SetValue on its registered property.
 */
#nullable enable
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    public partial class LrdStringButton
    {

        #region var
        public delegate void ClickHandler(object sender, RoutedEventArgs e);

        //dependency
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(LrdStringButton));
        /// <summary>
        /// Properties registered without metadata, such as Text, Command, TextPadding and Tags,
        /// start at null or default(Thickness). The others declare defaults: centred alignment,
        /// IsCancel false, focusable true, minimum width 24 and a border of 1 on every side.
        /// </summary>
        public static readonly DependencyProperty TextPaddingProperty =
            DependencyProperty.Register("TextPadding", typeof(Thickness), typeof(LrdStringButton));
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(LrdStringButton));
        public static readonly DependencyProperty ButtonHorizontalAlignmentProperty =
            DependencyProperty.Register("ButtonHorizontalAlignment", typeof(HorizontalAlignment), typeof(LrdStringButton),new UIPropertyMetadata(HorizontalAlignment.Center));
        public static readonly DependencyProperty ButtonVerticalAlignmentProperty =
            DependencyProperty.Register("ButtonVerticalAlignment", typeof(VerticalAlignment), typeof(LrdStringButton), new UIPropertyMetadata(VerticalAlignment.Center));
        public static readonly DependencyProperty IsCancelProperty =
            DependencyProperty.Register("IsCancel", typeof(bool), typeof(LrdStringButton), new UIPropertyMetadata(false));
        public static readonly DependencyProperty ButtonFocusableProperty =
            DependencyProperty.Register("ButtonFocusable", typeof(bool), typeof(LrdStringButton), new UIPropertyMetadata(true));
        /// <summary>
        /// The default is written as 24.0 because metadata defaults must match the property type
        /// exactly, and an int literal would make the registration throw.
        /// </summary>
        public static readonly DependencyProperty ButtonMinWidthProperty =
            DependencyProperty.Register("ButtonMinWidth", typeof(double), typeof(LrdStringButton), new UIPropertyMetadata(24.0));
        public static readonly DependencyProperty ButtonBorderThicknessProperty =
            DependencyProperty.Register("ButtonBorderThickness", typeof(Thickness), typeof(LrdStringButton), new UIPropertyMetadata(new Thickness(1.0)));
        public static readonly DependencyProperty TagsProperty =
            DependencyProperty.Register("Tags", typeof(string), typeof(LrdStringButton), new UIPropertyMetadata());

        #endregion

        #region event
        /// <summary>
        /// An ordinary CLR event raised from ClickEvent, so it does not route through the element
        /// tree.
        /// </summary>
        public event ClickHandler? Click;
        #endregion
        #region constructor
        public LrdStringButton()
        {
            InitializeComponent();
        }

        #endregion
        #region operator
        /// <summary>
        /// Bindings and XAML set dependency properties directly and bypass these wrappers, so the
        /// getters and setters must do nothing beyond GetValue and SetValue.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(LrdStringButton.TextProperty); }
            set { SetValue(LrdStringButton.TextProperty, value); }
        }
        public Thickness TextPadding
        {
            get { return (Thickness)GetValue(LrdStringButton.TextPaddingProperty); }
            set { SetValue(LrdStringButton.TextPaddingProperty, value); }
        }
        /// <summary>
        /// Only stored here; nothing in this class executes the command.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(LrdStringButton.CommandProperty); }
            set { SetValue(LrdStringButton.CommandProperty, value); }
        }
        public HorizontalAlignment ButtonHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(LrdStringButton.ButtonHorizontalAlignmentProperty); }
            set { SetValue(LrdStringButton.ButtonHorizontalAlignmentProperty, value); }
        }
        public VerticalAlignment ButtonVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(LrdStringButton.ButtonVerticalAlignmentProperty); }
            set { SetValue(LrdStringButton.ButtonVerticalAlignmentProperty, value); }
        }
        public bool IsCancel
        {
            get { return (Boolean)GetValue(LrdStringButton.IsCancelProperty); }
            set { SetValue(LrdStringButton.IsCancelProperty, value); }
        }
        public bool ButtonFocusable
        {
            get { return (Boolean)GetValue(LrdStringButton.ButtonFocusableProperty); }
            set { SetValue(LrdStringButton.ButtonFocusableProperty, value); }
        }
        public double ButtonMinWidth
        {
            get { return (double)GetValue(LrdStringButton.ButtonMinWidthProperty); }
            set { SetValue(LrdStringButton.ButtonMinWidthProperty, value); }
        }
        public Thickness ButtonBorderThickness
        {
            get { return (Thickness)GetValue(LrdStringButton.ButtonBorderThicknessProperty); }
            set { SetValue(LrdStringButton.ButtonBorderThicknessProperty, value); }
        }
        public string Tags
        {
            get { return (string)GetValue(LrdStringButton.TagsProperty); }
            set { SetValue(LrdStringButton.TagsProperty, value); }
        }
        #endregion
        #region function
        /// <summary>
        /// Passes on the sender and args it receives without substituting this control as sender;
        /// with no subscribers it does nothing.
        /// </summary>
        private void ClickEvent(object sender, RoutedEventArgs e)
        {
            if (this.Click != null)
                this.Click(sender, e);
        }
        #endregion
    }
}
