// Stand-in for Ocelot's file configuration model (the ocelot.json schema), written from CYLAREX.EDIUS.Hub.ApiGateway's
// callers: only the route members that ocelot.json and the gateway's own code use.
namespace Ocelot.Configuration.File
{
    public class FileConfiguration
    {
        public List<FileRoute> Routes { get; set; } = new();
    }

    public class FileRoute
    {
        public string UpstreamPathTemplate { get; set; }
        /// <summary>Empty: every method.</summary>
        public List<string> UpstreamHttpMethod { get; set; } = new();
        public string DownstreamPathTemplate { get; set; }
        public string DownstreamScheme { get; set; }
        public List<FileHostAndPort> DownstreamHostAndPorts { get; set; } = new();
        /// <summary>Type names of the handlers added by AddDelegatingHandler (not global) that this route uses.</summary>
        public List<string> DelegatingHandlers { get; set; } = new();
        public bool DangerousAcceptAnyServerCertificateValidator { get; set; }
    }

    public class FileHostAndPort
    {
        public string Host { get; set; }
        public int Port { get; set; }
    }
}
