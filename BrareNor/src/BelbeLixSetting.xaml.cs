/*
 * Provides a WPF settings panel for an FTP upload service. Initialize fills the labels from
 * resources and parses the JSON string given to the constructor for its display name and ID. It
 * then asks the host, through GetServiceInformation, for a stored JSON record holding user name,
 * password, host and folder. MakeParameter writes that record back and raises UpdateParameter. The
 * check button runs CheckFtpService.Check on a worker task and shows the outcome in an
 * LrdMessageBox, and clicking it again while a check runs cancels the check.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Days.Tools;
using Days.LrdPlugIn;
using BelbeLix.Properties;
using Days.JalveRio;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Drawing;

namespace BrareNor
{
  /// <summary>
  /// LrdFtpUoladSetting.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class LrdFtpUoladSetting : UserControl, ILrdHostInterface
  {
    public event UpdateParameterHandler UpdateParameter;
    public event GetServiceInfomationHandler GetServiceInformation;
    public event SetServiceInfomationHandler SetServiceInformation;

    /// <summary>
    /// JSON given to the second constructor; Initialize and MakeParameter both parse it again each
    /// time they run and take ID and Name from it.
    /// </summary>
    private string orig = string.Empty;


    public LrdFtpUoladSetting()
    {
      InitializeComponent();
    }

    public LrdFtpUoladSetting( string str)
    {
      InitializeComponent();

      orig = str;
    }

    /// <summary>
    /// Stays false until Initialize has filled every box, so TexBox_change_DisplayName does not
    /// call MakeParameter before Initialize is done.
    /// </summary>
    private bool binit = false;
    /// <summary>
    /// True while a connection check runs; Button_Click uses it to turn a second click into a
    /// cancel.
    /// </summary>
    private bool IsChecking = false;

    public void Initialize()
    {
      SettingName.Text = BelbeLix.Properties.Resources.RES_v03_strSettingName;
      ServiceNameLabel.Text = BelbeLix.Properties.Resources.RES_v03_strFtpSetting;
      HostName.Text = BelbeLix.Properties.Resources.RES_v03_strHostName;
      UseerName.Text = BelbeLix.Properties.Resources.RES_v03_strUserName;
      UserPass.Text = BelbeLix.Properties.Resources.RES_v03_strPassword;
      FolderOfHost.Text = BelbeLix.Properties.Resources.RES_v03_strFolderSetting;

      dynamic param = Json.Parse(orig);

      if (param.IsDefined("DisplayName"))
      {
        settBox.Text = param.DisplayName;
      }

      string value = string.Empty;

      // With no handler attached, value stays empty and the boxes keep their current contents.
      if (GetServiceInformation != null)
      {
        value = GetServiceInformation(param.ID);
      }

      if (!string.IsNullOrEmpty(value))
      {
        
        dynamic obj = Json.Parse(value);

        // Each key is copied only if the stored record defines it, so a partial record fills only
        // some boxes.
        if (obj.IsDefined("UserName"))
        { 
          userBox.Text = obj.UserName;
        }

        if (obj.IsDefined("Password"))
        {
          passBox.Password = obj.Password;   
        }

        if (obj.IsDefined("HostName"))
        {

          hostBox.Text = obj.HostName;
 
        }

        if (obj.IsDefined("Folder"))
        {
          folderBox.Text = obj.Folder;
 
        }
        
      }
      
      checkConnectButton.Text = BelbeLix.Properties.Resources.RES_v03_strCheck;

      // Falls back to the new-setting label only when neither orig nor the user supplied a display
      // name.
      if (string.IsNullOrEmpty(settBox.Text))
      {
        settBox.Text = BelbeLix.Properties.Resources.RES_v03_strNewSet;
      }
      binit = true;
    }

    /// <summary>
    /// Builds two separate JSON objects: the credential record goes to SetServiceInformation keyed
    /// by ID, while UpdateParameter receives only ID, Name and DisplayName, never the password.
    /// </summary>
    private void MakeParameter()
    {
      dynamic param = Json.Parse(orig);

      Dictionary<string, string> paramDic = new Dictionary<string, string>();
      paramDic.Add("ID", param.ID);
      paramDic.Add("Name", param.Name);
      paramDic.Add("DisplayName", settBox.Text);

      Dictionary<string, string> jsonDic = new Dictionary<string, string>();
      jsonDic.Add("Password", passBox.Password);
      jsonDic.Add("UserName", userBox.Text);
      jsonDic.Add("HostName", hostBox.Text);
      jsonDic.Add("Folder", folderBox.Text);


      string paramStr = Json.CreateJson(jsonDic).ToString();

      string value = Json.CreateJson(paramDic).ToString();
      
      if (SetServiceInformation != null)
      {
        SetServiceInformation(param.ID, paramStr);
      }

      if (UpdateParameter != null)
      {
        UpdateParameter(value);
      }
    }

    protected void FTPSetting_unloading(object sender, RoutedEventArgs e)
    {
      // If any of the five fields is empty, MakeParameter is skipped, so a half-filled form is not
      // written back.
      if (string.IsNullOrEmpty(settBox.Text)||
          string.IsNullOrEmpty(hostBox.Text) ||
          string.IsNullOrEmpty(userBox.Text) ||
          string.IsNullOrEmpty(passBox.Password) ||
          string.IsNullOrEmpty(folderBox.Text))
      {
        return;
      }

      MakeParameter();
    }

    private void TexBox_change_DisplayName(object sender, RoutedEventArgs e)
    {
      if (!binit)
      {
        return;
      }

      MakeParameter();
    }

    private async void Button_Click(object sender, RoutedEventArgs e)
    {
      System.Drawing.Icon ico = System.Drawing.SystemIcons.Error;
      String ErrorString = String.Empty;


      // The awaited task further down still completes and resets the button text and IsChecking.
      if (IsChecking)
      {
        CheckFtpService.CheckChancel();
        return;
      }

      string host = hostBox.Text;
      if (host.IndexOf("ftp://") == -1)
      {
        host = "ftp://" + host + "/";
      }

      checkConnectButton.Text = BelbeLix.Properties.Resources.RES_v04_strCancel;
      IsChecking = true;
      // User name and password are read on the UI thread and handed to the worker as a Tuple;
      // ErrorString is set through out inside the worker and is read only after the await.
      int i = await
          Task.Factory.StartNew(arg =>
          {
            var obj = arg as Tuple<string, string>;
            return CheckFtpService.Check(host, obj.Item1, obj.Item2, out ErrorString);
          }, new Tuple<string, string>(userBox.Text, passBox.Password));

      checkConnectButton.Text = BelbeLix.Properties.Resources.RES_v03_strCheck;
      IsChecking = false;

      string message;
      string desc;
      // Check results: -1 means failure, -2 means cancelled, and any other value counts as
      // success.
      if (i == -1)
      {
        String w = String.Empty;
        int e534 = -1;

        if (!String.IsNullOrEmpty(ErrorString))
        {
          // Any occurrence of "534" in the error text adds the extra connection warning to the
          // description.
          e534 = ErrorString.IndexOf("534");
        }

        if (e534 != -1)
        {
          w = BelbeLix.Properties.Resources.RES_v03_strConnectWaring;
        }

        message = BelbeLix.Properties.Resources.RES_v03_strWaringConnect;
        desc = BelbeLix.Properties.Resources.RES_v03_strWaringConnectDesc + Environment.NewLine + Environment.NewLine + BelbeLix.Properties.Resources.RES_v03_strError + " : " + ErrorString;


        if (!String.IsNullOrEmpty(w))
        { 
          desc += Environment.NewLine + w;
        }

      }
      else if(i == -2) // Cancel
      {
        message = BelbeLix.Properties.Resources.RES_v04_strCancel;
        desc = BelbeLix.Properties.Resources.RES_v03_strErrorConnectDssc;
        
        ico = System.Drawing.SystemIcons.Information;
      }
      else
      {
        message = BelbeLix.Properties.Resources.RES_v03_strNOWarning;
        desc = BelbeLix.Properties.Resources.RES_v03_strNOWarningDesc;

        ico = System.Drawing.SystemIcons.Information;
      }


      // Shows nothing if the panel was hidden during the check; the owner falls back to the main
      // window when Parent is not a Window.
      if (IsVisible)
      {
        LrdMessageBox lrd = new LrdMessageBox(BelbeLix.Properties.Resources.RES_strApplicationName, message, desc, ico, MessageBoxButton.OK, string.Empty, BelbeLix.Properties.Resources.Culture);
        {
          lrd.Owner = this.Parent as Window ?? Application.Current.MainWindow;
          lrd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
          lrd.Show();
        }
      }
    }
  }
}
