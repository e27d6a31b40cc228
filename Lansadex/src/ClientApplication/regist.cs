namespace Days.ClientApplication
{
    using System.Windows.Forms;



    /// <summary>
    /// progress bar값 설정.
    /// </summary>
    public delegate void SetProgressBarValue(uint ExeItemCnt, uint TotalCnt);

    // Implement IUnRedoCommand interface on a custom arbitrary class
    public interface IUnRedoCommand
    {
        // Invoke the command
        bool invoke();

        // Undo the command
        bool undo();

        // Redo the command
        bool redo();

        /// <summary>
        /// dispose
        /// </summary>
        void dispose();
    }
}
