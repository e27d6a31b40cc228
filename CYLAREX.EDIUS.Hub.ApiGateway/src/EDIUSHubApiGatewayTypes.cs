/*
 * Small data holders for the gateway: BaseURLPoints keeps a service's id, name, local port and a
 * string-keyed base URL map that starts empty. PortModel carries one port number.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic;

#nullable enable

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    internal class BaseURLPoints
    {
        public string? id;
        public string? serviceName;
        public Dictionary<string, string> httpBase;
        public long? localPort;

        public BaseURLPoints() => this.httpBase = new Dictionary<string, string>();
    }

    public class PortModel
    {
        public ushort port { get; set; }
    }
}
