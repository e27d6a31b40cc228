/*
 * Code-behind for the album expander control. It exposes a Header dependency property, reads its
 * view model from DataContext right after InitializeComponent, hooks the view model's drag-over
 * handler, and answers position requests with screen coordinates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Linq;
using Reactive.Bindings;
using Days.LrdUtility;
using Days.LrdConstant;

namespace Days.JalveRio
{
    public partial class LrdAlbumExpander : UserControl,IChangeColor
    {

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(LrdAlbumExpander));

        public LrdAlbumExpanderVM vm;
        public LrdAlbumExpander()
        {
            InitializeComponent();
            this.AllowDrop = false;

            // Read once here, so a DataContext assigned later does not update vm.
            vm = this.DataContext as LrdAlbumExpanderVM;
            this.DragOver += vm.DragOver_Expander;
            // Registered under the string name of Notify_GetPosition.
            NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_GetPosition.ToString(), this.GetControlPostion);

        }

        /// <summary>
        /// Expects LrdMessageEventArgs whose request is a DragEventArgs. It converts the drag point
        /// relative to this control into screen coordinates and hands it to the callback.
        /// </summary>
        private void GetControlPostion(object _e)
        {
            var e = _e as LrdMessageEventArgs;
            var o = e.Message.Request as DragEventArgs;
            var p = this.PointToScreen(o.GetPosition(this));
            e.Callback(p);

            
        }

        /// <summary>
        /// After collapsing, the template's ExpandSite is made visible again; the method returns
        /// quietly when the template has no such part.
        /// </summary>
        private void exp_Collapsed(object sender, RoutedEventArgs e)
        {
            var expandedArea = expand_albub_control.Template.FindName("ExpandSite", expand_albub_control) as UIElement;
            if (expandedArea == null) return;
            expandedArea.Visibility = Visibility.Visible;
        }
        public void ChangeColor(object sender)
        {
            if(string.IsNullOrEmpty(vm.Img.Value))
            {
                
            }
        }

    }

}
