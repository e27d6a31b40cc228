/*
 * Reads the gateway's ocelot.json from the ProgramData service folder. Each Routes entry becomes a
 * map entry keyed by its UpstreamPathTemplate, holding the pair (Id, Name). Routes without a
 * string Name or UpstreamPathTemplate are skipped. Read and parse failures are swallowed, so
 * callers get an empty or partial dictionary instead of an exception.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class EHApiConfigUtil
    {
        public static Dictionary<string, (string, string)> GetServiceName()
        {
            var dict = new Dictionary<string, (string, string)>();
            try
            {
                string ProgramDataFolder = EHServiceUtility.EHServiceUtil.ProgramDataFolder;
                string EdiusFolderInEhFolder = Path.Combine(ProgramDataFolder, EHServiceUtility.EHServiceUtil.gvString, EHServiceUtility.EHServiceUtil.hubString, EHServiceUtility.CommonAttribute.GetStringValue(EHServiceUtility.serviceEnum.Gateway)); ;
                var strJsonFileInAppData = Path.Combine(EdiusFolderInEhFolder, "ocelot.json");
                using (StreamReader sr = new StreamReader(strJsonFileInAppData, System.Text.Encoding.UTF8))
                {
                    dynamic rootJson = JsonConvert.DeserializeObject(sr.ReadToEnd());
                    // If "Routes" is absent or not an array, this gives null and ToList throws;
                    // the outer catch then returns the empty dictionary.
                    var rootJsonObject = (rootJson as JObject).GetValue("Routes") as JArray;
                    foreach (var item in rootJsonObject.ToList())
                    {
                        try
                        {
                            // The "as string" casts give null for missing or non-string values, so
                            // a numeric Id is stored as null and does not cause the route to be
                            // skipped.
                            var upstreamPath = ((item["UpstreamPathTemplate"]) as JValue)?.Value as string;
                            var downStreamPath = ((item["Name"]) as JValue)?.Value as string;
                            var id = ((item["Id"]) as JValue)?.Value as string;
                            if (downStreamPath != null && upstreamPath != null)
                            {
                                // Add throws on a duplicate upstream path, and the inner catch
                                // drops that route, so the first route with a given template wins.
                                dict.Add(upstreamPath, (id, downStreamPath));
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return dict;
        }
    }
}
