using System.Windows;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// Content of a detail-view column header: its name and the sort arrows (up for ascending, down
    /// for descending) that LrdDetailViewThumbanil_VM shows or hides. Written from its callers.
    /// </summary>
    public class LrdHeaderString : ViewModelsBase
    {
        private string headerName = string.Empty;
        private Visibility upVisible = Visibility.Collapsed;
        private Visibility downVisible = Visibility.Collapsed;

        public string HeaderName
        {
            get { return headerName; }
            set { headerName = value; OnPropertyChanged(); }
        }

        public Visibility UpVisible
        {
            get { return upVisible; }
            set { upVisible = value; OnPropertyChanged(); }
        }

        public Visibility DownVisible
        {
            get { return downVisible; }
            set { downVisible = value; OnPropertyChanged(); }
        }

        public override string ToString()
        {
            return HeaderName;
        }
    }
}
