/*
 * Keeps album entries in an observable list that bound views follow; each add builds an
 * SnsAlbumListItem from either a relative image path or an already-loaded image.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Days.ClientApplication
{
    public class LrdServiceNames : ObservableCollection<SnsAlbumListItem>
    {
        public void AddNewItem(String str, string sn, String mat, string id)
        {
            // The string must be a relative URI, because an absolute one makes this Uri
            // constructor throw.
            BitmapImage bi3 = new BitmapImage(new Uri(str, UriKind.Relative));
            this.Add(new SnsAlbumListItem(bi3, sn, mat, id));
        }

        public void AddNewItem(ImageSource iso, string sn, String mat, string id)
        {
            this.Add(new SnsAlbumListItem(iso, sn, mat, id));
        }
    }
}
