/*
 * JSON-bound shapes: an address and port pair, plus license and sync wrappers that each carry a
 * version and one such pair.
 */
using Newtonsoft.Json;

namespace CYLAREX.EDIUS.Hub.Models.ApiGateway
{
    public class ServerSettings
    {
        /// <summary>
        /// SafeToString replaces an empty address, or a null or zero port, with the caller's
        /// defaults.
        /// </summary>
        public string? address { get; set; }
        public int? port { get; set; }
    }
    public class LicenseSettings
    {
        public int? version { get; set; }
        public ServerSettings? floatingLicenseServer { get; set; }
    }
    public class SyncSettings
    {
        public int? version { get; set; }
        public ServerSettings? syncGateway { get; set; }
    }
}
