/*
 * A button that opens a context menu directly below itself when clicked, instead of waiting for a
 * right-click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio
{
    public sealed class LrdDropDownMenuButton : Button
    {
        public static readonly DependencyProperty DropDownContextMenuProperty =
            DependencyProperty.Register("DropDownContextMenu",
                typeof(ContextMenu),
                typeof(LrdDropDownMenuButton),
                new UIPropertyMetadata(null));

        public ContextMenu DropDownContextMenu
        {
            get => GetValue(DropDownContextMenuProperty) as ContextMenu;
            set => SetValue(DropDownContextMenuProperty, value);
        }

        /// <summary>
        /// Because base.OnClick is not called, Click handlers and any bound Command are not
        /// invoked. With no menu assigned, a click has no effect.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDownContextMenu == null)
            {
                return;
            }

            // Placement is set before IsOpen so the menu opens anchored below this button.
            DropDownContextMenu.PlacementTarget = this;
            DropDownContextMenu.Placement = PlacementMode.Bottom;
            // Toggling means a second click closes a menu that is already open.
            DropDownContextMenu.IsOpen = !DropDownContextMenu.IsOpen;
        }
    }
}
