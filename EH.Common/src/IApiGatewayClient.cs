using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Client of a peer server's API Gateway (server settings and server status).
    /// </summary>
    public interface IApiGatewayClient : IWebServiceClientBase
    {
        Task<HubServerSettingsResponse> GetServerSettings(string? since, int? timeout, CancellationToken cancellation);
        Task<HubServerSettingsResponse> PatchServerSettings(HubServerSettingsPatch patch, CancellationToken cancellation);
        Task<HubServerStatusResponse> GetServerStatus(string? since, int? timeout, CancellationToken cancellation);
        Task<HubServerStatusResponse> PatchServerStatus(HubServerStatusPatch patch, CancellationToken cancellation);
    }
}
