/*
 * Selects which rows MenuIconStyle shows: icon and text, icon only, or text only.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio
{
    public enum MenuIconTextSelect
    {
        IconAndText = 0,
        IconOnly,
        TextOnly,
    }
}
