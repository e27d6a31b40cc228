/*
 * Returns a duplicate of the program's sync gateway settings, and only on a hub server.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using CYLAREX.EDIUS.Hub.Models.ApiGateway;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [Route("edius-hub/apigw/v1/[controller]")]
    [ApiController]
    public class SyncController : ControllerBase
    {
        [HttpGet]
        [ProducesResponseType(typeof(Models.ApiGateway.SyncSettings), (int)HttpStatusCode.OK)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<IActionResult> Get()
        {
            if (!ModifyJson.isServer)
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");

            if (Program.syncGatewaySettings == null)
                throw new EHubException(EHubError.Internal);

            var syncSetting = Program.syncGatewaySettings.Duplicate();
            // An empty gateway address is filled with the host name the caller used to reach this
            // gateway.
            if (string.IsNullOrEmpty(syncSetting.syncGateway.address))
                syncSetting.syncGateway.address = Request.Host.Host;

            return Ok(syncSetting);
        }
    }
}
