/*
 * Builds IApiGatewayClient instances from a base URL or a HubServer, with a write-only timeout.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IApiGatewayClientFactory
    {
        int HttpTimeout { set; }
        IApiGatewayClient Create(string baseUrl);
        IApiGatewayClient Create(HubServer server);
    }
}
