/*
 * Holds two controllers. One is a health check that returns 200. The other lists local services:
 * it fetches this gateway's own route configuration over HTTP from localhost, maps each route's
 * upstream path to a service id and name, and builds http and https base URLs for each. When the
 * request came in under a host other than localhost, that host replaces "localhost" in the URLs.
 * Failures on single routes are swallowed and the route is dropped; any other failure ends in an
 * `Internal` `EHubException`.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models;
using EHServiceUtility;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [ApiController]
    [Route("edius-hub/apigw/v1/service")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class ServiceController : ControllerBase
    {
        [HttpGet("healthcheck")]
        [SwaggerOperation(OperationId = "HealthCheck")]
        [ProducesResponseType(200)]
        [ProducesResponseType(503)]
        [ApiExplorerSettings(GroupName = "v1internal")]
        public IActionResult HealthCheck()
        {
            // Returns 200 with no body whenever the controller is reached.
            return Ok();
        }
    }
    [Route("edius-hub/apigw/v1/[controller]")]
    [ApiController]
    public class ServicesController : ControllerBase
    {
        [HttpGet]
        [AllowAnonymous]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(List<ServiceInfo>), (int)System.Net.HttpStatusCode.OK)]
        public async Task<IActionResult> Get([FromQuery] bool internalUrl) //Get local service information
        {
            try
            {
                var serviceNameMap = EHApiConfigUtil.GetServiceName();
                // The host comes from the request's Host header. It is used later so that callers
                // who reached the gateway by IP or name get URLs they can use.
                string machineIP = Request.Host.Host;
                bool NotLocalOrRemote = false;
                if (string.Compare(machineIP, "localhost", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    NotLocalOrRemote = true;
                }

                var httpPort_Debug = EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, false);
                var httpsPort_Debug = EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, true);
                // The configuration is read from this gateway's own HTTP port on localhost,
                // whatever host the caller used.
                string url = $"http://localhost:{httpPort_Debug}/edius-hub/apigw/v1/configuration";
                var response = await ModifyJson.client.GetAsync(url);
                string responseString = await response.Content.ReadAsStringAsync();
                dynamic configdata = JsonConvert.DeserializeObject(responseString);
                // If "routes" is missing, `routes.ToList()` throws and the outer catch turns that
                // into an `Internal` error.
                JArray routes = configdata["routes"] as JArray;
                List<BaseURLPoints> ssitems = new List<BaseURLPoints>();
                var httpurl = $"http://localhost:{httpPort_Debug}";
                var httpsurl = $"https://localhost:{httpsPort_Debug}";
                string[] protocols = { "Http", "Https" };
                foreach (JObject sentence in routes.ToList())
                {
                    try
                    {
                        BaseURLPoints point = new BaseURLPoints();
                        var k = (sentence["upstreamPathTemplate"] as JValue)?.Value as string;
                        // A path missing from the map leads to its route being left out, either
                        // through the catch below or through the empty-name filter.
                        serviceNameMap.TryGetValue(k, out var v);
                        // These identity-service routes and applicationhost-v1 are left out of the
                        // listing.
                        if (v.Item2 == "Identity Service openid-configuration" || v.Item2 == "Identity Service jwksUri" || v.Item2 == "Identity Service connect" || v.Item1 == "applicationhost-v1")
                        {
                            continue;
                        }
                        point.serviceName = v.Item2;
                        point.id = v.Item1;
                        // The port is taken only from the first downstream host entry.
                        point.localPort = (sentence["downstreamHostAndPorts"][0]["port"] as JValue)?.Value as long?;
                        point.httpBase[protocols[0]] = httpurl + (k.Contains("{all}") ? k.Replace("{all}", "") : k);
                        if (NotLocalOrRemote)
                        {
                            // `Replace` swaps every occurrence of "localhost" in the URL,
                            // including any inside the path.
                            point.httpBase[protocols[0]] = point.httpBase[protocols[0]].Replace("localhost", machineIP);
                        }
                        point.httpBase[protocols[1]] = httpsurl + (k.Contains("{all}") ? k.Replace("{all}", "") : k);
                        if (NotLocalOrRemote)
                        {
                            point.httpBase[protocols[1]] = point.httpBase[protocols[1]].Replace("localhost", machineIP);
                        }
                        ssitems.Add(point);
                    }
                    catch
                    {
                    }
                }
                List<ServiceInfo> localService = new List<ServiceInfo>();
                // Entries without a service name are excluded.
                foreach (var point in ssitems.Where(p => !string.IsNullOrEmpty(p.serviceName)).ToList())
                {
                    try
                    {
                        ServiceInfo service = new ServiceInfo();
                        service.serviceId = point.id;
                        service.serviceName = point.serviceName;
                        // `baseUrl` is always the https form. The http form is returned only as
                        // `internalUrl`, and only when `internalUrl=true`.
                        service.baseUrl = point.httpBase[protocols[1]];
                        if(internalUrl)
                        {
                            service.internalUrl = point.httpBase[protocols[0]];
                        }
                        localService.Add(service);
                    }
                    catch
                    {
                    }
                }
                return Ok(localService);
            }
            catch
            {
            }
            // Reached only when the outer catch swallowed an exception, for example a failed
            // configuration fetch or unparsable JSON.
            throw new EHubException(EHubError.Internal);
        }
    }
    public class ServiceInfo
    {
        public string serviceId { get; set; }
        public string serviceName { get; set; }
        public string baseUrl { get; set; }
        public string internalUrl { get; set; }
    }
}
