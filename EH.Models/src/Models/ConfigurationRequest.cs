/*
 * Reuses the configuration resource shape under a separate Swagger schema filter.
 */
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

[SwaggerSchemaFilter(typeof(ConfigurationRequestSchemaFilter))]
public class ConfigurationRequest : ConfigurationResource
{

}
