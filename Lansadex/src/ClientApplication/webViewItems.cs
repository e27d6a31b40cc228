using System.Collections.Generic;
using Days.LrdImageItem;

namespace Days.ClientApplication
{
    /// <summary>
    /// Keeps its own selection list. SelectedItem returns the single item set most recently, or
    /// null when the list is empty.
    /// </summary>
    public class WebViewItems
    {
        // It seems that the member variable SelectedItems of ListBox can't be set any more
        // in .Net 3.0 so we must keep selected items by ourselves.
        public void newSetSelectedItem(ImageFile ifile)
        {
            webSelectedItems.Clear();
            webSelectedItems.Add(ifile);
        }

        public ImageFile SelectedItem
        {
            get {
                return (webSelectedItems.Count > 0) ? webSelectedItems[0] : null;
            }
        }

		List<ImageFile> webSelectedItems = new List<ImageFile>();
    }
}
