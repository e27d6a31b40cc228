/*
 * Declares an API controller under the device-key route with only an empty constructor, so it maps
 * no actions and answers no requests itself.
 */
using System.ComponentModel.DataAnnotations;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    [Area("device-key")]
    [Route("device-key")]
    [ApiController]
    public class DeviceKeyController : ControllerBase
    {
        public DeviceKeyController()
        {
        }
    }
}
