using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.ClientApplication
{
    /// <summary>
    /// The tagging keyword window: the ten Ctrl+digit keys of its view model TaggingKeyWindowVM,
    /// each with the tags it puts on the selected assets. A click on a key tags the selection, a
    /// click on a key's empty tag area starts a new tag, and "+" lists the existing tags to add.
    /// Opened and closed by LrdTaggingKeywordWindowBehavior (DialogVisible), which also moves its
    /// owner to the full-screen window. Written from its callers and its view model.
    /// </summary>
    public partial class LrdTaggingWindow : Window
    {
        public LrdTaggingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tags the key already has are greyed out in its list (the view model's cmdOpenPopup).
        /// </summary>
        private void TagPopup_Opened(object sender, EventArgs e)
        {
            var key = (sender as FrameworkElement)?.DataContext as TaggingKeyClass;
            var vm = DataContext as TaggingKeyWindowVM;
            if (key == null || vm == null) return;
            vm.cmdOpenPopup.Execute(key);
        }

        /// <summary>
        /// A tag picked from a key's list is added to that key (the view model's
        /// ComboItemClickCommnad takes the key and the tag's name).
        /// </summary>
        private void ComboItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListBoxItem;
            var combo = item?.DataContext as ComboItemClass;
            var key = ItemsControl.ItemsControlFromItemContainer(item)?.DataContext as TaggingKeyClass;
            var vm = DataContext as TaggingKeyWindowVM;
            if (combo == null || key == null || vm == null) return;
            vm.ComboItemClickCommnad.Execute(new Tuple<object, object>(key, combo.Name.Value));
        }
    }
}
