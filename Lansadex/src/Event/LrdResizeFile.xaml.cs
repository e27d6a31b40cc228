/*
 * Code-behind for a dialog that asks for a number and an Exif option: the two buttons set
 * DialogResult, and afterwards the caller reads GetValue and RemoveExif.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Days.Event
{
    /// <summary>
    /// LrdResizeFile.xamlの相互作用ロジック
    /// </summary>
    public partial class LrdResizeFile : Window
    {
        private bool bExif;
        public LrdResizeFile()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        internal double GetValue()
        {
            double retValue;
            // Text that does not parse leaves retValue at 0, so GetValue returns 0 for it.
            double.TryParse(this.setvaluetext.Text, out retValue);
            return retValue;
        }

        private void textBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var t = (System.Windows.Controls.TextBox)sender;
            double setValue;
            if (!double.TryParse(t.Text, out setValue))
            {
                // Strips every character outside the class; "+-." is a range from '+' to '.', so
                // '+', ',', '-' and '.' survive, and "12a.5" becomes "12.5".
                t.Text = Regex.Replace(t.Text, @"[^0-9+-.]", "");
                if (!double.TryParse(t.Text, out setValue))
                {
                    // Setting Text raises this handler again, and this value parses, so the second
                    // call stops. Clearing the box also ends up here, so the box can never stay
                    // empty.
                    t.Text = "100.00";
                }
            }
        }

        private void Checked_Exif(object sender, RoutedEventArgs e)
        {
            bExif = true;
        }

        private void Unchecked_Exif(object sender, RoutedEventArgs e)
        {
            bExif = false;
        }

        /// <summary>
        /// Reports the checkbox state tracked by the two handlers; it is false until the box has
        /// been checked.
        /// </summary>
        public bool RemoveExif()
        {
            return bExif;
        }
    }
}
