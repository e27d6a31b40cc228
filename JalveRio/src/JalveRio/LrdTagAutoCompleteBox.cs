/*
 * An auto-complete box that, once its template is applied, takes its foreground from the
 * Brush-Foreground-Default resource and, if built with bInitFocus true, focuses the template part
 * named Text.
 */
#nullable enable
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Days.JalveRio
{
    public class LrdTagAutoCompleteBox : LrdAutoCompleteBox
    {
        private bool initFocus = false;
        public LrdTagAutoCompleteBox()
        {
        }
        public LrdTagAutoCompleteBox(bool bInitFocus)
        {
            initFocus = bInitFocus;
        }
        public override void OnApplyTemplate() 
        {
            base.OnApplyTemplate();
            // FindResource throws when no reachable dictionary holds the key.
            SolidColorBrush? brushFore = FindResource("Brush-Foreground-Default") as SolidColorBrush;
            base.Foreground = brushFore; 

            if (initFocus)
            {
                var text = this.Template.FindName("Text", this) as TextBox;
                text!.Focus();
            }
        }
    }
}
