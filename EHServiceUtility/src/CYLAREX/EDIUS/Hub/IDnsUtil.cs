/*
 * Declares DNS service browsing, resolving and registration, each returning a DnsUtil context.
 */
using System.Management;
using Vanara.PInvoke;

namespace CYLAREX.EDIUS.Hub
{
  public interface IDnsUtil
  {
    DnsUtil.BrowseContext BrowseService(string queryName, DnsUtil.BrowseOptions opts);
    DnsUtil.ResolveContext ResolveService(string queryName, DnsUtil.ResolveOptions opts);
    DnsUtil.RegisterContext RegisterService(string serviceName, string hostName, string ip, ushort port, DnsUtil.RegisterOptions opts);
    /// <summary>
    /// Same as above with a numeric address; only here may options be omitted.
    /// </summary>
    DnsUtil.RegisterContext RegisterService(string serviceName, string hostName, uint addr, ushort port, DnsUtil.RegisterOptions opts = null);
  }
}
