/*
 * Reads each service's appsettings.json under the ProgramData folder to find its Kestrel endpoint
 * port and bind address, the server-mode flag and the asset store sync switch, and builds
 * localhost base URLs from those ports. Paths come from getSettingPath, which combines the
 * ProgramData folder, the two folder strings and the service's string value. getPortNumber does
 * the JSON parsing for both port and address lookups. Port and address lookups swallow every
 * failure and fall back to per-service default ports or zero, while GetServerMode and
 * IsEnableAssetStoreSync return fixed defaults when the file or key is missing. FileExists is a
 * replaceable delegate that every settings read goes through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Security.Principal;
using Vanara.PInvoke;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EHServiceUtility
{
    /// <summary>Service の 設定値を取得するユーティリティ</summary>
    public class EHServiceUtil
    {
        #region ユーティリティプロパティ

        /// <summary>メーカー フォルダー</summary>
        public static string gvString = "IxmeZo";

        /// <summary>旧 EDIUS HUB フォルダー</summary>
        public static string oldHubString = "EDIUS HUB";

        /// <summary>EDIUS HUB フォルダー</summary>
        public static string hubString = "Chorus Hub";

        #endregion

        #region json ファイル名

        /// <summary>ProgramData フォルダー (環境変数 ProgramData があればそれを使う)</summary>
        public static string ProgramDataFolder = Environment.GetEnvironmentVariable("ProgramData") ?? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>json ファイル名</summary>
        public const string jsonString = "appsettings.json";

        #endregion

        #region ファイル存在判定ユーティリティ

        /// <summary>
        /// ファイル存在判定ユーティリティ
        /// </summary>
        /// <returns>ファイル存在判定結果</returns>
        public static Func<string, bool> FileExists = (string ifile) =>
        {
            // 差し替え可能にしておくと、テスト環境にしやすくなる
            return System.IO.File.Exists(ifile);
        };

        #endregion

        #region Port 取得

        /// <summary>
        /// Service の Port 番号を取得する
        /// </summary>
        /// <param name="service">Service</param>
        /// <param name="isHttps">https かどうか</param>
        /// <returns>Service の Port 番号</returns>
        public static ushort GetServicePortSetting(serviceEnum service, bool isHttps = false)
        {
            // Any failure here (a missing file, bad JSON, a missing endpoint, a URL of the wrong
            // shape or a port out of range) is swallowed, so the caller always gets a port.
            try
            {
                var ipath = getSettingPath(service);

                if (true == FileExists(ipath))
                {
                    var (_, port) = getPortNumber(ipath, isHttps);

                    return port;
                }
                else
                {
                    // Throwing sends a missing file down the same fallback path as a parse
                    // failure.
                    throw new System.Exception();
                }
            }
            catch
            {

            }

            // The fallback maps each service to its port in serviceDefaultPortEnum.
            if (service == serviceEnum.Render)
            {
                return (ushort)serviceDefaultPortEnum.RenderService;
            }

            if (service == serviceEnum.Config)
            {
                return (ushort)serviceDefaultPortEnum.ConfigStore;
            }

            if (service == serviceEnum.Asset)
            {
                return (ushort)serviceDefaultPortEnum.AssetStore;
            }

            if (service == serviceEnum.Message)
            {
                return (ushort)serviceDefaultPortEnum.MessageService;
            }

            if (service == serviceEnum.Identity)
            {
                return (ushort)serviceDefaultPortEnum.IdentityService;
            }

            // Gateway is the only service whose default depends on isHttps: https gives the
            // external port and http gives the internal one.
            if (service == serviceEnum.Gateway && isHttps == true)
            {
                return (ushort)serviceDefaultPortEnum.ApiGatewayExternal;
            }

            if (service == serviceEnum.Gateway && isHttps == false)
            {
                return (ushort)serviceDefaultPortEnum.ApiGateway;
            }

            if (service == serviceEnum.AssetAdminEngine)
            {
                return (ushort)serviceDefaultPortEnum.AssetAdminEngine;
            }

            if (service == serviceEnum.Queue)
            {
                return (ushort)serviceDefaultPortEnum.QueueService;
            }

            // Services with no branch above, such as Host and Eds, get the application host
            // default; Eds always lands here because its settings path is empty.
            return (ushort)serviceDefaultPortEnum.ApplicationHost;
        }

        #endregion

        #region IP Address 取得

        /// <summary>
        /// Service の Interface の IP Address を取得する
        /// </summary>
        /// <param name="service">Service</param>
        /// <returns>Service の IP Address</returns>
        public static uint GetServiceAddressSetting(serviceEnum service)
        {
            // Render and Identity read the Https endpoint and every other service reads the Http
            // endpoint, so the address comes from the same endpoint those services listen on.
            try
            {
                var ipath = getSettingPath(service);

                if (true == FileExists(ipath))
                {
                    var (ip, _) = getPortNumber(ipath, service == serviceEnum.Render || service == serviceEnum.Identity);
                    var address = RemoveIgnoreStringForAddress(ip);

                    return (uint)address.Address;
                }
                else
                {
                    throw new System.Exception();
                }
            }
            catch
            {

            }

            return 0;
        }

        /// <summary>
        /// String 内の "/", "\" を取り除く
        /// </summary>
        /// <param name="str">String</param>
        /// <returns>String</returns>
        public static IPAddress RemoveIgnoreStringForAddress(string str)
        {
            char[] charsToTrim = { '/', '\\' };

            // Only leading slashes and backslashes are removed, which strips the "//" that the
            // split in getPortNumber leaves after the scheme.
            var address = str.TrimStart(charsToTrim);

            // bind される時、ip として変な文字列にならないよう、例外的な処理を入れる
            if (address == "*")
            {
                return IPAddress.Parse("0.0.0.0");
            }
            else if (address == "localhost")
            {
                return IPAddress.Parse("127.0.0.1");
            }

            // Other host names are not resolved, so IPAddress.Parse throws FormatException for
            // them.
            return IPAddress.Parse(address);
        }

        #endregion

        #region pathtools

        /// <summary>
        /// Service のフォルダーを取得する
        /// </summary>
        /// <param name="name">Service 名</param>
        /// <returns>Service のフォルダー</returns>
        public static string GetProgramDataServiceFolder(string name)
        {
            // The result is ProgramData, then the maker folder, then the hub folder, then the
            // service name.
            return Path.Combine(ProgramDataFolder, gvString, hubString, name);
        }

        /// <summary>
        /// Service のフォルダーを取得する
        /// </summary>
        /// <param name="service">Service</param>
        /// <returns>Service のフォルダー</returns>
        public static string GetProgramDataServiceFolder(serviceEnum service)
        {
            // Eds has no folder, and the empty string is passed on by getSettingPath.
            if(service == serviceEnum.Eds)
            {
                return "";
            }

            // GetStringValue supplies the service's folder name from the enum value.
            var name = service.GetStringValue();
            return GetProgramDataServiceFolder(name);
        }

        /// <summary>
        /// Service の appsettings.json までのパスを取得する
        /// </summary>
        /// <param name="service">Service</param>
        /// <returns>Service の appsettings.json までのパス</returns>
        public static string getSettingPath(serviceEnum service)
        {
            // With the default FileExists, File.Exists returns false for an empty path, so Eds
            // callers take their fallback.
            if (service == serviceEnum.Eds)
            {
                return "";
            }

            return Path.Combine(GetProgramDataServiceFolder(service), jsonString);
        }

        #endregion

        #region port num

        /// <summary>
        /// ポート番号を取得する
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="isHttps">https かどうか</param>
        /// <remarks>Url が取得できない場合は例外を投げる</remarks>
        /// <returns>ポート番号</returns>
        public static (string, ushort) getPortNumber(string path, bool isHttps)
        {
            // Any exception from reading, parsing or indexing escapes to the caller;
            // GetServicePortSetting and GetServiceAddressSetting catch it.
            using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
            {
                // パース
                dynamic jsonObj = JsonConvert.DeserializeObject(reader.ReadToEnd());

                string url = string.Empty;

                // Missing Kestrel or EndPoints sections make the dynamic indexing throw.
                var endPoints = jsonObj["Kestrel"]["EndPoints"];

                // Http is used only for non-https requests; an https request never falls back to
                // Http and a plain request never falls back to Https.
                if (endPoints.Property("Http") != null && !isHttps)
                {
                    url = endPoints["Http"]["Url"].Value as string;
                }
                else
                {
                    // https の port 情報を取る必要がある場合のみ
                    // 値が設定される
                    if (endPoints.Property("Https") != null && isHttps)
                    {
                        url = endPoints["Https"]["Url"].Value as string;
                    }
                }

                string[] urlSplit = url.Split(':');

                // An empty url (no matching endpoint) or an IPv6 literal does not give three parts
                // and throws, and a Url ending in a slash or path makes ushort.Parse throw.
                if (urlSplit.Length == 3)
                {
                    var ip = urlSplit[1];
                    var port = ushort.Parse(urlSplit[2]);

                    return (ip, port);
                }
                else
                {
                    throw new System.Exception();
                }
            }
        }

        #endregion

        #region server mode

        /// <summary>
        /// Service を 単体 PC 上で動かして良いかどうかを取得する
        /// </summary>
        /// <param name="service">Service</param>
        /// <returns>Service を 単体 PC 上で動かして良いかどうか</returns>
        public static bool GetServerMode(serviceEnum service)
        {
            var path = getSettingPath(service);

            // A missing file gives false, but a present file with unreadable JSON lets the
            // exception escape, because there is no try here.
            if (true == FileExists(path))
            {
                using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
                {
                    // パース
                    dynamic jsonObj = JsonConvert.DeserializeObject(reader.ReadToEnd());

                    if (jsonObj.Property("eHubServer") != null)
                    {
                        // The value is cast straight to bool, so a non-boolean eHubServer value
                        // throws.
                        return (bool)jsonObj["eHubServer"].Value;
                    }
                }
            }

            return false;
        }

        #endregion

        #region id

        /// <summary>
        /// user の security identifer を取得する
        /// </summary>
        /// <returns>user の security identifer</returns>
        public static string GetUserSid()
        {
            // The current Windows identity's SID is returned in its string form.
            return WindowsIdentity.GetCurrent().User.Value;
        }

        #endregion

        #region url

        /// <summary>
        /// Base Url を 取得する
        /// </summary>
        /// <param name="service">Service</param>
        /// <param name="useInternalUrl">Hub 内部の Url かどうか</param>
        /// <returns>Base Url</returns>
        public static string GetBaseUrl(serviceEnum service, bool useInternalUrl = true)
        {
            // The local Path shadows System.IO.Path inside this method.
            string scheme = "";
            int port = 0; // ポート番号
            string Path = "";
            // Gateway 配下の Service は localhost 内部では http 通信
            // Gatewayだけは特別対応になる設計

            switch (service)
            {
                case serviceEnum.Config:
                    scheme = "http";
                    port = GetServicePortSetting(service, false);
                    Path = "/edius-hub/config/v1";
                    break;

                // Identity has no port of its own here and is reached over https through the
                // Gateway's https port.
                case serviceEnum.Identity:
                    scheme = "https";
                    port = GetServicePortSetting(serviceEnum.Gateway, true);
                    Path = "/edius-hub/identity/v1";
                    break;

                case serviceEnum.Asset:
                    scheme = "http";
                    port = GetServicePortSetting(service, false);
                    Path = "/edius-hub/asset/v1";
                    break;

                // Host falls through to the application host default in GetServicePortSetting when
                // its settings cannot be read.
                case serviceEnum.Host:
                    scheme = "http";
                    port = GetServicePortSetting(service, false);
                    Path = "/edius/v1";
                    break;

                case serviceEnum.Message:
                    scheme = "http";
                    port = GetServicePortSetting(service, false);
                    Path = "/edius-hub/message/v1";
                    break;

                case serviceEnum.Render:
                    scheme = "https";
                    port = GetServicePortSetting(service, true);
                    Path = "/edius-hub/render/v1";
                    break;

                case serviceEnum.Gateway:
                    scheme = "http";
                    port = GetServicePortSetting(service, false);
                    Path = "/edius-hub/apigw/v1";
                    break;

                case serviceEnum.AssetAdminEngine:
                    scheme = "https";
                    port = GetServicePortSetting(service, true);
                    Path = "/edius-hub/asset-admin/v1";
                    break;

                case serviceEnum.Queue:
                    scheme = "https";
                    port = GetServicePortSetting(service, true);
                    Path = "/edius-hub/queue/v1";
                    break;

                // Services without a route, such as Eds and SyncGateway, get an empty string.
                default:
                    {
                        return "";
                    }
            }

            return string.Format("{0}://localhost:{1}{2}",
                useInternalUrl ? scheme : "https",
                useInternalUrl ? port : GetServicePortSetting(serviceEnum.Gateway, true),
                Path);
        }

        #endregion

        #region ip

        /// <summary>
        /// ip の数値から 文字列へ変換する
        /// </summary>
        /// <param name="ip">IP Address</param>
        /// <returns>IP Address 文字列</returns>
        public static string IpIntToString(uint ip)
        {
            // The uint is widened to the long constructor, which reads the bytes in the same order
            // that GetServiceAddressSetting produced them.
            var address = new IPAddress(ip);

            return address.ToString();
        }

        #endregion

        #region sync

        /// <summary>
        /// Sync を有効にするかどうか
        /// </summary>
        /// <returns>Sync を有効にするかどうか</returns>
        public static bool IsEnableAssetStoreSync()
        {
            // The switch is read from the SyncGateway service's settings file.
            var ipath = getSettingPath(serviceEnum.SyncGateway);

            // ipath がある時
            if (true == FileExists(ipath))
            {
                using (StreamReader reader = new StreamReader(ipath, Encoding.UTF8))
                {
                    // パース
                    dynamic jsonObj = JsonConvert.DeserializeObject(reader.ReadToEnd());

                    // Sync に disable フラグがあった場合は、
                    // そのフラグの逆を返す
                    if (jsonObj.Sync != null && jsonObj.Sync.DisableAssetStore != null)
                    {
                        // A DisableAssetStore value of true makes this return false; a value that
                        // cannot be cast to bool throws.
                        return !(bool)jsonObj.Sync.DisableAssetStore;
                    }
                }
            }

            // Sync stays enabled when the file, the Sync section or the flag is missing.
            return true;
        }

        #endregion
    }
}
