/*
 * Prepares a service's JSON settings file in its settings folder and registers it with the
 * configuration builder. If no file exists there, one is seeded from the old settings folder or
 * from the running executable's folder. If a file exists, the copy beside the executable replaces
 * it when its Version is higher or the existing one has none, carrying over the existing HTTP and
 * HTTPS ports and HTTPS certificate unless Force is set.
 */
using System;
using System.IO;
using Microsoft.Extensions.Configuration;
using EHServiceUtility;
using System.Diagnostics;

namespace Microsoft.Extensions.Configuration
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public static class EHServerSideUtil
     {
        /// <summary>
        /// Builds the legacy settings folder path for a service under the shared program data
        /// folder.
        /// </summary>
        public static string OldSettingsDir(this serviceEnum serviceName)
        {
            return Path.Combine(
                EHServiceUtility.EHServiceUtil.ProgramDataFolder,
                EHServiceUtility.EHServiceUtil.gvString,
                EHServiceUtility.EHServiceUtil.oldHubString,
                serviceName.GetStringValue());
        }
        /// <summary>
        /// Every failure is swallowed by the outer catch, so an exception before AddJsonFile leaves
        /// the settings file unregistered without any signal.
        /// </summary>
        public static void SetSettingJson(this IConfigurationBuilder config, serviceEnum serviceName, string name = "appsettings.json")
        {
            try
            {
                var dir = serviceName.SettingsDir();
                var location = Path.Combine(dir, name);
                // The executable's folder holds the copy of the settings file that ships with the
                // application.
                var appDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                if (!FileExists(location))
                {
                    Directory.CreateDirectory(dir);
                    // A settings file from the legacy folder takes priority over the shipped one
                    // when seeding a new folder.
                    var oldDir = OldSettingsDir(serviceName);
                    if(FileExists(Path.Combine(oldDir, name)))
                    {
                        File.Copy(Path.Combine(oldDir, name), location);
                    }
                    else
                    {
                        File.Copy(Path.Combine(appDir, name), location);
                    }
                }
                else
                {
                    var appSittingFile = Path.Combine(appDir, name);
                    // Failures while merging are ignored so the existing file is still registered
                    // below.
                    try
                    {
                        EHServerSideUtil.reWriteSettingJson(appSittingFile, location);
                    }
                    catch { }                    
                }
                // optional means a missing file doesn't throw, and reloadOnChange picks up later
                // edits, including the rewrite above.
                config.AddJsonFile(location, optional: true, reloadOnChange: true);
            }
            catch { }
        }

        /// <summary>
        /// A replaceable static delegate rather than a direct File.Exists call, so the existence
        /// check can be swapped out.
        /// </summary>
        public static System.Func<string, Boolean>FileExists = (string ifile) =>
            {
                return File.Exists(ifile);
            };
        public static void reWriteSettingJson(string AppfolderFile, string programDataFile)
        {
            // Both versions start at 0, so if the program data file is not found, programDataVer
            // stays 0 and an app Version of 3 still counts as newer, rewriting the freshly copied
            // file.
            long? appVer = 0, programDataVer = 0;
            var force = false;
            JObject kestrelCert = null;
            try
            {
                using (StreamReader sr = new StreamReader(AppfolderFile, System.Text.Encoding.UTF8))
                {
                    dynamic appdata = JsonConvert.DeserializeObject(sr.ReadToEnd());
                    // Newtonsoft stores JSON integers as long, so a Version written as a string or
                    // decimal yields null here and stops the merge.
                    appVer = (appdata["Version"] as JValue)?.Value as long?;
                    force = (appdata["Force"] as JValue)?.Value as bool? ?? false;
                }
            }
            catch { }
            if (!appVer.HasValue)
                return;
            try
            {
                using (StreamReader fr = new StreamReader(programDataFile, System.Text.Encoding.UTF8))
                {
                    dynamic pro_data = JsonConvert.DeserializeObject(fr.ReadToEnd());
                    // The version is read before the Kestrel lookup, so it survives an exception
                    // from a missing Kestrel or EndPoints section.
                    programDataVer = (pro_data["Version"] as JValue)?.Value as long?;
                    if (pro_data["Kestrel"]["EndPoints"]["Https"] != null)
                    {
                        kestrelCert = pro_data["Kestrel"]["EndPoints"]["Https"]["Certificate"] as JObject;
                    }
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                File.Copy(AppfolderFile, programDataFile);
            }
            catch { }
            // A lifted comparison with a null programDataVer is false, hence the explicit HasValue
            // check.
            if(appVer>programDataVer || !programDataVer.HasValue)
            {
                if (force)
                {
                    File.Copy(AppfolderFile, programDataFile, true);
                    return;
                }
                // Each port is read in its own try so one missing endpoint doesn't lose the
                // others.
                ushort? programHttpsPort = null, programHttpPort = null, appHttpsPort = null, appHttpPort = null;
                try
                {
                    var (host, port) = programDataFile.getPortNumber();
                    programHttpPort = port;
                }catch { }
                try
                {
                    var (host, port) = programDataFile.getPortNumber(true);
                    programHttpsPort = port;
                }catch { }
                try
                {
                    var (host, port) = AppfolderFile.getPortNumber();
                    appHttpPort = port;
                }
                catch { }
                try
                {
                    appHttpsPort = AppfolderFile.getPortNumber(true).port;
                }
                catch { }
                // Without any app port there is nothing to carry over, so the existing file is
                // left as is.
                if (!appHttpPort.HasValue && !appHttpsPort.HasValue)
                    return;
                dynamic obj;
                using (StreamReader sr = new StreamReader(AppfolderFile, System.Text.Encoding.UTF8))
                {
                    obj = JsonConvert.DeserializeObject(sr.ReadToEnd());
                    if (obj["Kestrel"]["EndPoints"]["Https"] is JObject)
                    {
                        if ((obj["Kestrel"]["EndPoints"]["Https"] as JObject).HasValues)
                        {
                            if (programHttpsPort.HasValue && appHttpsPort.HasValue)
                            {                            
                                obj = changePort(obj, programHttpsPort.ToString(), obj["Kestrel"]["EndPoints"]["Https"]["Url"].Value as string, true);
                            }
                            // The saved certificate is restored only when the shipped file also
                            // has a non-empty Certificate object.
                            if (kestrelCert != null)
                            {
                                if (((JToken)(obj["Kestrel"]["EndPoints"]["Https"]["Certificate"] as JObject))?.HasValues == true)
                                    obj["Kestrel"]["EndPoints"]["Https"]["Certificate"] = kestrelCert;
                            }
                        }
                    }
                    if (obj["Kestrel"]["EndPoints"]["Http"] is JObject)
                    {
                        if ((obj["Kestrel"]["EndPoints"]["Http"] as JObject).HasValues && programHttpPort.HasValue && appHttpPort.HasValue)
                            obj = changePort(obj, programHttpPort.ToString(), obj["Kestrel"]["EndPoints"]["Http"]["Url"].Value as string, false);
                    }
                }
                // File.CreateText truncates the program data file, which is fully replaced by the
                // merged app settings.
                using (StreamWriter sw = File.CreateText(programDataFile))
                using (JsonTextWriter writer = new JsonTextWriter(sw) { Formatting = Newtonsoft.Json.Formatting.Indented })
                {
                    ((JObject)obj).WriteTo(writer);
                }
            }

        }
       
        /// <summary>
        /// Replaces the port part of an endpoint Url, leaving the object untouched for port "0" or
        /// a Url that doesn't split into exactly three parts.
        /// </summary>
        static dynamic changePort(dynamic dy, string port, string url, bool isHttps)
        {
            if (port == "0") return dy;
            var s = url.Split(':');
            if(s.Length == 3)
            {
                s[2] = port;
                dy["Kestrel"]["EndPoints"][isHttps?"Https":"Http"]["Url"].Value = string.Join(":", s);
            }
            return dy;
        }
     }
}
