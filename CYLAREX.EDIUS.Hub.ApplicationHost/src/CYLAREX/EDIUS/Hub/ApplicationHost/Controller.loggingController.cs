/*
 * Lets clients write to and read back the application log under edius/v1/logging. A posted message
 * is stamped, serialized and written through the global Serilog logger at a level picked from its
 * level field. getlog reads back every applog file from the folder that Program stored in
 * ApiParam.serilogPath, and expects one JSON object per line.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Serilog.Events;
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;

namespace CYLAREX.EDIUS.Hub.ApplicationHost
{
    /// <summary>
    /// message
    /// </summary>
    [JsonObject("message")]
    public class message
    {
        [JsonProperty("key")]
        public string key { get; set; }
        [JsonProperty("level")]
        public string level { get; set; }
        [JsonProperty("category")]
        public string category { get; set; }
        [JsonProperty("user")]
        public string user { get; set; }
        [JsonProperty("env")]
        public string env { get; set; }
        [JsonProperty("create")]
        public string create { get; set; }
        [JsonProperty("msg")]
        public string msg { get; set; }
    }
    [Route(ApiParam.UrlBase + "[controller]")]
    [ApiController]
    public class loggingController : ControllerBase
    {
        private readonly IDiagnosticContext _diagnosticContext;

        public loggingController(IDiagnosticContext diagnosticContext)
        {
            // The diagnostic context is supplied by the Serilog host registration, and a null one
            // fails construction.
            this._diagnosticContext = diagnosticContext ?? throw new ArgumentNullException(nameof(diagnosticContext));
        }

        [HttpGet("getlog")]
        public string Get()
        {
            // ApiParam.serilogPath is assigned only in Program's UseSerilog callback, so this
            // depends on that callback having run without failing.
            string[] files = Directory.GetFiles(ApiParam.serilogPath, "applog*", SearchOption.TopDirectoryOnly);
            JArray ja = new JArray();
            files.ToList().ForEach(file =>
            {
                // FileShare.ReadWrite lets a file be opened while the logger still holds it open
                // for writing.
                using (FileStream fs = System.IO.File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                {
                    while(true)
                    {
                        string line = sr.ReadLine();
                        if (line == null) break;
                        // Every line must be a JSON document; a line that is not makes the
                        // deserializer throw, and the whole request fails.
                        dynamic jo = JsonConvert.DeserializeObject(line);
                        ja.Add(jo);
                    }
                }
            });
            return JsonConvert.SerializeObject(ja);
        }

        [HttpPost("log")]
        public string log([FromBody] message msg)
        {
            try
            {
                msg.key = "appLog";
                string logmsg = JsonConvert.SerializeObject(msg);

                // Levels are compared case-sensitively. "notify" maps to Debug, and an unknown or
                // missing level, such as "Error", falls back to Information.
                if (msg.level == "error")
                    Serilog.Log.Logger.Error(logmsg);
                else if (msg.level == "warning")
                    Serilog.Log.Logger.Warning(logmsg);
                else if (msg.level == "information")
                    Serilog.Log.Logger.Information(logmsg);
                else if (msg.level == "debug" || msg.level == "notify")
                    Serilog.Log.Logger.Debug(logmsg);
                else
                    Serilog.Log.Logger.Information(logmsg);
                
                return logmsg;
            }
            catch (Exception) { }

            // Reached when serialization or logging throws, and also when no body was sent:
            // invalid model state is not rejected (see Startup), so msg is null and setting
            // msg.key throws.
            return "serialize Error";
        }
    }
}
