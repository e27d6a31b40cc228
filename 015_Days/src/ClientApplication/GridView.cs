using System.Windows;
using System.Windows.Forms;
using Days.CommonControl;
using Days.GlobalData;
using System.Security.Cryptography;
using Days.SQL;
using Days.ClientApplication;
using Days.Constant;
using Days.PlugIn;
using Days.ProjectData;
using DotNetProjects.Input.Toolkit;
using LrdImageClass;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using Days.ClientApplication.Shortcut;
using System.ServiceModel;
using Days.WOPIFrame;

namespace Days.ClientApplication
{
    /// <summary>
    /// Called with the id of the item being disposed.
    /// </summary>
    delegate void refDisposeHander(string id);

    /// <summary>
    /// 드래그 작업 시작 & 종료 ( trimstrip, ... )
    /// </summary>
    public delegate void DragStartEndHandler();
}
