/*
 * Declares an internal ChangeColor interface and two parameterless delegates, one returning bool.
 */
using System.Windows;
using System.Windows.Controls;

namespace Days.JalveRio
{
    #region [Side Navigator]
    internal interface IChangeColor
    {
        void ChangeColor(object sender);
    }
    public delegate void IsOpenHandler();
    public delegate bool GetCreateStateFromParent();
    #endregion
}
