/*
 * Declares an ASP.NET Core API controller whose attributes set its area and route prefix to crypt,
 * declare JSON as the request and response content type, and list it in the v1internal API
 * explorer group.
 */
using System.ComponentModel.DataAnnotations;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    /// <summary>
    /// No actions are defined, so this route answers no requests.
    /// </summary>
    [Area("crypt")]
    [Route("crypt")]
    [ApiController]
    [Produces("application/json")]
    [Consumes("application/json")]
	[ApiExplorerSettings(GroupName = "v1internal")]
    public class CryptController : ControllerBase
    {
        /// <summary>
        /// The constructor takes no parameters, so building this controller needs no registered
        /// services.
        /// </summary>
        public CryptController()
        {
        }
    }
}
