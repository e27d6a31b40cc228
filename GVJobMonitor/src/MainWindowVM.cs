/*
 * View model for the main job monitor window, which hosts a web page. The constructor reads
 * service ports and the user's SID, derives a language code and builds two HTTP clients and a
 * config store client. Then, if the static ini flag is set, it runs MainWindowVMInit, which loads
 * the saved window geometry and wires the reactive commands. Once navigation reaches the expected
 * job monitor address, a local web server is started on a background task. Geometry is saved back
 * through SetConfigStore, small JSON messages are posted to a message service, and DebugOjbect can
 * divert these sends into DebugString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Reactive.Bindings;
using System.Reactive.Linq;
using EHServiceUtility;
using System.Net.Http;
using System.Net.Http.Json;
using Newtonsoft.Json;
using JobMonitorExeWithHTML.Web;
using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;

namespace JobMonitorExeWithHTML
{
    public class MainWindowVM : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        public readonly HttpClient HttpClient;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged synchronously on the calling thread; CallerMemberName supplies
        /// the setter's property name.
        /// </summary>
        protected virtual void OnPropertyChangedSync([CallerMemberName] string propertyName = "")
        {
            if (null == PropertyChanged) return;
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Geometry defaults hold until getPosition applies saved values; each setter notifies even
        /// when the value is unchanged.
        /// </summary>
        private double _MainWindowWidth = 800;
        public double MainWindowWidth { get { return _MainWindowWidth; } set { _MainWindowWidth = value; OnPropertyChangedSync(); } }

        private double _MainWindowHeight = 450;
        public double MainWindowHeight { get { return _MainWindowHeight; } set { _MainWindowHeight = value; OnPropertyChangedSync(); } }

        private double _MainWindowTop = 0;
        public double MainWindowTop { get { return _MainWindowTop; } set { _MainWindowTop = value; OnPropertyChangedSync(); } }

        private double _MainWindowLeft = 0;
        public double MainWindowLeft { get { return _MainWindowLeft; } set { _MainWindowLeft = value; OnPropertyChangedSync(); } }

        /// <summary>
        /// Not notifying. SetConfigKeysAsync stores these as the saved width and height instead of
        /// MainWindowWidth and MainWindowHeight, so they must be set before SetConfigStore.
        /// </summary>
        public double AWidth { get; set; }
        public double AHeight { get; set; }


        internal readonly List<IDisposable> disList = new List<IDisposable>();
        public Task webservice = null;
        public EHWebServer server = null;
        /// <summary>
        /// Fallback values; the constructor replaces the gateway, identity and config store ports
        /// with the configured ones.
        /// </summary>
        public ushort ConfigStorePort = 1227;
        public ushort IdentityServicePort = 1231;
        public ushort ApiGatewayPort = 1229;

        public static string JobMonitorBaseAddress = "http://localhost:{0}/edius/v1/GVJobMonitorWeb/#/";
        /// <summary>
        /// Placeholders: {0} gateway port, {1} user id, {2} workspace, {3} language, {4}
        /// disableSync. The NaviCompleted handler formats it the same way to recognise the job
        /// monitor page.
        /// </summary>
        public static string JobMonitorAddress = JobMonitorBaseAddress + "?env=JobMonitor&userid={1}&workspace={2}&lang={3}&disableSync={4}";

        public string oslanguage = "en";
        public string Sid = string.Empty;

        public string ConfigEnvId = "jobMonitor";
        public ConfigStore.IClient ConfigStoreClient;


        public string ConfigDocId = null;
        private readonly string configClassName = "com.ixmezo.eh.ui.jobMonitor";

        /// <summary>
        /// Placeholders: {0} gateway port, {1} a path segment, {2} the subject query value.
        /// </summary>
        private readonly string msgEndPoint = "http://localhost:{0}/edius-hub/message/v1/messages/{1}?subject={2}";

        internal bool disposed = false;
        /// <summary>
        /// Static, so it affects every instance: when false, the constructor skips
        /// MainWindowVMInit, so no saved position is loaded and no subscriptions are made.
        /// </summary>
        public static bool ini = true;
        public string DebugString = string.Empty;

        /// <summary>
        /// When overridden to return true, the send methods store their JSON in DebugString instead
        /// of posting, and the server task returns before notifying and starting.
        /// </summary>
        public virtual bool DebugOjbect() { return false; }
        /// <summary>
        /// Overridable filter on NavigationCompleted's IsSuccess; the default returns it unchanged.
        /// </summary>
        public virtual Nullable<bool> naviSuccess(Nullable<bool> e) { return e; }

        #region Action
        public ReactiveProperty<bool> HideWindow { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveCommand<RoutedEventArgs> CloseButtonClick { get; private set; } = new ReactiveCommand<RoutedEventArgs>();
        public ReactiveCommand<CoreWebView2NavigationCompletedEventArgs> NaviCompleted { get; private set; } = new ReactiveCommand<CoreWebView2NavigationCompletedEventArgs>();
        public ReactiveProperty<Uri> NaviUri { get; private set; } = new ReactiveProperty<Uri>();
        /// <summary>
        /// Stays Hidden until a navigation completes on the job monitor address.
        /// </summary>
        public ReactiveProperty<Visibility> FirstInit { get; private set; } = new ReactiveProperty<Visibility>(Visibility.Hidden);
        public ReactiveProperty<bool> MWTopmost { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> MainWindowInitFin { get; private set; } = new ReactiveProperty<bool>(false);
        #endregion Action

        #region 初期化
        public MainWindowVM()
        {
            ApiGatewayPort = EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway);

            IdentityServicePort = EHServiceUtil.GetServicePortSetting(serviceEnum.Identity, true);
            Sid = EHServiceUtil.GetUserSid();

            // The two Chinese scripts map to zht and zhs; every other culture uses its neutral
            // name, so "ja-JP" becomes "ja".
            var uiCulture = System.Globalization.CultureInfo.CurrentUICulture;
            if (!uiCulture.IsNeutralCulture)
                uiCulture = uiCulture.Parent;
            if (uiCulture.Name == "zh-Hant")
                oslanguage = "zht";
            else if (uiCulture.Name == "zh-Hans")
                oslanguage = "zhs";
            else
                oslanguage = uiCulture.Name;

            // Sets the protocols for the whole process through ServicePointManager, not only for
            // this class.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            // Plain client used only for the message service posts.
            HttpClient = new System.Net.Http.HttpClient(new HttpClientHandler());

            var bypassRevokationCheck = new HttpClientHandler
            {
                CheckCertificateRevocationList = false
            };

            // Config store requests go through this handler, which wraps a handler with revocation
            // list checking turned off and is given the identity service base URL.
            var authorizationTokenDelegatingHandler = new AuthorizationDelegatingHandler(
                bypassRevokationCheck,
                EHServiceUtil.GetBaseUrl(serviceEnum.Identity)
            );
            var client = new HttpClient(authorizationTokenDelegatingHandler);


            //configuration store
            ConfigStorePort = EHServiceUtil.GetServicePortSetting(serviceEnum.Config);
            ConfigStoreClient = new ConfigStore.Client(client);
            (ConfigStoreClient as ConfigStore.Client).BaseUrl = EHServiceUtil.GetBaseUrl(serviceEnum.Config);

            if (ini)
                MainWindowVMInit();
        }

        public void MainWindowVMInit()
        {
            // getPosition is async void and returns at its first await, so saved geometry may
            // arrive after the subscriptions below are in place.
            getPosition();

            disList.Add(
                CloseButtonClick.Subscribe(e =>
                {
                    HideWindow.Value = true;
                }
                ));


            disList.Add(
                NaviCompleted.Subscribe(e =>
                {
                    // != false lets null through, so a missing event argument or null IsSuccess
                    // counts as success.
                    if (naviSuccess(e?.IsSuccess) != false)
                    {
                        // With asset store sync enabled the last parameter is 0, otherwise 1.
                        var uri = String.Format(JobMonitorAddress, ApiGatewayPort, Sid, ConfigEnvId ,oslanguage
                           , EHServiceUtil.IsEnableAssetStoreSync() ? 0 : 1); //0はtrue ※true = 0, false = 1
                        // The case-insensitive match against NaviUri decides everything: a match
                        // shows the content and goes on to the server start, any other page
                        // returns early.
                        if (NaviUri.Value.AbsoluteUri.ToLower() == uri.ToLower())
                            FirstInit.Value = Visibility.Visible;

                        if (NaviUri.Value.AbsoluteUri.ToLower() != uri.ToLower())
                            return;

                        // The null check means the server task is created only on the first
                        // matching navigation, even if the page is loaded again.
                        if (webservice == null)
                            webservice = Task.Run(() =>
                        {
                            server = new EHWebServer(); //EHWebServer.RequestOperation delegate EHJobPropertyWindow.Open
                            // Plain assignment replaces any handlers already on RequestOperation;
                            // the += lines add three more, which the multicast delegate invokes in
                            // the order added.
                            server.RequestOperation = EHJobPropertyWindow.Open;
                            server.RequestOperation += toastMessage.ErrorToast;
                            server.RequestOperation += toastMessage.ShowToast;
                            server.RequestOperation += EHEdiusApi.EdiusCommand;
                            if (DebugOjbect())
                                return;
                            // A failed launch notification is ignored so the server still starts.
                            try
                            {
                                sendLaunchNotify();
                            }
                            catch
                            {

                            }
                            server.StartServer();
                        }
                        );
                    }
                }));

            // Zip pairs the n-th value of each source, not the latest ones; the callback runs only
            // when a paired connection value and init value are both true, and receives the full
            // process command line.
            disList.Add(EHWebServer.IsConnect.Zip(MainWindowInitFin).Subscribe(e =>
            {
                if (e.Item1 && e.Item2)
                {
                    EHToast.LaunchAndActivated?.Invoke(Environment.CommandLine);
                }
            }));
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subscriptions are released first, then the server is stopped before waiting on
        /// webservice; server can be null if the task never ran.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.disList.ForEach(p =>
                    {
                        if (p == null) return;
                        p.Dispose();
                    });
                    disList.Clear();
                    server?.StopServer();
                    webservice?.Wait();
                }

                this.disposed = true;
            }
        }
        #endregion

        #region Config
        /// <summary>
        /// Reads the user-level configuration for this class and environment. Only when exactly one
        /// document exists is its Id kept in ConfigDocId and its keys applied; zero or several
        /// leave the defaults. Any exception is swallowed.
        /// </summary>
        public virtual async void getPosition()
        {
            // configstore から直接取る
            try
            {
                var configs = await ConfigStoreClient.GetConfigurationsAsync(ConfigStore.ConfigurationType.User, configClassName, environment: ConfigEnvId);
                if (configs.Count == 1)
                {
                    ConfigStore.ConfigurationResource config = configs.First();
                    ConfigDocId = config.Id;
                    foreach (var k in config.Keys)
                    {
                        switch (k.Key)
                        {
                            case "jm.left":
                                // A null value or one that is not a number in the current culture
                                // throws here, ending the loop; keys already applied stay.
                                MainWindowLeft = double.Parse(k.Value as string);
                                break;
                            case "jm.top":
                                MainWindowTop = double.Parse(k.Value as string);
                                break;
                            case "jm.width":
                                MainWindowWidth = double.Parse(k.Value as string);
                                break;
                            case "jm.height":
                                MainWindowHeight = double.Parse(k.Value as string);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Blocks until the save finishes. SetConfigKeysAsync awaits with ConfigureAwait(false), so
        /// its continuations don't need the thread that Wait is holding.
        /// </summary>
        public void SetConfigStore()
        {
            SetConfigKeysAsync().Wait();
        }

        private async Task SetConfigKeysAsync()
        {
            try
            {
                // Values use the current culture's ToString, matching double.Parse in getPosition
                // when both run under the same culture; e.g. 1024.5 becomes "1024,5" under a
                // comma-decimal culture.
                var keys = new ConfigStore.ConfigurationKey[]
                {
                    new ConfigStore.ConfigurationKey{Key = "jm.left", Value = MainWindowLeft.ToString()},
                    new ConfigStore.ConfigurationKey{Key = "jm.top", Value = MainWindowTop.ToString()},
                    new ConfigStore.ConfigurationKey{Key = "jm.width", Value = AWidth.ToString()},
                    new ConfigStore.ConfigurationKey{Key = "jm.height", Value = AHeight.ToString()},
                };

                // If getPosition found no document Id, look it up again; with exactly one match
                // its Id is reused.
                if (String.IsNullOrEmpty(ConfigDocId)) 
                {
                    var configs = await ConfigStoreClient.GetConfigurationsAsync(ConfigStore.ConfigurationType.User, configClassName, environment: ConfigEnvId).ConfigureAwait(false);
                    if (configs.Count == 1)
                    {
                        ConfigDocId = configs.First().Id;
                    }
                }

                if (!String.IsNullOrEmpty(ConfigDocId))
                {
                    // For a known document each of the four keys is upserted, so existing keys are
                    // overwritten and missing ones added.
                    var keyArrayReq = new ConfigStore.KeyArrayPatchRequest()
                    {
                        Patches = keys.Select(x => new ConfigStore.ConfigurationKeyArrayPatch()
                        {
                            Ope = ConfigStore.ArrayPatchOperation.Upsert,
                            Value = x
                        }).ToArray()
                    };
                    // In this method only the patch path checks DebugOjbect: the request JSON goes
                    // to DebugString and nothing is sent.
                    if (DebugOjbect())
                    {
                        DebugString = Newtonsoft.Json.JsonConvert.SerializeObject(keyArrayReq);
                        return;
                    }
                    await ConfigStoreClient.PatchKeysAsync(ConfigDocId, keyArrayReq).ConfigureAwait(false);
                }
                else
                {
                    // No single document was found, so a new one is created holding the four keys.
                    var req = new ConfigStore.ConfigurationRequest()
                    {
                        ConfigurationType = ConfigStore.ConfigurationType.User,
                        ClassId = configClassName,
                        Environment = ConfigEnvId,
                        Keys = keys
                    };

                    await ConfigStoreClient.CreateConfigurationAsync(req).ConfigureAwait(false);
                }
            }
            catch
            {

            }

        }
        #endregion

        # region message service
        /// <summary>
        /// Null or empty ids are dropped. Example: sendID("42") posts
        /// {"key":"toastID","value":"42"}.
        /// </summary>
        public void sendID(string _id)
        {
            if (!String.IsNullOrEmpty(_id))
            {
                sendToMsgService("toastID", _id);
            }
        }

        /// <summary>
        /// Posts {"cmd":"tabtopmost","assetId":"true"} to the subject below and blocks until the
        /// post completes; the response isn't inspected, and a failed post surfaces from Wait as an
        /// AggregateException.
        /// </summary>
        public void TabTopmost(String a = "")
        {
            const string subject = "com.gv.edius.bin"; // metaclipパネルのsubject
            var url = String.Format(msgEndPoint, ApiGatewayPort, "gv", subject);

            CmpAssetID message = new CmpAssetID("tabtopmost", "true"); // "assetId":"true" が送ってもらわないと指定できない
            var content = JsonConvert.SerializeObject(message);
            var requestBody = new StringContent(content, System.Text.Encoding.UTF8, @"application/json");
            if (DebugOjbect())
            {
                DebugString = content;
                return;
            }
            HttpClient.PostAsync(url, requestBody).Wait();
        }

        /// <summary>
        /// Sends key "jbexe.launch" with the given id, empty by default.
        /// </summary>
        public void sendLaunchNotify(string _id = "")
        {
            sendToMsgService("jbexe.launch", _id);
        }


        /// <summary>
        /// Shared sender: formats the endpoint with the gateway port, serializes the pair as JSON
        /// and posts it synchronously on the plain HttpClient.
        /// </summary>
        public void sendToMsgService(String key, String value)
        {
            const string subject = "com.gv.edius.from";
            var url = String.Format(msgEndPoint, ApiGatewayPort, "gv", subject);
            KeyValueJson keyValueJson = new KeyValueJson(key, value);
            var content = JsonConvert.SerializeObject(keyValueJson);
            var requestBody = new StringContent(content, System.Text.Encoding.UTF8, @"application/json");
            if (DebugOjbect())
            {
                DebugString = content;
                return;
            }
            HttpClient.PostAsync(url, requestBody).Wait();
        }

        #endregion
    }



    /// <summary>
    /// JSON body {"key":...,"value":...} for sendToMsgService; the setters are private, so the
    /// values are fixed by the constructor.
    /// </summary>
    [JsonObject]
    public class KeyValueJson
    {
        public KeyValueJson(String key, String value)
        {
            this.key = key;
            this.value = value;
        }
        [JsonProperty("key")]
        public string key { get; private set; }

        [JsonProperty("value")]
        public string value { get; private set; }
    }

    /// <summary>
    /// JSON body {"cmd":...,"assetId":...} used by TabTopmost.
    /// </summary>
    [JsonObject]
    public class CmpAssetID
    {
        public CmpAssetID(String cmd, String assetId)
        {
            this.cmd = cmd;
            this.assetId = assetId;
        }
        [JsonProperty("cmd")]
        public string cmd { get; private set; }

        [JsonProperty("assetId")]
        public string assetId { get; private set; }
    }

    /// <summary>
    /// Wraps an array of pairs as {"keyValues":[...]}.
    /// </summary>
    [JsonObject]
    public class KeyValuesJson
    {
        public KeyValuesJson(KeyValueJson[] value)
        {
            this.value = value;
        }
        [JsonProperty("keyValues")]
        public KeyValueJson[] value { get; private set; }
    }


}
