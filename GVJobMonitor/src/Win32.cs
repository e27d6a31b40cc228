/*
 * Two custom window message IDs and two delegate types.
 */
namespace JobMonitorExeWithHTML
{
    #region wm(インスタンス起動監視)
    internal enum wm
    {
        WM_SHOW_WINDOW = 0x8000,
        WM_USER_CLOSEPROP = 0x8001
    }
    #endregion
    public delegate void ToastIDSelectHanlder(string id);
    public delegate void windowActiveHanlder();
}
