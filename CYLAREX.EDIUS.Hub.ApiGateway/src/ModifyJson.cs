/*
 * Keeps the gateway's Ocelot routes pointed at the host and port configured for each backend
 * service. Modify picks one of two paths under a shared lock: rewriting ocelot.json beside the
 * executable, or fetching the running gateway's configuration over HTTP and posting back an edited
 * copy. Both paths walk every route and use GetAddPort to map its downstream path template to a
 * service and that service's address and port settings. Only the first DownstreamHostAndPorts
 * entry of a route is changed, and nothing is written or posted unless some host or port differs.
 */
using EHServiceUtility;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class ModifyJson
    {
        /// <summary>
        /// Every Modify call takes this lock, so calls from different threads run their synchronous
        /// parts one at a time.
        /// </summary>
        public static object lockObj = new object();
        /// <summary>
        /// A single client is shared by every OverwriteMemoryConfig call, for both the GET and the
        /// POST.
        /// </summary>
        public static HttpClient client = new HttpClient();
        public static bool isServer = false;
        /// <summary>
        /// These are substrings looked for in a route's downstream path template, and the first one
        /// found decides whose settings apply. For example, "/connect/" and both well-known paths
        /// all resolve to Identity.
        /// </summary>
        private static Dictionary<string, EHServiceUtility.serviceEnum> seachItem = new Dictionary<string, EHServiceUtility.serviceEnum>()
        {
            { "edius-hub/render", EHServiceUtility.serviceEnum.Render},
            { "edius-hub/asset", EHServiceUtility.serviceEnum.Asset},
            { "edius-hub/message", EHServiceUtility.serviceEnum.Message},
            { "edius-hub/config", EHServiceUtility.serviceEnum.Config},
            { "/edius/", EHServiceUtility.serviceEnum.Host},
            { "/connect/", EHServiceUtility.serviceEnum.Identity},
            { "well-known/openid", EHServiceUtility.serviceEnum.Identity},
            { "well-known/jwks", EHServiceUtility.serviceEnum.Identity},
            { "edius-hub/identity", EHServiceUtility.serviceEnum.Identity},
            { "edius-hub/queue", EHServiceUtility.serviceEnum.Queue}
        };
        /// <summary>
        /// The file rewrite is waited for inside the lock and this try. The memory rewrite is async
        /// void: the lock covers only its synchronous start, and it catches its own errors.
        /// </summary>
        public static void Modify(bool alreadyReading)
        {
            lock (lockObj)
            {
                try
                {
                    if (alreadyReading)
                        OverwriteMemoryConfig();
                    else
                        OverwriteFileConfig().GetAwaiter().GetResult();
                }
                catch
                {
                }
            }
        }

        private static async Task OverwriteFileConfig()
        {
            // The file is looked for in the directory of the running executable, not in the
            // working directory.
            var processModule = Process.GetCurrentProcess().MainModule;
            var path = Path.GetDirectoryName(processModule.FileName);
            var ocelotFilePath = Path.Combine(path, "ocelot.json");
            if (!EHServerSideUtil.FileExists(ocelotFilePath))
                return;
            var modify = false;
            // Newtonsoft reads JSON integers as Int64, which the port cast further down relies on.
            dynamic json = JsonConvert.DeserializeObject(File.ReadAllText(ocelotFilePath, Encoding.UTF8));
            var routes = json["Routes"] as JArray;
            // ToList iterates a snapshot, but each JObject in it is the same instance held by
            // json, so edits made here land in the document serialized below.
            foreach (JObject route in routes.ToList())
            {
                uint serviceAddress = 0;
                ushort servicePort = 0;
                var downstreamPathTemplate = (route["DownstreamPathTemplate"] as JValue)?.Value as string;
                (serviceAddress, servicePort) = GetAddPort(downstreamPathTemplate);
                // When both settings are zero the service has no override, and the route is left
                // untouched.
                if (serviceAddress != 0 || servicePort != 0)
                {
                    // A zero address setting means localhost. For example, settings (0, 5100) give
                    // the host "localhost".
                    var modifiedAddress = serviceAddress == 0 ? "localhost" : EHServiceUtil.IpIntToString(serviceAddress);
                    var downstreamHostAddressOriginal = (route["DownstreamHostAndPorts"][0]["Host"] as JValue)?.Value as string;
                    if (downstreamHostAddressOriginal != modifiedAddress)
                    {
                        Console.WriteLine($"update address: " + modifiedAddress);
                        modify = true;
                        route["DownstreamHostAndPorts"][0]["Host"] = modifiedAddress;
                    }
                    var downstreamHostPortOriginal = (route["DownstreamHostAndPorts"][0]["Port"] as JValue)?.Value;
                    // A zero port setting never changes the port, so an address-only override
                    // keeps the existing port. Example: template "/edius-hub/render/v1/x",
                    // settings (0, 5100), file host localhost and port 5000. The host matches, the
                    // port becomes 5100, and the file is rewritten.
                    if ((Int64)downstreamHostPortOriginal != servicePort && servicePort != 0)
                    {
                        Console.WriteLine($"update port: {servicePort}");
                        modify = true;
                        route["DownstreamHostAndPorts"][0]["Port"] = servicePort;
                    }
                }
            }
            if (!modify)
                return;
            // The whole document is written back with indentation, not just the changed routes.
            var updatedJson = JsonConvert.SerializeObject(json, Formatting.Indented);
            await File.WriteAllTextAsync(ocelotFilePath, updatedJson);
        }

        private static (uint, ushort) GetAddPort(string template)
        {
            uint serviceAddress = 0;
            ushort servicePort = 0;
            // When no key matches, the method returns (0, 0), and callers treat that as leaving
            // the route unchanged.
            if (seachItem.Any(p => template.Contains(p.Key)))
            {
                // Only the first matching entry in the dictionary's enumeration order is used,
                // even if a template contains several keys.
                var key = seachItem.FirstOrDefault(p => template.Contains(p.Key));
                serviceAddress = EHServiceUtil.GetServiceAddressSetting(key.Value);
                // The flag passed is true only for the identity, renderer and queue services.
                servicePort = EHServiceUtil.GetServicePortSetting(key.Value, key.Value == serviceEnum.Identity || key.Value == serviceEnum.Render || key.Value == serviceEnum.Queue);
            }
            return (serviceAddress, servicePort);
        }

        /// <summary>
        /// Does the same route rewrite as OverwriteFileConfig, but against the live gateway
        /// configuration. Its caller cannot wait for it or see whether it succeeded.
        /// </summary>
        public static async void OverwriteMemoryConfig()
        {
            var modify = false;
            // The GET and the POST use this same URL, built from the gateway's own port setting.
            var recieveUrl = $"http://localhost:{EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, false)}/edius-hub/apigw/v1/configuration";
            try
            {
                await Task.Delay(2000);
                var httpResponse = await client.GetAsync(recieveUrl);
                var jsonString = await httpResponse.Content.ReadAsStringAsync();
                dynamic ocelotJson = JsonConvert.DeserializeObject(jsonString);
                // Property names here are camelCase, as the endpoint returns them, unlike the
                // PascalCase names read from ocelot.json.
                var routes = ocelotJson["routes"] as JArray;
                foreach (JObject route in routes.ToList())
                {
                    uint serviceAddress = 0;
                    ushort servicePort = 0;
                    var downstreamPathTemplate = (route["downstreamPathTemplate"] as JValue)?.Value as string;
                    (serviceAddress, servicePort) = GetAddPort(downstreamPathTemplate);
                    if (serviceAddress != 0 || servicePort != 0)
                    {
                        var modifiedAddress = serviceAddress == 0 ? "localhost" : EHServiceUtil.IpIntToString(serviceAddress);
                        var downstreamHostAddressOriginal = (route["downstreamHostAndPorts"][0]["host"] as JValue)?.Value as string;
                        if (downstreamHostAddressOriginal != modifiedAddress)
                        {
                            Console.WriteLine($"update address: " + modifiedAddress);
                            // The POST is skipped when nothing differs.
                            modify = true;
                            route["downstreamHostAndPorts"][0]["host"] = modifiedAddress;
                        }
                        var downstreamHostPortOriginal = (route["downstreamHostAndPorts"][0]["port"] as JValue)?.Value;
                        if ((Int64)downstreamHostPortOriginal != servicePort && servicePort != 0)
                        {
                            Console.WriteLine($"update port: {servicePort}");
                            modify = true;
                            route["downstreamHostAndPorts"][0]["port"] = servicePort;
                        }
                    }
                }
                if (!modify)
                    return;
                // The edited configuration is serialized compactly and posted back, and the
                // response is not inspected.
                string updatedJson = JsonConvert.SerializeObject(ocelotJson);
                var content = new StringContent(updatedJson, Encoding.UTF8, "application/json");
                await client.PostAsync(recieveUrl, content);
            }
            catch
            {
                // Any failure, whether network, a missing property or a failed cast, abandons the
                // whole update without posting anything.
                return;
            }
        }
    }
}
