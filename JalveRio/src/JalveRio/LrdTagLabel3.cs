/*
 * Declares three delegate types: one taking an LrdTagLabelVm, a mouse-button click handler, and a
 * text-change notifier with two flags.
 */
using Days.LrdPageTransitions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    public delegate void UpdateWrappanelViewHnadler(LrdTagLabelVm vm);
    public delegate void TagClickedLabel(object sender, MouseButtonEventArgs e);

    public delegate void NotiyTextChanged(AutoCompleteBox tb, LrdTagLabel2 lb, bool bContain, bool bNext);
}
