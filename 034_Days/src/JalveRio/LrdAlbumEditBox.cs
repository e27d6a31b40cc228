using System.Windows.Controls;

namespace Days.JalveRio
{
    /// <summary>
    /// The album row control an album view model (LrdAlbumEditBoxVm) is bound to; the VM hands it
    /// to its drop and mouse handlers as the sender.
    /// </summary>
    public class LrdAlbumEditBox : UserControl
    {
    }
}
