/*
 * Adds the ocelot.json shipped next to the executable as an optional, reloading configuration
 * source. It also keeps a copy of that file in the gateway's ProgramData folder. The copy is
 * created when missing and replaced when the shipped file has a higher "Version". Any exception is
 * swallowed, so startup continues with whatever copy already exists.
 */
using EHServiceUtility;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public static class EHApiGatewayExtension
    {
        public static void SetSettingOcelotJson(this IConfigurationBuilder config)
        {
            var fileName = "ocelot.json";
            try
            {
                string ProgramDataFolder = EHServiceUtility.EHServiceUtil.ProgramDataFolder;
                string EdiusFolderInEhFolder = Path.Combine(ProgramDataFolder, EHServiceUtility.EHServiceUtil.gvString, EHServiceUtility.EHServiceUtil.hubString, EHServiceUtility.CommonAttribute.GetStringValue(EHServiceUtility.serviceEnum.Gateway)); ;
                var exeDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                var strJsonFileInExeDir = Path.Combine(exeDirectory, fileName);
                var strJsonFileInAppData = Path.Combine(EdiusFolderInEhFolder, fileName);
                // Only the executable-folder file is registered here; the ProgramData copy is read
                // elsewhere and is not a configuration source.
                config.AddJsonFile(strJsonFileInExeDir, true, true);
                if (!EHServerSideUtil.FileExists(strJsonFileInAppData))
                {
                    Directory.CreateDirectory(EdiusFolderInEhFolder);
                    File.Copy(strJsonFileInExeDir, strJsonFileInAppData);
                }
                else
                {
                    try
                    {
                        long? sourceVersion = 0;
                        long? targetVersion = 0;
                        using (StreamReader sr = new StreamReader(strJsonFileInExeDir, System.Text.Encoding.UTF8))
                        {
                            dynamic jsonComparisonRoot = JsonConvert.DeserializeObject(sr.ReadToEnd());
                            // Json.NET stores integer literals as long, so an integer Version
                            // reads as a value here, while a string or fractional Version reads as
                            // null.
                            sourceVersion = (((jsonComparisonRoot as JObject).GetValue("Version")) as JValue)?.Value as long?;
                        }
                        if (!sourceVersion.HasValue)
                        {
                            // With no usable Version in the shipped file there is nothing to
                            // compare against, so the existing ProgramData copy is kept.
                            return;
                        }
                        using (StreamReader sr = new StreamReader(strJsonFileInAppData, System.Text.Encoding.UTF8))
                        {
                            dynamic jsonComparisonRoot = JsonConvert.DeserializeObject(sr.ReadToEnd());
                            targetVersion = (((jsonComparisonRoot as JObject).GetValue("Version")) as JValue)?.Value as long?;
                        }
                        {
                            // Comparing with a null long? is false, so the HasValue check is
                            // needed. For example, shipped 5 against copy 4 overwrites, against 5
                            // keeps the copy, and against a copy with no Version overwrites.
                            if (sourceVersion > targetVersion || !targetVersion.HasValue)
                            {
                                File.Copy(strJsonFileInExeDir, strJsonFileInAppData, true);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }

        }
    }
}
