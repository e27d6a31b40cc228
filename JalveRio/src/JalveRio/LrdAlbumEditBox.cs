using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
    /// <summary>
    /// The album row control an album view model (LrdAlbumEditBoxVm) is bound to; the VM hands it
    /// to its drop and mouse handlers as the sender. While the row is being named its text box takes
    /// the focus; leaving it (or Enter) ends the edit through the VM's LostEditBoxEventE.
    /// </summary>
    public partial class LrdAlbumEditBox : UserControl
    {
        public LrdAlbumEditBox()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is not LrdAlbumEditBoxVm vm) return;
                vm.SetBox(this);
                vm.IsEditing.Subscribe(editing =>
                {
                    if (editing) Dispatcher.BeginInvoke(new Action(() => { EditBox.Focus(); EditBox.SelectAll(); }));
                });
            };
        }

        private void EditBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is LrdAlbumEditBoxVm vm && vm.IsEditing.Value) vm.LostEditBoxEventE(sender, e);
        }

        private void EditBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) Keyboard.ClearFocus();
        }
    }
}
