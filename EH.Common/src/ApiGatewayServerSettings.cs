/*
 * Two matching contracts, one for server status and one for server settings: each reads a response
 * given a since value, an optional timeout and a cancellation token, and applies a patch that
 * returns the same response type.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public interface IApiGatewayServerStatus
    {
        Task<HubServerStatusResponse> GetServerStatus(string since, int? timeout, CancellationToken cancellation);

        Task<HubServerStatusResponse> PatchServerStatus(HubServerStatusPatch patch, CancellationToken cancellation);
    }

    public interface IApiGatewayServerSettings
    {
        Task<HubServerSettingsResponse> GetServerSettings(string since, int? timeout, CancellationToken cancellation);
        Task<HubServerSettingsResponse> PatchServerSettings(HubServerSettingsPatch patch, CancellationToken cancellation);
    }

}
