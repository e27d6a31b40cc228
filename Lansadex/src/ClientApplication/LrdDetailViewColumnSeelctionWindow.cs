/*
 * Builds the column chooser in code around its view model. The constructor hands the view model
 * the three lists, then builds two list boxes, the move and order buttons and the bottom row. The
 * list boxes report focus and selection back to the view model, whose commands carry out the
 * moves. The Remove and the up and down buttons take their enabled state from view model
 * properties through bindings, which resolve because the view model is the DataContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Days.ClientApplication
{
    /// <summary>
    /// The detail view's column chooser: the available columns on the left, the shown ones on the
    /// right (in their order), buttons to move columns across and up or down, reset to the
    /// default set, OK and Cancel. The lists and the moves are those of its view model (vm);
    /// OK ends ShowDialog with true and the caller reads vm.SelectedList.
    /// </summary>
    public class LrdDetailViewColumnSeelctionWindow : Window
    {
        public LrdDetailViewColumnSeelctionWindowVm vm { get; }

        public LrdDetailViewColumnSeelctionWindow(List<object> displayList, List<object> allList, List<object> exceptList, object detailVm)
        {
            // The lists are set first, so CreateItems has them when it runs; a detailVm of any
            // other type reaches CreateItems as null.
            vm = new LrdDetailViewColumnSeelctionWindowVm
            {
                selectItems = displayList,
                allItems = allList,
                ExceptList = exceptList,
            };
            vm.CreateItems(detailVm as LrdDetailViewThumbanil_VM);
            DataContext = vm;

            Title = Days.Properties.Resources.RES_v120_strColumnSettings;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;

            var allBox = CreateList(vm.AllList);
            // The two focus flags are always set opposite to each other, so the view model knows
            // which list last had focus even after a button press, since the buttons take no
            // focus.
            allBox.GotFocus += (s, e) => { vm.IsFocuesd_AllList.Value = true; vm.IsFocuesd_CurrentList.Value = false; };
            allBox.SelectionChanged += (s, e) => vm.All_SelectedItems = allBox.SelectedItems.Cast<IDAndString>().ToList();

            var currentBox = CreateList(vm.SelectedList);
            currentBox.GotFocus += (s, e) => { vm.IsFocuesd_CurrentList.Value = true; vm.IsFocuesd_AllList.Value = false; };
            // Extended selection gives both a multi-selection and SelectedItem, which is the first
            // selected item or null; the view model gets both.
            currentBox.SelectionChanged += (s, e) =>
            {
                vm.Current_SelectedItems = currentBox.SelectedItems.Cast<IDAndString>().ToList();
                vm.CurrentSelectedItem.Value = currentBox.SelectedItem;
            };

            var moveButtons = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 8, 0) };
            // Add has no enabled binding, so only its command's CanExecute decides whether it is
            // enabled.
            moveButtons.Children.Add(CreateButton(Days.Properties.Resources.RES_v03_strAddColumn, vm.ListMoveLeftToRightCommand, null));
            moveButtons.Children.Add(CreateButton(Days.Properties.Resources.RES_v03_strDelColumn, vm.ListMoveRightToLeftCommand, "RemoveButtonEnable.Value"));

            var orderButtons = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 0, 0) };
            // ▲ runs ListDownToUpCommand and ▼ runs ListUpToDownCommand; both share one enabled
            // flag.
            orderButtons.Children.Add(CreateButton("\u25B2", vm.ListDownToUpCommand, "UpDownButtonEnable.Value"));
            orderButtons.Children.Add(CreateButton("\u25BC", vm.ListUpToDownCommand, "UpDownButtonEnable.Value"));

            var lists = new StackPanel { Orientation = Orientation.Horizontal };
            lists.Children.Add(CreateColumn(Days.Properties.Resources.RES_v120_strAllItems, allBox));
            lists.Children.Add(moveButtons);
            lists.Children.Add(CreateColumn(Days.Properties.Resources.RES_v120_strDisplayedItems, currentBox));
            lists.Children.Add(orderButtons);

            // IsDefault lets Enter press OK. Setting DialogResult to true closes the window and
            // makes ShowDialog return true. Cancel uses IsCancel, so Escape or a click closes the
            // window with false.
            var ok = new Button { Content = Days.Properties.Resources.RES_strOK, MinWidth = 80, IsDefault = true, Margin = new Thickness(6, 0, 0, 0) };
            ok.Click += (s, e) => DialogResult = true;
            var cancel = new Button { Content = Days.Properties.Resources.RES_strCancel, MinWidth = 80, IsCancel = true, Margin = new Thickness(6, 0, 0, 0) };
            // LastChildFill is false, so OK keeps its own width. Reset docks left by default.
            // Cancel is added before OK, so Cancel sits at the far right with OK just left of it.
            var bottom = new DockPanel { Margin = new Thickness(0, 12, 0, 0), LastChildFill = false };
            bottom.Children.Add(CreateButton(Days.Properties.Resources.RES_v120_strResetOrigin, vm.ListResetCommand, null));
            DockPanel.SetDock(cancel, Dock.Right);
            DockPanel.SetDock(ok, Dock.Right);
            bottom.Children.Add(cancel);
            bottom.Children.Add(ok);

            var root = new StackPanel { Margin = new Thickness(12) };
            root.Children.Add(lists);
            root.Children.Add(bottom);
            Content = root;
        }

        private static ListBox CreateList(IEnumerable<IDAndString> items)
        {
            // Each IDAndString item shows its name.Value. The list shows the given collection
            // itself, so the view model's moves appear in it directly.
            return new ListBox
            {
                ItemsSource = items,
                DisplayMemberPath = "name.Value",
                SelectionMode = SelectionMode.Extended,
                Width = 200,
                Height = 300,
            };
        }

        private static StackPanel CreateColumn(string header, ListBox box)
        {
            var column = new StackPanel();
            column.Children.Add(new TextBlock { Text = header, Margin = new Thickness(0, 0, 0, 4) });
            column.Children.Add(box);
            return column;
        }

        // The buttons take no focus, so the list that had it stays the one the moves act on.
        private static Button CreateButton(string text, System.Windows.Input.ICommand command, string enabledPath)
        {
            var button = new Button { Content = text, Command = command, Focusable = false, MinWidth = 80, Margin = new Thickness(0, 2, 0, 2) };
            // With no path, IsEnabled stays unbound and follows the command alone.
            if (enabledPath != null)
                button.SetBinding(IsEnabledProperty, new Binding(enabledPath));
            return button;
        }
    }
}
