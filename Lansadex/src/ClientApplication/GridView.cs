/*
 * Declares two delegate types used as callback signatures: one takes a string id, and the other
 * takes no arguments.
 */
using System.Windows;
using System.Windows.Forms;
using System.Security.Cryptography;
using Days.ClientApplication;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.ServiceModel;

namespace Days.ClientApplication
{
    delegate void refDisposeHander(string id);

    /// <summary>
    /// 드래그 작업 시작 & 종료 ( trimstrip, ... )
    /// </summary>
    public delegate void DragStartEndHandler();
}
