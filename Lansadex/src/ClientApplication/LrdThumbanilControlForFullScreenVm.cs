/*
 * A view model holds the thumbnail strip's observable collection that the control binds to. The
 * collection starts with one empty ImageFile, the same single entry the control restores before
 * rebuilding.
 */
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    public class LrdThumbanilControlForFullScreenVm : ViewModelsBase
    {
        // ===== List =====
        public ObservableCollection<LrdImageItem.ImageFile> ImageLists2 { get; set; } = new ObservableCollection<LrdImageItem.ImageFile>();

        public LrdThumbanilControlForFullScreenVm() 
        {
            // 空きデータを入れる
            LrdImageItem.ImageFile empty = new LrdImageItem.ImageFile();
            ImageLists2.Add(empty);
        }
    }
}
