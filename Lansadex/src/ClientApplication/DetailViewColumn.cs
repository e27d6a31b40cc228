using Days.LrdConstant;
using Days.LrdImageItem;
using Days.LrdUtility;
using Reactive.Bindings;

namespace Days.ClientApplication
{
    /// <summary>
    /// DetailViewÌ1ñ
    /// </summary>
    public class DetailViewColumn : ViewModelsBase
    {
        /// <summary>
        /// TCh¸cÝèîñ
        /// </summary>
        public DetailFunction defautlSetting;

        /// <summary>
        /// ñHEADER(L[¼IHeader)
        /// </summary>
        public LrdHeaderString headerVm = new LrdHeaderString();

        /// <summary>
        /// ¡æ¿·ÌTCh[
        /// </summary>
        public LrdDetail_CurrentSideBar current = LrdDetail_CurrentSideBar.unKnown;

        /// <summary>
        /// ÏXüÌù
        /// </summary>
        public double updatedWidth = 0.0;

        /// <summary>
        /// ñ¡
        /// </summary>
        public ReactiveProperty<double> ColumWidth { get; private set; } = new ReactiveProperty<double>();

        /// <summary>
        /// Like updatedWidth, this is a plain field; unlike ColumWidth, changing it notifies no
        /// binding.
        /// </summary>
        public double actualWidth = 0.0;

        /// <summary>
        /// ú»ÏÝ
        /// </summary>
        public bool IsInit = false;
    }
}
