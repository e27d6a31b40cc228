/*
 * Answers local status queries under the edius/v1/process route: whether named processes are
 * running, whether the hub itself responds, and which machine and user the service runs as. Each
 * action works on its own, with no shared state.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.ApplicationHost
{
    public class pathJson
    {
        public string path { get; set; }
    }


    [Route(ApiParam.UrlBase + "[controller]")]
    [ApiController]
    public class ProcessController : ControllerBase
    {
        /// <summary>
        /// Is Edius.exe start.
        /// </summary>
        /// <returns>bool</returns>
        [HttpGet("exist")]
        [Consumes("application/x-www-form-urlencoded")]
        public bool Get()
        {
            // GetProcessesByName takes the process name without the ".exe" extension, so any
            // running Edius instance the service can see makes this true.
            var p = Process.GetProcessesByName("Edius");
            return p.Count() > 0;
        }

        /// <summary>
        /// Is GVJobMonitor.exe start.
        /// </summary>
        /// <returns>bool</returns>
        [HttpGet("existJobMonitor")]
        public bool GetJB()
        {
            var p = Process.GetProcessesByName("GVJobMonitor");
            return p.Count() > 0;
        }

        /// <summary>
        /// Gets a value indicating whether exist.
        /// </summary>
        /// <returns>The bool </returns>
        [HttpGet("ExistHub")]
        public bool GetHub()
        {
            // Reaching this action at all is the answer, so there is nothing to check.
            return true;
        }

        /// <summary>
        /// Get machine
        /// </summary>
        /// <param></param>
        /// <returns>System.String</returns>
        [HttpGet("getEnvironment")]
        public string GetMachine()
        {
            JObject jo = new JObject();
            jo["MachineName"] = Environment.MachineName;
            jo["UserName"] = Environment.UserName;
            jo["UserDomain"] = Environment.UserDomainName;

            // The JSON comes back as a string holding an object with MachineName, UserName and
            // UserDomain, so callers parse it again.
            return JsonConvert.SerializeObject(jo);
        }

    }
}
