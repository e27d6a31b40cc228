/*
 * Declares a nested delegate type on the partial MainWindow window class; its instances wrap a
 * method that takes one object argument and returns nothing.
 */
using System.Diagnostics;
using System.Windows.Markup;
using Days.GetFunction;
using Days.Tools;
using static System.Net.Mime.MediaTypeNames;
using StackPanel = System.Windows.Controls.StackPanel;
using DataObject = System.Windows.DataObject;
using Application = System.Windows.Application;
using ProcessModule = System.Diagnostics.ProcessModule;
using VisualTreeHelper = System.Windows.Media.VisualTreeHelper;
using Vanara.PInvoke;

#region    社内部品

using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.JalveRio;
using Days.LrdImageItem;
using System.Text.Json;
using System.Text.Json.Nodes;

using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive;
using Microsoft.Xaml.Behaviors;
#endregion

#region    外部

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;
using System.Threading.Channels;
using System.Runtime.Serialization.Json;
using System.Runtime.CompilerServices;
using static System.Math;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Security.AccessControl;
using System.Security.Principal;






#endregion

using Microsoft.Win32;

namespace Days.ClientApplication;
#pragma warning disable // Disable all warnings
/// <summary>
/// MainWindow.xaml の相互作用ロジック
/// </summary>

#pragma warning restore // Restore all warnings
public partial class MainWindow : Window, IDisposable, IComponentConnector
{
    /// <summary>
    /// Any method shaped void M(object) can be bound to this type, including lambdas and instance
    /// methods. Because the type is nested, code outside MainWindow names it
    /// MainWindow.ChangeColorHandler. Instances combined with += call each target in the order
    /// added. Invoking a null instance throws NullReferenceException, which the ?.Invoke(sender)
    /// form avoids.
    /// </summary>
    public delegate void ChangeColorHandler(object sender);
}
