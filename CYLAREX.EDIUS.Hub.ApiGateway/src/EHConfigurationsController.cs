/*
 * Serves a JSON summary of where the gateway's routed services can be reached, and lets an
 * authorized caller change a service's listening port. Get reads the running gateway's route list
 * over localhost and turns each route into Http and Https base URLs, using the request's host name
 * when the caller did not use localhost. It then adds local ports per service and any discovered
 * server gateways, and returns the whole thing as indented JSON text. PortPut first rewrites the
 * port in a service's settings file through SetServicePortSetting and setPortNumber. Only when
 * that write succeeds does RestartService run a generated PowerShell script that stops and starts
 * the affected Windows services, after which the script is deleted.
 */
namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using EHServiceUtility;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Configuration;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// do not let the service appears in swagger page, because it is only for the start-up page
    /// and do not allow the service appears in swagger, because it will upload personal info (e.g., ip address).
    /// </summary>
    [Route("edius-hub/apigw/v1/[controller]")]
    [ApiController]
    [Authorize]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class EHConfigurationsController : ControllerBase
    {
        /// <summary>
        /// As a public static field, this delegate can be reassigned, which changes the existence
        /// check used by SetServicePortSetting for every caller in the process; by default it calls
        /// File.Exists.
        /// </summary>
        public static Func<string, bool> FileExists = (ifile) => System.IO.File.Exists(ifile);

        /// <summary>
        /// AllowAnonymous overrides the class-level Authorize, so only this action can be called
        /// without credentials. Any exception that escapes the body ends in the outer catch, which
        /// returns a result of "Internal Error!" instead of the summary.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public async Task<IActionResult> Get()
        {
            try
            {
                // Maps upstream path templates to (path, serviceName) pairs and is used to label
                // each gateway route with its service name.
                Dictionary<string, (string path, string serviceName)> serviceNameDict = EHApiConfigUtil.GetServiceName();

                string host = this.Request.Host.Host;
                bool useExternHost = false;
                if (string.Compare(host, "localhost", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    useExternHost = true;
                }

                ushort httpPort = EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway);
                // The value read with the second argument true is used as the Https port in the
                // URLs and in the "Local Port" section.
                ushort httpsPort = EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, true);

                // open from api-gateway with localhost
                var uri = $"http://localhost:{httpPort}/edius-hub/apigw/v1/configuration";
                // The route list comes from the gateway's own configuration endpoint over plain
                // http on localhost, so it reflects the running configuration rather than a file
                // on disk.
                var response = await ModifyJson.client.GetAsync(uri);
                var sting = await response.Content.ReadAsStringAsync();
                dynamic list = JsonConvert.DeserializeObject(sting);
                var routes = list["routes"] as JArray;

                var serviceNameList = new List<BaseURLPoints>();
                var baseHttpUrl = $"http://localhost:{httpPort}";
                var baseHttpsUrl = $"https://localhost:{httpsPort}";
                var protocols = new[] { "Http", "Https" };
                foreach (var item in routes.ToList())
                {
                    var obj = (JObject)item;
                    try
                    {
                        BaseURLPoints baseURLPoint = new BaseURLPoints();

                        var path = (obj["upstreamPathTemplate"] as JValue)?.Value as string;
                        // When the path is not in the dictionary, sender stays default, so
                        // serviceName and id are null. Such entries are still added but are
                        // skipped when the per-protocol URLs are built. A null path makes
                        // TryGetValue throw, and the inner catch then drops that route.
                        serviceNameDict.TryGetValue(path, out (string path, string serviceName) sender);

                        baseURLPoint.serviceName = sender.serviceName;
                        baseURLPoint.id = sender.path;
                        // Only the first downstream host is read; a route without one throws here
                        // and is skipped by the inner catch.
                        baseURLPoint.localPort = (obj["downstreamHostAndPorts"][0]["port"] as JValue)?.Value as long?;

                        baseURLPoint.httpBase[protocols[0]] = baseHttpUrl + (path.Contains("{all}") ? path.Replace("{all}", "") : path);
                        if (useExternHost)
                        {
                            baseURLPoint.httpBase[protocols[0]] = baseURLPoint.httpBase[protocols[0]].Replace("localhost", host);
                        }
                        baseURLPoint.httpBase[protocols[1]] = baseHttpsUrl + (path.Contains("{all}") ? path.Replace("{all}", "") : path);
                        if (useExternHost)
                        {
                            baseURLPoint.httpBase[protocols[1]] = baseURLPoint.httpBase[protocols[1]].Replace("localhost", host);
                        }

                        serviceNameList.Add(baseURLPoint);
                    }
                    catch { }
                }

                JObject jo = new JObject();
                JObject localService = new JObject();

                int index = 0;
                // ForEach supplies no position, so index tracks which protocol is being built. It
                // is incremented outside the try, so Https stays aligned even if the Http pass
                // throws.
                protocols.ToList().ForEach(p =>
                {
                    try
                    {
                        JObject jo2 = new JObject();
                        serviceNameList.Where(c => !string.IsNullOrEmpty(c.serviceName)).ToList().ForEach(s =>
                        {
                            // When several routes share a service name, only the first route's URL
                            // is kept.
                            if (!jo2.ContainsKey(s.serviceName))
                            {
                                jo2.Add(s.serviceName, s.httpBase[protocols[index]]);
                            }
                        });

                        localService[p] = jo2;
                    }
                    catch { }
                    index++;
                });

                JObject serview = new JObject();
                Array enumValArray = Enum.GetValues(typeof(serviceEnum));
                foreach (var item in enumValArray)
                {
                    var name = ((serviceEnum)item).GetStringValue();
                    // Matching is by substring, and the first route in route order whose service
                    // name contains the enum's string value supplies that port; enum values with
                    // no matching route are left out.
                    var serve = serviceNameList.FirstOrDefault(p => p.serviceName?.Contains(name) ?? false);
                    if (serve is not null)
                    {
                        serview[name] = serve.localPort;
                    }
                }
                // Whatever a route supplied for the gateway is replaced by an object holding both
                // configured ports.
                serview[serviceEnum.Gateway.GetStringValue()] = new JObject()
                {
                    { "Http", httpPort },
                    { "Https", httpsPort }
                };
                localService["Local Port"] = serview;
                jo["LocalService"] = localService;

                // ServerService is added only when discovery returns a list. Its array can mix
                // objects and strings: an entry whose host name resolves becomes an object with
                // Host and Url, and any other entry becomes a plain "ip:port" string.
                var serverList = await ServiceDiscoveryHelper.GetServerAPIGatewayInfo();
                if (serverList is not null)
                {
                    try
                    {
                        var svrlist = new JArray();
                        var serviceJObj = new JObject();
                        serverList.ForEach(it =>
                        {
                            var ip = it.ip;
                            var port = it.port;
                            var hostEntry = ServiceDiscoveryHelper.GetHostName(EHServiceUtil.IpIntToString(ip));
                            if (hostEntry is not null)
                            {
                                svrlist.Add(new JObject()
                                {
                                    { "Host", hostEntry },
                                    { "Url", $"{EHServiceUtil.IpIntToString(ip)}:{port}" }
                                });
                            }
                            else
                            {
                                svrlist.Add($"{EHServiceUtil.IpIntToString(ip)}:{port}");
                            }
                        });
                        serviceJObj[serviceEnum.Gateway.GetStringValue()] = svrlist;
                        jo["ServerService"] = serviceJObj;
                    }
                    catch { }
                }

                // The response body is built by serializing the JObject to indented text and
                // handing that string to OkObjectResult.
                var setting = JsonConvert.SerializeObject(jo, Formatting.Indented);
                return new OkObjectResult(setting);
            }
            catch { }

            JObject jo1 = new JObject();
            jo1["result"] = "Internal Error!";
            var result = JsonConvert.SerializeObject(jo1, Formatting.Indented);
            return new ObjectResult(result);
        }

        /// <summary>
        /// This action requires authorization through the class-level attribute. When the settings
        /// file is missing or its port is not rewritten, the response is the serialized empty
        /// object.
        /// </summary>
        [HttpPut("{service}")]
        [ProducesResponseType(400)]
        public async Task<IActionResult> PortPut(serviceEnum service, [FromBody] PortModel port)
        {
            JObject jo1 = new JObject();

            // Render, Identity and Queue (https only) get their Https endpoint rewritten; every
            // other service gets its Http endpoint changed. The restart only runs when the
            // settings file exists and its port was rewritten; otherwise the response is an empty
            // JSON object.
            if (SetServicePortSetting(service, port.port, service == serviceEnum.Render || service == serviceEnum.Identity || service == serviceEnum.Queue))
            {
                // The values here must match the keys of RestartService's table, because that
                // method looks the name up by indexer.
                var serviceNames = new Dictionary<serviceEnum, string>()
                {
                    { serviceEnum.Message, "EHmessageService" },
                    { serviceEnum.Asset, "EHAssetStore" },
                    { serviceEnum.Config, "EHConfigStore" },
                    { serviceEnum.Host, "EHApplicationHost" },
                    { serviceEnum.Identity, "EHIdentityService" },
                    { serviceEnum.Render, "EHRenderService" },
                    { serviceEnum.Gateway, "EHApiGatewayService" },
                    { serviceEnum.Queue, "EHQueueService" }
                };

                try
                {
                    // The restart runs before the success message is set, so a failure in the
                    // script launch or in OverwriteMemoryConfig reports the change as failed even
                    // though the settings file has already been rewritten.
                    RestartService(serviceNames[service]);
                    if (service != serviceEnum.Gateway)
                    {
                        ModifyJson.OverwriteMemoryConfig();
                    }

                    jo1["result"] = $"Change {serviceNames[service]} port to {port.port} is success!";
                }
                catch
                {
                    jo1["result"] = "Fail to change " + serviceNames[service] + " port " + port.port.ToString();
                }
            }

            var result = JsonConvert.SerializeObject(jo1, Formatting.Indented);
            return new ObjectResult(result);
        }

        /// <summary>
        /// Returns true only when the settings file exists and setPortNumber rewrote it; an
        /// exception from resolving the path also yields false.
        /// </summary>
        public static bool SetServicePortSetting(serviceEnum service, ushort port, bool isHttps = false)
        {
            try
            {
                string settingPath = EHServiceUtil.getSettingPath(service);
                if (FileExists.Invoke(settingPath) && setPortNumber(settingPath, port, isHttps))
                {
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Blocks until the generated script exits. A name missing from restartServices throws
        /// KeyNotFoundException from the indexer before any script is written.
        /// </summary>
        public static void RestartService(string serviceName)
        {
            var commP = EHServiceUtil.ProgramDataFolder;

            string descPath = Path.Combine(commP, EHServiceUtil.gvString, EHServiceUtil.hubString);
            var restartPath = Path.Combine(descPath, "restart.ps1");

            // Each list is written in order, and each name is stopped and then started before the
            // next name. For example, EHIdentityService cycles six services, beginning with
            // itself.
            var restartServices = new Dictionary<string, List<string>>()
            {
                { "EHmessageService", new List<string>() { "EHmessageService", "EHConfigStore", "EHAssetStore" } },
                { "EHAssetStore", new List<string>() { "EHAssetStore" } },
                { "EHConfigStore", new List<string>() { "EHConfigStore" } },
                { "EHApplicationHost", new List<string>() { "EHApplicationHost" } },
                { "EHIdentityService", new List<string>() { "EHIdentityService", "EHmessageService", "EHApplicationHost", "EHConfigStore", "EHAssetStore", "EHRenderService" } },
                { "EHRenderService", new List<string>() { "EHRenderService" } },
                { "EHApiGatewayService", new List<string>() { "EHApiGatewayService" } },
                { "EHQueueService", new List<string>() { "EHQueueService" } }
            };

            // FileMode.Create truncates any earlier script. FileShare.Read lets PowerShell read
            // the file while this stream is still open.
            using (FileStream fs = new FileStream(restartPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // leaveOpen is true so that fs stays usable after the writer is disposed, and
                // Flush(true) can then push the script to disk before PowerShell starts.
                using (StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(false), 1024, true))
                {
                    restartServices[serviceName]?.ForEach(name =>
                    {
                        sw.WriteLine("net.exe stop " + name);
                        sw.WriteLine("net.exe start " + name);
                    });
                    sw.Flush();
                }
                fs.Flush(true);

                ProcessStartInfo ui = new System.Diagnostics.ProcessStartInfo("powershell.exe");
                ui.WindowStyle = ProcessWindowStyle.Hidden;
                ui.UseShellExecute = true;
                ui.Arguments = "-NoProfile -ExecutionPolicy ByPass -File \"" + restartPath + "\"";
                ui.WorkingDirectory = Environment.SystemDirectory;

                Process p = Process.Start(ui);
                // Waiting makes the HTTP request last until every stop and start command has
                // finished, and keeps the deletion below from running while the script is in use.
                p.WaitForExit();
            }

            if (EHServerSideUtil.FileExists.Invoke(restartPath))
            {
                System.IO.File.Delete(restartPath);
            }
        }

        /// <summary>
        /// Rewrites only the port part of one Kestrel endpoint URL and returns true on success. The
        /// URL is read from Http unless isHttps is set or Http is absent, in which case it is read
        /// from Https; the new URL is always written to the endpoint chosen by isHttps.
        /// </summary>
        private static bool setPortNumber(string path, ushort port, bool isHttps = false)
        {
            try
            {
                dynamic config;
                using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
                {
                    config = JsonConvert.DeserializeObject(reader.ReadToEnd());
                }

                string url = string.Empty;
                var endPoints = config["Kestrel"]["EndPoints"];
                if (endPoints.Property("Http") != null && !isHttps)
                {
                    url = endPoints["Http"]["Url"].Value as string;
                }
                else if (endPoints.Property("Https") != null)
                {
                    url = endPoints["Https"]["Url"].Value as string;
                }

                var parts = url.Split(':');
                if (parts.Length == 3)
                {
                    parts[2] = port.ToString();
                    config["Kestrel"]["EndPoints"][isHttps ? "Https" : "Http"]["Url"].Value = string.Join(":", parts);
                }
                else
                {
                    return false;
                }

                var output = JsonConvert.SerializeObject(config, Formatting.Indented);
                // The whole file is rewritten as indented JSON from the parsed object, replacing
                // its earlier layout.
                System.IO.File.WriteAllText(path, output);
                return true;
            }
            catch { }
            return false;
        }
    }
}
