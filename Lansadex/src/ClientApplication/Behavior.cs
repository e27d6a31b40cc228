/*
 * Two behaviors. RowHeightChange copies a Border's rendered height into its AttachHeight property
 * whenever a size change alters the height, so bindings can read it. LrdDisplaySelectItems carries
 * attached properties on a MenuItem. Setting DialogVisible to true opens
 * LrdDetailViewColumnSeelctionWindow modally with DisplayList, AllList, ExceptList and vm, placed
 * at the PlacementControl's screen corner. On a true result the dialog's selected items replace
 * DisplayList as id/name pairs. ReturnValue always receives the result, and the dialog's PostProc
 * runs last. Its OnAttached and OnDetaching are empty, so all its work happens in the static
 * change callback.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Xaml.Behaviors;

namespace Days.ClientApplication
{
    class RowHeightChange : Behavior<Border>
    {
        /// <summary>
        /// A plain dependency property on the behavior, not an attached one. It reads 0.0 until the
        /// first height change arrives.
        /// </summary>
        public static readonly DependencyProperty AttachHeightProperty =
                        DependencyProperty.Register("AttachHeight",
                                typeof(double),
                                 typeof(RowHeightChange),
                                 new PropertyMetadata(0.0));

        protected override void OnAttached()
        {
            base.OnAttached();

            // This subscription pairs with the removal in OnDetaching, so a detached behavior
            // stops writing AttachHeight.
            AssociatedObject.SizeChanged += HeightChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SizeChanged -= HeightChanged;
        }

        public double AttachHeight
        {
            get { return (double)GetValue(AttachHeightProperty); }
            set { SetValue(AttachHeightProperty, value); }
        }

        private void HeightChanged(object sender, SizeChangedEventArgs e)
        {
            // Width-only changes are ignored. The equality test skips the write, and the binding
            // notification it would cause, when the height already matches.
            if (e.HeightChanged)
            {
                if (e.NewSize.Height != AttachHeight)
                    AttachHeight = e.NewSize.Height;
            }
        }
    }

    [TypeConstraint(typeof(MenuItem))]
    class LrdDisplaySelectItems : Behavior<MenuItem>
    {
        /// <summary>
        /// Only this property has a change callback; the others are inputs and outputs it reads and
        /// writes. The callback acts only on a change to true, so DialogVisible must be set back to
        /// false before it can open the dialog again.
        /// </summary>
        public static readonly DependencyProperty DialogVisibleProperty =
            DependencyProperty.RegisterAttached("DialogVisible",
            typeof(bool),
            typeof(LrdDisplaySelectItems),
            new PropertyMetadata(false,
                OnDialogVisibleChange));

        /// <summary>
        /// On a true dialog result this list is replaced by a new list of KeyValuePair of
        /// LrdDetailColumnID and name, one entry per selected item, in selection order.
        /// </summary>
        public static readonly DependencyProperty DisplayListProperty =
            DependencyProperty.RegisterAttached("DisplayList",
            typeof(List<object>),
            typeof(LrdDisplaySelectItems));

        public static readonly DependencyProperty AllListProperty =
            DependencyProperty.RegisterAttached("AllList",
            typeof(List<object>),
            typeof(LrdDisplaySelectItems));

        public static readonly DependencyProperty ExceptListProperty =
            DependencyProperty.RegisterAttached("ExceptList",
            typeof(List<object>),
            typeof(LrdDisplaySelectItems));

        /// <summary>
        /// Written after every dialog close. A null result from ShowDialog is stored as false.
        /// </summary>
        public static readonly DependencyProperty ReturnValueProperty =
            DependencyProperty.RegisterAttached("ReturnValue",
            typeof(bool),
            typeof(LrdDisplaySelectItems),
            new PropertyMetadata(false));

        public static readonly DependencyProperty vmProperty =
            DependencyProperty.RegisterAttached("vm",
            typeof(object),
            typeof(LrdDisplaySelectItems),
            new PropertyMetadata(null));

        public static readonly DependencyProperty PlacementControlProperty =
            DependencyProperty.RegisterAttached("PlacementControl",
            typeof(FrameworkElement),
            typeof(LrdDisplaySelectItems),
            new PropertyMetadata(null));

        #region DependencyPropertyの実装
        public static void SetDialogVisible(DependencyObject source, bool value)
        {
            source.SetValue(DialogVisibleProperty, value);
        }

        public static bool GetDialogVisible(DependencyObject source)
        {
            return (bool)source.GetValue(DialogVisibleProperty);
        }

        public static void SetDisplayList(DependencyObject source, List<object> value)
        {
            source.SetValue(DisplayListProperty, value);
        }

        public static List<object> GetDisplayList(DependencyObject source)
        {
            return (List<object>)source.GetValue(DisplayListProperty);
        }

        public static void SetAllList(DependencyObject source, List<object> value)
        {
            source.SetValue(AllListProperty, value);
        }

        public static List<object> GetAllList(DependencyObject source)
        {
            return (List<object>)source.GetValue(AllListProperty);
        }

        public static void SetExceptList(DependencyObject source, List<object> value)
        {
            source.SetValue(ExceptListProperty, value);
        }

        public static List<object> GetExceptList(DependencyObject source)
        {
            return (List<object>)source.GetValue(ExceptListProperty);
        }

        public static void SetReturnValue(DependencyObject source, bool value)
        {
            source.SetValue(ReturnValueProperty, value);
        }

        public static bool GetReturnValue(DependencyObject source)
        {
            return (bool)source.GetValue(ReturnValueProperty);
        }

        public static void SetPlacementControl(DependencyObject source, bool value)
        {
            source.SetValue(PlacementControlProperty, value);
        }

        public static FrameworkElement GetPlacementControl(DependencyObject source)
        {
            return (FrameworkElement)source.GetValue(PlacementControlProperty);
        }

        public static void Setvm(DependencyObject source, object value)
        {
            source.SetValue(vmProperty, value);
        }
        public static object Getvm(DependencyObject source)
        {
            return source.GetValue(vmProperty);
        }

        #endregion

        protected override void OnAttached()
        {
        }

        protected override void OnDetaching()
        {
        }
        private static void OnDialogVisibleChange(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Every argument is read from the same object whose DialogVisible changed, so the
                // bound lists must be set before DialogVisible turns true.
                var dlg = new LrdDetailViewColumnSeelctionWindow(GetDisplayList(d),
                    GetAllList(d), GetExceptList(d), Getvm(d));
                var owner = Application.Current.MainWindow;
                var parent = GetPlacementControl(d);
                // PointToScreen of the origin gives the placement control's top-left corner on
                // screen. Example: a corner at screen point (120, 40) yields Left 120 and Top 40.
                // With no placement control, pos is null and the dialog opens at 0, 0.
                var pos = parent?.PointToScreen(new Point());
                dlg.Left = (pos != null) ? pos.GetValueOrDefault().X : 0;
                dlg.Top = (pos != null) ? pos.GetValueOrDefault().Y : 0;
                dlg.Owner = owner;

                // ShowDialog blocks this callback until the window closes, with the main window as
                // owner.
                var res = dlg.ShowDialog();

                // Only an explicit true replaces DisplayList; false or null leaves the old list in
                // place.
                if (res == true)
                {
                    var list = new List<object>();
                    var SelectedList = dlg.vm.SelectedList;
                    foreach (var item in SelectedList)
                        list.Add(new KeyValuePair<LrdConstant.LrdDetailColumnID, string>(item.id.Value,
                            item.name.Value));

                    SetDisplayList(d, list);
                }

                SetReturnValue(d, res.GetValueOrDefault());
                // PostProc runs after DisplayList and ReturnValue are written, whatever the result
                // was.
                dlg.vm?.PostProc();
            }
        }
    }
}
