/*
 * Shows a notice board web page in a borderless dialog and decides at startup whether to show it.
 * ShowWindow downloads the page, hashes its bytes and compares the result with the hash kept in
 * the layout settings; the board is hidden only when that hash matches and "do not show again" is
 * ticked, unless it is opened from the menu. The checkbox handlers write the choice into the same
 * settings object, and closing saves the settings. Navigation goes through NaviUri, which the
 * loaded handler sets once the web view is ready.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using Newtonsoft.Json.Bson;
using Reactive.Bindings;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Vanara.PInvoke;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Forms.Clipboard;

namespace Days.ClientApplication
{
  /// <summary>
  /// LrdInformationBoardWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class LrdInformationBoardWindow : Window, IDisposable
  {
    private LrdGlobalData GD = LrdGlobalData.GetInstance();
    private string informationBoardUrl = "https://information.example/";
    public ReactiveProperty<string> NaviUri { get; private set; } = new ReactiveProperty<string>();
    private bool bCallfromMenu = false;
    public LrdInformationBoardWindow(bool bMenu)
    {
      InitializeComponent();
      bCallfromMenu = bMenu;

      // Null values are ignored, including the null current value a ReactiveProperty emits on
      // subscription; before the web view is initialised CoreWebView2 is null and the navigation
      // is dropped.
      this.NaviUri.Subscribe(
        e =>
        {
          if (e == null) return;
          informationView.CoreWebView2?.Navigate(e);
        });
    }


    /// <summary>
    /// ウインドウがロードされたらタイトルバーのドラッグでウインドウが移動できるようにする
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void LoadedWindow(object sender, RoutedEventArgs e)
    {
      capbar.MouseLeftButtonDown +=
          (object a, MouseButtonEventArgs ee) =>
          {
            this.DragMove();
          };

      //WEBページの初期化。起動 WEBページ
      await EHWebWindow.InitWeb(informationView, "");

      // Set only after InitWeb completes, so the subscription can actually navigate.
      this.NaviUri.Value = informationBoardUrl;

    }

    /// <summary>
    /// Each hash byte is appended in decimal without padding, e.g. bytes 0x0A and 0xFF give
    /// "10255"; the string serves only to detect that the page changed.
    /// </summary>
    private string calcMD5(byte[] _input)
    {
      MD5 md5 = MD5.Create();

      byte[] result = md5.ComputeHash(_input);

      var sb = new StringBuilder();

      for (int i = 0; i < result.Length; i++)
        sb.Append(result[i].ToString());

      return sb.ToString();
    }
    /// <summary>
    /// お知らせボードを表示
    /// </summary>
    /// <param name="vm"></param>
    public void ShowWindow(MainWindow_VM vm)
    {
      // The download runs on a pool thread, while the settings check and the dialog run on the UI
      // thread through the dispatcher; a failed download is ignored and the check still runs.
      Task.Run(async () =>
      {
        bool CheckSetting = false;
        string curretHash = string.Empty;

        try
        {
          using (var client = new HttpClient())
          using (var request = new HttpRequestMessage(HttpMethod.Get, new Uri(informationBoardUrl)))
          using (var response = await client.SendAsync(request))
          using (var context = response.Content)
          {
            var text = await context.ReadAsByteArrayAsync();
            curretHash = calcMD5(text);
          }


        }
        catch
        {

        }

        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
          //GDにお知らせボードの設定情報あり？
          if (GD[LrdGlobalConst.LayoutSetting] != null)
          {
            //レイアウト設定を取得。
            LayoutSetting setting = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;
            if (setting != null)
            {
              //i情報
              InfoCheck.IsChecked = setting.InformationCheck;

              // "Do not show again" holds only for the page it was set on: a changed hash clears
              // it for this run, and the new hash is stored, so a still-ticked box suppresses the
              // board on the next start if the page stays the same.
              if (setting.InformationHash != curretHash)
                CheckSetting = false;
              else
                CheckSetting = setting.InformationCheck;

              setting.InformationHash = curretHash;  
            }


          }//end if

          //「「次回以降表示しない」にチェックが入っていない場合はお知らせボードを表示する
          // だが、メニューからのコールの指示がある場合は、表示
          if (!CheckSetting || bCallfromMenu)
          {
            try
            {
              var win = MainWindow.GetMainWindow;
              var scale = System.Windows.Media.VisualTreeHelper.GetDpi(win);
              // The size is fixed before centering because the offsets use it; e.g. a main window
              // at Left 100 and Width 1200 gives 100 + 600 - 450 = 250.
              this.Height = 650;
              this.Width = 900;

              // The window is centered on the main window, in device-independent units.
              this.Left = (vm.MainWindowLeft
                          + (vm.MainWindowWidth / 2) - (this.Width / 2));

              this.Top = (vm.MainWindowTop
                        + (vm.MainWindowHeight / 2) - (this.Height / 2));

              // The splash window is closed first; ShowDialog then blocks this dispatcher callback
              // until the board is closed.
              App.Splash.Close();
              this.ShowDialog();
            }
            catch { }
          }

        }));
      });


    }
    /// <summary>
    /// 閉じるボタンクリック
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CloseEvnet(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    #region IDisposable実装
    private bool disposed = false;
    public void Dispose()
    {
      Dispose(true);
    }
    protected virtual void Dispose(bool disposing)
    {
      try
      {
        if (!disposed)
        {
          if (disposing)
          {

          }

        }
      }
      catch
      {

      }
    }
    #endregion



    /// <summary>
    /// Writes the choice straight into the shared layout settings; it is persisted only when the
    /// window closes.
    /// </summary>
    private void Infomation_Uncheck(object sender, RoutedEventArgs e)
    {
      if (GD[LrdGlobalConst.LayoutSetting] == null)
        return;

      LayoutSetting setting = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;
      if (setting == null)
        return;
      setting.InformationCheck = false;
    }

    private void Information_Check(object sender, RoutedEventArgs e)
    {
      if (GD[LrdGlobalConst.LayoutSetting] == null)
        return;

      LayoutSetting setting = GD[LrdGlobalConst.LayoutSetting] as LayoutSetting;
      if (setting == null)
        return;
      setting.InformationCheck = true;
    }

    private void window_StateChanged(object sender, EventArgs e)
    {
      if (WindowState == WindowState.Maximized)
      {
        // Maximizing is turned into a normal window that fills the screen's working area; pixels
        // are divided by PixelsPerDip to get device-independent units, e.g. 2880 px at 1.5 gives
        // 1920.
        var sinfo = this.GetScreenInfo();
        var loc = sinfo.Item1;
        var scale = sinfo.Item2;

        this.Left = loc.WorkingArea.Left / scale.PixelsPerDip;
        this.Top = loc.WorkingArea.Top / scale.PixelsPerDip;
        this.Width = loc.WorkingArea.Width / scale.PixelsPerDip;
        this.Height = loc.WorkingArea.Height / scale.PixelsPerDip;
        this.WindowState = WindowState.Normal;
      }
    }

    /// <summary>
    /// "Do not show again" and the page's hash are saved with the other settings.
    /// </summary>
    private void information_Closing(object sender, CancelEventArgs e)
    {
      try
      {
        // Errors while saving are swallowed, so closing always proceeds.
        _ = new LrdSerialize().SaveXml(true);
      }
      catch { }
    }
  }
}
