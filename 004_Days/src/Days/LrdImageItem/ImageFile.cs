using System;
using System.Collections.ObjectModel;

namespace Days.LrdImageItem
{
    /// <summary>
    /// One media item shown in the client's views. DTime is the shooting date (DateTime.MinValue
    /// when unknown, in which case the file's modified time stands in).
    /// </summary>
    public class ImageFile
    {
        public DateTime DTime { get; set; }
        public DateTime ModifiedTime { get; set; }
    }

    /// <summary>
    /// The items of one content database, as listed in the views.
    /// </summary>
    public class PhotoList : ObservableCollection<ImageFile>
    {
        public PhotoList(ILrdContentDB db)
        {
            DB = db;
        }

        public ILrdContentDB DB { get; }
    }
}
