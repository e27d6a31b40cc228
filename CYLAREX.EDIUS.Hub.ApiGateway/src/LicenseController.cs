/*
 * Serves the stored license settings on a hub server, returning the result of Duplicate with an
 * empty floating license server address replaced by the host name the caller used.
 */
using CYLAREX.EDIUS.Hub.Models.ApiGateway;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [Route("edius-hub/apigw/v1/[controller]")]
    [ApiController]
    public class LicenseController : ControllerBase
    {
        [HttpGet()]
        [ProducesResponseType<LicenseSettings>(200)]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<IActionResult> Get()
        {
            // Hosts that are not the hub server reject the call with NotImplemented before any
            // settings are read.
            if (!ModifyJson.isServer)
            {
                throw new EHubException(EHubError.NotImplemented, "This host is not hub server.");
            }

            if (Program.licenseSettings == null)
            {
                throw new EHubException(EHubError.Internal);
            }

            var licenseSettings = Program.licenseSettings.Duplicate();

            if (string.IsNullOrEmpty(licenseSettings.floatingLicenseServer.address))
            {
                licenseSettings.floatingLicenseServer.address = Request.Host.Host;
            }

            return Ok(licenseSettings);
        }
    }
}
