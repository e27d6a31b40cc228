/*
 * A user control that exposes Text, Value and Maximum as dependency properties so XAML can bind
 * them, and gives access to the inner ProgressBar through pbar. A click on its cancel control is
 * relayed to Cancel_Click listeners, and ChangeColor makes the cancel image re-read its bound
 * Source.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Days.JalveRio {
    public partial class LrdProgressBar :UserControl{

        //DependencyPropertyの定義
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LrdProgressBar));
        /// <summary>
        /// These are registered without metadata, so they default to null text, and to 0 for both
        /// value and maximum.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(LrdProgressBar));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(LrdProgressBar));


        public LrdProgressBar() {
            InitializeComponent();
        }

        public ProgressBar pbar {
            get
            {
                return Progress;
            }
        }

        public String Text {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double Value{
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Maximum{
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public event RoutedEventHandler Cancel_Click;
        /// <summary>
        /// Forwards the original sender and args unchanged; with no listener, the click is dropped.
        /// </summary>
        protected void CancelClick(object sender, RoutedEventArgs e)
        {
            if (Cancel_Click != null)
            {
                Cancel_Click(sender, e);
            }
        }


        public void ChangeColor()
        {
            // Refreshes the image from its source binding; if Source is not bound, nothing
            // happens.
            var be = CancelImg.GetBindingExpression(Image.SourceProperty);
            if (be != null)
            {
                be.UpdateTarget();
            }
        }

    }
}
