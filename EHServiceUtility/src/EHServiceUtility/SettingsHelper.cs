using System;
using System.IO;
using Microsoft.Extensions.Configuration;

namespace EHServiceUtility
{
    /// <summary>設定ファイルの場所と読み込みのユーティリティ</summary>
    public static class SettingsHelper
    {
        /// <summary>Hub サーバー設定ファイル名 (section "hubServer")</summary>
        public const string serverSettingsFileName = "serversettings.json";

        /// <summary>
        /// Service の設定フォルダー (ProgramData\IxmeZo\Chorus Hub\&lt;Service&gt;)
        /// </summary>
        public static string SettingsDir(this serviceEnum serviceName)
        {
            return EHServiceUtil.GetProgramDataServiceFolder(serviceName);
        }

        /// <summary>
        /// Hub サーバー設定ファイル (ProgramData\IxmeZo\Chorus Hub\serversettings.json)。
        /// Api Gateway が書き、各 Service が読む。
        /// </summary>
        public static string ServerSettingsFilePath => Path.Combine(EHServiceUtil.GetProgramDataServiceFolder(""), serverSettingsFileName);

        /// <summary>
        /// Hub サーバー設定ファイルを再読み込み可能な設定元として追加する
        /// </summary>
        public static IConfigurationBuilder AddServerSettingsFile(this IConfigurationBuilder config)
        {
            try
            {
                // The folder is made first, so the file is watched there and can appear later.
                Directory.CreateDirectory(Path.GetDirectoryName(ServerSettingsFilePath));
                config.AddJsonFile(ServerSettingsFilePath, optional: true, reloadOnChange: true);
            }
            catch { }
            return config;
        }

        /// <summary>
        /// appsettings.json の Kestrel EndPoints から host と port を取得する
        /// </summary>
        /// <remarks>Url が取得できない場合は例外を投げる</remarks>
        public static (string host, ushort port) getPortNumber(this string path, bool isHttps = false)
        {
            return EHServiceUtil.getPortNumber(path, isHttps);
        }
    }
}
