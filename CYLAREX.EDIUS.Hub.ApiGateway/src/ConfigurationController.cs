/*
 * Serves the gateway's Ocelot file configuration over HTTP: GET reads it through
 * IFileConfigurationRepository and POST overwrites it through IFileConfigurationSetter. Each
 * action creates its own DI scope from the injected provider, resolves the service there, and
 * turns an error response into 400 with its error list. The controller is kept out of the API
 * explorer.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Ocelot.Configuration.File;
using Ocelot.Configuration.Repository;
using Ocelot.Configuration.Setter;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    [Route("edius-hub/apigw/v1/configuration")]
    [ApiController]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class ConfigurationController : ControllerBase
    {
        /// <summary>
        /// Root provider, used only to open a fresh scope per request, so scoped services are
        /// created and disposed with that request.
        /// </summary>
        private readonly IServiceProvider svcProvider;
        private readonly ILogger<ConfigurationController> _logger;
        
        public ConfigurationController(IServiceProvider provider, ILogger<ConfigurationController> logger) {
            svcProvider = provider;
            _logger = logger;
        }

        /// <summary>
        /// Get file configuration
        /// <br/>ファイル設定を取得します。
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get()
        {
            // Disposing the scope on exit also disposes any scoped services resolved from it.
            using(var scope = svcProvider.CreateScope()) {
                var repo = scope.ServiceProvider.GetRequiredService<IFileConfigurationRepository>();
                var fileConfig = await repo.Get();
                if (fileConfig.IsError)
                {
                    return new BadRequestObjectResult(fileConfig.Errors);
                }
                // Success returns the configuration data as read from the repository.
                return new OkObjectResult(fileConfig.Data);
            }
        }

        /// <summary>
        /// Overwrite file configuration
        /// <br/>ファイル設定を上書きします。
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] FileConfiguration fileConfiguration)
        {
            using(var scope = svcProvider.CreateScope()) {
                var service = scope.ServiceProvider.GetRequiredService<IFileConfigurationSetter>();
                try {
                    // The setter's error response becomes a 400, and any thrown exception is
                    // logged and becomes a 500.
                    var response = await service.Set(fileConfiguration);
                    if (response.IsError) {
                        return new BadRequestObjectResult(response.Errors);
                    }
                    // Echoes the submitted body rather than re-reading the stored configuration.
                    return new OkObjectResult(fileConfiguration);
                }
                catch (Exception ex) {
                    _logger.LogError(ex, "Failed to set Ocelot configuration");
                    // The body carries only a title, so exception details stay in the log.
                    return StatusCode(500, new ProblemDetails { Title = "Internal Server Error" });
                }
            }
        }
    }
}
