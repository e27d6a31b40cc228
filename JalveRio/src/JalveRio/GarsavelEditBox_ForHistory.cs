/*
 * Extends GarsavelEditBox so that applying its template runs the base setup and then reads
 * _textBox as a WPF TextBox.
 */
using System.Windows.Controls;
using GarsavelConstant;
using GalsaVia;

namespace Days.JalveRio
{
    /// <summary>
    /// GarsavelEditBox_ForHistory.
    /// </summary>

    public class GarsavelEditBox_ForHistory
        : GarsavelEditBox
    {

        #region Override

        public override void OnApplyTemplate()
        {
            // Runs first so the base template handling completes before _textBox is read.
            base.OnApplyTemplate();

            // The as cast gives null instead of throwing when _textBox is not a TextBox.
            var textBox = _textBox as TextBox;
        }

        #endregion

    }
}
