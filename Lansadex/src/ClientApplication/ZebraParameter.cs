using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// Zebra overlay setting of the player (MainWindow_VM.zebraParameter): shown or not, the lower
    /// and upper levels and their colours, handed to GarsavelMediaPlayerView.SetZebraParam.
    /// </summary>
    public class ZebraParameter
    {
        public bool bShowZebra;
        public int nZebraUnder;
        public int nZebraOver;
        public Color clrZebraUnder;
        public Color clrZebraOver;
    }
}
