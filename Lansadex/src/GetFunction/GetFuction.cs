using System.Windows;
using System.Windows.Controls;
using Days.ClientApplication;
using Days.LrdImageItem;

/// <summary>
/// Class to abstract the access to common MainWindow members
/// </summary>
namespace Days.GetFunction
{
    /// <summary>
    /// Methods to access main window, DataGrid, Image Browser ..etc
    /// </summary>
    public static class GetFuction
    {
        /// <summary>
        /// Return the Main window as typr of MainWindow 
        /// Note that it runs on UI thread - else it could cause crash
        /// </summary>
        /// <returns></returns>
        public static async Task<MainWindow> getMainWindow()
        {
            var ma = (MainWindow)null;
            if (Application.Current != null)
            {
                // MainWindow is read on the dispatcher thread, so this can be awaited from any
                // thread. Awaiting the operation makes sure ma is assigned before it is returned.
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // Application.Current is checked again because it can be null by the time the
                    // queued callback runs.
                    if (Application.Current != null)
                        ma = Application.Current.MainWindow as MainWindow;
                });
                return ma;
            }
            return ma;
        }

        /// <summary>
        /// 20250704 Get Ther Current Selected item on the images
        /// </summary>
        /// <param name="_main"></param>
        /// <param name="ui_task"></param>
        /// <returns></returns>
        internal static async Task<IEnumerable<ImageFile>?> GetCurrentSelectionItems(MainWindow _main, TaskScheduler ui_task)
        {
            // The body runs on the given scheduler, which must be the UI scheduler, because
            // ListBox members may only be read on the UI thread.
            return await Task.Factory.StartNew((arg) =>
            {
                MainWindow? window = (arg as MainWindow)!;
                // The result is null when no page is loaded, but an empty list when the page has
                // no matching list.
                if (window.uPage == null) return null;
                // we need to execute content acess etc in UI thread
                ListBox? obj = GetCurrentListBox(window);

                if (obj != null)
                {
                    // Items without an asset ID, or whose ID is 0, are dropped. ToList() copies
                    // the selection while still on the UI thread.
                    return obj.SelectedItems.OfType<ImageFile>().Where(p => p.Guid != null && p.Guid.id != 0).ToList();
                }
                else return new List<ImageFile>();
            }, _main, CancellationToken.None, TaskCreationOptions.None, ui_task);
        }

        /// <summary>
        /// 20250704 Return ListBox of the current 
        /// </summary>
        /// <param name="main"></param>
        /// <returns></returns>
        internal static System.Windows.Controls.ListBox? GetCurrentListBox(MainWindow main)
        {
            if (main.uPage == null) return null;

            // Lookup order: the thumbnail view, then the timeline view, then the detail ListView.
            // The first name found on the page is returned.
            ListBox? obj = main.uPage.FindName("ThumbnailListbox") as ListBox;
            if (obj == null)
                obj = main.uPage.FindName("TimelineListbox") as ListBox;
            if (obj == null)
                obj = main.uPage.FindName("DetailView") as System.Windows.Controls.ListView;
            return obj;
        }
        /// <summary>
        /// 20250705 Retrieve Drag Asset ID from the specified list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="vec"></param>
        internal static void GetDragIDAssetList(System.Collections.IList list, ILrdAssetIDVector vec)
        {
            // Entries that are not ImageFile or have no Guid are skipped. The others are appended
            // to vec in list order, and duplicates are kept.
            foreach (var obj in list)
            {
                ImageFile? item = obj as ImageFile;
                if (item == null || item.Guid == null) continue;
                vec.Add(item.Guid);
            }
        }
    }
}
